/// <summary>
/// Selects the delay mode for a timer: Simple or RandomToValue.
/// </summary>
public enum TimerDelayMode
{
    Simple,
    RandomToValue
}
