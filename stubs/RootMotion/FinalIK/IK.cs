// Stand-in for RootMotion.FinalIK IK components (Final IK): LookAtIK and FullBodyBipedIK, only switched on and off by the code.
namespace RootMotion.FinalIK
{
    public abstract class IK : UnityEngine.MonoBehaviour
    {
    }

    public class LookAtIK : IK
    {
    }

    public class FullBodyBipedIK : IK
    {
    }
}
