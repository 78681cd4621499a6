/*
 * A read-only reactive property exposes a current Value while also being observable, and the
 * writable form adds a setter.
 */
using System;

namespace UniRx
{
    /// <summary>Represents read only ReactiveProperty.</summary>
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    /// <summary>Represents ReactiveProperty.</summary>
    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IObservable<T>
    {
        /// <summary>
        /// new hides the read-only getter, so one property offers both get and set.
        /// </summary>
        new T Value { get; set; }
    }
}
