// Stand-in for the Functional.Maybe library: an optional value and the helpers the scripts call.
using System;
using System.Collections.Generic;

namespace Functional.Maybe
{
    public readonly struct Maybe<T> : IEquatable<Maybe<T>>
    {
        public static readonly Maybe<T> Nothing = default;

        private readonly T value;

        public bool HasValue { get; }

        public T Value => HasValue ? value : throw new InvalidOperationException("Maybe<" + typeof(T).Name + "> has no value");

        internal Maybe(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public bool Equals(Maybe<T> other) =>
            HasValue == other.HasValue && (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));
    }

    // Plain-function form, used through `using static Functional.Maybe.MaybeConvertions`.
    public static class MaybeConvertions
    {
        public static Maybe<T> ToMaybe<T>(T value) => value == null ? Maybe<T>.Nothing : new Maybe<T>(value);
    }

    // Extension form (kept apart so `ToMaybe(x)` under `using static` is not ambiguous).
    public static class MaybeExtensions
    {
        public static Maybe<T> ToMaybe<T>(this T value) => MaybeConvertions.ToMaybe(value);

        public static Maybe<T> Where<T>(this Maybe<T> maybe, Func<T, bool> predicate) =>
            maybe.HasValue && predicate(maybe.Value) ? maybe : Maybe<T>.Nothing;
    }

    public static class MaybeSideEffects
    {
        public static Maybe<T> Do<T>(this Maybe<T> maybe, Action<T> action)
        {
            if (maybe.HasValue) action(maybe.Value);
            return maybe;
        }

        public static Maybe<T> DoWhenAbsent<T>(this Maybe<T> maybe, Action action)
        {
            if (!maybe.HasValue) action();
            return maybe;
        }
    }

    public static class MaybeReturns
    {
        public static T OrElse<T>(this Maybe<T> maybe, Func<T> orElse) => maybe.HasValue ? maybe.Value : orElse();
    }
}
