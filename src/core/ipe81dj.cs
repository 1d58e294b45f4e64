using System;
using System.ComponentModel;

namespace nsoftware.core {
  // Licence context used while running inside an ASP.NET request: runtime usage, no saved keys.
  internal class ipe81dj : LicenseContext {
    public override LicenseUsageMode UsageMode {
      get { return LicenseUsageMode.Runtime; }
    }

    public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly) {
      return null;
    }
  }
}
