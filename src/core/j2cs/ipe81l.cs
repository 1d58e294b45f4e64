namespace nsoftware.core.j2cs
{
    /// <summary>Date parser for one fixed pattern (.NET custom format strings).</summary>
    class ipe81l
    {
        private string pattern;

        internal ipe81l(string pattern)
        {
            this.pattern = pattern;
        }

        /// <summary>Parses text that has exactly the pattern; throws FormatException otherwise.</summary>
        internal System.DateTime a(string text)
        {
            return System.DateTime.ParseExact(text, pattern, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
