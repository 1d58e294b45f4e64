/*
 * Passes reads through to a source stream and feeds every byte returned into a HashAlgorithm, so
 * b() yields the digest of all data read. fi and dx both route through fj. The hash is finalized
 * once, by whichever of b() or d3() runs first.
 */
using System.Security.Cryptography;
using System.IO;

namespace nsoftware.core
{
    class HashingInputStream : nsoftware.core.j2cs.ipe81c
    {
		HashAlgorithm hash = null;
		nsoftware.core.j2cs.ipe81c input = null;
		bool finished = false;
		internal HashingInputStream(HashAlgorithm algorithm, nsoftware.core.j2cs.ipe81c source) 
		{
			this.hash = algorithm;
			this.input = source;
		}

		public override int fi() 
		{
			byte[] single = new byte[1];
			int count = fj(single, 0, single.Length);
			if(count > 0)
			{
				return single[0] & 0xff;
			} 
			else
				return count;
		}

		public override int dx(byte[] buffer) 
		{
			return fj(buffer, 0, buffer.Length);
		}

		public override int fj(byte[] buffer, int offset, int length) 
		{
			int count = input.fj(buffer, offset, length);
			try
			{
				// Only the count actually returned is hashed: asking for 4096 bytes and receiving
				// 100 hashes 100 bytes.
				if (count > 0)
				{
					hash.TransformBlock(buffer, offset, count, buffer, offset);
				} 
			}
			catch (CryptographicException)
			{
				throw new System.IO.IOException("Could not compute hash.");
			}
			return count;
		}

		void Finish() 
		{
			try
			{
				hash.TransformFinalBlock(ipe81fq.jw, 0, 0);
			}
			catch(CryptographicException)
			{
				throw new ipe81dd(751, "Could not compute hash.");
			}
			finally
			{
				// Set even when finalization fails, so a later b() or d3() does not retry it.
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
    
		public override void d3() 
		{
			if (!finished)
			{
				Finish();
			}
		}
    }
}
