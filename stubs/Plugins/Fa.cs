// Stand-in for the Persian text plugin System.Collections.Fa (plain bidi layout, no letter shaping): lays out
// right-to-left Persian/Arabic text for a left-to-right text widget. Arabic-script runs are reversed, Latin and
// digit runs keep their reading order, and the order of the runs is reversed; each line is laid out on its own.
using System.Text;

namespace System.Collections
{
    public static class Fa
    {
        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = FixLine(lines[i]);
            return string.Join("\n", lines);
        }

        static string FixLine(string line)
        {
            int n = line.Length;
            // Strong direction per character: 'R' right-to-left, 'L' Latin letter or digit, 'N' neutral.
            char[] dir = new char[n];
            bool anyRtl = false;
            for (int i = 0; i < n; i++)
            {
                char c = line[i];
                dir[i] = char.IsDigit(c) ? 'L' : IsRtl(c) ? 'R' : char.IsLetter(c) ? 'L' : 'N';
                anyRtl |= dir[i] == 'R';
            }
            if (!anyRtl)
                return line;
            // A neutral between two left-to-right characters joins them (e.g. "1.3.1", "Hello World"); any other
            // neutral takes the line's right-to-left direction.
            for (int i = 0; i < n; i++)
            {
                if (dir[i] != 'N') continue;
                int j = i;
                while (j < n && dir[j] == 'N') j++;
                char d = i > 0 && j < n && dir[i - 1] == 'L' && dir[j] == 'L' ? 'L' : 'R';
                for (int k = i; k < j; k++) dir[k] = d;
                i = j - 1;
            }
            // Reverse the line, then restore the reading order of each left-to-right run.
            StringBuilder sb = new StringBuilder(n);
            int end = n;
            while (end > 0)
            {
                int start = end - 1;
                if (dir[start] == 'L')
                {
                    while (start > 0 && dir[start - 1] == 'L') start--;
                    sb.Append(line, start, end - start);
                }
                else
                {
                    // Keep combining marks (harakat) after their letter.
                    while (start > 0 && dir[start - 1] == 'R' && char.GetUnicodeCategory(line[start]) == Globalization.UnicodeCategory.NonSpacingMark)
                        start--;
                    sb.Append(Mirror(line[start])).Append(line, start + 1, end - start - 1);
                }
                end = start;
            }
            return sb.ToString();
        }

        static bool IsRtl(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static char Mirror(char c)
        {
            switch (c)
            {
                case '(': return ')';
                case ')': return '(';
                case '[': return ']';
                case ']': return '[';
                case '{': return '}';
                case '}': return '{';
                case '<': return '>';
                case '>': return '<';
                case '«': return '»';
                case '»': return '«';
                default: return c;
            }
        }
    }
}

// The game also calls Fa.Fix from files that do not import System.Collections.
public static class Fa
{
    public static string Fix(string text) { return System.Collections.Fa.Fix(text); }
}
