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
        public Vector2 position { get; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; }
    }
}
