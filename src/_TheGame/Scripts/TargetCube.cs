/*
 * A pooled target block with hit points. Each hit from an object carrying Damage lowers its HP,
 * recolours it and relabels it. At zero HP it plays a destroy effect, flags itself destroyed and
 * deactivates. Awake wires the trigger colliders, the destroy effect, the colour changer and a
 * game-event listener, and Init or InitAsUndergroundCube must then set up HP and callbacks after
 * every rent from the pool. The destroyed reactive flag drives OnDestroyAsyncAction, and OnEnable
 * clears it when the cube is reused. A separate player-contact collider reports the collision and
 * raises the DestroyPlayer game event.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.FX;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Utils;
using MoreMountains.Tools;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class TargetCube : MonoBehaviour, PoolableGameObjectObservable<TargetCube>, PoolReturnable
    {
        [SerializeField] private Gradient gradient;
        /// <summary>
        /// This is added as a component in Awake, and the underground rise uses it.
        /// </summary>
        public ObstacleMoveController MoveController { get; private set; }

        public Gradient GetGradient()
        {
            return gradient;
        }

        [SerializeField] private TextMeshPro hitPointsLabel;

        [SerializeField] private GameObject destroyEffect;
        [SerializeField] private Collider targetCollider;
        [SerializeField] private Collider destroyPlayerCollider;

        /// <summary>
        /// One effect instance per cube is created in Awake and replayed on every destruction.
        /// </summary>
        private IPlayableEffect destroyEffectInstance;


        [SerializeField] private AudioClip cubeHitSound;
        [SerializeField] private AudioClip cubeDestroySound;

        [SerializeField] private Rigidbody rigidBody;
        [SerializeField] private Mesh[] colorMeshes;

        /// <summary>
        /// Both callbacks are set by Init and invoked directly on hits and player contact, so Init
        /// must run before either can happen.
        /// </summary>
        private Action<int> onHitByShot;
        private Action<string> onPlayerCollision;

        public ColorChanger colorChanger;

        protected void OnEnable()
        {
            // OnEnable runs after Awake on first activation, so destroyed already exists here.
            // Clearing it lets a cube taken back from the pool be hit again.
            destroyed.Value = false;
        }

        private int maximumHp = 1;
        private int minimumHp = 1;
        private string obstacleIdentifier = "Unidentified";
        private PoolableObjectHelper<TargetCube> poolableHelper;

        private void Awake()
        {
            // Components are added at runtime, so the prefab must not already depend on having
            // them.
            MoveController = this.gameObject.AddComponent<ObstacleMoveController>();
            
            destroyed = new BoolReactiveProperty(false);
            destroyEffectInstance = InstantiateDestroyEffect();
            InitializeColliders();
            colorChanger = new ColorChangerByMeshes(mesh, colorMeshes);

            poolableHelper = new PoolableObjectHelper<TargetCube>(this);
            var destroyer = this.gameObject.AddComponent<ExecuteActionOnGameEvent>();
            // On PlayerDestoyed the cube destroys itself with effects, using the time range 0.2 to
            // 1 passed to InRangeOfTime.
            destroyer.ToExecute(() => DestroyCubeWithFX())
                .OnEvent(GameEventTypes.PlayerDestoyed)
                .InRangeOfTime(0.2f, 1f);
        }

        private void InitializeColliders()
        {
            targetCollider.OnTriggerEnterAsObservable().Subscribe((Collider other) =>
            {
                // Damage effects are placed at the hitting object's position, not the cube's.
                HandleCollision(other.gameObject, other.transform.position);
            }).AddTo(gameObject);

            destroyPlayerCollider.OnTriggerEnterAsObservable().Subscribe(DestroyIfPlayerCollided).AddTo(gameObject);
        }

        private void DestroyIfPlayerCollided(Collider other)
        {
            if (!other.gameObject.CompareTag("Player"))
            {
                return;
            }

            // The spawner callback runs before the DestroyPlayer event is broadcast, with the
            // event name taken from the enum's string.
            onPlayerCollision(obstacleIdentifier);
            MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.DestroyPlayer.ToString()));
        }

        internal void CanFall(bool canFall)
        {
            // The body is either free-falling under physics or kinematic and still, never a mix of
            // the two.
            rigidBody.useGravity = canFall;
            rigidBody.isKinematic = !canFall;
        }

        public float Height()
        {
            return 1f;
        }

        
        /// <summary>
        /// The effect root is static and shared by every cube. Unity's == null also treats a
        /// destroyed Transform as null, so a new root is built after the old one is gone.
        /// </summary>
        private IPlayableEffect InstantiateDestroyEffect()
        {
            if (rootGameObjectForFx == null)
            {
                rootGameObjectForFx = new GameObject().transform;
                rootGameObjectForFx.name = $"[Pool] FX for {this.gameObject.transform.name}";
            }

            var myEffect = GameObject.Instantiate(destroyEffect);
            myEffect.transform.parent = rootGameObjectForFx;
            var playable = myEffect.GetComponent<IPlayableEffect>();
            // The destroy effect prefab must carry a component implementing IPlayableEffect, or
            // setup throws ArgumentException.
            if ( playable ==  null )
                throw new ArgumentException("El efecto no implementa IPlayableEffect");
            return playable;
        }

        private static Transform rootGameObjectForFx;
        [SerializeField] private PlayerVariable player;

        internal void InitAsUndergroundCube(int minHp, int maxHp, int cubeHp, string spawnerIdentifier,
            Action<int> hitTarget, Action<string> onPlayerCollision)
        {
            Init(minHp, maxHp, cubeHp, spawnerIdentifier, hitTarget, onPlayerCollision);
            SetAsUndergroundCube();
        }

        public void SetAsUndergroundCube()
        {
            // The offset is relative, so each call lowers the cube by another 1.5 units.
            transform.position += new Vector3(0, -1.5f, 0);
            IDisposable waitForPlayerDistanceDisposable = null;
            // The check runs each frame until a player exists and lies within 50 units along z.
            // For example, a cube at z=120 starts rising once the player reaches z=70. Take(1)
            // then completes the stream, which disposes the subscription.
            waitForPlayerDistanceDisposable = this.gameObject
                .UpdateAsObservable()
                .Where(_ => player.Value != null)
                .Where(_ => (
                    Math.Abs(player.Value.transform.position.z - transform.position.z) <=
                    50f)
                )
                .Take(1)
                .Subscribe(_ => MoveController.StartMoveToZero(),
                    (e) => throw e,
                    () =>
                    {
                        waitForPlayerDistanceDisposable.Dispose();
                    }
                );
        }

        /// <summary>
        /// This resets all per-use state, because a pooled cube keeps the HP, callbacks and physics
        /// mode from its last use.
        /// </summary>
        public void Init(int minHp, int maxHp, int hp, string spawnerIdentifier, Action<int> doWhenHit,
            Action<string> onPlayerCollisionCallback)
        {
            CanFall(false);
            currentHp = hp;
            minimumHp = minHp;
            maximumHp = maxHp;
            destroyed.Value = false;
            targetCollider.gameObject.transform.localPosition = new Vector3(0, 0.01f, 0);
            obstacleIdentifier = spawnerIdentifier;
            // The colour and label are set before the callbacks are stored; SetColorByHP does not
            // call them.
            SetColorByHP();
            onHitByShot = doWhenHit;
            onPlayerCollision = onPlayerCollisionCallback;
        }

        private int currentHp;
        private BoolReactiveProperty destroyed;

        [SerializeField] private MeshFilter mesh;

        public void SetColorByHP()
        {
            // HP at or below the minimum maps to the start of the gradient. For example, min 10,
            // max 50 and HP 30 give 20 / 40 = 0.5. HP above the maximum gives values above 1,
            // which are passed on unchanged.
            float fromMinimumHp = currentHp <= minimumHp ? 0 : currentHp - minimumHp;
            if (maximumHp <= 0)
            {
                maximumHp = 1;
            }

            // An empty range (equal minimum and maximum) divides by one instead of zero.
            float byMax = fromMinimumHp / Mathf.Max(1, maximumHp - minimumHp);
            colorChanger.SetColor(byMax);
            hitPointsLabel.text = ScoreUtil.ShortFormatNumber(currentHp);
        }

        private void HandleCollision(GameObject other, Vector3 position)
        {
            var damage = other.GetComponent<Damage>();
            // A hit counts only when the other object has Damage and its UseItOnce call returns
            // true.
            if (damage == null || !damage.UseItOnce())
            {
                return;
            }

            if (destroyed.Value)
            {
                Debug.Log("Esto no tiene que Pasar!" + this.gameObject);
                // Hitting a cube already flagged destroyed is logged, and the editor pauses, but
                // processing still continues.
                Debug.Break();
            }

            DamageCurrentHp(damage.damagePoints);
            damage.playDamageEffect(position);
            // This comes after the HP change, so the hit sound is skipped when the shot was fatal.
            PlayHitEffect();
            if (currentHp <= 0)
            {
                DestroyCubeWithFX();
            }
        }

        private void DestroyCubeWithFX()
        {
            // The effect is played at the current position before the cube is deactivated.
            StartDestroyFX();
            markAsDestroyed();
        }

        private void markAsDestroyed()
        {
            // Setting the flag first lets OnDestroyAsyncAction subscribers react while the cube is
            // still active. Deactivation then completes their streams through TakeUntilDisable.
            destroyed.Value = true;
            gameObject.SetActive(false);
        }

        private IObservable<bool> onDestroyAsyncAction;

        public IObservable<bool> OnDestroyAsyncAction()
        {
            if (onDestroyAsyncAction == null)
            {
                // Built once and cached. Each subscriber gets only true values and is completed on
                // the next disable. Because the flag is reset on enable, a reused cube needs a
                // fresh subscription.
                onDestroyAsyncAction = destroyed
                    .Where((destroyed) => destroyed)
                    .TakeUntilDisable(gameObject);
            }

            return onDestroyAsyncAction;
        }

        private void StartDestroyFX()
        {
            var fx = getDestroyEffectInstance();
            fx.PlayEffect(transform.position);
            SoundManager.Instance.PlayEffectLimetedByTime(cubeDestroySound);
        }

        private IPlayableEffect getDestroyEffectInstance()
        {
            if (destroyEffectInstance == null)
            {
                destroyEffectInstance = InstantiateDestroyEffect();
            }

            return destroyEffectInstance;
        }

        private void DamageCurrentHp(float damage)
        {
            // Damage above the remaining HP is capped, so HP ends at exactly 0 and the callback
            // reports only what was removed. Otherwise it is rounded up: with HP 5, damage 2.3
            // removes 3, and damage 7.5 removes 5.
            int receivedDamage = damage > currentHp ? currentHp : (int) Math.Ceiling(damage);
            currentHp -= receivedDamage;
            onHitByShot(receivedDamage);
            SetColorByHP();
        }

        private void PlayHitEffect()
        {
            if (currentHp <= 0)
            {
                return;
            }

            SoundManager.Instance.PlayEffectLimetedByTime(cubeHitSound);
        }

        /// <summary>
        /// Pool return is handed to PoolableObjectHelper.
        /// </summary>
        public IObservable<TargetCube> WhenReadyToReturn()
        {
            return poolableHelper.WhenReadyToReturn();
        }

        public void ReturnToPool()
        {
            poolableHelper.ReturnToPool();
        }

        /// <summary>
        /// Colours a renderer through its emission. A static cache of one material per RGB colour
        /// is shared by every renderer that uses this class.
        /// </summary>
        public class OldColorSeter : ColorChanger
        {
            private readonly Gradient gradient;
            private readonly Renderer renderer;
            private static Dictionary<Color, Material> materialsMap = new Dictionary<Color, Material>();

            public OldColorSeter(Gradient gradient, Renderer renderer)
            {
                this.gradient = gradient;
                this.renderer = renderer;
            }

            protected override void SetToColorFromGradientTime(float val)
            {
                var color = gradient.Evaluate(val);
                // Alpha is forced to 1, so colours differing only in alpha share a cache entry.
                Color onlyRgbaColor = new Vector4(color.r, color.g, color.b, 1);
                var greaterColor = onlyRgbaColor.maxColorComponent;
                // This scales the emission so the brightest RGB channel becomes 2. For example,
                // (0.5, 0.25, 0) is multiplied by 4.
                var normalization = 2 / greaterColor;
                if (materialsMap.TryGetValue(onlyRgbaColor, out var material))
                {
                    renderer.material = material;
                }
                else
                {
                    // Reading renderer.material gives this renderer its own material instance,
                    // which is then stored for later renderers with the same colour.
                    var createdMaterialForColor = renderer.material;
                    createdMaterialForColor.SetColor("_EmissionColor", onlyRgbaColor * normalization);
                    materialsMap.Add(onlyRgbaColor, createdMaterialForColor);
                }
            }
        }
    }
}
