using System;

namespace nsoftware.core {
  // Key sizes of the SSH algorithms, in bytes.
  internal class ipe81kk {
    // MAC key length.
    public static int a(string mac) {
      return mac.StartsWith("hmac-md5") ? 16 : 20;
    }

    // Cipher key length.
    public static int b(string cipher) {
      switch (cipher) {
        case "aes128-cbc": return 16;
        case "aes192-cbc": return 24;
        case "aes256-cbc": return 32;
        case "3des-cbc": return 24;
      }
      return 0;
    }

    // Cipher block (IV) length.
    public static int c(string cipher) {
      return cipher.StartsWith("3des") ? 8 : 16;
    }
  }
}
