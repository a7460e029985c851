// Stand-in for the Corgi Engine's SoundManager (MoreMountains.CorgiEngine): plays one-shot sounds through a hidden AudioSource.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;

        // The scene's manager once awake; otherwise a hidden one made on first use (recreated after a reset).
        public static SoundManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("CorgiSoundManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SoundManager>();
                }
                return instance;
            }
        }

        private AudioSource source;

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        // Plays the clip once (position is irrelevant headless) and returns the source playing it.
        public AudioSource PlaySound(AudioClip clip, Vector3 position)
        {
            if (source == null) source = gameObject.AddComponent<AudioSource>();
            source.PlayOneShot(clip);
            return source;
        }
    }
}
