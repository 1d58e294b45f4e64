/*
 * Reading counterpart of a tee: every read forwards to the source and writes what it returned to
 * copy, single values through dz and blocks through d1. a() calls d2 and then d3 on copy, each in
 * its own try, and returns the source.
 */
using System.Security.Cryptography;
using System.IO;

namespace nsoftware.core
{
    class ipe81ku : nsoftware.core.j2cs.ipe81c
    {
		private nsoftware.core.j2cs.ipe81c copy = null;
		private nsoftware.core.j2cs.ipe81c input = null;

		public ipe81ku(nsoftware.core.j2cs.ipe81c source, nsoftware.core.j2cs.ipe81c target) 
		{
			this.input = source;
			this.copy = target;
		}

		public override int fh() 
		{
			return input.fh();
		}

		public override int fi() 
		{
			int value = input.fi();
			// A -1 result is not copied.
			if (value != -1) 
			{
				copy.dz(value);
			}
			return value;
		}

		public override int fj(byte[] buffer, int offset, int length) 
		{
			length = input.fj(buffer, offset, length);
			if (length > 0) 
			{
				copy.d1(buffer, offset, length);
			}
			return length;
		}

		public nsoftware.core.j2cs.ipe81c a() 
		{
			IOException error;
			try 
			{
				copy.d2();
			} 
			catch (IOException e) 
			{
				error = e;
			}
			try 
			{
				copy.d3();
			} 
			catch (IOException f) 
			{
				error = f;
			}
			return input;
		}
    }
}
