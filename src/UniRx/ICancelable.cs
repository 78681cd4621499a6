using System;

namespace UniRx
{
    /// <summary>Represents disposable resource.</summary>
    public interface ICancelable : IDisposable
    {
        /// <summary>Is this resource disposed?</summary>
        bool IsDisposed { get; }
    }
}
