// Stand-in for UniRx's Observable, AddTo and TakeUntilDisable (UniRx): factories on engine frames, operators handed to System.Reactive.
using System;
using System.Collections;
using System.Reactive.Disposables;
using System.Threading;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // Time: counted in scaled seconds (Time.deltaTime) by the hidden dispatcher, from the frame after Subscribe.
        public static IObservable<long> Interval(TimeSpan period) => Ticks(period, true);

        public static IObservable<long> Timer(TimeSpan dueTime) => Ticks(dueTime, false);

        private static IObservable<long> Ticks(TimeSpan span, bool repeat) => Rx.Create<long>(o =>
        {
            double wait = span.TotalSeconds, elapsed = 0;
            long count = 0;
            return RxDispatcher.Schedule(() =>
            {
                elapsed += Time.deltaTime;
                while (elapsed >= wait)
                {
                    o.OnNext(count++);
                    if (!repeat)
                    {
                        o.OnCompleted();
                        return false;
                    }
                    elapsed -= wait;
                    if (wait <= 0) break;
                }
                return true;
            });
        });

        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        // Runs the coroutine on the dispatcher; emits Unit when it ends (also at each yield if asked), then completes.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false) =>
            FromCoroutine<Unit>((observer, token) => Publish(coroutine(), observer, publishEveryYield));

        // The coroutine reports to the observer itself; disposing cancels the token and stops it at its next resume.
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) =>
            Rx.Create<T>(o =>
            {
                var cancel = new CancellationTokenSource();
                RxDispatcher.Instance.StartCoroutine(Guard(coroutine(o, cancel.Token), cancel.Token));
                return Disposable.Create(cancel.Cancel);
            });

        /// <summary>
        /// An exception thrown by the coroutine is not passed to observer.OnError here; it escapes
        /// to the engine's coroutine runner, and the observer never completes. UniRx catches it and
        /// calls OnError instead.
        /// </summary>
        private static IEnumerator Publish(IEnumerator inner, IObserver<Unit> observer, bool everyYield)
        {
            while (inner.MoveNext())
            {
                if (everyYield) observer.OnNext(Unit.Default);
                yield return inner.Current;
            }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        private static IEnumerator Guard(IEnumerator inner, CancellationToken token)
        {
            while (!token.IsCancellationRequested && inner.MoveNext()) yield return inner.Current;
        }

        // Operators, handed on to System.Reactive.
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<R> Zip<T, T2, R>(this IObservable<T> source, IObservable<T2> other, Func<T, T2, R> selector) => Rx.Zip(source, other, selector);
        public static IObservable<T> Merge<T>(this IObservable<T> source, IObservable<T> other) => Rx.Merge(source, other);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);

        // Completes when the object is next disabled (or destroyed).
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => Rx.TakeUntil(source, target.OnDisableAsObservable());
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target) => Rx.TakeUntil(source, target.OnDisableAsObservable());

        // Subscribe overloads: a missing onError rethrows, as in UniRx.
        public static IDisposable Subscribe<T>(this IObservable<T> source) => ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => ObservableExtensions.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => ObservableExtensions.Subscribe(source, onNext, onCompleted);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);

        // Disposed when the object is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, Component target) where T : IDisposable => AddTo(disposable, target == null ? null : target.gameObject);

        public static T AddTo<T>(this T disposable, GameObject target) where T : IDisposable
        {
            if (target == null) disposable.Dispose();
            else target.OnDestroyAsObservable().Subscribe(_ => disposable.Dispose());
            return disposable;
        }
    }
}
