// Stand-in for RootMotion.FinalIK IK components (Final IK): LookAtIK and FullBodyBipedIK, only switched on and off by the code.
namespace RootMotion.FinalIK
{
    public class LookAtIK : UnityEngine.MonoBehaviour
    {
    }

    public class FullBodyBipedIK : UnityEngine.MonoBehaviour
    {
    }
}
