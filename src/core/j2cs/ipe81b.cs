using System.IO;

namespace nsoftware.core.j2cs
{
    /// <summary>Reads a file.</summary>
    class ipe81b : ipe81c
    {
        /// <summary>
        /// FileShare.ReadWrite lets other handles read and write the file while this one is open.
        /// </summary>
        internal ipe81b(string path) : base(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
        }

        internal ipe81b(ipe81p file) : this(file.e())
        {
        }
    }
}
