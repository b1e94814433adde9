/*
 * Swap(true) puts the ad sprites on a button's normal and pressed states, and Swap(false) restores
 * the saved ones. A call with the same state as the current one returns early. As a result, the
 * defaults are captured only on a false-to-true change and are never overwritten with the ad
 * sprites.
 */
namespace Assets.game.views.roulette
{
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class RouletteAdButtonSpriteSwap : MonoBehaviour
    {
        public Button m_button;
        public Sprite m_normal;
        public Sprite m_pressed;

        /// <summary>
        /// This starts false, so an initial Swap(false) does nothing and the defaults stay unset
        /// until the first Swap(true).
        /// </summary>
        private bool m_state;
        private Sprite m_defaultNormal;
        private Sprite m_defaultPressed;

        public void Swap(bool state)
        {
            if (state == m_state)
                return;

            m_state = state;

            if (state)
            {
                m_defaultNormal = m_button.image.sprite;
                m_defaultPressed = m_button.spriteState.pressedSprite;

                m_button.image.sprite = m_normal;
                // SpriteState is a struct: the code copies it, edits the copy and assigns it back,
                // because editing the copy alone would not reach the button.
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_pressed;
                m_button.spriteState = spriteState;
            }
            else
            {
                m_button.image.sprite = m_defaultNormal;
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_defaultPressed;
                m_button.spriteState = spriteState;
            }
        }
    }
}
