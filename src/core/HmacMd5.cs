using System.Security.Cryptography;

namespace nsoftware.core {
  // HMAC-MD5 with the given key (CRAM-MD5).
  internal class HmacMd5 {
    private byte[] key;

    public HmacMd5(byte[] key) {
      this.key = key;
    }

    public byte[] a(byte[] data) {
      // Each call creates and disposes its own HMACMD5, so calls share no state.
      using (HMACMD5 mac = new HMACMD5(key)) {
        return mac.ComputeHash(data);
      }
    }
  }
}
