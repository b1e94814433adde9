// Stand-in for UnityEngine.ParticleSystem (Unity engine): emitted particles that drift by their velocity and age out; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        // A view of the system's settings, as Unity's module structs are.
        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public int maxParticles
            {
                get { return m_system.m_MaxParticles; }
            }
        }

        // Unity's defaults: 1000 particles living 5 s, the system playing from the start (play on awake).
        private const float StartLifetime = 5f;

        [SerializeField]
        private int m_MaxParticles = 1000;

        [SerializeField]
        private bool m_IsPlaying = true;

        [NonSerialized]
        private List<Particle> m_particles;

        [NonSerialized]
        private float m_simulatedTime = -1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        public int particleCount
        {
            get { return Simulate().Count; }
        }

        public void Play()
        {
            m_IsPlaying = true;
        }

        // Stops emitting; live particles run out their lifetime.
        public void Stop()
        {
            m_IsPlaying = false;
        }

        // Particles start at the system's position at rest. Emitting also sets the system playing.
        public void Emit(int count)
        {
            var particles = Simulate();
            var position = transform.position;
            for (var i = 0; i < count && particles.Count < m_MaxParticles; i++)
            {
                particles.Add(new Particle { position = position, remainingLifetime = StartLifetime });
            }
            m_IsPlaying = true;
        }

        public int GetParticles(Particle[] particles)
        {
            var live = Simulate();
            var count = Math.Min(live.Count, particles.Length);
            live.CopyTo(0, particles, 0, count);
            return count;
        }

        // Replaces the live particles with the first size of these; those with no lifetime left die.
        public void SetParticles(Particle[] particles, int size)
        {
            var live = Simulate();
            live.Clear();
            for (var i = 0; i < size && i < particles.Length; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                {
                    live.Add(particles[i]);
                }
            }
        }

        // Moves the particles on to the current time: position by velocity, lifetime down, dead ones removed.
        private List<Particle> Simulate()
        {
            if (m_particles == null)
            {
                m_particles = new List<Particle>();
            }
            var now = Time.time;
            var dt = m_simulatedTime < 0f ? 0f : now - m_simulatedTime;
            if (now > m_simulatedTime)
            {
                m_simulatedTime = now;
            }
            if (dt > 0f)
            {
                for (var i = m_particles.Count - 1; i >= 0; i--)
                {
                    var p = m_particles[i];
                    p.position += p.velocity * dt;
                    p.remainingLifetime -= dt;
                    if (p.remainingLifetime <= 0f)
                    {
                        m_particles.RemoveAt(i);
                    }
                    else
                    {
                        m_particles[i] = p;
                    }
                }
            }
            return m_particles;
        }
    }
}
