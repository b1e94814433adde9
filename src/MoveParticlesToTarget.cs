/*
 * Steers the attached system's particles toward a target each frame and removes any that come
 * within m_destroyDistance of it. Particles are read into a buffer sized on enable, adjusted, and
 * written back. This component raises no events and never stops the system.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class MoveParticlesToTarget : MonoBehaviour {
    [SerializeField] ParticleSystem m_particleSystem;
    [SerializeField] float m_speed = 1f;
    [SerializeField] float m_speedAcceleration = 0;
    [SerializeField] float m_destroyDistance = 0.1f;
    [SerializeField] Transform m_target;
    ParticleSystem.Particle[] m_particles;

    void OnEnable() {
        if (m_particleSystem == null) {
            enabled = false;
            return;
        }
        m_particles = new ParticleSystem.Particle[m_particleSystem.main.maxParticles];
    }

    void LateUpdate() {
        // m_particleSystem is not null here, because OnEnable disables the component when it is.
        if (!m_particleSystem.isPlaying) {
            return;
        }

        if (!m_target) {
            return;
        }

        var aliveCount = m_particleSystem.GetParticles(m_particles);
        for (var i = 0; i < aliveCount; i++) {
            var particle = m_particles[i];
            var velocity = particle.velocity;
            var targetVelocity = (m_target.position - (particle.position)).normalized * m_speed;
            var velocityDirection = targetVelocity - velocity;

            // The velocity turns toward a speed of m_speed aimed at the target, changing at
            // m_speedAcceleration per unscaled second.
            particle.velocity = particle.velocity +
                                (velocityDirection.normalized * Time.unscaledDeltaTime * m_speedAcceleration);

            // Comparing squared distances avoids a square root, so the default of 0.1 is checked
            // against 0.01.
            if (Vector3.SqrMagnitude(m_target.position - particle.position) <
                m_destroyDistance * m_destroyDistance) {
                particle.remainingLifetime = 0;
            }

            // Particle is a struct, so the changed copy must be written back into the buffer
            // before SetParticles applies it.
            m_particles[i] = particle;
        }

        m_particleSystem.SetParticles(m_particles, aliveCount);
    }
}
