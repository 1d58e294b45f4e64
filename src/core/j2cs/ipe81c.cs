using System;
using System.IO;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// Java-style byte stream: reads return -1 at the end of the data. The base class works on an
    /// underlying System.IO.Stream; subclasses override the side they provide.
    /// </summary>
    class ipe81c
    {
        internal Stream li = null;

        public ipe81c()
        {
        }

        public ipe81c(Stream stream)
        {
            li = stream;
        }

        internal static ipe81c a(Stream stream)
        {
            // A null stream gives null, not an empty reader.
            return stream == null ? null : new ipe81c(stream);
        }

        /// <summary>Bytes that can be read without blocking.</summary>
        public virtual int fh()
        {
            // A stream that cannot seek reports 0, since its remaining length is unknown.
            if (li == null || !li.CanSeek) return 0;
            // Capped at int.MaxValue, so a remainder of 3221225472 bytes reports 2147483647.
            return (int)Math.Min(int.MaxValue, li.Length - li.Position);
        }

        public virtual int fi()
        {
            byte[] single = new byte[1];
            int count = fj(single, 0, 1);
            // A count of 0 or -1 both mean end of data. A byte is returned as 0-255, never
            // negative.
            return count <= 0 ? -1 : single[0];
        }

        public virtual int fj(byte[] buffer, int offset, int length)
        {
            if (li == null) throw new IOException("The stream cannot be read.");
            if (length == 0) return 0;
            int count = li.Read(buffer, offset, length);
            // A stream read of 0 bytes means end of data and is reported as -1. A request for 0
            // bytes returns 0 first so it is not taken as the end.
            return count == 0 ? -1 : count;
        }

        // The rest of the stream.
        internal byte[] ReadAll()
        {
            MemoryStream content = new MemoryStream();
            byte[] buffer = new byte[65536];
            int count;
            // Stops at -1, and also at a 0 from an overriding fj.
            while ((count = fj(buffer, 0, buffer.Length)) > 0)
            {
                content.Write(buffer, 0, count);
            }
            return content.ToArray();
        }

        public virtual int dx(byte[] buffer)
        {
            return fj(buffer, 0, buffer.Length);
        }

        public virtual long dy(long count)
        {
            byte[] buffer = new byte[8192];
            long skipped = 0;
            while (skipped < count)
            {
                // Skips by reading. It stops early at the end of data and returns the number
                // skipped, which is 0 for a count of 0 or less.
                int read = fj(buffer, 0, (int)Math.Min(buffer.Length, count - skipped));
                if (read <= 0) break;
                skipped += read;
            }
            return skipped;
        }

        public virtual void dz(int value)
        {
            // Only the low 8 bits are written, so 0x1FF writes 0xFF.
            d1(new byte[] { (byte)value }, 0, 1);
        }

        public virtual void d0(byte[] buffer)
        {
            d1(buffer, 0, buffer.Length);
        }

        public virtual void d1(byte[] buffer, int offset, int length)
        {
            if (li == null) throw new IOException("The stream cannot be written.");
            li.Write(buffer, offset, length);
        }

        public virtual void d2()
        {
            if (li != null) li.Flush();
        }

        public virtual void d3()
        {
            if (li != null) li.Close();
        }
    }
}
