/*
 * Plays a particle effect together with an animation on the first child's Animator, and reports
 * that animation's events and its state-machine exit through the observable Show returns. Init
 * creates a child instance of the prefab lazily, so Show and Hide work in whatever order they are
 * first called. Every subscription a Show makes goes into one Disposer, which Hide clears; leaving
 * the state machine completes the stream and then calls Hide.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace _TheGame.Scripts.FX {

    public class AnimatorVfx : MonoBehaviour {
        public const string ExitEvent = "exit";

        [SerializeField]
        private ParticleSystem vfxPrefab;
        private bool initialized = false;
        private ParticleSystem instance;
        private Animator animator;

        private readonly Disposer tasks = Disposer.Create();

        void Awake() {
            Init();
        }

        private void Init() {
            if (initialized) {
                return;
            }
            // With worldPositionStays false the instance keeps its prefab-local position, rotation
            // and scale under this object.
            instance = Instantiate(vfxPrefab);
            instance.transform.SetParent(transform, worldPositionStays: false);
            animator = GetAnimator(gameObject);
            initialized = true;
        }

        public IObservable<string> Show(string triggerName = "") {
            Init();
            instance.Play();
            SetAnimationTrigger(triggerName);
            var subject = new Subject<string>();
            EmitOnEvents(subject);
            EmitOnExit(subject);
            return subject;
        }

        public void Hide() {
            Init();
            instance.Stop();
            tasks.Dispose();
        }

        private void OnEnable() {
            Hide();
        }

        private void OnDisable() {
            Hide();
        }

        private void SetAnimationTrigger(string triggerName) {
            if (triggerName.Length > 0) {
                animator.SetTrigger(triggerName);
            }
        }

        private void EmitOnEvents(Subject<string> subject) {
            var animatorEvents = animator.GetComponent<AnimatorEventHandler>();
            if (animatorEvents == null) {
                return;
            }
            // Animation events are forwarded only when the Animator's object carries an
            // AnimatorEventHandler; otherwise the stream reports just the exit.
            tasks.Add(animatorEvents.events.Subscribe(subject.OnNext));
        }

        private void EmitOnExit(Subject<string> subject) {
            // The Animator's controller must contain an ObservableStateMachineTrigger, or trigger
            // is null here.
            ObservableStateMachineTrigger trigger = animator.GetBehaviour<ObservableStateMachineTrigger>();
            tasks.Add(
                trigger.OnStateMachineExitAsObservable().Subscribe(_ => {
                    subject.OnNext(ExitEvent);
                    subject.OnCompleted();
                    Hide();
                })
            );
        }

        private Animator GetAnimator(GameObject parent) {
            // The object needs at least one child, and that first child must hold the Animator.
            Transform firstChild = parent.transform.GetChild(0);
            Animator animator = firstChild.GetComponent<Animator>();
            if (animator == null) {
                throw new Exception("Cannot find Animator in game object " + gameObject.name);
            }
            return animator;
        }
    }
}
