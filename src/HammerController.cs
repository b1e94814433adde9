/*
 * Steers a hammer held by a ConfigurableJoint toward the pointer. Each physics step, the pointer
 * is projected onto a camera-facing plane through the joint. The offset from the connected body is
 * clamped between minRadius and maxRadius and then smoothed. The result drives the joint's target
 * rotation plus either a child offset or a target position, depending on jointMode. For the first
 * 0.5 s the collider is off and a fixed screen point replaces the pointer.
 */
using UnityEngine;

[RequireComponent(typeof(ConfigurableJoint))]
public class HammerController : MonoBehaviour {

    [NotNull] public Camera mainCamera;

    private ConfigurableJoint _cJoint;
    public HammerMode jointMode;
    private Rigidbody _rb;

    public float rotationSpeed = 5f;
    public float jointSpeed = 10f;
    private Vector3 _childLocalPos;
    private Vector3 _clickPos;
    private Vector3 _bodyToClickPos;
    public Collider hammerCollider;
    public float minRadius = 0.5f;
    public float maxRadius = 2f;
    private Vector3 mousePos;
    /// <summary>
    /// Countdown for the start-up delay; it is reset to 0.5 so a later delay = true lasts just as
    /// long.
    /// </summary>
    private float timerDelay = 0.5f;
    [HideInInspector] public bool delay = true;

    // Use this for initialization
    void Start () {
        _rb = GetComponent<Rigidbody>();
        _cJoint = GetComponent<ConfigurableJoint>();
        _bodyToClickPos = _cJoint.connectedAnchor;
        _childLocalPos = transform.GetChild(0).transform.localPosition;

        hammerCollider.enabled = false;
    }
    private void OnEnable()
    {
        mousePos = Input.mousePosition;        
    }

    void FixedUpdate () {
        if (delay)
        {
            timerDelay -= Time.deltaTime;
            if (timerDelay <= 0f)
            {
                delay = false;
                timerDelay = 0.5f;
                hammerCollider.enabled = true;
            }

            // While delaying, the hammer aims at 65% of screen width and 40% of screen height. A
            // touch in the same step runs CalculatePhysics a second time with the pointer.
            CalculatePhysics (new Vector3 (Screen.width * 0.65f, Screen.height * 0.4f, 0f));
        }

        // With no finger or button down, nothing updates the joint this step, so the hammer keeps
        // its last targets.
        if (FingerUtilities.GetFingerState () == FingerState.None) {
            return;
        }
        mousePos = Input.mousePosition;

        CalculatePhysics(mousePos);

    }

    void CalculatePhysics(Vector3 mouPos)
    {
        // Смотрим где курсор мыши в режиме камеры
        Plane floorPlane = new Plane(mainCamera.transform.forward, _cJoint.transform.position);

        Ray ray = mainCamera.ScreenPointToRay(mouPos);
        float dist = 0;
        if (floorPlane.Raycast(ray, out dist))
        {
            // If the ray is parallel to the plane, _clickPos keeps its previous value.
            _clickPos = ray.origin + ray.direction * dist;
        }

        //ограничение на максимальное растояние
        Vector3 clampedPos = Vector3.ClampMagnitude(_clickPos - _cJoint.connectedBody.transform.position, maxRadius);

        //ограничение на минимальное растояние
        if (clampedPos.sqrMagnitude < minRadius * minRadius)
        {
            // Example: with minRadius 0.5, an offset of (0.2, 0, 0) becomes (0.5, 0, 0); with
            // maxRadius 2, an offset of (3, 0, 0) has already become (2, 0, 0). A zero offset
            // normalizes to zero and stays zero.
            clampedPos = clampedPos.normalized * minRadius;
        }

        // Time.deltaTime inside FixedUpdate is the fixed step. With jointSpeed 10 and a 0.02 s
        // step, the offset closes 20% of the gap each step.
        _bodyToClickPos = Vector3.Lerp(_bodyToClickPos, clampedPos, jointSpeed * Time.deltaTime);
        // The child is pushed down its local -Y by the offset length, divided by the joint's Y
        // scale so the world distance still matches under scaling.
        _childLocalPos = -(Vector3.up * _bodyToClickPos.magnitude / _cJoint.transform.localScale.y);

        Quaternion targRotation =
              Quaternion.Inverse(
              Quaternion.LookRotation(_cJoint.connectedBody.transform.forward, -_bodyToClickPos.normalized));

        _cJoint.angularZMotion = ConfigurableJointMotion.Free;
        _cJoint.targetRotation = Quaternion.Lerp(_cJoint.targetRotation, targRotation, rotationSpeed * Time.deltaTime);

        switch (jointMode)
        {
            case HammerMode.TranslateChild:
                _cJoint.yMotion = ConfigurableJointMotion.Locked;

                _cJoint.transform.GetChild (0).localPosition = _childLocalPos;
                break;

            case HammerMode.UseTargetPosition:
                _cJoint.yMotion = ConfigurableJointMotion.Free;
                _cJoint.transform.GetChild(0).localPosition = Vector3.zero;
                _cJoint.targetPosition = -(targRotation * _bodyToClickPos);
                break;
        }
        Debug.DrawRay(_cJoint.connectedBody.transform.position,
                          _cJoint.transform.rotation * -Vector3.up,
                          Color.cyan);

        // Wakes the body so a sleeping rigidbody still reacts to the changed joint targets.
        _rb.WakeUp();
        Debug.DrawRay(_cJoint.connectedBody.transform.position, _bodyToClickPos, Color.red);
    }

    #region HammerMode
    public enum HammerMode
    {
        TranslateChild,
        UseTargetPosition
    }
    #endregion
}
