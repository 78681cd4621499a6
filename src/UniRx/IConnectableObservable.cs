using System;

namespace UniRx
{
    /// <summary>Represents observable wrapper with subject.</summary>
    public interface IConnectableObservable<T> : IObservable<T>
    {
        /// <summary>Subscribe to source. All observers share subscription. Multiple call is ignore.</summary>
        IDisposable Connect();
    }
}
