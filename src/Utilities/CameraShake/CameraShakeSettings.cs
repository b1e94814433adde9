/*
 * Asset holding one shake's parameters, created from the Assets menu and matched by asset name in
 * CameraShake. Distance and rotation shrink by decay after each cycle, and useUnscaledTime ignores
 * Time.timeScale.
 */
using UnityEngine;

namespace Utilities.CameraShake
{
    [ CreateAssetMenu( fileName = "Shake Settings", menuName = "Utilities/Camera Shake Settings" ) ]
    public sealed class CameraShakeSettings : ScriptableObject 
    {
        [ Tooltip( "The maximum number of shakes to perform." ) ]
        public int numberOfShakes   = 2;

        [ Tooltip(" The amount to shake in each direction." ) ]
        public Vector2 shakeAmount  = Vector3.one;

        [ Tooltip( "The amount to rotate in each direction." ) ]
        public float rotationAmount = 1;

        [ Tooltip( "The initial distance for the first shake." ) ]
        public float distance       = 0.1f;

        [ Tooltip( "The speed multiplier for the shake." ) ]
        public float speed          = 50;

        [ Range( 0, 1 ), Tooltip( "The decay speed. Higher values will stop shaking sooner." ) ]
        public float decay          = 0.2f;

        public bool useUnscaledTime = true;
    }
}
