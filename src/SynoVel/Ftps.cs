using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using nsoftware.core;
namespace nsoftware.SynoVel {
	#region Ftps Class




	/// <summary>
	/// The Ftps component is an FTP client with SSL support. It provides the ability to download and upload files.
	/// </summary>
	/// <remarks>
	///<para>
	/// The component is easy to use:  by setting the <see cref="Ftps.RemoteHost">RemoteHost</see> and <see cref="Ftps.RemotePort">RemotePort</see> properties the component can easily connect to and communicate with any FTP server.  After calling <see cref="Ftps.Logon">Logon</see>, use the various methods to transfer data, make directories, delete files, etc.
	/// </para>
	/// </remarks>
	[LicenseProvider(typeof(FtpsExtraValues))]
	[System.ComponentModel.DefaultEvent("OnTransfer")]
	public class Ftps : System.ComponentModel.Component, ipe81hl {

		#region Shared

		internal ipe81cl obj;
		private string rtk;
		System.ComponentModel.License lob;

		#region Lock Methods
		private static readonly object licenseManagerLock = new object();

		private static object GetHttpContextBase() { return null; }

		private static object GetHttpContext() {
			try {
				return GetHttpContextBase();
			}
			catch {
				return null;
			}
		}

		#endregion

		public Ftps() : this(null, null) {
		}

		public Ftps(string rtk) : this(null, rtk) {
		}

		public Ftps(System.ComponentModel.IContainer container) : this(container, null) {	
		}

		bool rtk_pass = false;

		/// <summary>
		/// Designated constructor; the other three forward here with null for whatever they omit.
		/// The component joins the container first, so the container's disposal reaches it even if
		/// license checking below throws.
		/// </summary>
		public Ftps(System.ComponentModel.IContainer container, string rtk) {
			if (container != null) container.Add(this);

			// Seeds the engine with its starting values. An ipe81dd thrown while seeding is
			// swallowed, so construction goes on to license checking with whatever values were
			// already set.
			try {
				obj = new ipe81cl(this, this);

				obj.p("");
				obj.am("");
				obj.h(false);
				obj.d(true);
				obj.q("");
				obj.n("");
				obj.an("");
				obj.r("");
				((ipe81g6)obj).i(0);
				// Timeout starts at 60, matching the DefaultValue on the Timeout property.
				obj.dv(60);
				// Transfer mode starts at 0, which is FtpsTransferModes.tmDefault.
				obj.d(0);
				obj.j("");
			}

			catch (ipe81dd) {}

			// License checking has three outcomes. If this check passes, no key is needed. If a
			// runtime key was passed in, it is checked now. Otherwise LicenseManager validates the
			// type. In every case where rtk_pass stays false, the key is checked again on the
			// first public method call.
			if(ipe81cg.b()) 
			{ 
				rtk_pass = true;
			}	
			else 
			{
				if (rtk != null) 
				{
					this.rtk = rtk;
					// The key is checked before rtk_pass is set. If the check throws, the
					// constructor fails and rtk_pass is not set.
					ipe81hr.a(17, typeof(Ftps), rtk);
					rtk_pass = true;
				}
				else if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) 
				{
					// LicenseManager.CurrentContext is process-wide. Locking on its type keeps two
					// components from swapping the context at the same time.
					lock (typeof(System.ComponentModel.LicenseManager)) {
						System.ComponentModel.LicenseContext current = System.ComponentModel.LicenseManager.CurrentContext;
						try {
							// The context is swapped and then locked with licenseManagerLock.
							// UnlockContext must use the same object, and the saved context must
							// be restored in finally, or other components would validate against
							// this one.
							System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
							System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
							System.ComponentModel.LicenseManager.Validate(typeof(Ftps), this);
						}
						// not to blow up the user
						catch (System.Exception) {}
						finally {
							System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
							System.ComponentModel.LicenseManager.CurrentContext = current;
						}
					}
				}
				else 
				{
					// Validate throws LicenseException when no license is found, and the
					// constructor fails in that case. A returned License is kept so that MyDispose
					// can release it.
					lob = System.ComponentModel.LicenseManager.Validate(typeof(Ftps), this);
				}
			}
		}

