/// <summary>
/// Types of the interval timers that TimerHandlers set; HUD_HANG ticks the HUD's action queue.
/// </summary>
public enum AutoTimerType
{
    HUD_HANG = 0,
}
