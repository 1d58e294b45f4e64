using System;

namespace nsoftware.core {
  // An S/MIME layer could not be decompressed.
  internal class ipe81e5 : ipe81dd {
    public ipe81e5(int code, string message) : base(code, message) {
    }

    public ipe81e5(Exception inner, int code, string message) : base(inner, code, message) {
    }
  }
}
