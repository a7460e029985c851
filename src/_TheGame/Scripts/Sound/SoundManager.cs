/*
 * Central audio player kept as a single instance. Effects go either through a fixed source whose
 * pitch follows time scale or through a second source with random pitch, and music crossfades
 * between a list of named sources. Two throttles cut repeated effects: one by a minimum time gap
 * for two known clip names, one by a short-lived play count per clip name. Volumes and enabled
 * flags live on the instance, and GetRealEffectsVolume and GetRealMusicVolume turn them into the
 * volume actually used, which is 0 when disabled. Music keeps the committed track (lastTrackIndex)
 * apart from the requested one (playingTrackIndex) until a fade ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

namespace _TheGame.Scripts.Sound
{
    public class SoundManager : MonoBehaviour
    {
        private const string SHOOT_SOUND_NAME = "CubeHit";
        private const string CUBE_DESTROY_SOUND_NAME = "CubeDestroy";
        public static SoundManager Instance;

        // Audio source variables
        [SerializeField]private float lowPitchRange = .95f;
        [SerializeField]private float highPitchRange = 1.05f;
        [SerializeField]private AudioSource dynamicEffectSource;
        [SerializeField]private AudioSource staticEffectSource;
        /// <summary>
        /// Volume step per fade tick. fadeTime is the wait between ticks.
        /// </summary>
        [SerializeField]private float fadeAmount = .05f;
        [SerializeField]private float fadeTime = .05f;

        // Effect settings
        public float EffectsVolume;
        public float MusicVolume;
        public bool MusicEnabled;
        public bool EffectsEnabled;

        // Music settings
        [SerializeField]private List<AudioSource> musicSources;
        private bool isPlaying;
        private int playingTrackIndex;
        private int lastTrackIndex;
        private string playingTrackName = "Nothing";
        private string lastTrackName = "Nothing";

        //Limited Play Settings
        private readonly Collections.Map.Map<string, int> currentlyPlayingAmountMap = Collections.Map.Map.Empty<string, int>();
        /// <summary>
        /// Wall-clock deadlines for the two throttled clips. Starting at now lets the first play go
        /// through.
        /// </summary>
        DateTime nextAllowedTimeToPlayCubeHit = DateTime.UtcNow;
        DateTime nextAllowedTimeToPlayCubeDestroy = DateTime.UtcNow;

        #region Setter Methods

        void Awake()
        {
            // The first instance to wake becomes the shared one. Later copies destroy their whole
            // GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void PlayEffect(AudioClip clip)
        {
            staticEffectSource.PlayOneShot(clip, Instance.GetRealEffectsVolume());
        }

        void Update()
        {
            // Keeps static effects in step with game speed. For example, time scale 0.5 halves
            // pitch and playback speed, and 0 freezes them.
            staticEffectSource.pitch = Time.timeScale;
        }

        public void PlayEffectLimetedByTime(AudioClip clip, double milliSecondsUntilNextPlay = 50)
        {
            // Only the two named clips are played here; any other clip is skipped. Each has its
            // own deadline, so with the default 50 ms a second hit 30 ms after the first is
            // dropped.
            if (clip.name == SHOOT_SOUND_NAME && nextAllowedTimeToPlayCubeHit <= DateTime.UtcNow)
            {
                PlayEffect(clip);
                nextAllowedTimeToPlayCubeHit = DateTime.UtcNow.AddMilliseconds(milliSecondsUntilNextPlay);   
            } else if (clip.name == CUBE_DESTROY_SOUND_NAME && nextAllowedTimeToPlayCubeDestroy <= DateTime.UtcNow) 
            {
                PlayEffect(clip);
                nextAllowedTimeToPlayCubeDestroy = DateTime.UtcNow.AddMilliseconds(milliSecondsUntilNextPlay);   
            }
        }
        
        /// <summary>
        /// The first use plays the clip and starts the count at 1. Later calls play it only while
        /// the count is at most the limit, and each one raises the count.
        /// </summary>
        public void PlayEffectLimetedByNumber(AudioClip clip, int limitAtTheSameTime = 1)
        {
            var clipName = clip.name;

            // Example with limit 1: the second call sees 1 ≤ 1, plays, and raises the count to 2.
            // A third call within 0.01 s sees 2 and is dropped until the countdown lowers the
            // count. The first-use path starts no countdown, so the count rests at 1.
            var clipCount = currentlyPlayingAmountMap.Get(clipName);
            clipCount
                .Do(amount =>
                {
                    if (amount <= limitAtTheSameTime)
                    {
                        PlayEffect(clip);
                        CountPlayForLimit(clipName);
                    }
                })
                .DoWhenAbsent(() =>
                {
                    PlayEffect(clip);
                    currentlyPlayingAmountMap[clipName] = 1;
                });
        }

        private void CountPlayForLimit(string clipName)
        {
            currentlyPlayingAmountMap[clipName] = currentlyPlayingAmountMap[clipName] + 1;
            StartCountdownToSubstractClipCountFromMap(clipName);
        }

        private void StartCountdownToSubstractClipCountFromMap(string clipName)
        {
            // Fixed 0.01 s window, not the clip's real length.
            var clipDuration = 0.01;
            IDisposable timerSubscription = null;
            // The timer emits once and completes. The completion handler undoes the increment and
            // releases the subscription.
            timerSubscription = Observable
                .Timer(TimeSpan.FromSeconds(clipDuration))
                .Subscribe(_  => { },
                    () =>
                    {
                        currentlyPlayingAmountMap[clipName] = currentlyPlayingAmountMap[clipName] - 1;
                        timerSubscription.Dispose();
                    });
        }

        public void RandomizeEffects(params AudioClip[] clips)
        {
            // The int overload excludes the upper bound, so the index runs from 0 to Length - 1.
            // An empty array has no valid index.
            var randomIndex = UnityEngine.Random.Range(0, clips.Length);
            var randomPitch = UnityEngine.Random.Range(lowPitchRange, highPitchRange);
            dynamicEffectSource.pitch = randomPitch;
            dynamicEffectSource.clip = clips[randomIndex];
            dynamicEffectSource.volume = Instance.GetRealEffectsVolume();
            dynamicEffectSource.Play();
        }

        public void PlayDemoSoundEffect()
        {
            // Replays the dynamic source's current clip at the raw EffectsVolume rather than
            // GetRealEffectsVolume. It does nothing while the clip is still playing, so repeated
            // calls do not restart it.
            if (dynamicEffectSource.isPlaying == false)
            {
                dynamicEffectSource.volume = Instance.EffectsVolume;
                dynamicEffectSource.Play();
            }
        }

        public void SetEffectsEnabled(bool isEnabled)
        {
            Instance.EffectsEnabled = isEnabled;
        }

        public void SetMusicEnabled(bool isEnabled)
        {
            Instance.MusicEnabled = isEnabled;
            // Applies at once to the selected track only; other sources keep their volume.
            Instance.musicSources[Instance.playingTrackIndex].volume = isEnabled ? MusicVolume : 0;
        }

        public void ChangeEffectsVolume(float newVolume)
        {
            Instance.EffectsVolume = newVolume;
        }

        public void ChangeMusicVolume(float newVolume)
        {
            Instance.musicSources[Instance.playingTrackIndex].volume = Instance.MusicVolume = newVolume;
        }

        public float GetRealEffectsVolume()
        {
            return Instance.EffectsEnabled ? Instance.EffectsVolume : 0;
        }

        public float GetRealMusicVolume()
        {
            return Instance.MusicEnabled ? Instance.MusicVolume : 0;
        }
        #endregion

        #region Fading Music
        
        public void PlayBackgroundMusic(string objectName)
        {
            if (musicSources.Count <= 0)
            {
                return;
            }

            SetTrack(objectName);
            PlayTrack();
        }

        private void PlayTrack()
        {
            // A request for the committed track while music is playing is ignored, so that track
            // keeps its volume and position.
            var playingTheSameTrack = isPlaying && playingTrackIndex == lastTrackIndex;
            if (playingTheSameTrack)
            {
                return;
            }

            if (isPlaying)
            {
                StartCoroutine(FadeOutOldMusic_FadeInNewMusic());
                return;
            }

            StartCoroutine(FadeInNewMusic());
        }

        private void SetTrack(string objectName)
        {
            for (int i = 0; i < musicSources.Count; i++)
            {
    
                // Matches by GameObject name. With no match, playingTrackIndex keeps its previous
                // value.
                if (musicSources[i].name == objectName)
                { 
                    playingTrackIndex = i;
                    playingTrackName = objectName;
                    break;
                }
            }
        }

        private IEnumerator FadeOutOldMusic_FadeInNewMusic()
        {
            musicSources[playingTrackIndex].volume = 0;
            musicSources[playingTrackIndex].Play();
            
            // Each tick raises the new track and lowers the old one by fadeAmount until the new
            // one reaches the target. For example, a target of 0.5 with 0.05 steps takes about 10
            // ticks, roughly 0.5 s at a fadeTime of 0.05. A target of 0 skips the loop and cuts
            // the old track at once.
            while (musicSources[playingTrackIndex].volume < Instance.GetRealMusicVolume())
            {
                musicSources[lastTrackIndex].volume -= fadeAmount;
                musicSources[playingTrackIndex].volume += fadeAmount;
                yield return new WaitForSeconds(fadeTime);
            }

            musicSources[lastTrackIndex].volume = 0;
            musicSources[lastTrackIndex].Stop();

            // The new track is committed only after the fade, so StopMusic and ResumeMusic act on
            // the old one until then.
            lastTrackIndex = playingTrackIndex;
            lastTrackName = playingTrackName;
            isPlaying = true;
        }
        
        private IEnumerator FadeInNewMusic()
        {
            // Committed before fading, so PlayTrack ignores a repeat request for this track during
            // the fade-in.
            lastTrackIndex = playingTrackIndex;
            lastTrackName = playingTrackName;
            isPlaying = true;
            musicSources[playingTrackIndex].volume = 0;
            musicSources[playingTrackIndex].Play();
            
            while (musicSources[playingTrackIndex].volume < Instance.GetRealMusicVolume())
            {
                musicSources[playingTrackIndex].volume += fadeAmount;
                yield return new WaitForSeconds(fadeTime);
            }
        }

        public void StopMusic()
        {
            // Acts on the committed track and leaves isPlaying set, so a later track change
            // crossfades rather than fades in.
            musicSources[lastTrackIndex].Stop();
        }

        public void ResumeMusic()
        {
            musicSources[lastTrackIndex].Play();
        }

        #endregion
    }
}
