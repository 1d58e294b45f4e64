using System.Security.Cryptography;

namespace nsoftware.core {
	// SHA-1 digests: of a whole array at once (a), or fed in parts (c, a, d); b is the MD5 digest.
	internal class ipe81ke {
		private HashAlgorithm hash = null;

		public static byte[] a(byte[] data) {
			using (SHA1 sha = SHA1.Create()) {
				return sha.ComputeHash(data);
			}
		}

		public static byte[] b(byte[] data) {
			using (MD5 md5 = MD5.Create()) {
				return md5.ComputeHash(data);
			}
		}

		// Starts a new digest.
		public void c() {
			hash = SHA1.Create();
		}

		public void a(byte[] data, int offset, int length) {
			hash.TransformBlock(data, offset, length, null, 0);
		}

		// Ends the digest and returns it.
		public byte[] d() {
			hash.TransformFinalBlock(new byte[0], 0, 0);
			return hash.Hash;
		}
	}
}
