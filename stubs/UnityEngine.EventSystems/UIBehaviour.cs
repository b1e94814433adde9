// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the base of UI components, with its overridable messages.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // The engine calls these by reflection, like any message; subclasses override and call base.
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
