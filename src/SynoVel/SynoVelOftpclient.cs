using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using nsoftware.SynoVel;

namespace nsoftware.SynoVel {
  internal class OftpclientExtraValues : LicenseProvider {
    public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) {
      int _errPos = 0;
      core.ipe81jx runtimelic = null;
      // With no context there is nothing to check, so no licence is returned.
      if (context == null)
        return null;

      if (context.UsageMode == LicenseUsageMode.Runtime) {
        String key = context.GetSavedLicenseKey(type, null);
        if (key != null) {
          // The key is NUL-terminated and encoded with the system ANSI code page before being
          // handed to core.ipe81jx.
          runtimelic = new core.ipe81jx(Encoding.Default.GetBytes(key + "\0"));
          // The instance must be an Oftpclient; any other type makes the cast throw, and the key
          // is copied onto the control.
          Oftpclient sctl = (Oftpclient)instance;
          sctl.RuntimeLicense = key;
        }
        if (runtimelic != null)
          return runtimelic;
      }
      // Reached at design time, and at run time when no saved key exists.
      if (runtimelic == null) {
        String key = null;
        try {
          key=core.ipe81hr.a(88,type,ref _errPos);
        } catch (Exception) {}
        if (key != null)
          context.SetSavedLicenseKey(type, key);
      }
      // Without a runtime key this always returns a licence built from null, so the only null
      // result comes from a null context.
      return new core.ipe81jx(null);
    }
  }

  /// <summary>
  /// Provides a design-time UI for viewing the version information and licensing the Oftpclient control.
  /// </summary>
  [ComVisible(false)]
  public class AboutOftpclientTypeEditor : core.ipe81dr {
    public override System.Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, System.Object value) {
      return this.a(88,context,provider,value);
    }
  }
}//namespace
