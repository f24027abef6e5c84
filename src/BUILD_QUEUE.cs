/// <summary>
/// Build queues every player has before any extra queue is bought.
/// </summary>
public enum BUILD_QUEUE
{
    BUILD_QUEUE_DEFAULT = 1,
}
