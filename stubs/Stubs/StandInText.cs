// Text helpers shared by the stand-ins' own library file formats (Lap.cs, Mlap.cs): one record a
// line, fields separated by tabs, with backslash, tab and line breaks in text written as \\, \t,
// \r and \n.
using System.Globalization;
using System.Text;

namespace Stubs
{
    internal static class StandInText
    {
        public static string Escape(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }

            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    result.Append(text[i] == 't' ? '\t' : text[i] == 'r' ? '\r' : text[i] == 'n' ? '\n' : text[i]);
                }
                else
                {
                    result.Append(text[i]);
                }
            }

            return result.ToString();
        }

        public static string Format(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static int ParseInt(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
