namespace Utils
{
    public static class StringTrunkator
    {
        const int DefaultMaxLength = 15;
        const string Ellipsis = "...";

        /// <summary>
        /// Text longer than maxLength is cut to maxLength characters followed by "...".
        /// </summary>
        public static string Truncate(string text, int maxLength = DefaultMaxLength)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
            {
                return text;
            }

            return text.Substring(0, maxLength) + Ellipsis;
        }
    }
}
