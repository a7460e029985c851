/*
 * Fires pooled shots from shotSpawn while shooting is active, at a rate scaled by the player's
 * speed multiplier. Several shooters can point mainAutoshooter at one main shooter; they then
 * share its pool and, on StartShooting, copy its next-fire time so they fire in step. Each shot's
 * damage and look are adjusted from the player's current stats as it leaves the pool.
 */
using System;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Utils;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class AutoShooter : MonoBehaviour
    {
        //Bullet origin
        public Shot shot;

        public Transform shotSpawn;

        //Bullets per second.
        public FloatVariable FireRate;

        public GameObject shootEffect;
        /// <summary>
        /// Null means this shooter acts as its own main.
        /// </summary>
        public AutoShooter mainAutoshooter;
        public PlayerCharacter player;

        /// <summary>
        /// Time.time at or after which the next shot may fire; it is public so that linked shooters
        /// can copy it.
        /// </summary>
        public float nextFire;

        private bool shootingActive;

        public GameObjectPool<Shot> objectPool;

        [SerializeField] AudioClip shootSound;

        private IDisposable poolPreloader;
        Vector3 originalScale = Vector3.zero;
        Color speedColor = new Color(0f, 0.4164748f, 1f);

        void Start()
        {
            if (mainAutoshooter == null)
            {
                mainAutoshooter = this;
            }
            // Whichever linked shooter starts first creates the shared pool on the main shooter.
            if (mainAutoshooter.objectPool == null)
            {
                mainAutoshooter.objectPool = new PooleableGameObjectPool<Shot>(shot);
                // The preload subscription disposes itself on its first notification.
                poolPreloader = mainAutoshooter.objectPool.PreloadAsync(60, 1).Subscribe(i => poolPreloader.Dispose());
            }
            if (player == null)
            {
                player = GetComponent<PlayerCharacter>();
            }
        }

        void Update()
        {
            if (Time.time >= nextFire && shootingActive)
            {
                // The interval is 1 / (FireRate × speed multiplier clamped to 1..5). For example,
                // FireRate 4 with multiplier 2 gives 0.125 s, and a multiplier of 0.5 is raised to
                // 1, giving 0.25 s. The next time counts from now, not from the previous nextFire,
                // so at most one shot fires per frame. A FireRate of 0 makes the interval infinite
                // and stops firing.
                nextFire = Time.time + 1f / (FireRate.Value *
                                             Mathf.Clamp(player.StatsManager.CurrentStats()
                                                 .SpeedMultiplierValue,1f,5f));
                ShootFromPool();
            }
        }


        private void SynchronizeShots()
        {
            if (mainAutoshooter != null)
            {
                nextFire = mainAutoshooter.nextFire;
            }
        }


        private void ShootFromPool()
        {
            var newShot = instantiateShot();
            var currentStats = player.StatsManager.CurrentStats();
            float playerDamageMultiplier = currentStats.DamageMultiplierValue;
            // Scales whatever damage the rented, reset shot carries by the current multiplier.
            newShot.Damage.damagePoints *= playerDamageMultiplier;
            modifyByActiveAbilities(currentStats, newShot);
            SoundManager.Instance.RandomizeEffects(shootSound);
        }

        private void modifyByActiveAbilities(PlayerStats currentStats, Shot shotInstance)
        {
            if (currentStats.DamagePowerUpActive)
            {
                var oldDamageSize = shotInstance.Damage.transform.localScale;
                shotInstance.Damage.transform.localScale = new Vector3(oldDamageSize.x*1.6f,
                    oldDamageSize.y * 1.1f, oldDamageSize.z);
            }

            if (currentStats.SpeedPowerUpActive)
            {
                var ps_main = shotInstance.shotParticleSystem.main;
                ps_main.startColor = speedColor;
            }
        }

        private Shot instantiateShot()
        {
            var newShotInstance = mainAutoshooter.objectPool.Rent();
            newShotInstance.Reset();
            newShotInstance.transform.position = shotSpawn.position;
            newShotInstance.transform.rotation = shotSpawn.rotation;
            newShotInstance.gameObject.SetActive(true);

            return newShotInstance;
        }

        private void resetScale(Shot shotInstance)
        {
            if (mainAutoshooter.originalScale != Vector3.zero)
            {
                mainAutoshooter.originalScale = shotInstance.transform.localScale;
            }
        }

        public void StartShooting()
        {
            shootingActive = true;
            SynchronizeShots();
        }

        public void StopShooting()
        {
            shootingActive = false;
        }
    }
}
