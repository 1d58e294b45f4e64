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

	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutAs3receiverTypeEditor : nsoftware.core.ipe81dr
	{
        public override Object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, Object value)
        {
	        return a(94,context, provider, value);
	    }

	}

	public class As3senderEndTransferEventArgs : EventArgs
	{
		public  int Direction  { 
			get { return _Direction; }
		}	internal  int _Direction = 0;
	}

	public class As3senderSSLServerAuthenticationEventArgs : EventArgs
	{
		public  byte[] CertEncodedB  { 
			get { return _CertEncodedB; }
		}	internal  byte[] _CertEncodedB = null;
		public  string CertEncoded  { 
			get { return nsoftware.core.j2cs.ipe81i.a(CertEncodedB); }
		}
		public  string CertSubject  { 
			get { return _CertSubject; }
		}	internal  string _CertSubject = null;
		public  string CertIssuer  { 
			get { return _CertIssuer; }
		}	internal  string _CertIssuer = null;
		public  string Status  { 
			get { return _Status; }
		}	internal  string _Status = null;
		/// <summary>
		/// Defaults to false, so a handler must set it to true to accept.
		/// </summary>
		public  bool Accept  { 
			get { return _Accept; }
			set { _Accept = value; }
		}	internal  bool _Accept = false;
	}

	public class As3senderStartTransferEventArgs : EventArgs
	{
		public  int Direction  { 
			get { return _Direction; }
		}	internal  int _Direction = 0;
	}

	public class As3senderTransferEventArgs : EventArgs
	{
		public  int Direction  { 
			get { return _Direction; }
		}	internal  int _Direction = 0;
		public  long BytesTransferred  { 
			get { return _BytesTransferred; }
		}	internal  long _BytesTransferred = 0;
		public  int PercentDone  { 
			get { return _PercentDone; }
		}	internal  int _PercentDone = 0;
		public  byte[] TextB  { 
			get { return _TextB; }
		}	internal  byte[] _TextB = null;
		public  string Text  { 
			// Recomputed from TextB on every read.
			get { return nsoftware.core.j2cs.ipe81i.a(TextB); }
		}
	}
}
