using System;
using System.ComponentModel;

namespace nsoftware.core {
  // Runtime licence check of the components. No key is issued with this build: every key is
  // refused and no key is found, so a component works only where the check has been passed.
  internal class ipe81hr {
    // Checks the runtime key of a component; throws the licence error when it is not valid.
    public static void a(int productId, Type type, string runtimeKey) {
      throw new LicenseException(type, null, "No valid runtime license key for " + (type == null ? "this component" : type.Name) + ".");
    }

    // Looks up the runtime key derived from an installed development licence.
    public static string a(int productId, Type type, ref int status) {
      status = 0;
      return null;
    }
  }
}
