/*
 * On-screen joystick fed by UI pointer events. Dragging stores the pointer position, relative to
 * the background rect, in inputVector. Releasing resets both the vector and the knob image to
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoystickController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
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
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickBG.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            // Dividing by the rect size expresses the offset from the pivot as a fraction of width
            // and height. On a 200×200 background, 50 px right of the pivot gives x = 0.25. No
            // clamping is applied.
            pos.x = (pos.x / joystickBG.rectTransform.sizeDelta.x);
            pos.y = (pos.y / joystickBG.rectTransform.sizeDelta.y);
            print(pos);
        }

        // normalized

        inputVector = pos;

        print("Drag");
    }
}
