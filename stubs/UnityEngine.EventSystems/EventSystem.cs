// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): the current event system; nothing is ever under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();

        // The first enabled event system, as in Unity; null while none is enabled.
        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
        }

        // No pointer hovers anything here: touches never land on UI.
        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }
    }
}
