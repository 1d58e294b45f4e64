using System;
using System.ComponentModel;
using System.Security.Permissions;

using nsoftware.core;

namespace nsoftware.SynoVel {
	/// <summary>
	/// Licence provider for Gisbsender. At runtime it prefers the key saved in the licence context;
	/// otherwise it looks a key up and stores it in the context.
	/// </summary>
	internal class GisbsenderExtraValues : System.ComponentModel.LicenseProvider {
		public override System.ComponentModel.License GetLicense (System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions) {
			int key = 0;
			ipe81jx license = null;

			// With no context there is nowhere to read or save a key, so null is returned before
			// any lookup.
			if (null == context) {
			    return null;
			}

			// Only runtime use reads the saved key. Design-time use always falls through to the
			// lookup below.
			if(context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
    			String licstr = context.GetSavedLicenseKey(type, null);
    			if(null != licstr) {
        			// The trailing "\0" terminates the byte string. Encoding.Default is the
        			// machine's ANSI code page, so any non-ASCII characters in the key encode
        			// differently on different systems.
        			license = new ipe81jx(System.Text.Encoding.Default.GetBytes(licstr+"\0"));
        			// The cast assumes instance is a Gisbsender. Any other type throws
        			// InvalidCastException, and a null instance fails on the assignment below.
        			Gisbsender ctl = (Gisbsender)instance;
        			ctl.RuntimeLicense = licstr;
    			}
    			if(null != license)
        			return license;
		    }

			if (license == null) {
				String lickey = null;
				try {
					// Any exception from the lookup is swallowed and leaves lickey null, so a
					// failed lookup saves nothing.
					lickey = ipe81hr.a(97, type, ref key);
				} catch (System.Exception) {}
				// Saving the key into the context lets a later runtime call find it through
				// GetSavedLicenseKey.
				if (null != lickey)
					context.SetSavedLicenseKey(type, lickey);
			}

		    // This object is returned whether or not the lookup found a key.
		    return new ipe81jx(null);
		}
	}
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutGisbsenderTypeEditor : ipe81dr {
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// Uses the same 97 that the licence lookup passes.
			return a(97, context, provider, value);
		}
	}

	///<summary>
	///   Event arguments for Gisbsender.OnEndResponse.
	///</summary>
	///<remarks>
	///   This event is fired when a response from the server is complete.
	///</remarks>
	public class OftpclientEndResponseEventArgs:EventArgs {
		internal string _VirtualFileName = null;
		public string VirtualFileName {
			get { return _VirtualFileName; }
		}
		
		internal string _DateTimeStamp = null;
		public string DateTimeStamp {
			get { return _DateTimeStamp; }
		}
		
		internal string _UserData = null;
		public string UserData {
			get { return _UserData; }
		}
		
		internal string _Destination = null;
		public string Destination {
			get { return _Destination; }
		}
		
		internal string _Originator = null;
		public string Originator {
			get { return _Originator; }
		}
		
		internal string _Creator = null;
		public string Creator {
			get { return _Creator; }
		}
		
		internal int _ReasonCode = 0;
		public int ReasonCode {
			get { return _ReasonCode; }
		}
		
		internal string _ReasonText = null;
		public string ReasonText {
			get { return _ReasonText; }
		}
		
	}

	///<summary>
	///   Event arguments for Gisbsender.OnEndTransfer.
	///</summary>
	///<remarks>
	///   This event is raised when an OFTP file transfer has been completed.
	///</remarks>
	public class OftpclientEndTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal long _FileSize = 0;
		public long FileSize {
			get { return _FileSize; }
		}
		
	}

	///<summary>
	///   Event arguments for Gisbsender.OnSSLServerAuthentication.
	///</summary>
	///<remarks>
	///   This event is fired when the server connected to presents its certificate for authentication.
	///   
	///   IP*Works! EDI can parse the certificate and present the details to you in this event.  If all certificates
	///   in the chain are VALID, the Status parameter will contain the string "OK".  The Accept parameter can be
	///   set to true to accept the certificate, allowing the IP*Works! EDI client to continue with the connection.
	///</remarks>
	public class OftpclientSSLServerAuthenticationEventArgs:EventArgs {
		internal byte[] _CertEncodedB = null;
		public byte[] CertEncodedB {
			get { return _CertEncodedB; }
		}
		public string CertEncoded {
			// Computed from CertEncodedB on every access. Nothing is cached.
			get { return nsoftware.core.j2cs.ipe81i.a(CertEncodedB); }
		}
		
		internal string _CertSubject = null;
		public string CertSubject {
			get { return _CertSubject; }
		}
		
		internal string _CertIssuer = null;
		public string CertIssuer {
			get { return _CertIssuer; }
		}
		
		internal string _Status = null;
		public string Status {
			get { return _Status; }
		}
		
		/// <summary>
		/// Defaults to false, so the connection goes ahead only if a handler sets this to true.
		/// </summary>
		internal bool _Accept = false;
		public bool Accept {
			get { return _Accept; }
			set { _Accept = value; }
		}
		
	}

	///<summary>
	///   Event arguments for Gisbsender.OnStartTransfer.
	///</summary>
	///<remarks>
	///   Fired when an OFTP file transfer is starting.
	///</remarks>
	public class OftpclientStartTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal string _LocalFile = null;
		public string LocalFile {
			get { return _LocalFile; }
			// A handler may replace the path before the transfer begins.
			set { _LocalFile = value; }
		}
		
		internal string _VirtualFileName = null;
		public string VirtualFileName {
			get { return _VirtualFileName; }
		}
		
		internal string _VirtualFileDate = null;
		public string VirtualFileDate {
			get { return _VirtualFileDate; }
		}
		
	}

	///<summary>
	///   Event arguments for Gisbsender.OnTransfer.
	///</summary>
	///<remarks>
	///   Fired several times during a file transfer, reporting the number of bytes sent/received.
	///</remarks>
	public class OftpclientTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal long _BytesTransferred = 0;
		public long BytesTransferred {
			get { return _BytesTransferred; }
		}
		
		internal byte[] _TextB = null;
		public byte[] TextB {
			get { return _TextB; }
		}
		public string Text {
			get { return nsoftware.core.j2cs.ipe81i.a(TextB); }
		}
		
	}

}
