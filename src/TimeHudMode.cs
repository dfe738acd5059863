/// <summary>
/// Selects how the timer display behaves: Off, Desc or DescAlarm.
/// </summary>
public enum TimeHudMode
{
    Off,
    Desc,
    DescAlarm
}
