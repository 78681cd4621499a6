/*
 * Count change statuses Increment, Decrement, Empty and Max, valued 0 to 3.
 */
namespace UniRx {
    public enum CountChangedStatus
    {
        Increment,
        Decrement,
        Empty,
        Max,
    }
}
