using System.Security.Cryptography;

namespace nsoftware.core {
  // SHA-1.
  internal class ipe81j7 : SHA1Managed {
  }
}
