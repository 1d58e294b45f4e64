using System.Text;

namespace nsoftware.core.j2cs
{
    /// <summary>Java-style string buffer.</summary>
    class ipe81j
    {
        private StringBuilder text;

        internal ipe81j()
        {
            text = new StringBuilder();
        }

        internal ipe81j(int capacity)
        {
            text = new StringBuilder(capacity);
        }

        /// <summary>
        /// Returns this so calls chain; a null string appends nothing.
        /// </summary>
        internal ipe81j a(string value)
        {
            text.Append(value);
            return this;
        }

        internal ipe81j a(char value)
        {
            text.Append(value);
            return this;
        }

        /// <summary>Length of the text.</summary>
        internal int b()
        {
            return text.Length;
        }

        /// <summary>
        /// Gives the same text as ToString, and builds a new string on each call.
        /// </summary>
        internal string a()
        {
            return text.ToString();
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
