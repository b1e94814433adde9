/*
 * Drives a menu camera Animator between two blended poses by easing a float parameter toward 0
 * (panorama) or 1 (focus). The public setters only change the target, and Update does the easing
 * each frame.
 */
using UnityEngine;

namespace GetOverIt
{
    [RequireComponent(typeof(Animator))]
    public class MainMenuCameraController : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private Animator animator;
        #endregion
        #region BlendABState
        private const string blendABStateParamName = "ABState";
        /// <summary>
        /// Target value for the ABState parameter: 0 for panorama, 1 for focus.
        /// </summary>
        private float ABStateTransitionTarget = 0f;
        private float currentABStateTransition = 0f;
        #endregion

        #region Universal transition speed
        [SerializeField]
        private float transitionSpeed = 1f;
        #endregion
        private void Awake()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
        }

        private void Update()
        {
            // Each frame covers deltaTime × transitionSpeed of the remaining gap, an exponential
            // ease. At speed 1 and 0.016 s frames, that is about 1.6% per frame. Mathf.Lerp clamps
            // the fraction to 1, so very large speeds snap straight to the target.
            if (ABStateTransitionTarget != currentABStateTransition)
            {
                currentABStateTransition = Mathf
                    .Lerp(currentABStateTransition,
                          ABStateTransitionTarget,
                          Time.deltaTime * transitionSpeed);

                animator.SetFloat(blendABStateParamName, currentABStateTransition);
            }
        }

        public void SetToPanarama()
        {
            ABStateTransitionTarget = 0f;
        }

        public void SetToFocus()
        {
            ABStateTransitionTarget = 1f;
        }

    }
}
