// Stand-in for UniRx's Unit, ISubject<T> and Subject<T> (UniRx): plain, over System.Reactive's Subject.
using System;

namespace UniRx
{
    public readonly struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    // Hot: forwards to current subscribers; unsubscribing during OnNext is safe.
    public class Subject<T> : ISubject<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }
}
