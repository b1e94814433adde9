/*
 * Shakes a UI element by oscillating its RectTransform's anchored position and z rotation around
 * their starting values, using settings assets from a serialized list. Shake picks a settings
 * entry and starts a coroutine. Each frame the coroutine applies sine and cosine offsets scaled by
 * a distance and rotation strength that decay after every shake. It counts one shake per 2π of
 * elapsed phase, then restores the start pose and calls the callback. OnEnable must have cached
 * the RectTransform before Shake is called.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Utilities.CameraShake
{
  
    [ RequireComponent( typeof( RectTransform ) ) ]
    public class CameraShake : MonoBehaviour 
    {
        private RectTransform m_rectTransform = null;

        [SerializeField]
        private List<CameraShakeSettings> m_Props = new List<CameraShakeSettings>();

        private const float minShakeValue   = 0.001f;
        private const float minRotationValue = 0.001f;


        private void OnEnable() 
        {
            m_rectTransform = m_rectTransform ?? GetComponent<RectTransform>();   
        }    


        public void Shake( string name = null, Action callback = null )
        {
            // A null name takes the first entry; otherwise the first asset whose name matches is
            // used. An empty list or no match logs and starts nothing.
            var camShakeProps = name == null ? m_Props.FirstOrDefault() : m_Props.Find( o => o.name == name );

            if( camShakeProps == null ) {
                Debug.LogError( "Unknown name " + name );
                return;
            }
            StartCoroutine( DoShake_Internal( camShakeProps, callback ) );            
        }

        private IEnumerator DoShake_Internal( CameraShakeSettings props, Action callback )
        {            
            // The signs of a random point give each axis a direction of +1 or -1 (Mathf.Sign
            // returns 1 for 0).
            Vector3 seed = UnityEngine.Random.insideUnitSphere;
            seed.x = Mathf.Sign( seed.x );
            seed.y = Mathf.Sign( seed.y );
            seed.z = Mathf.Sign( seed.z );

            Vector2 initialPosition = m_rectTransform.anchoredPosition;
            Quaternion initialRotation = m_rectTransform.localRotation;
            int currentShakes = props.numberOfShakes;
            float shakeDistance = props.distance;
            float rotationStrength = 1;

            var startTime = props.useUnscaledTime ? Time.unscaledTime : Time.time;
            while( currentShakes > 0 ) {

                // The early exits apply only to components that are set to a nonzero amount;
                // otherwise only the shake count ends the loop.
                if( Mathf.Abs( props.rotationAmount ) > 1e-05f && rotationStrength <= minRotationValue ) {
                    break;
                }

                if( Mathf.Abs( props.shakeAmount.sqrMagnitude ) > 1e-05f && Mathf.Abs( props.distance ) > 1e-05f && shakeDistance <= minShakeValue ) {
                    break;
                }

                var time = props.useUnscaledTime ? Time.unscaledTime : Time.time;

                // Phase in radians: with speed 50, one 2π cycle takes about 0.126 seconds.
                float elapsed = ( time - startTime ) * props.speed;

                // A scaled-time shake is multiplied by Time.timeScale, so at scale 0 the element
                // stays at its start pose.
                var scale = props.useUnscaledTime ? 1 : Time.timeScale;

                m_rectTransform.anchoredPosition = initialPosition + new Vector2( 
                                                    seed.x * Mathf.Sin( elapsed ) * ( props.shakeAmount.x * shakeDistance * scale ), 
                                                    seed.y * Mathf.Cos( elapsed ) * ( props.shakeAmount.y * shakeDistance * scale ) );
                 
                m_rectTransform.localRotation = initialRotation * Quaternion.Euler( 0, 0, seed.z * Mathf.Sin( elapsed ) * ( props.rotationAmount * rotationStrength * scale ) );

                // Completes shake iteration
                if( elapsed > Mathf.PI * 2 ) {
                    startTime = time;
                    // A decay of 0.2 keeps 80% per shake, so distance 0.1 becomes 0.08 and then
                    // 0.064; Clamp01 keeps the factor between 0 and 1.
                    shakeDistance *= ( 1 - Mathf.Clamp01( props.decay ) );
                    rotationStrength *= ( 1 - Mathf.Clamp01( props.decay ) );
                    currentShakes--;
                }
                
                yield return null; // wait one frame
            }
            // Clean up
            m_rectTransform.anchoredPosition = initialPosition;
            m_rectTransform.localRotation    = initialRotation;

            // Shake has fineshed. Invoke callback.
            if( callback != null ) {
                callback();
            }
        }
    }
}
