/*
 * Wraps a byte array, or an offset and count slice of it, in a MemoryStream for ipe81c.
 */
using nsoftware.core;
using System.IO;

namespace nsoftware.core.j2cs
{
    class ipe81f : ipe81c
    {
        internal ipe81f(byte[] data) : base((Stream)new MemoryStream(data))
        {
        }

        internal ipe81f(byte[] data, int offset, int count) : base((Stream)new MemoryStream(data, offset, count))
        {
        }
    }
}
