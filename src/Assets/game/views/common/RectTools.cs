using UnityEngine;

namespace Assets.game.views.common
{
    /// <summary>
    /// Anchor helpers for laying out child rects by hand. Anchors are given on one axis as a
    /// min/max pair.
    /// </summary>
    public static class RectTools
    {
        /// <summary>
        /// The point of a rect that a layout position refers to.
        /// </summary>
        public enum Corner
        {
            TopLeft,
            TopCenter,
            MiddleLeft,
        }

        public static bool IsStretchAnchors(float min, float max)
        {
            return min != max;
        }

        public static void SetCenterAnchors(out float min, out float max)
        {
            min = max = 0.5f;
        }

        public static void SetStretchAnchors(out float min, out float max)
        {
            min = 0f;
            max = 1f;
        }

        /// <summary>
        /// Converts the position of the given corner into the anchored position of the pivot.
        /// Example: TopLeft, size 100x50, pivot (0.5, 0.5) adds (50, -25).
        /// </summary>
        public static Vector2 CornerPositionToAnchored(Vector2 position, Vector2 pivot, Vector2 size, Corner corner)
        {
            Vector2 point;
            switch (corner)
            {
                case Corner.TopLeft:
                    point = new Vector2(0f, 1f);
                    break;
                case Corner.TopCenter:
                    point = new Vector2(0.5f, 1f);
                    break;
                default:
                    point = new Vector2(0f, 0.5f);
                    break;
            }

            return position + new Vector2(size.x * (pivot.x - point.x), size.y * (pivot.y - point.y));
        }
    }
}
