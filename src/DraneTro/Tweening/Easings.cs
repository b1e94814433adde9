/*
 * Easing functions; CircEaseOut maps t to sqrt(1 - (t-1)^2), so 0.5 gives about 0.87.
 */
using System;

namespace DraneTro.Tweening
{
    public static class Easings
    {
        public static float Linear(float t)
        {
            return t;
        }

        public static float CircEaseOut(float t)
        {
            t -= 1f;
            return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
        }
    }
}
