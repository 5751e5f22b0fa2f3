/*
 * Strips RTF with regex passes in a fixed order: header groups go first, then escapes become
 * characters, \par and \line become newlines, and leftover control words and braces go last.
 */
using System.Text.RegularExpressions;

namespace WindowsControlLibrary.Misc
{
    /// <summary>Macht aus RTF-Text lesbaren Text.</summary>
    public static class RichTextConverter
    {
        public const string EmptyRtf = @"{\rtf1\ansi }";

        /// <summary>Der Text ohne RTF-Steuerzeichen; ein Text, der kein RTF ist, bleibt (null wird leer).</summary>
        public static string ConvertToTextIfNot(string Text)
        {
            if (Text == null || !Text.StartsWith(@"{\rtf"))
                return Text ?? "";
            var t = Regex.Replace(Text, @"\{\\(\*|fonttbl|colortbl|stylesheet|info)([^{}]|\{[^{}]*\})*\}", "");
            t = Regex.Replace(t, @"\\u(-?\d+) ?(\\'[0-9a-fA-F]{2}|\?)?", m => ((char)int.Parse(m.Groups[1].Value)).ToString());
            t = Regex.Replace(t, @"\\'([0-9a-fA-F]{2})", m => ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            t = Regex.Replace(t, @"\\(par|line)\b ?", "\n");
            t = Regex.Replace(t, @"\\[a-z]+-?\d* ?|[{}]", "");
            return t.Trim();
        }
    }
}
