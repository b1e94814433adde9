/*
 * Reduces touch input to one FingerState. No touch, more than one touch, a touch over a UI element
 * or a cancelled touch gives None; a began touch is Down, an ended one is Up, and a moved or
 * stationary one is Pressed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerUtilities
{
    public static FingerState GetFingerState()
    {
        if (Input.touchCount != 1)
        {
            return FingerState.None;
        }

        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            return FingerState.None;
        }

        switch (Input.GetTouch(0).phase)
        {
            case TouchPhase.Began:
                return FingerState.Down;

            case TouchPhase.Ended:
                return FingerState.Up;

            case TouchPhase.Canceled:
                return FingerState.None;

            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                return FingerState.Pressed;


            default: throw new InvalidProgramException();
        }
    }
}
