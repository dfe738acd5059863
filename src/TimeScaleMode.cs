/// <summary>
/// Chooses between scaled and unscaled time for timed steps.
/// </summary>
public enum TimeScaleMode
{
    TimeScale,
    UnTimeScale
}
