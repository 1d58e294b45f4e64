using System.IO;

namespace nsoftware.core.j2cs
{
    /// <summary>Collects written bytes in memory.</summary>
    class ipe81d : ipe81c
    {
        internal ipe81d() : base(new MemoryStream())
        {
        }

        /// <summary>The bytes written so far.</summary>
        internal byte[] c()
        {
            return ((MemoryStream)li).ToArray();
        }

        public override void d3()
        {
        }
    }
}
