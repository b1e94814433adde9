using System;
using UnityEngine;

namespace DraneTro.Tweening
{
    /// <summary>
    /// Tween factories. A tween runs once started on a GameObject with StartTween.
    /// </summary>
    public static class Tween
    {
        /// <summary>Does nothing; ends on its first frame.</summary>
        public static TweenBase idle()
        {
            return new DelayTween(0f, null);
        }

        public static TweenBase delay(float seconds, Action onComplete = null)
        {
            return new DelayTween(seconds, onComplete);
        }

        /// <summary>Runs the tweens one after another; each fires its externStart when it begins.</summary>
        public static TweenBase sequence(params TweenBase[] tweens)
        {
            return new SequenceTween(tweens);
        }

        /// <summary>Sets from..to over duration through setter; a null easing is linear.</summary>
        public static TweenBase fromTo(float from, float to, float duration, Easing easing, Action<float> setter)
        {
            return new ValueTween(duration, easing, t => setter(from + (to - from) * t));
        }

        public static TweenBase scaleFromTo(Transform target, Vector3 from, Vector3 to, float duration)
        {
            return new ValueTween(duration, null, t =>
            {
                if (target != null)
                    target.localScale = new Vector3(
                        from.x + (to.x - from.x) * t,
                        from.y + (to.y - from.y) * t,
                        from.z + (to.z - from.z) * t);
            });
        }
    }
}
