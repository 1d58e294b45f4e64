/*
 * LicenseProvider for Ftps. At runtime a key saved in the context is wrapped in ipe81jx and copied
 * into the control's RuntimeLicense. Otherwise ipe81hr.a with code 17 is asked for a key, any key
 * it returns is saved into the context, and an ipe81jx built from null is returned. A null context
 * yields null.
 */
using System;
using System.ComponentModel;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.SynoVel {
	internal class FtpsExtraValues : LicenseProvider {

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {

			int ak = 0;
			License olicense = null;
			string text;

			if (context != null) {
				if (context.UsageMode == LicenseUsageMode.Runtime) {
					text = context.GetSavedLicenseKey(type, null);
					if (text != null) {
						olicense = new ipe81jx(System.Text.Encoding.Default.GetBytes(text + "\0"));
						// instance must be an Ftps; any other object makes this cast throw
						// InvalidCastException.
						Ftps control = (Ftps) instance;
						control.RuntimeLicense = text;
					}
					if (olicense != null)
						return olicense;
				}
				if (olicense == null) {
					text = null;
					try {
						text = ipe81hr.a(17, type, ref ak);
					} catch (Exception) {
						//eat it
					}

					if (text != null) {
						context.SetSavedLicenseKey(type, text);
					}
				}

				return new ipe81jx(null);
			}

			return null;
		}

	}
}
