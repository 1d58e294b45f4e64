namespace nsoftware.SynoVel{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using nsoftware.core;
	using nsoftware.core.j2cs;
	class As1receiverExtraValues : LicenseProvider{
		public override License GetLicense(LicenseContext context, Type type, Object instance, bool allowExceptions){
			int RuntimeLicenseTypeID = 96;
			int keyStatus = 0;
			ipe81jx license = null;
			{if(context != null){
				{if(context.UsageMode == LicenseUsageMode.Runtime){
					// At runtime a saved context key takes priority, is copied to the instance
					// (which must be an As1receiver or the cast throws), and is returned.
					String contextkey = context.GetSavedLicenseKey(type, (Assembly)null);
					{if(contextkey != null){
						// The key is NUL-terminated before encoding.
						license = new ipe81jx(System.Text.Encoding.Default.GetBytes(contextkey + "\0"));
						As1receiver p = (As1receiver)instance;
						p.RuntimeLicense = contextkey;
					}}
					{if(license != null){
						return license;
					}}
				}}
				{if(license == null) {
					String snkey = null;
					try{
						// Lookup failures are swallowed, and a null-key licence is still returned.
						snkey = ipe81hr.a(RuntimeLicenseTypeID, type, ref keyStatus);
					}catch (Exception) {}
					{if(snkey != null) {
						context.SetSavedLicenseKey(type, snkey);
					}}
				}}
				return new ipe81jx((byte[])null);
			}}
			// Without a context no licence is returned.
			return null;
		}
	}
}
