using System;
using UnityEngine;

namespace DraneTro.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Starts the tween on the object at once (its start state and externStart happen now) and advances it
        /// every frame, also while the object is inactive.
        /// </summary>
        public static void StartTween(this GameObject go, TweenBase tween, TweenStartMode mode = TweenStartMode.force)
        {
            if (go == null)
                throw new ArgumentNullException("go");
            if (tween == null)
                throw new ArgumentNullException("tween");

            TweenRunner.Run(go, tween, mode);
        }
    }
}
