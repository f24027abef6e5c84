/// <summary>
/// Tells ActionQueueModule whether a queued HUD step is done; a step whose check answers true (or
/// that has none) is dropped from the queue.
/// </summary>
public delegate bool IsFinished();
