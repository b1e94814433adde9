// Stand-in for UnityEngine.EventSystems.BaseEventData / PointerEventData (Unity UI): the data a host or test passes to pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        // Screen positions in pixels; delta is the movement since the last event.
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }

        // Settable here (read-only in Unity) so a caller can say which camera saw the press.
        public Camera pressEventCamera { get; set; }
    }
}
