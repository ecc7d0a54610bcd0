// Stand-in for the game engine's particle system (ParticleSystem, ParticleSystemRenderer) (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Mimics the particle system as state only: play, pause and stop flags and timing are kept and
    /// passed on to child systems, but no particles exist.
    /// </summary>
    public enum ParticleSystemSimulationSpace { Local, World }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh }

    // Inert: no particle is drawn; a system plays on awake, and from Play until Stop, or for duration + startLifetime if it doesn't loop.
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public Color32 color { get; set; }
        }

        public bool loop = true;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        public float startRotation;
        public float startSize = 1f;
        public float startSpeed = 5f;
        public Color startColor = new Color(1f, 1f, 1f, 1f);
        public float startDelay;
        public float duration = 5f;
        public float playbackSpeed = 1f;
        public int maxParticles = 1000;
        public float time;
        public ParticleSystemSimulationSpace simulationSpace;
        bool m_playing, m_paused;
        float m_playStart;

        public bool isPlaying { get { return m_playing && (loop || Time.time - m_playStart < duration + startLifetime); } }
        public bool isPaused { get { return m_paused; } }
        public bool isStopped { get { return !isPlaying && !m_paused; } }
        /// <summary>
        /// Always 0 in this stub, and GetParticles and Emit likewise produce nothing, unlike Unity,
        /// where emitted particles are counted and returned.
        /// </summary>
        public int particleCount { get { return 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_playing = true; m_playStart = Time.time; m_paused = false; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_playing = false; m_paused = false; time = 0f; ForChildren(withChildren, p => p.Stop(false)); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (m_playing) { m_playing = false; m_paused = true; } ForChildren(withChildren, p => p.Pause(false)); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { ForChildren(withChildren, p => p.Clear(false)); }
        public bool IsAlive() { return IsAlive(true); }
        /// <summary>
        /// withChildren is ignored in this stub, so the answer is only this system's own isPlaying,
        /// while Unity also counts child systems that are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren) { return isPlaying; }
        internal override void BecameLive() { if (playOnAwake) Play(false); }
        public void Emit(int count) { }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }

        void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || transform == null) return;
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) action(p);
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode;
        public float lengthScale = 2f;
        public float velocityScale;
    }
}
