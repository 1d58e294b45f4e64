/*
 * Sends every write and every d2 to two streams, output first and then copy. a() calls d2 on both
 * and d3 on copy only, then returns output so the caller can keep using it.
 */
using System.Security.Cryptography;
using System.IO;

namespace nsoftware.core
{
    class TeeOutputStream : nsoftware.core.j2cs.ipe81c
    {
        private nsoftware.core.j2cs.ipe81c copy = null;
		private nsoftware.core.j2cs.ipe81c output = null;
    
		public TeeOutputStream(nsoftware.core.j2cs.ipe81c target, nsoftware.core.j2cs.ipe81c second) 
		{
			this.output = target;
			this.copy = second;
		}

		public override void dz(int value) 
		{
			output.dz(value);
			copy.dz(value);
		}

		public override void d0(byte[] buffer) 
		{
			d1(buffer, 0, buffer.Length);
		}

		public override void d1(byte[] buffer, int offset, int length) 
		{
			output.d1(buffer, offset, length);
			copy.d1(buffer, offset, length);
		}

		public override void d2() 
		{
			output.d2();
			copy.d2();
		}

		public nsoftware.core.j2cs.ipe81c a() 
		{
			IOException error;
			// Each call has its own try, so an IOException from one still lets the later calls
			// run.
			try 
			{
				output.d2();
			} 
			catch (IOException e) 
			{
				error = e;
			}
			try
			{
				copy.d2();
			} 
			catch (IOException f) 
			{
				error = f;
			}

			try
			{
				copy.d3();
			} 
			catch (IOException g)
			{
				error = g;
			}

			return output;
		}
    }
}
