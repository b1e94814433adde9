// Stand-in for the UnityEngine.EventSystems pointer and drag handler interfaces (Unity UI).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
    }

    public interface IPointerUpHandler
    {
    }

    public interface IDragHandler
    {
    }
}
