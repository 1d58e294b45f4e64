namespace nsoftware.core.j2cs
{
    /// <summary>
    /// Java-style string tokenizer: tokens are the runs of characters between delimiters.
    /// </summary>
    class ipe81n
    {
        private string text;
        private string delimiters;
        private int position = 0;

        internal ipe81n(string text) : this(text, " \t\n\r\f")
        {
        }

        internal ipe81n(string text, string delimiters)
        {
            this.text = text == null ? "" : text;
            this.delimiters = delimiters;
        }

        private int SkipDelimiters(int from)
        {
            while (from < text.Length && delimiters.IndexOf(text[from]) >= 0) from++;
            return from;
        }

        /// <summary>Whether another token follows.</summary>
        internal bool c()
        {
            return SkipDelimiters(position) < text.Length;
        }

        /// <summary>The next token; past the last one an exception.</summary>
        internal string b()
        {
            position = SkipDelimiters(position);
            if (position >= text.Length) throw new System.InvalidOperationException("No more tokens.");
            int start = position;
            while (position < text.Length && delimiters.IndexOf(text[position]) < 0) position++;
            return text.Substring(start, position - start);
        }

        /// <summary>
        /// The next token after switching to other delimiters; with none, the rest of the text from
        /// just after the previous token.
        /// </summary>
        internal string a(string newDelimiters)
        {
            delimiters = newDelimiters;
            return b();
        }
    }
}
