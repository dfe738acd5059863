/// <summary>
/// Names a position within cover: Mid, Left or Right, numbered 0 to 2.
/// </summary>
public enum CoverPosType
{
    Mid,
    Left,
    Right
}
