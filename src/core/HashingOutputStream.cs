/*
 * Writes bytes to a target stream and feeds the same bytes into a HashAlgorithm, so b() yields the
 * digest of everything written. All write overloads end in d1. d3 calls d2 on the target and then
 * finalizes the hash once, while b() finalizes on demand.
 */
using System.Security.Cryptography;
using System.IO;

namespace nsoftware.core
{
    class HashingOutputStream : nsoftware.core.j2cs.ipe81c
    {
        internal HashingOutputStream(string algorithmName, nsoftware.core.j2cs.ipe81c target) : this(HashAlgorithm.Create(algorithmName), target)
        {
        }
        private HashAlgorithm hash = null;
		private nsoftware.core.j2cs.ipe81c output = null;
		private bool finished = false;

		internal HashingOutputStream(HashAlgorithm algorithm, nsoftware.core.j2cs.ipe81c target) 
		{
			this.hash = algorithm;
			this.output = target;
		}


        public override void dz(int value) 
        {
            // The cast keeps the low 8 bits, so 0x1FF is written and hashed as 0xFF.
            d1(new byte[] {(byte) value}, 0, 1);
        }

		public override void d0(byte[] buffer) 
		{
			d1(buffer, 0, buffer.Length);
		}

		public override void d1(byte[] buffer, int offset, int length) 
		{
			// The target is written before hashing, so bytes it rejects with an exception never
			// enter the digest.
			output.d1(buffer, offset, length);
			try 
			{
				hash.TransformBlock(buffer, offset, length, buffer, offset);
			} 
			catch (CryptographicException)
			{
				throw new IOException("Could not compute hash.");
			}
		}

		void Finish() 
		{
			try
			{
				hash.TransformFinalBlock(ipe81fq.jw, 0, 0);
			}
			catch (CryptographicException) 
			{
				throw new ipe81dd(751, "Could not compute hash.");
			}
			finally
			{
				finished = true;
			}
		}

		public byte[] b() 
		{
			if (!finished) 
			{
				Finish();
			}
			return ipe81h9.a(hash);
		}

		public override void d2() 
		{
			output.d2();
		}

		public override void d3() 
		{
			d2();
			if (!finished) 
			{
				Finish();
			}
		}
    }
}
