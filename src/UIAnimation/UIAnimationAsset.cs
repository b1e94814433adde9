using DraneTro.Tweening;
using UnityEngine;

namespace UIAnimation
{
    /// <summary>
    /// A view's show or hide animation: over m_duration, the canvas group's alpha, the rect's scale and its
    /// offset from where it stands go from the "from" values to the "to" values. The defaults make a short fade in.
    /// Scale and offset are left alone while they keep their neutral values (1 and zero).
    /// </summary>
    public class UIAnimationAsset : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private float m_duration = 0.2f;

        [SerializeField]
        private float m_fromAlpha = 0f;

        [SerializeField]
        private float m_toAlpha = 1f;

        [SerializeField]
        private float m_fromScale = 1f;

        [SerializeField]
        private float m_toScale = 1f;

        [SerializeField]
        private Vector2 m_fromOffset;

        [SerializeField]
        private Vector2 m_toOffset;

        #endregion

        #region Calls

        public TweenBase CreateTween(RectTransform rect, CanvasGroup group)
        {
            var fromAlpha = m_fromAlpha;
            var toAlpha = m_toAlpha;
            var fromScale = m_fromScale;
            var toScale = m_toScale;
            var fromOffset = m_fromOffset;
            var toOffset = m_toOffset;

            var scales = fromScale != 1f || toScale != 1f;
            var moves = fromOffset.x != 0f || fromOffset.y != 0f || toOffset.x != 0f || toOffset.y != 0f;
            var origin = rect != null ? rect.anchoredPosition : Vector2.zero;

            return Tween.fromTo(0f, 1f, m_duration, null, t =>
            {
                if (group != null)
                    group.alpha = fromAlpha + (toAlpha - fromAlpha) * t;

                if (rect == null)
                    return;

                if (scales)
                {
                    var scale = fromScale + (toScale - fromScale) * t;
                    rect.localScale = new Vector3(scale, scale, 1f);
                }

                if (moves)
                    rect.anchoredPosition = new Vector2(
                        origin.x + fromOffset.x + (toOffset.x - fromOffset.x) * t,
                        origin.y + fromOffset.y + (toOffset.y - fromOffset.y) * t);
            });
        }

        #endregion
    }
}
