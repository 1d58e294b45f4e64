/*
 * Wraps an ipe81c byte source and rewrites line ends, so that CR, LF and CRLF each come out as CR
 * followed by LF.
 */
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81il : ipe81c
    {
        private ipe81c source = null;
        private int pending = -1;
        private bool skipLineFeed = false;
        internal ipe81il(ipe81c input)
        {
            source = input;
        }
        /// <summary>
        /// pending holds a line-end byte just emitted as CR, so the next call emits LF. If that
        /// byte was CR, skipLineFeed drops one LF that follows it. Input 13 10 gives 13, then 10,
        /// and the source's 10 is skipped; input 10 alone gives 13 then 10.
        /// </summary>
        public override int fi()
        {
            int value;
            if (this.pending != -1)
            {
                if ((this.pending == 13))
                {
                    this.skipLineFeed = true;
                }
                this.pending = -1;
                return 10;
            }
            value = source.fi();
            if (skipLineFeed)
            {
                skipLineFeed = false;
                if (value == 10)
                {
                    return fi();
                }
            }
            if ((value == 13 || value == 10))
            {
                this.pending = value;
                return 13;
            }
            return value;
        }
        /// <summary>
        /// Stops at count bytes, at the end of buffer, or at -1 from fi. Returns the number of
        /// bytes stored, which is 0 at end of input.
        /// </summary>
        public override int fj(byte[] buffer, int offset, int count)
        {
            int position = offset;
            for (int read = 0; (read < count && position < buffer.Length); read++)
            {
                int value = fi();
                if (value == -1)
                {
                    break;
                }
                buffer[position] = (byte)value;
                position++;
            }
            return (position - offset);
        }
    }
}
