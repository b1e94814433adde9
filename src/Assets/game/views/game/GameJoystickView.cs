/*
 * On-screen joystick that turns pointer drags over a background image into an input vector of
 * length at most 1 and moves the knob image to match. Releasing the pointer resets both the vector
 * and the knob.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
namespace Assets.game.views.game
{
    public sealed class GameJoystickView : UIAnimatedView<IGameJoystickViewModel>,
                                                  IGameJoystickView,IDragHandler,IPointerUpHandler,IPointerDownHandler {
        public Image joystickBG;
        public Image joystick;
        public Vector2 inputVector;

        public void OnPointerDown(PointerEventData eventData)
        {
            print("Down");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            inputVector = Vector2.zero;
            joystick.rectTransform.anchoredPosition = Vector2.zero;
            print("Up");
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 pos;
            // If the pointer cannot be mapped into the background rect, the vector and knob keep
            // their previous values.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickBG.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
            {
                // Dividing by the background size and doubling maps an offset of half the width or
                // height to 1. Example: with a 200-unit background, a local x of 50 gives 0.25 and
                // then 0.5.
                pos.x = (pos.x / joystickBG.rectTransform.sizeDelta.x);
                pos.y = (pos.y / joystickBG.rectTransform.sizeDelta.y);

                inputVector = new Vector2(pos.x * 2, pos.y * 2);
                // Vectors longer than 1 are normalized, so a corner at (1,1) becomes about
                // (0.707,0.707).
                inputVector = (inputVector.magnitude > 1.0f) ?  inputVector.normalized : inputVector;
                // The knob offset is the input times half the background size, which keeps the
                // knob within the background's ellipse.
                joystick.rectTransform.anchoredPosition = new Vector2(inputVector.x * (joystickBG.rectTransform.sizeDelta.x / 2), inputVector.y * (joystickBG.rectTransform.sizeDelta.y / 2));
                print(inputVector);
            }
        }

        public Vector2 positionJoystick { get { return inputVector; } }

        /// <summary>
        /// The implicit conversion gives the input vector with z set to 0.
        /// </summary>
        public Vector3 unlockPoint => inputVector;

        protected override void Awake() {
            base.Awake();
        }
    }

}
