// Stand-in for UnityEngine.Input, KeyCode, Touch (Unity engine): nothing is pressed unless EngineRunner.PressKey says so.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_thisFrame = new HashSet<KeyCode>();

        // Called by the frame loop: keys pressed since the last frame are down and up during this one.
        internal static void BeginFrame()
        {
            s_thisFrame.Clear();
            s_thisFrame.UnionWith(s_pending);
            s_pending.Clear();
        }

        public static bool GetKeyUp(KeyCode key) { return s_thisFrame.Contains(key); }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
