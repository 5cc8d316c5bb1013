namespace Utils
{
    using System.IO;
    using System.Linq;
    using System.Text;

    public static class InvalidCharactersHelper
    {
        /// <summary>
        /// Characters no Windows file name may hold, whatever the running system allows.
        /// </summary>
        static readonly char[] invalidCharacters =
            Path.GetInvalidFileNameChars().Union("<>:\"/\\|?*").ToArray();

        /// <summary>
        /// Replaces each character that a file name may not hold with '_'.
        /// </summary>
        public static string ReplaceSpecialCharacters2(string name)
        {
            var result = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                result.Append(c < ' ' || invalidCharacters.Contains(c) ? '_' : c);
            }

            return result.ToString();
        }
    }
}
