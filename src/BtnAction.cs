/// <summary>
/// Named indices that MTN passes to Message.Show_Message.
/// </summary>
public static class BtnAction
{
    public const int Get = 1;
    public const int Close_Message = 1;
    public const int Call_Sub_UnSub_Chat = 2;
}
