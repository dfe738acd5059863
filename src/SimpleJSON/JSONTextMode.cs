/*
 * Chooses whether JSON text is written compact or indented.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact, Indent
    }
}
