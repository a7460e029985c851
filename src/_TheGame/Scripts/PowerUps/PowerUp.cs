/*
 * Base behaviour for pickups that apply a timed effect to the player. Awake registers a shared
 * aura effect with the player's FX controller and creates a detached pickup particle effect; the
 * object may return to the pool once that effect finishes. When a "Player"-tagged collider enters
 * the trigger, the PickUp coroutine is subscribed. It hides the pickup, plays sound, text and
 * particles, then, if allowed, calls ApplyEffect, waits duration seconds and calls ReverseEffect.
 * A DestroyPlayer game event ends an active effect early through StopEffect, and subclasses supply
 * the name, ApplyEffect and ReverseEffect.
 */
using System;
using System.Collections;
using _TheGame.Scripts;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.FX;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.Sound;
using DG.Tweening;
using MoreMountains.Tools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.PowerUps
{
    /**
     * Base for Power Ups and utility to display the power up title.
     */
    public abstract class PowerUp : MonoBehaviour, MMEventListener<MMGameEvent>, PoolableGameObjectObservable<PowerUp>
    {
        private const string PLAYER_TAG = "Player";
        /// <summary>
        /// Subscription to the running PickUp coroutine; disposing it stops the coroutine.
        /// </summary>
        private IDisposable cancelablePowerUp;
        public TextMeshPro displayText;
        public float duration;
        /// <summary>
        /// True only between ApplyEffect and ReverseEffect, so StopEffect reverses the effect at
        /// most once per pickup.
        /// </summary>
        private bool effectActivated;
        public GameObject objectToDeactivateAfterPickup;

        /// <summary>
        /// Cold observable: each Subscribe starts a fresh run of PickUp.
        /// </summary>
        private IObservable<Unit> pickUpCoroutine;
        public GameObject pickupEffect;
        private IPlayableEffect pickupEffectInstance;

        [SerializeField] private Gradient powerUpPickUpColor;
        [SerializeField] private PlayerVariable player;

        private PoolableObjectHelper<PowerUp> poolableHelper;
        public GameObject powerUpFX;
        public AudioClip SoundFX;

        public bool IsEnding { get; set; }

        private MoverBetweenLimits Mover { get; set; }

        protected abstract string GetPowerUpName();
        protected abstract void ReverseEffect();
        protected abstract void ApplyEffect();
        /// <summary>
        /// Seconds before the effect ends at which the aura starts blinking.
        /// </summary>
        public float timeBeforeBlink = 3f;

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            // Maps the event's name string back to its GameEventTypes value.
            var eventType = GameEventUtil.GameEventByName(gameEvent.EventName);
            if (eventType == GameEventTypes.DestroyPlayer)
            {
                StopEffect();
            }
        }

        public IObservable<PowerUp> WhenReadyToReturn()
        {
            return poolableHelper.WhenReadyToReturn();
        }

        public void ReturnToPool()
        {
            poolableHelper.ReturnToPool();
        }

        private void Awake()
        {
            InitPowerUpFxAura(powerUpFX);
            pickupEffectInstance = InstantiatePlayableEffect(pickupEffect);

            var playbackEnd = pickupEffectInstance.FinishedPlaying();
            // The pool helper learns that the object can be returned when the pickup particles
            // finish playing.
            IObservable<PowerUp> whenReturn = playbackEnd.Select(_ => this);
            poolableHelper = new PoolableObjectHelper<PowerUp>(this, whenReturn);

            Mover = gameObject.AddComponent<MoverBetweenLimits>();

            // When PlayerDestoyed fires, the pickup plays its particles where it stands and goes
            // back to the pool.
            gameObject.AddComponent<ExecuteActionOnGameEvent>().ToExecute(() =>
            {
                InstantiatePickUpEffect();
                ReturnToPool();
            }).OnEvent(GameEventTypes.PlayerDestoyed);

            pickUpCoroutine = Observable.FromCoroutine(PickUp, false);
        }

        private IPlayableEffect InstantiatePlayableEffect(GameObject prefab)
        {
            GameObject instance = Instantiate(prefab);
            ParticlesFx particlesFx = instance.GetComponent<ParticlesFx>();

            // When a gradient is set, it is assigned to the ParticlesFxWithColorGradient on the
            // effect, so the prefab must carry that component.
            if (powerUpPickUpColor != null)
            {
                var particlesFxWithColorGradient = particlesFx.GetComponent<ParticlesFxWithColorGradient>();
                particlesFxWithColorGradient.Color = powerUpPickUpColor;
            }

            instance.transform.SetParent(null);

            return instance.GetComponent<IPlayableEffect>();
        }

        private void InitPowerUpFxAura(GameObject fxPrefab)
        {
            var powerUpName = GetPowerUpName();

            var playerPowerUpFxController = player.Value.PlayerPowerUpFXController;

            // Only the first power up of a given name registers an aura; later instances return
            // here and use the registered one.
            if (playerPowerUpFxController.HasPowerUp(powerUpName)) return;

            GameObject prefabInstance = Instantiate(fxPrefab);
            ParticlesFx particlesFx = prefabInstance.GetComponent<ParticlesFx>();

            // Blink start time: a duration of 10 and a timeBeforeBlink of 3 start blinking at 7
            // seconds.
            var timeToBlink = duration - timeBeforeBlink;
            var powerUpAuraFx = new PowerUpAuraFx(player, particlesFx, timeToBlink);

            playerPowerUpFxController.registerPowerUp(powerUpName, powerUpAuraFx);
        }

        private void OnEnable()
        {
            this.MMEventStartListening<MMGameEvent>();
            // Reactivates the visual object that a previous pickup hid, so a pooled instance shows
            // again.
            Init();
        }

        private void Init()
        {
            objectToDeactivateAfterPickup.SetActive(true);
        }

        private void OnDestroy()
        {
            this.MMEventStopListening<MMGameEvent>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag(PLAYER_TAG)) return;

            DeactivateMainObjectAfterPickUp();

            cancelablePowerUp = pickUpCoroutine.Subscribe();

            MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.PickUpPowerUp.ToString()));
        }

        private IEnumerator PickUp()
        {
            DeactivateMainObjectAfterPickUp();
            PlayPickUpSoundFX();
            DisplayPowerUpText();
            InstantiatePickUpEffect();

            // When this is false, only the pickup feedback runs; no effect is applied, and
            // FinishPowerUp is still called.
            if (CanStartPowerUpEffect())
            {
                IsEnding = true;

                InstantiatePowerUpFX();
                ApplyEffect();

                effectActivated = true;

                // WaitForSeconds uses scaled time, so the effect lasts duration seconds of game
                // time.
                yield return new WaitForSeconds(duration);

                ReverseEffect();

                effectActivated = false;
            }

            DestroyPowerUpFX();
            FinishPowerUp();
        }

        public void StopEffect()
        {
            // Does nothing unless an effect is applied, for example when the player is destroyed
            // outside the timed window.
            if (!effectActivated) return;

            // DestroyPowerUpFX disposes the coroutine subscription before ReverseEffect runs, so
            // the waiting coroutine never reaches its own ReverseEffect.
            DestroyPowerUpFX();
            ReverseEffect();
            effectActivated = false;
            FinishPowerUp();
        }

        private void PlayPickUpSoundFX()
        {
            if (SoundFX != null)
                SoundManager.Instance.PlayEffect(SoundFX);
        }

        protected virtual void DestroyPowerUpFX()
        {
            player.Value.PlayerPowerUpFXController.StopPowerUp(GetPowerUpName());

            if (cancelablePowerUp == null) return;
            cancelablePowerUp.Dispose();
        }

        protected virtual void InstantiatePowerUpFX()
        {
            GetCurrentPlayer().PlayerPowerUpFXController.startPowerUp(GetPowerUpName());
        }

        private void InstantiatePickUpEffect()
        {
            if (pickupEffectInstance == null) return;
            pickupEffectInstance.PlayEffect(transform.position);
        }

        private void DeactivateMainObjectAfterPickUp()
        {
            if (objectToDeactivateAfterPickup != null)
                objectToDeactivateAfterPickup.SetActive(false);
        }

        private void DisplayPowerUpText()
        {
            var text = displayText;
            if (text == null) return;

            // Detaching the text keeps it visible and in place after the pickup object is hidden
            // or returned.
            text.transform.SetParent(null);
            text.transform.position = transform.position;
            text.gameObject.SetActive(true);
            // The text grows to scale 2 and rises 4 units over 0.7 s while fading out over 1.75 s,
            // then hides itself.
            text.transform.DOScale(2f, 0.7f);
            text.transform.DOMove(new Vector3(0, 4, 0), 0.7f).SetRelative();
            text.alpha = 1f;
            text.DOFade(0f, 1.75f).onComplete += () => { text.gameObject.SetActive(false); };
        }

        protected virtual bool CanStartPowerUpEffect()
        {
            return true;
        }

        /// <summary>
        /// Hook that runs after the effect ends, after it is stopped early, or when no effect
        /// started.
        /// </summary>
        protected virtual void FinishPowerUp()
        {
        }

        protected PlayerCharacter GetCurrentPlayer()
        {
            return player.Value;
        }
    }
}
