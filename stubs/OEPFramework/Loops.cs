// Stand-in for OEPFramework.Loops (OEPFramework): the ids of the engine loops that EngineLoopManager runs.
namespace OEPFramework
{
    public static class Loops
    {
        public static int FIXED_UPDATE = 0;
        public static int UPDATE = 1;
        public static int LATE_UPDATE = 2;

        public static void Setup()
        {
            FIXED_UPDATE = 0;
            UPDATE = 1;
            LATE_UPDATE = 2;
        }
    }
}
