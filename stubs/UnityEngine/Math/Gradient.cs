// Stand-in for the engine's Gradient and its keys (UnityEngine): blended colour and alpha keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set { m_ColorKeys = (GradientColorKey[])value.Clone(); Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set { m_AlphaKeys = (GradientAlphaKey[])value.Clone(); Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            var c = Blend(m_ColorKeys, time, k => k.time, k => (Vector4)k.color, Color.white);
            var a = Blend(m_AlphaKeys, time, k => k.time, k => new Vector4(k.alpha, 0, 0, 0), Vector4.one);
            return new Color(c.x, c.y, c.z, a.x);
        }

        static Vector4 Blend<T>(T[] keys, float t, Func<T, float> time, Func<T, Vector4> val, Vector4 none)
        {
            if (keys.Length == 0) return none;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                float t0 = time(keys[i - 1]), t1 = time(keys[i]);
                // Colour and alpha always blend linearly between neighbouring keys; the engine's
                // Gradient also has a fixed mode that steps from key to key.
                if (t <= t1) return t1 > t0 ? Vector4.Lerp(val(keys[i - 1]), val(keys[i]), (t - t0) / (t1 - t0)) : val(keys[i]);
            }
            return val(keys[keys.Length - 1]);
        }
    }
}
