// Stand-in for Unity 5's ParticleSystem (flat API): keeps its settings and a list of particles that age by their lifetime but do not move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private const int MaxParticles = 1000;

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 color { get; set; }
            public float size { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
        }

        [NonSerialized] private List<Particle> particles;
        [NonSerialized] private bool playing;

        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float emissionRate { get; set; } = 10f;
        public bool playOnAwake { get; set; } = true;

        private List<Particle> Particles
        {
            get { return particles ?? (particles = new List<Particle>()); }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public int particleCount
        {
            get { return Particles.Count; }
        }

        /// <summary>
        /// Only sets the flag: a playing system here emits nothing by itself, and only Emit adds
        /// particles, with zero position and velocity; Unity's emits emissionRate particles per
        /// second, moving at startSpeed.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
            Particles.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && Particles.Count < MaxParticles; i++)
            {
                Particle p = new Particle();
                p.color = startColor;
                p.size = startSize;
                p.lifetime = startLifetime;
                p.startLifetime = startLifetime;
                Particles.Add(p);
            }
        }

        public int GetParticles(Particle[] target)
        {
            int count = Math.Min(target.Length, Particles.Count);
            Particles.CopyTo(0, target, 0, count);
            return count;
        }

        public void SetParticles(Particle[] source, int size)
        {
            Particles.Clear();
            int count = Math.Min(Math.Min(source.Length, size), MaxParticles);
            for (int i = 0; i < count; i++)
            {
                Particles.Add(source[i]);
            }
        }

        protected internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                playing = true;
            }
        }

        protected internal override void EngineDisable()
        {
            playing = false;
            Particles.Clear();
        }

        protected internal override void EngineFrame()
        {
            float dt = Time.deltaTime;
            List<Particle> list = Particles;
            for (int i = 0; i < list.Count; i++)
            {
                Particle p = list[i];
                p.lifetime -= dt;
                list[i] = p;
            }
            list.RemoveAll(p => p.lifetime <= 0f);
        }
    }
}
