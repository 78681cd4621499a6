/*
 * Message bus keyed by type: Publish sends a T, and Receive<T> observes it.
 */
using System;

namespace UniRx
{
    public interface IMessageBroker
    {
        void Publish<T>(T message);
        IObservable<T> Receive<T>();
    }
}
