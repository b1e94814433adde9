/*
 * Emits a burst of particles and plays a sound where this body hits something fast enough. With
 * delay on, it then waits timerDelay seconds before it can do so again. activeEffect is the gate:
 * OnCollisionEnter closes it and the countdown in Update reopens it.
 */
using UnityEngine;
using DraneTro.Audio;

public class CollisionEffect : MonoBehaviour
{
    [Header("Система частиц для коробки")]
    public ParticleSystem particle;

    [Space(15)]
    [Header("Звук при столкновении")]
    public AudioEvent audioEvent;

    float timer = 0;

    [Tooltip("Сколько частиц выпустить при столкновении")]
    public int numParticleCount = 10;
    [Tooltip("Минимальная скорость персонажа при столкновении с препятствием, при котором появятся частицы")]
    [Range(0.1f, 10)]
    public float speedCharacter = 5;

    [Header("Задержка между столкновениями")]
    [Tooltip("Чтобы эффекты не сыпались кучей при скольжении - включи задержку")]
    public bool delay = true;
    [Range(0.1f, 2f)]
    public float timerDelay = 0.5f;
    bool activeEffect = true;

    void Start()
    {
        timer = timerDelay;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (activeEffect)
        {
            // Compares squared speed against the squared threshold, so a threshold of 5 fires above
            // 5 units per second.
            if (GetComponent<Rigidbody>().velocity.sqrMagnitude > speedCharacter * speedCharacter)
            {
                // The one particle system is moved to the first contact point and turned to face
                // along the relative velocity, so a single emitter serves every hit.
                this.particle.transform.position = collision.contacts[0].point;

                this.particle.transform.rotation = Quaternion.LookRotation(collision.relativeVelocity);

                this.particle.Emit(numParticleCount);
                
                DraneTro.Audio.Audio.GetPlayer(audioEvent).Play();

                if (this.delay)
                {
                    activeEffect = false;
                }
            }
        }
    }

    void Update()
    {
        if (!activeEffect)
        {
            // The timer restarts at timerDelay each time it reopens the gate; with 0.5 s at 60
            // frames per second that is about 30 frames.
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = timerDelay;
                activeEffect = true;
            }
        }
    }
}
