/*
 * Shakes a camera transform with a DOTween position shake when a PlayerDestoyed game event
 * arrives, listening only while enabled; other events are ignored. Without an assigned transform,
 * it shakes the Camera on this object.
 */
using DG.Tweening;
using UnityEngine;
using MoreMountains.Tools;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.Pools;

namespace _TheGame.Scripts.CameraScripts
{
    public class SimpleCameraShake : MonoBehaviour,MMEventListener<MMGameEvent>
    {
        public Transform shakeCam;
        public float shakeDuration = 0.5f;
        public float shakeMagnitude = 10f;

        Vector3 originalCameraPosition { get; set; }

        private void Start()
        {
            // A Camera must be on this object when shakeCam is unset, or Start throws.
            if (!shakeCam)
            {
                shakeCam = GetComponent<Camera>().transform;
            }
        }

        #region MM Stuff
        private void OnEnable()
        {
            EventRegister.MMEventStartListening<MMGameEvent>(this);
        }

        private void OnDisable()
        {
            EventRegister.MMEventStopListening<MMGameEvent>(this);
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            switch (GameEventUtil.GameEventByName(gameEvent.EventName))
            {
                case GameEventTypes.PlayerDestoyed:
                    StartShake();
                    break;
            }
        }
        #endregion
        
        void StartShake()
        {
            StopAllCoroutines();
            // The arguments are duration, strength, vibrato 20, randomness 90, no snapping and
            // fade-out, so the shake eases to nothing over shakeDuration.
            shakeCam.DOShakePosition(shakeDuration, shakeMagnitude, 20, 90, false, true);
        }
    }
}
