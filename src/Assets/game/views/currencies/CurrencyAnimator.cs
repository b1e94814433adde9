/*
 * Steers the particles of the attached ParticleSystem toward a target each frame and removes them
 * once they pass it, raising an event for each removed particle. OnEnable sizes a reusable
 * particle buffer, and LateUpdate reads the live particles into it, changes their velocity and
 * lifetime, and writes them back. When a playing system has no live particles left, onStop fires
 * and the system is stopped.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.game.views.currencies {

    [ExecuteInEditMode]
    [RequireComponent(typeof(ParticleSystem))]
    public class CurrencyAnimator : MonoBehaviour {
        [SerializeField] ParticleSystem m_particleSystem;
        [SerializeField] float m_speed = 1f;
        [SerializeField] Transform m_target;
        [SerializeField] float m_speedAcceleration = 0;
        ParticleSystem.Particle[] m_particles;

        [SerializeField] UnityEvent m_onParticleDestroyed = new UnityEvent();
        [SerializeField] UnityEvent m_onStop = new UnityEvent();

        public ParticleSystem system {
            get { return m_particleSystem; }
        }

        public int particlesCount {
            get { return m_particleSystem.particleCount; }
        }

        public UnityEvent onStop {
            get { return m_onStop; }
        }

        public UnityEvent onParticleDestroyed {
            get { return m_onParticleDestroyed; }
        }

        void OnEnable() {
            if (m_particleSystem == null) {
                enabled = false;
                return;
            }
            // The buffer holds up to the maximum particle count read at enable time, and
            // GetParticles fills at most that many.
            m_particles = new ParticleSystem.Particle[m_particleSystem.main.maxParticles];
        }

        void LateUpdate() {
            if (!m_target) {
                return;
            }

            if (!m_particleSystem.isPlaying) {
                return;
            }

            // This vector points from the target to the emitter, and the removal test below uses
            // it as the normal of a plane through the target.
            var targetToEmitter = transform.position - m_target.position;

            var aliveCount = m_particleSystem.GetParticles(m_particles);

            // This is reached once every emitted particle has been removed while the system still
            // reports playing.
            if (aliveCount == 0) {
                onStop.Invoke();
                m_particleSystem.Stop();
                return;
            }

            for (var i = 0; i < aliveCount; i++) {
                var particle = m_particles[i];
                var velocity = particle.velocity;
                var targetVelocity = (m_target.position - (particle.position)).normalized * m_speed;
                // Steering turns the current velocity toward a velocity of m_speed aimed at the
                // target, and with m_speedAcceleration at its default of 0 the velocity is
                // unchanged. Using unscaled time keeps the steering going when timeScale is 0.
                var velocityDirection = targetVelocity - velocity;

                particle.velocity = particle.velocity +
                                    (velocityDirection.normalized * Time.unscaledDeltaTime * m_speedAcceleration);


                // A particle is removed once it lies on or past the plane through the target that
                // faces the emitter. Example: with the emitter at (0,10,0), the target at the
                // origin and a particle at (1,-0.5,0), the dot product is -5, so the particle is
                // removed.
                if (Vector3.Dot(targetToEmitter, particle.position - m_target.position) <= 0) {
                    particle.remainingLifetime = 0;
                    m_onParticleDestroyed.Invoke();
                }

                // Particle is a struct, so the changed copy must be stored back before
                // SetParticles applies it.
                m_particles[i] = particle;
            }

            m_particleSystem.SetParticles(m_particles, aliveCount);
        }
    }

}
