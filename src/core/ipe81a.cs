using System;

namespace nsoftware.core {
  // Base of the small value objects (header pairs, receipts, entries) that callers copy.
  internal abstract class ipe81a : ICloneable {
    public virtual object Clone() {
      return MemberwiseClone();
    }
  }
}
