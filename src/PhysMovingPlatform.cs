/*
 * Moves a platform between two transforms with an eased back-and-forth motion, one leg per 2/speed
 * seconds. The target enum names where the current leg ends. PingPong keeps going, while OneWay
 * stops after one leg by clearing active.
 */
using UnityEngine;

public class PhysMovingPlatform : MonoBehaviour {


    public enum TargetType { target_A, target_B };
    public enum MotionType { PingPong, OneWay };
   
    [Header("Вкл/выкл")]
    public bool active = false;
    [Header("Тип движения платформы?")]
    public MotionType motion;
    [Header("К какой точке начать движение?")]
    public TargetType target;
    public Transform targ_A;
    public Transform targ_B;
    [Header("Скорость движения")]
    public float speed = 1f;

    private float timer;

    void FixedUpdate()
    {

        if (active)
        {
            // timer counts from 0 to 2 for each leg. The last step can overshoot 2, but Mathf.Lerp
            // clamps progress, so the platform still ends exactly on the target.
            if (timer <= 2)
                timer += Time.deltaTime * speed;

            float progress = timer / 2;
            progress = Mathf.Lerp(-1, 1, progress);

            // Runs progress through sin from -90° to +90°, then maps it into 0..1 for an ease in
            // and out. Timer 0 gives 0, timer 1 gives sin 0, which maps to the 0.5 midpoint, and
            // timer 2 gives 1.
            float customInterpolation = Mathf.Sin(progress * 90f * Mathf.Deg2Rad);
            customInterpolation += 1;
            customInterpolation = customInterpolation / 2f;

            switch (target)
            {
                case TargetType.target_A:
                    transform.position = Vector3.Lerp(targ_B.position, targ_A.position, customInterpolation);
                    break;
                case TargetType.target_B:
                    transform.position = Vector3.Lerp(targ_A.position, targ_B.position, customInterpolation);
                    break;
            }
            if (timer >= 2)
            {
                // The target flips so the next leg runs back. Clearing active mid-leg just freezes
                // the timer until the platform is reactivated.
                timer = 0;

                switch (target)
                {
                    case TargetType.target_A:
                        target = TargetType.target_B;
                        break;
                    case TargetType.target_B:
                        target = TargetType.target_A;
                        break;
                }

                switch (motion)
                {
                    case MotionType.PingPong:
                        // Travel type PingPong
                        break;
                    case MotionType.OneWay:
                        // Travel type OneWay
                        active = false;
                        break;
                }
            }
        }
    }


}
