using System.Linq;

namespace Client.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Appends the values to the text, each in double quotes, with the separator between them:
        /// "".JoinQuoted(" ", {"a b", "c"}) gives "\"a b\" \"c\"".
        /// </summary>
        public static string JoinQuoted(this string text, string separator, string[] values)
        {
            return text + string.Join(separator, values.Select(value => "\"" + value + "\""));
        }
    }
}
