using System;
using System.ComponentModel;

namespace nsoftware.core {
  // The licence object handed to the licence manager; it carries the key it was made from.
  internal class ipe81jx : License {
    private string key;

    public ipe81jx(byte[] keyData) {
      key = keyData == null ? "" : ipe81bl.b(keyData).TrimEnd('\0');
    }

    public override string LicenseKey {
      get { return key; }
    }

    public override void Dispose() {
      key = "";
    }
  }
}
