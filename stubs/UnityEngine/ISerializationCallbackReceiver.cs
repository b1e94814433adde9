// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): called after JSON deserialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnAfterDeserialize();
    }
}
