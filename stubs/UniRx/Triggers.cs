// Stand-in for UniRx.Triggers (UniRx): engine messages as observables through hidden components, one kind per component.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    // Base of the hidden trigger components: its subject completes when the object is destroyed.
    internal abstract class ObservableTriggerBase<T> : MonoBehaviour
    {
        internal readonly Subject<T> Subject = new Subject<T>();

        protected virtual void Destroyed()
        {
        }

        private void OnDestroy()
        {
            Destroyed();
            Subject.OnCompleted();
        }

        internal static IObservable<T> Of<TTrigger>(GameObject go) where TTrigger : ObservableTriggerBase<T>, new()
        {
            var trigger = go.GetComponent<TTrigger>();
            if (trigger == null) trigger = go.AddComponent<TTrigger>();
            return trigger.Subject;
        }
    }

    internal sealed class ObservableUpdateTrigger : ObservableTriggerBase<Unit>
    {
        private void Update() => Subject.OnNext(Unit.Default);
    }

    internal sealed class ObservableFixedUpdateTrigger : ObservableTriggerBase<Unit>
    {
        private void FixedUpdate() => Subject.OnNext(Unit.Default);
    }

    internal sealed class ObservableDisableTrigger : ObservableTriggerBase<Unit>
    {
        private void OnDisable() => Subject.OnNext(Unit.Default);
    }

    internal sealed class ObservableTriggerEnterTrigger : ObservableTriggerBase<Collider>
    {
        private void OnTriggerEnter(Collider other) => Subject.OnNext(other);
    }

    internal sealed class ObservableDestroyTrigger : ObservableTriggerBase<Unit>
    {
        protected override void Destroyed() => Subject.OnNext(Unit.Default);
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component c) => c.gameObject.UpdateAsObservable();
        public static IObservable<Unit> UpdateAsObservable(this GameObject go) => ObservableTriggerBase<Unit>.Of<ObservableUpdateTrigger>(go);
        public static IObservable<Unit> FixedUpdateAsObservable(this Component c) => ObservableTriggerBase<Unit>.Of<ObservableFixedUpdateTrigger>(c.gameObject);
        public static IObservable<Unit> OnDisableAsObservable(this Component c) => c.gameObject.OnDisableAsObservable();
        public static IObservable<Unit> OnDisableAsObservable(this GameObject go) => ObservableTriggerBase<Unit>.Of<ObservableDisableTrigger>(go);
        public static IObservable<Collider> OnTriggerEnterAsObservable(this Component c) => ObservableTriggerBase<Collider>.Of<ObservableTriggerEnterTrigger>(c.gameObject);
        /// <summary>
        /// A null object is not checked: Of calls GetComponent on it. UniRx's OnDestroyAsObservable
        /// emits once and completes for a null object.
        /// </summary>
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject go) => ObservableTriggerBase<Unit>.Of<ObservableDestroyTrigger>(go);
    }

    // A behaviour of an animator's state machine: reports when the state machine is exited.
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        /// <summary>
        /// Empty here. UniRx's version of this class carries the Animator and the state machine
        /// path hash, so a subscriber cannot read either from it.
        /// </summary>
        public class OnStateMachineInfo
        {
        }

        [NonSerialized] private Subject<OnStateMachineInfo> onExit;

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) =>
            onExit?.OnNext(new OnStateMachineInfo());

        public IObservable<OnStateMachineInfo> OnStateMachineExitAsObservable() => onExit ??= new Subject<OnStateMachineInfo>();
    }
}
