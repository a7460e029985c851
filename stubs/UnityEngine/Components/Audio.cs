// Stand-in for the engine's AudioClip, AudioSource and AudioListener (UnityEngine): silent, but keeps play state and timing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Frequency;

        AudioClip() { }

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        /// <summary>
        /// The channels and stream arguments are dropped, and only samples and frequency are kept
        /// for length. Unity's clip keeps its channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] float m_Volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float playEnd, oneShotEnd = float.NegativeInfinity;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        // Playing for the clip's length (over |pitch|) of unscaled time; forever when looping.
        public bool isPlaying =>
            (playing && (loop || Time.unscaledTime < playEnd)) || Time.unscaledTime < oneShotEnd;

        static float Duration(AudioClip c, float pitch) =>
            pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(pitch);

        public void Play()
        {
            playing = clip != null && (enabled && gameObject.activeInHierarchy);
            if (playing) playEnd = Time.unscaledTime + Duration(clip, pitch);
        }

        public void Stop() { playing = false; oneShotEnd = float.NegativeInfinity; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !(enabled && gameObject.activeInHierarchy)) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + Duration(clip, pitch));
        }

        void OnDisable() => Stop();
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get => s_Volume; set => s_Volume = Mathf.Clamp01(value); }
    }
}
