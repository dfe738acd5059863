/// <summary>
/// Tells cover that is a single point from cover along a line.
/// </summary>
public enum CoverType
{
    CoverPoint,
    CoverLine,
    Rotator
}
