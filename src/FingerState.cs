/*
 * Four finger states in order: None, Down, Pressed and Up.
 */
using UnityEngine;

public enum FingerState
{
    None,
    Down,
    Pressed,
    Up,
}
