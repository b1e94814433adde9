// Stand-in for UnityEngine.Events.UnityBoolEvent (a project helper the game names in Unity's namespace): a UnityEvent<bool>.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityBoolEvent : UnityEvent<bool>
    {
    }
}