		/// <summary>
		/// Releases the license before the engine. Setting lob to null makes a second call skip the
		/// license, but obj stays referenced and is disposed again on a repeat call.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null) obj.Dispose();
		}

		/// <summary>
		/// Runtime license key (derived automatically from the development license).
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			get {
				// A non-empty key that was passed in or set is returned as-is. Otherwise the
				// getter asks for one each time the cached value is empty. Any failure is ignored
				// and reported as "".
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
					int i = 0;
					rtk = ipe81hr.a(17, typeof(Ftps), ref i);
				}
				catch (Exception) {}
				return rtk == null ? "" : rtk;
			}
			set {
				// Null and "" leave the stored key unchanged. "-" is the only value that clears
				// it, so a later get tries to derive a key again.
				if (value != null && value.Length > 0) rtk = value;
				if (value == "-") rtk = null;
			}
		}

		/// <summary>
		/// MyDispose runs inside try so that base.Dispose, which removes the component from its
		/// container, still runs if releasing the engine throws. This happens whether disposing is
		/// true or false.
		/// </summary>
		protected override void Dispose (bool disposing) {
			try {
				MyDispose();
			}
			finally {
				base.Dispose(disposing);
			}
		}

		/// <summary>Information about the component. Click to visit the product web page.</summary>
		[ParenthesizePropertyName(true)]
		[DefaultValue("IP*Works! EDI V8 - www.vendor.example")]
		[Description("Information about the component. Click to visit the product web page.")]
		[Editor(typeof(AboutFtpsTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string About {
			// The returned string is fixed and the setter discards any value. The setter exists
			// only so the designer can show the property.
			get { return "IP*Works! EDI V8 [Build 4276]"; }
			set {}
		}

	/// <summary>
	/// Fired to indicate changes in connection state.
	///</summary>
	[Description("Fired to indicate changes in connection state.")]
	public event OnConnectionStatusHandler OnConnectionStatus;

	/// <summary>
	/// Fired when a directory entry is received.
	///</summary>
	[Description("Fired when a directory entry is received.")]
	public event OnDirListHandler OnDirList;

	/// <summary>
	/// Fired when a file completes downloading/uploading.
	///</summary>
	[Description("Fired when a file completes downloading/uploading.")]
	public event OnEndTransferHandler OnEndTransfer;

	/// <summary>
	/// Information about errors during data delivery.
	///</summary>
	[Description("Information about errors during data delivery.")]
	public event OnErrorHandler OnError;

	/// <summary>
	/// Traces the commands sent to the server, and the respective replies.
	///</summary>
	[Description("Traces the commands sent to the server, and the respective replies.")]
	public event OnPITrailHandler OnPITrail;

	/// <summary>
	/// Fired after the server presents its certificate to the client.
	///</summary>
	[Description("Fired after the server presents its certificate to the client.")]
	public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;

	/// <summary>
	/// Shows the progress of the secure connection.
	///</summary>
	[Description("Shows the progress of the secure connection.")]
	public event OnSSLStatusHandler OnSSLStatus;

	/// <summary>
	/// Fired when a file starts downloading/uploading.
	///</summary>
	[Description("Fired when a file starts downloading/uploading.")]
	public event OnStartTransferHandler OnStartTransfer;

	/// <summary>
	/// Fired during file download/upload.
	///</summary>
	[Description("Fired during file download/upload.")]
	public event OnTransferHandler OnTransfer;
		
		/// <summary>
		/// Null means handlers run on the thread that raised the event.
		/// </summary>
		private System.Windows.Forms.Control invoker;

		/// <summary>
		/// If set to a valid Control, all event calls are synchronized through it.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Description("If set to a valid Control, all event calls are synchronized through it.")]
		public System.Windows.Forms.Control InvokeThrough {
			get { return invoker; }
			set { invoker = value; }
		}

		/// <summary>
		/// Gets or sets an object that can be used to synchronize access to this component.
		/// </summary>
		[Browsable(false)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot {
			// The object comes from the engine. The setter passes the value to the engine through
			// its ipe81cg interface.
			get { return obj.d2(); }
			set { ((ipe81cg)obj).f(value); }
		}

		/// <summary>
		/// Every event bridge below follows one pattern. If InvokeThrough is set and the caller is
		/// off its thread, the handler is marshalled with BeginInvoke. The bridge loops until the
		/// call completes, and EndInvoke then rethrows any exception from the handler. Otherwise
		/// the handler runs inline. A handler exception is wrapped as error -1, raised through
		/// OnError and then passed to the engine through obj.ee.
		/// </summary>
		void ipe81g1.d8(string connectionEvent, int statusCode, string description) {
			// When no handler is attached, no event args are built and nothing is marshalled.
			if (OnConnectionStatus != null) 
			{
				FtpsConnectionStatusEventArgs e = new FtpsConnectionStatusEventArgs();
				e._ConnectionEvent = connectionEvent;
				e._StatusCode = statusCode;
				e._Description = description;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						// lock(this) lets only one marshalled event at a time wait on the
						// control's thread. A handler on that thread that locks this same
						// component would block until the wait ends.
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnConnectionStatus, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnConnectionStatus(this, e);
				} catch (System.Exception ee2) {
					// The -1 code and the "External application error: " prefix mark failures that
					// came from user handlers. For example, a handler throwing "boom" is reported
					// as -1 with "External application error: boom".
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						// OnError is called inline here, not through InvokeThrough. An exception
						// thrown by this OnError handler leaves the catch before obj.ee is
						// reached.
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		void ipe81g1.ea(string dirEntry, string fileName, bool isDir, long fileSize, string fileTime) {
			if (OnDirList != null) 
			{
				FtpsDirListEventArgs e = new FtpsDirListEventArgs();
				e._DirEntry = dirEntry;
				e._FileName = fileName;
				e._IsDir = isDir;
				e._FileSize = fileSize;
				e._FileTime = fileTime;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnDirList, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnDirList(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		void ipe81g1.e7(int direction) {
			if (OnEndTransfer != null) 
			{
				FtpsEndTransferEventArgs e = new FtpsEndTransferEventArgs();
				e._Direction = direction;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnEndTransfer, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnEndTransfer(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		/// <summary>
		/// This bridge handles OnError itself. Its catch does not raise OnError again, so a failing
		/// error handler cannot recurse. The failure goes only to obj.ee.
		/// </summary>
		void ipe81g1.e8(int errorCode, string description) {
			if (OnError != null) {
				FtpsErrorEventArgs e = new FtpsErrorEventArgs();
				e._ErrorCode = errorCode;
				e._Description = description;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnError, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnError(this, e);
				} catch (Exception ee) {
					ipe81dd ee3 = new ipe81dd(ee, -1, "External application error: " + ee.Message);
					obj.ee(ee3);
				}
			}
		}

		void ipe81g1.eb(int direction, string message) {
			if (OnPITrail != null) 
			{
				FtpsPITrailEventArgs e = new FtpsPITrailEventArgs();
				e._Direction = direction;
				e._Message = message;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnPITrail, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnPITrail(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		/// <summary>
		/// accept is a one-element in/out array. The engine's current verdict is copied into the
		/// event, and whatever the handler leaves in Accept is written back to accept[0].
		/// </summary>
		void ipe81cc.ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
			if (OnSSLServerAuthentication != null) 
			{
				FtpsSSLServerAuthenticationEventArgs e = new FtpsSSLServerAuthenticationEventArgs();
				e._CertEncodedB = certEncoded;
				e._CertSubject = certSubject;
				e._CertIssuer = certIssuer;
				e._Status = status;
				// Only accept[0] is read and written. An empty array would throw
				// IndexOutOfRangeException here, before any handler runs.
				e._Accept = accept[0];
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnSSLServerAuthentication, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnSSLServerAuthentication(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
				// This write-back runs even when the handler threw. In that case accept[0] gets
				// whatever e._Accept held when the exception occurred.
				accept[0] = e._Accept;
			}
		}

		void ipe81cc.eh(string message) {
			if (OnSSLStatus != null) 
			{
				FtpsSSLStatusEventArgs e = new FtpsSSLStatusEventArgs();
				e._Message = message;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnSSLStatus, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnSSLStatus(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		void ipe81g1.e5(int direction) {
			if (OnStartTransfer != null) 
			{
				FtpsStartTransferEventArgs e = new FtpsStartTransferEventArgs();
				e._Direction = direction;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnStartTransfer, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnStartTransfer(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}

		/// <summary>
		/// text is handed to the handler as the same array reference, with no copy made here.
		/// </summary>
		void ipe81g1.ec(int direction, long bytesTransferred, int percentDone, byte[] text) {
			if (OnTransfer != null) 
			{
				FtpsTransferEventArgs e = new FtpsTransferEventArgs();
				e._Direction = direction;
				e._BytesTransferred = bytesTransferred;
				e._PercentDone = percentDone;
				e._TextB = text;
				try {
					if (invoker != null && invoker.InvokeRequired) {
						lock (this) {
							System.IAsyncResult r = invoker.BeginInvoke(this.OnTransfer, new object[] { this, e });
							while (!r.IsCompleted) ipe81id.a(this, 10);
							invoker.EndInvoke(r);
						}
					}
					else OnTransfer(this, e);
				} catch (System.Exception ee2) {
					ipe81dd ee3 = new ipe81dd(ee2, -1, "External application error: " + ee2.Message);
					if (OnError != null) {
						FtpsErrorEventArgs e2 = new FtpsErrorEventArgs();
						e2._ErrorCode = ee3.a();
						e2._Description = ee3.b();
						OnError(this, e2);
					}
					obj.ee(ee3);
				}
			}
		}
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Collection of entries resulting in the last directory listing.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[Description("Collection of entries resulting in the last directory listing.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public DirEntryList DirList { 
				// Each read builds a new DirEntryList over the engine's current entries. Callers
				// who keep an old instance should not expect it to be the same object as a later
				// read.
				get { return new DirEntryList(obj.af(), true);}
		}

		/// <summary>
		/// A set of properties related to firewall access.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[Description("A set of properties related to firewall access.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Firewall Firewall {
			// A null from the engine yields null. Otherwise a new wrapper is created on every get.
			get { ipe81bj r = obj.bh(); return r == null ? null : new Firewall(r); }
			set {
			try {
				// Null is passed through to the engine as null. Engine failures are rethrown as
				// SynoVelFtpsException, and any other exception type passes through unchanged.
				obj.a((value == null) ? null : value.Unwrap());
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			} }
		}

		/// <summary>
		/// Designer hook. The Firewall property is serialized only when the getter returns
		/// non-null, and each call builds a new wrapper to test.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ShouldSerializeFirewall() {
			return !(Firewall == null); 
		}

		/// <summary>
		/// Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Certificate SSLAcceptServerCert {
			get { ipe81i r = obj.bg(); return r == null ? null : new Certificate(r); }
			set {
			try {
				((ipe81g6)obj).c((value == null) ? null : value.Unwrap());
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			} }
		}

		/// <summary>
		/// Designer hook. The certificate is written only when the getter returns one.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ShouldSerializeSSLAcceptServerCert() {
			return !(SSLAcceptServerCert == null); 
		}

		/// <summary>
		/// The certificate to be used during SSL negotiation.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[Description("The certificate to be used during SSL negotiation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Certificate SSLCert {
			get { ipe81i r = obj.cu(); return r == null ? null : new Certificate(r); }
			set {
			try {
				obj.cv((value == null) ? null : value.Unwrap());
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			} }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ShouldSerializeSSLCert() {
			return !(SSLCert == null); 
		}



		/// <summary>
		/// The server certificate for the last established connection.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[Description("The server certificate for the last established connection.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		public Certificate SSLServerCert {
			get { ipe81i r = obj.bp(); return r == null ? null : new Certificate(r); }
		}

		/// <summary>
		/// Always false, so the read-only server certificate from the last connection is never
		/// written into designer code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ShouldSerializeSSLServerCert() {
			return false;
		}

		/// <summary>
		/// The user account to login with.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The user account to login with.")]
		public string Account {
			get { return obj.ap(); }
			set {
				try {
					obj.p(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Used to send additional commands directly to the server.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("Used to send additional commands directly to the server.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Command {
			// The getter always returns "", so reading Command never shows what was last sent.
			// Only the setter reaches the engine.
			get { return ""; }
			set {
				try {
					obj.k(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Shows whether the component is connected.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue(false)]
		[Description("Shows whether the component is connected.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Connected {
			get { return obj.bf(); }
			// This setter goes to the engine rather than just storing a flag.
			set {
				try {
					obj.c(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Returns True if the file specified by RemoteFile exists on the remote server.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue(false)]
		[Description("Returns True if the file specified by RemoteFile exists on the remote server.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public bool FileExists {
			get { return obj.ac(); }
		}

		/// <summary>
		/// The size of the file pointed to by RemoteFile.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue(0L)]
		[Description("The size of the file pointed to by RemoteFile.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public long FileSize {
			get { return obj.ah(); }
		}

		/// <summary>
		/// The last modification time of the file pointed to by RemoteFile.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The last modification time of the file pointed to by RemoteFile.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public string FileTime {
			get { return obj.w(); }
		}

		/// <summary>
		/// The current status of the component.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(true)]
		[Description("The current status of the component.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public bool Idle {
			get { return obj.x(); }
		}

		/// <summary>
		/// The last reply from the server.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The last reply from the server.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public string LastReply {
			get { return obj.cn(); }
		}

		/// <summary>
		/// The path to a local file for download/upload.  If the file exists, it is overwritten.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The path to a local file for download/upload.  If the file exists, it is overwritten.")]
		public string LocalFile {
			get { return obj.cl(); }
			set {
				try {
					obj.am(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The name of the local host or user-assigned IP interface through which connections are initiated or accepted.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LocalHost {
			get { return obj.v(); }
			set {
				try {
					obj.u(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Indicates whether or not the component should overwrite files during transfer.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(false)]
		[Description("Indicates whether or not the component should overwrite files during transfer.")]
		public bool Overwrite {
			get { return obj.ae(); }
			set {
				try {
					obj.h(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Controls whether to direct the server into passive mode.  Recommended if behind a firewall.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(true)]
		[Description("Controls whether to direct the server into passive mode.  Recommended if behind a firewall.")]
		public bool Passive {
			get { return obj.am(); }
			set {
				try {
					obj.d(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The password to log in.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The password to log in.")]
		public string Password {
			get { return obj.k(); }
			set {
				try {
					obj.q(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The name of the remote file for uploading, downloading, etc.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The name of the remote file for uploading, downloading, etc.")]
		public string RemoteFile {
			get { return obj.ai(); }
			set {
				try {
					obj.n(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The domain name or IP address of the FTP server.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The domain name or IP address of the FTP server.")]
		public string RemoteHost {
			get { return obj.c5(); }
			set {
				try {
					obj.an(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The current path in the FTP server.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The current path in the FTP server.")]
		public string RemotePath {
			get { return obj.an(); }
			set {
				try {
					obj.r(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The port for the FTP service (default is 21).
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue(21)]
		[Description("The port for the FTP service (default is 21).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RemotePort {
			get { return obj.bo(); }
			set {
				try {
					obj.j(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// Determines how the component starts the SSL negotiation.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(FtpsSSLStartModes.sslAutomatic)]
		[Description("Determines how the component starts the SSL negotiation.")]
		public FtpsSSLStartModes SSLStartMode {
			// The engine's integer is cast straight to the enum. A value outside 0 to 2 comes back
			// as an undefined enum member rather than throwing.
			get { return (FtpsSSLStartModes) obj.be(); }
			set {
				try {
					((ipe81g6)obj).i((int) value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The byte index in RemoteFile and LocalFile from which to start the transmission.
		/// </summary>
		[Browsable(false)]
		[Category("FTPS")]
		[DefaultValue("0")]
		[Description("The byte index in RemoteFile and LocalFile from which to start the transmission.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string StartByte {
			// StartByte is a string, and its DefaultValue is the string "0", not a number.
			get { return obj.u(); }
			set {
				try {
					obj.o(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// A timeout for the component.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(60)]
		[Description("A timeout for the component.")]
		public int Timeout {
			get { return obj.ds(); }
			set {
				try {
					obj.dv(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The transfer mode (ASCII or Binary).  If the value is 0 (default), the initial server mode will be used.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue(FtpsTransferModes.tmDefault)]
		[Description("The transfer mode (ASCII or Binary).  If the value is 0 (default), the initial server mode will be used.")]
		public FtpsTransferModes TransferMode {
			// The cast does not check the value. An int outside 0 to 2 passes through both ways
			// without an error raised here.
			get { return (FtpsTransferModes) obj.s(); }
			set {
				try {
					obj.d((int) value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		/// <summary>
		/// The user identifier to use for login.
		/// </summary>
		[Browsable(true)]
		[Category("FTPS")]
		[DefaultValue("")]
		[Description("The user identifier to use for login.")]
		public string User {
			get { return obj.y(); }
			set {
				try {
					obj.j(value);
				}
				catch(ipe81dd e) {
					throw new SynoVelFtpsException(e);
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Every public method starts with the same lazy check. If the constructor did not settle
		/// the license, the stored key is checked once here. rtk_pass is set only after the check
		/// returns, so a failing check throws again on the next call.
		/// </summary>
		public void Abort() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.g();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Append() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.ak();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public string Config(string configurationString) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			// "NodeID" is answered by ipe81bc.a() and never reaches the engine, so it cannot raise
			// an engine error. The comparison is exact and case-sensitive.
			if (configurationString == "NodeID")
			{
				return ipe81bc.a();
			}
			try {
				// Every other configuration string, including null, goes to the engine. Engine
				// failures surface as SynoVelFtpsException.
				return obj.bi(configurationString);
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void DeleteFile(string fileName) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.m(fileName);
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void DoEvents() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.dw();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Download() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.i();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Interrupt() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.dp();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void ListDirectory() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.ag();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void ListDirectoryLong() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.al();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Logoff() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.ad();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Logon() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.m();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void MakeDirectory(string newDir) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.s(newDir);
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void RemoveDirectory(string dirName) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.l(dirName);
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void RenameFile(string newName) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.t(newName);
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void SetDownloadStream(System.IO.Stream downloadStream) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				// The .NET stream is wrapped by ipe81c.a before the engine receives it. What the
				// wrapper does with the caller's stream depends on ipe81c.
				obj.a(nsoftware.core.j2cs.ipe81c.a(downloadStream));
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void SetUploadStream(System.IO.Stream uploadStream) {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				// As with the download stream, the engine receives a wrapper around the caller's
				// stream, not the stream itself.
				obj.b(nsoftware.core.j2cs.ipe81c.a(uploadStream));
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void StoreUnique() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.ab();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		public void Upload() {
		if (!rtk_pass) {
			ipe81hr.a(17, typeof(Ftps), rtk);
			rtk_pass = true;
		}

			try {
				obj.ao();
			}
			catch(ipe81dd e) {
				throw new SynoVelFtpsException(e);
			}
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Fired to indicate changes in connection state.
		/// </summary>
		public delegate void OnConnectionStatusHandler(object sender, FtpsConnectionStatusEventArgs e);

		/// <summary>
		/// Fired when a directory entry is received.
		/// </summary>
		public delegate void OnDirListHandler(object sender, FtpsDirListEventArgs e);

		/// <summary>
		/// Fired when a file completes downloading/uploading.
		/// </summary>
		public delegate void OnEndTransferHandler(object sender, FtpsEndTransferEventArgs e);

		/// <summary>
		/// Information about errors during data delivery.
		/// </summary>
		public delegate void OnErrorHandler(object sender, FtpsErrorEventArgs e);

		/// <summary>
		/// Traces the commands sent to the server, and the respective replies.
		/// </summary>
		public delegate void OnPITrailHandler(object sender, FtpsPITrailEventArgs e);

		/// <summary>
		/// Fired after the server presents its certificate to the client.
		/// </summary>
		public delegate void OnSSLServerAuthenticationHandler(object sender, FtpsSSLServerAuthenticationEventArgs e);

		/// <summary>
		/// Shows the progress of the secure connection.
		/// </summary>
		public delegate void OnSSLStatusHandler(object sender, FtpsSSLStatusEventArgs e);

		/// <summary>
		/// Fired when a file starts downloading/uploading.
		/// </summary>
		public delegate void OnStartTransferHandler(object sender, FtpsStartTransferEventArgs e);

		/// <summary>
		/// Fired during file download/upload.
		/// </summary>
		public delegate void OnTransferHandler(object sender, FtpsTransferEventArgs e);

		#endregion
	}

	#endregion
}
