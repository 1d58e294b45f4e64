using System;

namespace nsoftware.core {
  // A signature did not verify: code 201 when the signer is not the one expected or cannot be
  // found, 447 when the data ended early, any other code when the content does not match.
  internal class ipe81kx : ipe81dd {
    public ipe81kx(int code, string message) : base(code, message) {
    }

    public ipe81kx(Exception inner, int code, string message) : base(inner, code, message) {
    }
  }
}
