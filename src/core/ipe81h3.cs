using System;

namespace nsoftware.core {
  // An S/MIME layer could not be decrypted; code 447 means the data ended early.
  internal class ipe81h3 : ipe81dd {
    public ipe81h3(int code, string message) : base(code, message) {
    }

    public ipe81h3(Exception inner, int code, string message) : base(inner, code, message) {
    }
  }
}
