// Stand-in for UniRx's ReactiveProperty<T> and its Int/Bool variants (UniRx): the value is serialized, listeners are not.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    // Replays the current value to each new subscriber; afterwards emits only when the value changes.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] private T value;
        [NonSerialized] private Subject<T> subject;   // created lazily, so a clone made any way works

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                subject?.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (subject ??= new Subject<T>()).Subscribe(observer);
        }

        public override string ToString() => value?.ToString() ?? "null";
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }
}
