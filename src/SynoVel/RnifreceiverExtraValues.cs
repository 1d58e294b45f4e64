#pragma warning disable 1591

namespace nsoftware.SynoVel {
	using nsoftware.core;

	using System;
	using System.ComponentModel;


	using System.Windows.Forms;
	using System.Web;

	internal class RnifreceiverExtraValues : LicenseProvider {
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			int r = 0;
			ipe81jx ret = null;

			if (context == null) return null;
			if (context.UsageMode == LicenseUsageMode.Runtime) {
				string key = context.GetSavedLicenseKey(type, null);
				if (key != null) {
					// The saved key is passed with a trailing NUL character and encoded with the
					// system default code page.
					ret = new ipe81jx(System.Text.Encoding.Default.GetBytes(key + "\x0"));
					Rnifreceiver obj = (Rnifreceiver) instance;
					obj.RuntimeLicense = key;
				}
				if (ret != null)
					return ret;
			}
			// Reached at design time, or at runtime when no key was saved; any exception from
			// fetching is swallowed, leaving the key null.
			if (ret == null) {
				string key = null;
				try{ key = ipe81hr.a(90, type, ref r);
				}catch(Exception){}
				if (key !=null)
					context.SetSavedLicenseKey(type, key);
			}

			// Design time and runtime without a saved key both end here.
			return new ipe81jx(null);
		}
	}
}

#pragma warning restore 1591
