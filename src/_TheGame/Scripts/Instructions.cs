/*
 * Shows an instructions label, and once 0.4 seconds have passed since Start and a valid touch is
 * present, runs the action given to ExecuteOnTouch and destroys its own GameObject. Each frame,
 * Update adds the frame time and then checks every current touch. A frame is skipped when there
 * are no touches, or when any touch has ended or been cancelled. A frame is also skipped when any
 * touch is over a UI object while the event system's first selected object is not this GameObject.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _TheGame.Scripts
{
    public class Instructions : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI instructionsLabel;
        private const float DelayInSeconds = 0.4f;

        private Action executeOnTouch;
        private float elapsedTime;

        private void Start()
        {
            elapsedTime = 0;
        }

        void Update()
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime < DelayInSeconds || ShouldNotStart())
            {
                return;
            }

            // The stored action runs at most once, because the GameObject is destroyed right after
            // it.
            executeOnTouch();
            Destroy(gameObject);
        }

        public void ExecuteOnTouch(Action action)
        {
            executeOnTouch = action;
        }

        private bool ShouldNotStart()
        {
            return ThereAreNotFingersTouchingTheBackground();
        }

        private bool TheMouseIsNotClickingTheBackground()
        {
            return !Input.GetMouseButtonDown(0) ||
                   (EventSystem.current.IsPointerOverGameObject() && !InputIsOverInstructions());
        }

        private bool ThereAreNotFingersTouchingTheBackground()
        {
            bool shouldNotStart = Input.touches.Any(TouchIsOverGameObjectOrIsInvalid);
            bool noTouches = Input.touchCount <= 0;
            return noTouches || shouldNotStart;
        }

        private bool TouchIsOverGameObjectOrIsInvalid(Touch touch)
        {
            bool overGameObjectOrIsInvalid = EventSystem.current.IsPointerOverGameObject(touch.fingerId) &&
                                             !InputIsOverInstructions();
            // This reduces to: the touch is over another UI object, or it has ended or been
            // cancelled.
            return (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                   && !overGameObjectOrIsInvalid || overGameObjectOrIsInvalid;
        }

        private bool InputIsOverInstructions()
        {
            return EventSystem.current.firstSelectedGameObject == gameObject;
        }

        public void SetLabel(string label)
        {
            instructionsLabel.text = label;
        }
    }
}
