using System;
using System.ComponentModel;

namespace nsoftware.SynoVel
{
	internal class As3receiverExtraValues : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, Object instance, bool allowExceptions)
		{
			int result=0;
			nsoftware.core.ipe81jx license=null;

			// Without a context no licence is produced, and no key is looked up or saved.
			if (context == null) return null;

			if (context.UsageMode == LicenseUsageMode.Runtime)
			{
				//at runtime, a license key saved in the context is used if there is one.

				string licKey=context.GetSavedLicenseKey(type, null);

				if(licKey != null)
				{
					// The saved key is converted with the system's default ANSI code page, and a
					// trailing NUL character is appended before the bytes are passed on.
					license=new nsoftware.core.ipe81jx(System.Text.Encoding.Default.GetBytes(licKey+"\u0000"));
					// The instance must be an As3receiver. Any other type throws on the cast, and
					// a null instance throws on the next line.
					As3receiver p = (As3receiver)instance;
					p.RuntimeLicense=licKey;
				}

				if(license != null)
				{
					return license;
				}
			}


			if (license == null)
			{
				// Otherwise a license key is looked up and, if one is found, saved into the context.

				string sLicKey=null;
				// Any exception from the lookup is swallowed. The key then stays null and nothing
				// is saved into the context.
				try
				{
					sLicKey=nsoftware.core.ipe81hr.a(94,type,ref result);
				}
				catch(Exception)
				{
				}

				if(sLicKey != null)
				{
					context.SetSavedLicenseKey(type, sLicKey);
				}

			}
			// Reached at design time or when no key was saved, so a non-null licence object is
			// returned rather than null.
			return new nsoftware.core.ipe81jx(null);

		}
	}
}
