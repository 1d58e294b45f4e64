using System.Security.Cryptography;

namespace nsoftware.core {
  // HMAC-MD5 with the given key (CRAM-MD5).
  internal class ipe81ee {
    private byte[] key;

    public ipe81ee(byte[] key) {
      this.key = key;
    }

    public byte[] a(byte[] data) {
      using (HMACMD5 mac = new HMACMD5(key)) {
        return mac.ComputeHash(data);
      }
    }
  }
}
