/// <summary>
/// Named indices that MTN passes to Message.Show_Message.
/// </summary>
public static class TextId
{
    public const int Error = 0;
    public const int Alert = 2;
}
