/*
 * The three signals an observer receives: a value, an error or completion.
 */
namespace UniRx
{
    public enum NotificationKind
    {
        OnNext,
        OnError,
        OnCompleted
    }
}
