/*
 * Supplies Gisbsender licenses through the .NET LicenseProvider mechanism. At runtime, a saved key
 * is wrapped in a license object and copied onto the component. Otherwise a key is generated and
 * saved in the context, and a license built from null is returned.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

using nsoftware.core;

namespace nsoftware.SynoVel {
	internal class GisbsenderExtraValues : System.ComponentModel.LicenseProvider {
		public override System.ComponentModel.License GetLicense (System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions) {
			int key = 0;
			ipe81jx license = null;

			// A null context yields no license instead of an exception.
			if (null == context) {
			    return null;
			}

			if(context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
    			String licstr = context.GetSavedLicenseKey(type, null);
    			if(null != licstr) {
        			license = new ipe81jx(System.Text.Encoding.Default.GetBytes(licstr+"\0"));
        			// The instance must be a Gisbsender, or this cast throws.
        			Gisbsender ctl = (Gisbsender)instance;
        			ctl.RuntimeLicense = licstr;
    			}
    			if(null != license)
        			return license;
		    }

			if (license == null) {
				String lickey = null;
				try {
					lickey = ipe81hr.a(97, type, ref key);
				} catch (System.Exception) {}
				if (null != lickey)
					context.SetSavedLicenseKey(type, lickey);
			}

		    return new ipe81jx(null);
		}
	}
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutGisbsenderTypeEditor : ipe81dr {
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return a(97, context, provider, value);
		}
	}
}
