/*
 * Notification kinds, matching the three IObserver callbacks OnNext, OnError and OnCompleted.
 */
namespace UniRx {
    public enum NotificationKind
    {
        OnNext,
        OnError,
        OnCompleted
    }
}
