// Stub-only (not Unity API): stands in for the Unity player loop. The host and tests drive frames with it.
using System;

namespace UnityEngine
{
    public static class EngineRunner
    {
        public static float frameTime = 1f / 60f;

        public static void Frame()
        {
            EngineLoop.Frame(frameTime);
        }

        public static void Frame(float deltaTime)
        {
            EngineLoop.Frame(deltaTime);
        }

        // Counts unscaled time, so a paused game (timeScale 0) still moves on. Stops once the app has quit.
        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f && !quitRequested)
                Frame();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!done() && Time.unscaledTime < end && !quitRequested)
                Frame();
            return done();
        }

        // Input.GetKeyUp(key) is true during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.s_pending.Add(key);
        }

        public static void SendApplicationPause(bool paused)
        {
            EngineLoop.SendToAll("OnApplicationPause", paused);
        }

        public static bool quitRequested
        {
            get { return EngineLoop.s_quitRequested; }
        }

        public static string lastOpenedUrl
        {
            get { return EngineLoop.s_lastOpenedUrl; }
        }
    }
}
