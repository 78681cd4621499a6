using System;

namespace UniRx
{
    /// <summary>Supporting generic sender/EventArgs pair.</summary>
    public interface IEventPattern<TSender, TEventArgs>
    {
        /// <summary>EventSource</summary>
        TSender Sender { get; }

        /// <summary>Event metadata</summary>
        TEventArgs EventArgs { get; }
    }
}
