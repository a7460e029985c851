using System;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts
{
    /// <summary>
    /// Turns the first finger's drag into ground-plane movement. Each frame the finger moves,
    /// Movement emits the previous ground point minus the current one as (x, z), so a drag to the
    /// right gives a negative x.
    /// </summary>
    public class InputController : MonoBehaviour
    {
        public static InputController Instance;

        private readonly Subject<Vector2> movement = new Subject<Vector2>();
        private Vector3 lastGroundPosition;

        public IObservable<Vector2> Movement
        {
            get { return movement; }
        }

        void Awake()
        {
            // The first instance to wake wins. Any later duplicate destroys its own GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        void Update()
        {
            if (Input.touchCount <= 0) return;

            var touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                lastGroundPosition = CameraUtils.ScreenToGroundWorldPosition(touch.position);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                var groundPosition = CameraUtils.ScreenToGroundWorldPosition(touch.position);
                var delta = lastGroundPosition - groundPosition;
                lastGroundPosition = groundPosition;
                movement.OnNext(new Vector2(delta.x, delta.z));
            }
        }
    }
}
