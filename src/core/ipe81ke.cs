using System;
using System.Security.Cryptography;

namespace nsoftware.core {
  // Message digests: the SHA-1 and MD5 MICs of S/MIME, and a running SHA-1 hash.
  internal class ipe81ke {
    private HashAlgorithm hash = null;

    // Starts a new hash.
    public void c() {
      hash = SHA1.Create();
    }

    public void a(byte[] data, int offset, int count) {
      if (hash == null) c();
      hash.TransformBlock(data, offset, count, null, 0);
    }

    // The hash of the data given since c().
    public byte[] d() {
      if (hash == null) c();
      hash.TransformFinalBlock(ipe81fq.jw, 0, 0);
      byte[] result = hash.Hash;
      hash = null;
      return result;
    }

    // SHA-1 of the data.
    public static byte[] a(byte[] data) {
      using (SHA1 sha = SHA1.Create()) {
        return sha.ComputeHash(data);
      }
    }

    // MD5 of the data.
    public static byte[] b(byte[] data) {
      using (MD5 md5 = MD5.Create()) {
        return md5.ComputeHash(data);
      }
    }
  }
}
