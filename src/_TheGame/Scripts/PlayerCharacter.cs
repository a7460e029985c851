/*
 * Runs the player ship. Awake sets up its stats, its destruction effect and the shared power-up FX
 * controller, and Start registers the ship in the PlayerVariable. The ship listens for game events
 * only while enabled: StartPlaying turns on the trail, shooting and forward movement, and
 * PickUpPowerUp plays a roll on the pivot. DestroyPlayer stops shooting, plays the effects,
 * destroys the object and then notifies listeners.
 */
using System;
using System.Linq;
using _TheGame.Scripts;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.FX;
using DG.Tweening;
using MoreMountains.Tools;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class PlayerCharacter : MonoBehaviour,MMEventListener<MMGameEvent>

    {
        public GameObject trail;
        public Transform[] collisionDetectionPoint;
        public Transform model;
        public Transform PivotTransform;
        public Bounds Bounds { get; private set; }
        public PlayerParameters Parameters;
        
        private AutoShooter autoShooter;
        [SerializeField]
        private AudioClip playerDestoyedSound;
    
        public bool IsPlaying { get; private set; }
        
        private IPlayableEffect playerDestroyedFx;
        public Action OnPlayerDestroyed;
    
        public PlayerPowerUpFXController PlayerPowerUpFXController { get; private set; }
        public PlayerStatsManager StatsManager { get; private set; }

        private void Awake()
        {   
            // The bounds are read once here, in world space, and are not refreshed when the player
            // moves.
            Bounds = GetComponent<BoxCollider>().bounds;
            
            InitPlayerDestroyedFx(Parameters.PlayerDestroyedFxPrefab);
            PlayerPowerUpFXController = Parameters.Player.PlayerPowerUpFXController;
            
            IsPlaying = false;

            // The factory reads both reactive multipliers each time the stats manager rebuilds the
            // stats, so every rebuild uses their current values.
            StatsManager = new PlayerStatsManager(() => new PlayerStats(
                Parameters.DamageMultiplier.Value,
                Parameters.SpeedMultiplier.Value));
        }

        private void InitPlayerDestroyedFx(ParticlesFx playerDestroyedFxPrefab)
        {
            // The effect is instantiated without a parent, so it can still play after this object
            // is destroyed.
            playerDestroyedFx = Instantiate(playerDestroyedFxPrefab);
        }
        

        private void Start()
        {
            trail.SetActive(false);
            // Publishes this instance as the current player, and PlayerPowerUpFXController reads
            // its position from here.
            Parameters.Player.Value = this;
            GetAutoShooter();
        }

        private AutoShooter GetAutoShooter()
        {
            if (autoShooter == null)
            {
                autoShooter = GetComponent<AutoShooter>();
            }

            return autoShooter;
        }

        private void OnEnable()
        {
            this.MMEventStartListening();
        }

        private void OnDisable()
        {
            this.MMEventStopListening();
            IsPlaying = false;
        }

        public void StartPlaying()
        {
            if (!trail.activeInHierarchy)
            {
                trail.SetActive(true);
            }
            GetAutoShooter().StartShooting();
            // A ForwardMover is added only if the object lacks one, so repeated StartPlaying calls
            // reuse the same mover.
            ForwardMover forwardMover= gameObject.GetComponent<ForwardMover>();
            if (forwardMover == null)
            {
                forwardMover = gameObject.AddComponent<ForwardMover>();
            }

            forwardMover.WithAceleration = true;
            forwardMover.moveVelocity = Parameters.ScrollVelocity;
            IsPlaying = true;
        }

        public void DestroyPlayer()
        {
            GetAutoShooter().StopShooting();
            // The effects are started before Destroy, while the transform still gives the ship's
            // position.
            StartDestroyFXs();
            Destroy(gameObject);
            OnPlayerDestroyed.Invoke();
            MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.PlayerDestoyed.ToString()));
        }

        private void StartDestroyFXs()
        {
            playerDestroyedFx.PlayEffect(transform.position);
            Sound.SoundManager.Instance.PlayEffect(playerDestoyedSound);
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
           
            // Events other than StartPlaying and PickUpPowerUp are ignored.
            switch (GameEventUtil.GameEventByName(gameEvent.EventName))
            {
                case GameEventTypes.StartPlaying:
                    StartPlaying();
                    break;
                case GameEventTypes.PickUpPowerUp:
                    RotateEffect();
                    break;
            }
        }

        private void RotateEffect()
        {
            // Z bob: +1.05, then -2.1, then +1.05 over 0.5 s, a net move of 0, so the pivot ends
            // where it began.
            Sequence bobSequence = DOTween.Sequence();
            bobSequence.Append(PivotTransform.DOLocalMoveZ(1.05f, 0.125f).SetEase(Ease.Linear).SetRelative())
                .Append(PivotTransform.DOLocalMoveZ(-2.1f, 0.25f).SetEase(Ease.Linear).SetRelative())
                .Append(PivotTransform.DOLocalMoveZ(+1.05f, 0.125f).SetEase(Ease.Linear).SetRelative());

            
            Sequence rollSequence = DOTween.Sequence();
            // A relative -360 degree roll on X over 0.5 s, so the pivot's orientation ends
            // unchanged.
            rollSequence.Append(PivotTransform.DOLocalRotate(new Vector3(-360f,0f, 0f), 0.5f,RotateMode.Fast )
                    .SetEase(Ease.Linear)
                    .SetRelative()
                    .SetLoops(1, LoopType.Restart)
            );
            
            // Inserted at time 0 to run alongside the roll: it rises 0.7 in 0.25 s and yoyos back,
            // so the Y offset is also 0 after 0.5 s.
            rollSequence.Insert(0,PivotTransform.DOLocalMoveY(0.7f, 0.25f).SetEase(Ease.InOutCirc)
                .SetRelative()
                .SetLoops(2,LoopType.Yoyo)
            );
            rollSequence.Join(bobSequence).Play();

        }
    }
}
