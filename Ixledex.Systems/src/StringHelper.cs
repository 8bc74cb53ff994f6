using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixledex.Systems;

public static class StringHelper
{
    private const string Newline = "\r\n";

    /// <summary>
    /// Decomposes characters and drops combining marks, e.g. "é" becomes "e" under the default
    /// FormD.
    /// </summary>
    public static string Normalize(string input, NormalizationForm form = NormalizationForm.FormD)
    {
        var normalizedString = input.Normalize(form);
        var chars = normalizedString.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray();

        return new string(chars);
    }

    /// <summary>
    /// The default keeps only ASCII letters, digits and spaces.
    /// </summary>
    public static string IgnoreSpecCharacters(string input, string pattern = "[^a-zA-Z0-9 ]")
    {
        return Regex.Replace(input, pattern, string.Empty);
    }

    /// <summary>
    /// Null and empty input is returned unchanged; a negative maxLength throws when the string is
    /// not empty.
    /// </summary>
    public static string MaxLength(string str, int maxLength)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        return str.Length > maxLength ? str.Substring(0, maxLength) : str;
    }

    /// <summary>
    /// Splits on CRLF only; a lone LF stays inside a line. Blank lines produce no entry, and a
    /// non-positive width gives an empty list.
    /// </summary>
    public static List<string> WordWrap(this string text, int width)
    {
        int pos, next;
        var lines = new List<string>();

        // Lucidity check
        if (width <= 0)
        {
            return lines;
        }

        // Parse each line of text
        for (pos = 0; pos < text.Length; pos = next)
        {
            // Find end of line
            var eol = text.IndexOf(Newline, pos, System.StringComparison.Ordinal);

            if (eol == -1)
            {
                next = eol = text.Length;
            }
            else
            {
                next = eol + Newline.Length;
            }

            // Copy this line of text, breaking into smaller lines as needed
            if (eol > pos)
            {
                do
                {
                    var len = eol - pos;
                    // The over-long segment is cut at the last whitespace within the width, e.g.
                    // width 10 on "hello big world" gives "hello big" then "world".
                    if (len > width)
                    {
                        len = BreakLine(text, pos, width);
                    }

                    lines.Add(text.Substring(pos, len));

                    // Trim whitespace following break
                    pos += len;

                    // Leading whitespace of the next piece is skipped so wrapped lines do not
                    // start with spaces.
                    while (pos < eol && char.IsWhiteSpace(text[pos]))
                    {
                        pos++;
                    }
                }
                while (eol > pos);
            }
        }

        return lines;
    }

    private static int BreakLine(string text, int pos, int max)
    {
        // Find last whitepace in line
        var i = max - 1;
        while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
        {
            i--;
        }

        // No whitespace within the width means the word is cut hard at the width.
        if (i < 0)
        {
            return max;
        }

        // Find start of whitespace
        while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
        {
            i--;
        }

        // Return length of text before whitespace; whitespace only at the start leaves no word
        // to break after, so the line is cut hard at the width.
        return i < 0 ? max : i + 1;
    }
}
