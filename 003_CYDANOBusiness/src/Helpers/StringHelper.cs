namespace CYDANO.Business.Helpers
{
    public static class StringHelper
    {
        private static readonly char[] unsafeChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Replaces the characters Windows refuses in file names (and control characters) with '_'.
        /// </summary>
        public static string MakeFileNameSafe(string name)
        {
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (char.IsControl(chars[i]) || System.Array.IndexOf(unsafeChars, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }
    }
}
