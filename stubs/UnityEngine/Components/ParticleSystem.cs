// Stand-in for the engine's ParticleSystem (UnityEngine): no particles, only play state, timing and module settings.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(new Gradient());
        /// <summary>
        /// This starts false and only Play sets it. There is no playOnAwake, so a system does not
        /// start when its object becomes active, unlike Unity, where playOnAwake is on by default.
        /// </summary>
        [NonSerialized] bool playing;
        [NonSerialized] float elapsed;

        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        // Plays main.duration of scaled time, forever when main.loop.
        public bool isPlaying => playing && (m_Loop || elapsed < m_Duration);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!isPlaying) elapsed = 0f;
            playing = true;
            if (withChildren) ForChildren(p => p.Play(false));
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            if (withChildren) ForChildren(p => p.Clear(false));
        }

        void ForChildren(Action<ParticleSystem> action)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>())
                if (p != this) action(p);
        }

        void Update()
        {
            if (playing) elapsed += Time.deltaTime;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient color { get => ps.m_ColorOverLifetime; set => ps.m_ColorOverLifetime = value; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] Color m_Color;
            [SerializeField] Gradient m_Gradient;

            public MinMaxGradient(Color color) { m_Color = color; m_Gradient = null; }
            /// <summary>
            /// There is no mode property. To tell a gradient from a single colour, check gradient
            /// for null, because color still reads white. Unity exposes the kind as mode.
            /// </summary>
            public MinMaxGradient(Gradient gradient) { m_Color = Color.white; m_Gradient = gradient; }

            public Color color => m_Color;
            public Gradient gradient => m_Gradient;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }
}
