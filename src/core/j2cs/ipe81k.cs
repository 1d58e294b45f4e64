using System.IO;

namespace nsoftware.core.j2cs
{
    /// <summary>Writes a file, from its start or appending to it.</summary>
    class ipe81k : ipe81c
    {
        internal ipe81k(string path) : this(path, false)
        {
        }

        /// <summary>
        /// Create truncates an existing file, and Append starts at its end. FileShare.Read lets
        /// others read the file while it is written.
        /// </summary>
        internal ipe81k(string path, bool append) : base(new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read))
        {
        }

        internal ipe81k(ipe81p file) : this(file.e(), false)
        {
        }

        internal ipe81k(ipe81p file, bool append) : this(file.e(), append)
        {
        }
    }
}
