using System;
using System.Security.Cryptography;

namespace nsoftware.core {
  // Crypto helpers over the framework's primitives: random bytes, RSA/DSA signatures on key
  // parameters, ciphers and MACs by their SSH names, and hash results.
  internal class ipe81h9 {
    private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

    // Fills count bytes at offset with random data.
    public static void a(byte[] data, int offset, int count) {
      if (count <= 0) return;
      lock (random) {
        random.GetBytes(data, offset, count);
      }
    }

    // Fills the whole array with random data.
    public static void b(byte[] data) {
      a(data, 0, data.Length);
    }

    public static byte[] a(int count) {
      byte[] bytes = new byte[count];
      a(bytes, 0, count);
      return bytes;
    }

    // Verifies a signature over data with RSAParameters or DSAParameters; the DSA signature is
    // r and s of 20 bytes each.
    public static bool b(object key, byte[] signature, byte[] data, string hash) {
      if (key is RSAParameters) {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider()) {
          rsa.ImportParameters((RSAParameters)key);
          return rsa.VerifyData(data, hash, signature);
        }
      }
      if (key is DSAParameters) {
        using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider()) {
          dsa.ImportParameters((DSAParameters)key);
          return dsa.VerifyData(data, signature);
        }
      }
      throw new CryptographicException("No public key to verify the signature.");
    }

    // Signs data with private RSAParameters or DSAParameters.
    public static byte[] b(object key, byte[] data, string hash) {
      if (key is RSAParameters) {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider()) {
          rsa.ImportParameters((RSAParameters)key);
          return rsa.SignData(data, hash);
        }
      }
      if (key is DSAParameters) {
        using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider()) {
          dsa.ImportParameters((DSAParameters)key);
          return dsa.SignData(data);
        }
      }
      throw new CryptographicException("No private key to sign with.");
    }

    // The cipher of an SSH cipher name such as "aes256-cbc" or "3des-cbc".
    public static SymmetricAlgorithm e(string cipher) {
      if (cipher.StartsWith("aes")) {
        Aes aes = Aes.Create();
        aes.KeySize = ipe81kk.b(cipher) * 8;
        return aes;
      }
      if (cipher.StartsWith("3des")) {
        return TripleDES.Create();
      }
      throw new CryptographicException("Unsupported cipher: " + cipher + ".");
    }

    public static void a(SymmetricAlgorithm algorithm, CipherMode mode) {
      algorithm.Mode = mode;
    }

    public static void a(SymmetricAlgorithm algorithm, PaddingMode padding) {
      algorithm.Padding = padding;
    }

    // Block size in bytes.
    public static int b(ICryptoTransform transform) {
      return transform.InputBlockSize;
    }

    // The MAC of a name such as "hmacsha1" or "hmacmd5".
    public static KeyedHashAlgorithm b(string mac) {
      switch (mac.ToLower()) {
        case "hmacsha1": return new HMACSHA1();
        case "hmacmd5": return new HMACMD5();
      }
      throw new CryptographicException("Unsupported MAC: " + mac + ".");
    }

    public static void a(KeyedHashAlgorithm mac, byte[] key) {
      mac.Key = key;
    }

    // Hash size in bits.
    public static int b(HashAlgorithm hash) {
      return hash.HashSize;
    }

    // The result of the last hash computed.
    public static byte[] a(HashAlgorithm hash) {
      return hash.Hash;
    }
  }
}
