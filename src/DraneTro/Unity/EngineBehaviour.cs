/*
 * Drives Engine every frame. Each Update runs the queued game-thread actions and then ticks the
 * timers. LateUpdate, pause and quit are passed on as Engine's signals. A coroutine started in
 * Awake checks futures for unobserved failures once each frame has finished rendering.
 */
using System.Collections;
using DraneTro.Async;
using UnityEngine;

namespace DraneTro.Unity
{
    /// <summary>
    /// The behaviour on Engine's hidden host object.
    /// </summary>
    internal class EngineBehaviour : MonoBehaviour
    {
        private void Awake()
        {
            StartCoroutine(EndOfFrameLoop());
        }

        private void Update()
        {
            Engine.RunQueued();
            Timer.Tick();
        }

        private void LateUpdate()
        {
            Engine.lateUpdate.Invoke();
        }

        private void OnApplicationPause(bool paused)
        {
            Engine.applicationPause.Invoke(paused);
        }

        private void OnApplicationQuit()
        {
            Engine.applicationQuit.Invoke();
        }

        private IEnumerator EndOfFrameLoop()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                Future.CheckUnobserved();
            }
        }
    }
}
