/*
 * Wraps an inner object, obj, in a designer-friendly Component. Properties and methods forward to
 * obj and rethrow its ipe81dd failures as SynoVelSftpException. Callbacks from obj arrive through
 * the explicit interface methods and are raised as the public On* events. The constructor seeds
 * obj with starting values through the same calls the property setters use, then settles
 * licensing; when that is not settled up front, rtk_pass stays false and the first public method
 * call runs the key check. Events run on the calling thread, or on InvokeThrough's thread when
 * that control requires it, and handler exceptions go to OnError and then back to obj.
 */
namespace nsoftware.SynoVel{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Runtime.CompilerServices;
	using System.IO;
	using nsoftware.core;


	[LicenseProvider(typeof(SftpExtraValues))]
	[DefaultEvent("OnTransfer")]
	public class Sftp : Component		
		, ipe81et
	{
		/// <summary>
		/// Static, so every Sftp instance passes the same key to LicenseManager.LockContext and
		/// UnlockContext in the constructor.
		/// </summary>
		private static readonly System.Object licenseManagerLock = new System.Object();
	
		/// <summary>
		/// Target of every property getter, setter and public method. It is created once in the
		/// constructor and released in MyDispose, which checks it for null first.
		/// </summary>
		internal ipe81ek obj;	
		/// <summary>
		/// Runtime key. It is set from the constructor argument or the RuntimeLicense setter, or
		/// filled by the RuntimeLicense getter's lookup, and passed to ipe81hr.a by the deferred
		/// check in each public method.
		/// </summary>
		private string rtk;
		/// <summary>
		/// License object returned by LicenseManager.Validate in the constructor's last branch;
		/// MyDispose disposes it and clears the field.
		/// </summary>
		private System.ComponentModel.License lob;
	
		private static object GetHttpContextBase()
		{
			return null;
		}
		
		/// <summary>
		/// Any exception from GetHttpContextBase is swallowed and turned into null, so the
		/// constructor's branch test cannot throw from here.
		/// </summary>
		private static object GetHttpContext()
		{
			try 
			{
				return GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}
		// Events for delegate list.
		public delegate void OnConnectedHandler(object sender, SftpConnectedEventArgs e);
		public delegate void OnConnectionStatusHandler(object sender, SftpConnectionStatusEventArgs e);
		public delegate void OnDirListHandler(object sender, SftpDirListEventArgs e);
		public delegate void OnDisconnectedHandler(object sender, SftpDisconnectedEventArgs e);
		public delegate void OnEndTransferHandler(object sender, SftpEndTransferEventArgs e);
		public delegate void OnErrorHandler(object sender, SftpErrorEventArgs e);
		public delegate void OnSSHKeyboardInteractiveHandler(object sender, SftpSSHKeyboardInteractiveEventArgs e);
		public delegate void OnSSHServerAuthenticationHandler(object sender, SftpSSHServerAuthenticationEventArgs e);
		public delegate void OnSSHStatusHandler(object sender, SftpSSHStatusEventArgs e);
		public delegate void OnStartTransferHandler(object sender, SftpStartTransferEventArgs e);
		public delegate void OnTransferHandler(object sender, SftpTransferEventArgs e);
		// Delegate instances.
		private OnConnectedHandler connectedHandlers;
		/// <summary>
		/// Each field holds the combined delegate for one event. Null means no subscribers, and
		/// every raise method below checks for that first so it skips building event args.
		/// </summary>
		private OnConnectionStatusHandler connectionStatusHandlers;
		private OnDirListHandler dirListHandlers;
		private OnDisconnectedHandler disconnectedHandlers;
		private OnEndTransferHandler endTransferHandlers;
		private OnErrorHandler errorHandlers;
		private OnSSHKeyboardInteractiveHandler sshKeyboardInteractiveHandlers;
		private OnSSHServerAuthenticationHandler sshServerAuthenticationHandlers;
		private OnSSHStatusHandler sshStatusHandlers;
		private OnStartTransferHandler startTransferHandlers;
		private OnTransferHandler transferHandlers;
		
		// Default constructor.
		public Sftp() : this((IContainer)null, (String)null) {
		}
		
		public Sftp(string rtk) : this((IContainer)null, rtk) {
		}
		
		public Sftp(IContainer container) : this(container, (String)null) {
		}
		
		/// <summary>
		/// True once licensing is settled. Public methods test it before their work and set it
		/// after running ipe81hr.a once, so the check runs at most once per instance after it
		/// succeeds.
		/// </summary>
		bool rtk_pass = false;
		/// <summary>
		/// All other constructors chain here; a non-null container takes ownership of this
		/// component and will dispose it with the container.
		/// </summary>
		public Sftp(IContainer container, string rtk) {
			if (container != null) {
				container.Add(this);
			}
			try {
				// Each seeding call below matches the call a property setter makes (LocalFile,
				// LocalPort, Overwrite, RemoteFile, RemotePath, SSHAuthMode,
				// SSHCompressionAlgorithms, SSHEncryptionAlgorithms, SSHHost, SSHPassword,
				// SSHPort, SSHUser, StartByte, Timeout). An ipe81dd thrown anywhere in this block
				// is swallowed, so construction goes on to the license step.
				obj = new ipe81ek(this, this);
				obj.m("");
				obj.s(0);
				obj.d(false);
				obj.p("");
				obj.n("");
				obj.g(2);
				obj.v("none");
				obj.af("aes256-cbc,3des-cbc");
				obj.z("");
				obj.t("");
				obj.h(22);
				obj.r("");
				obj.a(0L);
				obj.dv(60);
			}
			catch(ipe81dd) {
			}
			
			// Only the first matching branch runs. If ipe81cg.b() is true, the check is skipped.
			// With a supplied key, the check runs now. With a non-null GetHttpContext result at
			// runtime, validation runs under a swapped license context. Otherwise standard
			// LicenseManager validation runs. Only the first two branches set rtk_pass.
			if(ipe81cg.b()) {
				rtk_pass = true;
			}
			else if (rtk != null) {
				this.rtk = rtk;
				// The supplied key is checked here, before rtk_pass is set, so later method calls
				// skip the check.
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			else if (GetHttpContext() != null && LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
				// LicenseManager.CurrentContext is process-wide; locking on its type keeps two
				// constructors from swapping and restoring it at the same time.
				lock (typeof(LicenseManager))
				{
					System.ComponentModel.LicenseContext savedContext = LicenseManager.CurrentContext;
					try {
						try {
							// The replacement context is installed and then locked so nothing else
							// can change it during Validate; any validation failure in this branch
							// is swallowed.
							LicenseManager.CurrentContext = new ipe81dj();
							LicenseManager.LockContext(licenseManagerLock);
							LicenseManager.Validate(typeof(Sftp), this);
						} catch(Exception) {}
					} finally {
						// The unlock must come before the restore, because LicenseManager rejects
						// setting CurrentContext while the context is locked; reversing these two
						// lines would leave the swapped context in place.
						LicenseManager.UnlockContext(licenseManagerLock);
						LicenseManager.CurrentContext = savedContext;
					}
				}
			} else {
				// LicenseManager.Validate throws LicenseException when no valid license is found,
				// so construction fails here. Otherwise the returned license is kept for disposal,
				// and rtk_pass stays false, so the first method call also runs ipe81hr.a with rtk.
				lob = LicenseManager.Validate(typeof(Sftp), this);
			}
		}
		/// <summary>
		/// Releases the license object before obj. The lob field is nulled, so a second call skips
		/// that part.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null) 
				obj.Dispose();
		}

		[Browsable(false)]
		[DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Category("SFTP")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			get {
				// A cached non-empty key is returned without another lookup.
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
					int l = 0;
					// The lookup result replaces rtk even when it is null; any exception leaves
					// rtk as it was.
					rtk = ipe81hr.a(17, typeof(Sftp), ref l);
				} catch (Exception) { }
				// Callers never see null: a missing key is reported as "".
				return rtk != null ? rtk : "";
			}
			set {
				// Null and "" leave the stored key unchanged. "-" is first stored and then cleared
				// by the next line, so setting "-" yields null; "abc" simply becomes the key.
				if (value != null && value.Length > 0) rtk = value;
				if (value == "-") rtk = null;
			}
		}

		// Close the component and free resources.
		protected override void Dispose(bool disposing) {
			// MyDispose runs first, and base.Dispose still runs if it throws.
			try {
				MyDispose();
			} finally {
				base.Dispose(disposing);
			}
		}

		[DefaultValue("IP*Works! EDI V8 - www.nsoftware.com")]
		[Description("Information about the component. Click to visit the product web page.")]
		[ParenthesizePropertyName(true)]
		[Editor(typeof(AboutSftpTypeEditor), typeof(UITypeEditor))]
		public string About {
			get {
				// Returns a fixed build string; the setter below discards any value assigned.
				return "IP*Works! EDI V8 [Build 4276]";
			}
			set { }
		}
		
		[Description("Fired immediately after a connection completes (or fails).")]
		public event OnConnectedHandler OnConnected {
			// MethodImplOptions.Synchronized locks on this instance for each add and remove, the
			// same lock the raise methods take while waiting on a marshalled call.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { connectedHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { connectedHandlers -= value; }
		}
		
		[Description("Fired to indicate changes in connection state.")]
		public event OnConnectionStatusHandler OnConnectionStatus {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { connectionStatusHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { connectionStatusHandlers -= value; }
		}
		
		[Description("Fired when a directory entry is received.")]
		public event OnDirListHandler OnDirList {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dirListHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dirListHandlers -= value; }
		}
		
		[Description("Fired when a connection is closed.")]
		public event OnDisconnectedHandler OnDisconnected {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { disconnectedHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { disconnectedHandlers -= value; }
		}
		
		[Description("Fired when a file completes downloading/uploading.")]
		public event OnEndTransferHandler OnEndTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { endTransferHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { endTransferHandlers -= value; }
		}
		
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { errorHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { errorHandlers -= value; }
		}
		
		[Description("Fired when the component receives a request for user input from the server.")]
		public event OnSSHKeyboardInteractiveHandler OnSSHKeyboardInteractive {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { sshKeyboardInteractiveHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { sshKeyboardInteractiveHandlers -= value; }
		}
		
		[Description("Fired after the server presents its public key to the client.")]
		public event OnSSHServerAuthenticationHandler OnSSHServerAuthentication {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { sshServerAuthenticationHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { sshServerAuthenticationHandlers -= value; }
		}
		
		[Description("Shows the progress of the secure connection.")]
		public event OnSSHStatusHandler OnSSHStatus {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { sshStatusHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { sshStatusHandlers -= value; }
		}
		
		[Description("Fired when a file starts downloading/uploading.")]
		public event OnStartTransferHandler OnStartTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { startTransferHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { startTransferHandlers -= value; }
		}
		
		[Description("Fired during file download/upload.")]
		public event OnTransferHandler OnTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { transferHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { transferHandlers -= value; }
		}

		/// <summary>
		/// Plain field with no validation; read by every raise method on each event.
		/// </summary>
		private System.Windows.Forms.Control invoker = null;
		[DefaultValue(null)]
		[Description("If set to a valid Control, all event calls are synchronized through it.")]
		[Browsable(true)]
		public System.Windows.Forms.Control InvokeThrough {
			get {
				return invoker;
			}
			set {
				invoker = value;
			}
		}

		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot {
			get {
				// Both accessors defer entirely to obj; the setter reaches obj through its ipe81cg
				// type.
				return obj.d2();
			}
			set {
				((ipe81cg)obj).f(value);
			}
		}

		/// <summary>
		/// Raises OnConnected; all raise methods share this shape. Args are filled from the
		/// parameters. Handlers are called directly, or marshalled through invoker and awaited. Any
		/// exception is wrapped with code -1, shown to OnError handlers, and then passed to obj.ee.
		/// </summary>
		void ipe81et.d(int statusCode, String description) {
			if (connectedHandlers == null) return;
			SftpConnectedEventArgs e = new SftpConnectedEventArgs();
			e._StatusCode = statusCode;
			e._Description = description;
			try {
				// Marshalling is used only when a control is set and reports that the current
				// thread is not its owner; otherwise handlers run synchronously on this thread.
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						// BeginInvoke queues the delegate on the control's thread and returns at
						// once; the loop below waits for it while holding this instance's lock.
						IAsyncResult ar = invoker.BeginInvoke(connectedHandlers, new object [] {this,e});
						// Polls until the handler has finished on the control's thread, calling
						// ipe81id.a(this, 10) between checks.
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						// EndInvoke rethrows an exception raised by the handler on the other
						// thread, so it reaches the catch below just like a direct call.
						invoker.EndInvoke(ar);
					}
				}
				else this.connectedHandlers(this, e);
			}
			catch(Exception __ex) {
				// A handler failure, for example an InvalidOperationException with message "x",
				// becomes an ipe81dd with code -1 and description "External application error: x".
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				// This OnError call sits outside any try, so an exception thrown by an OnError
				// handler here leaves this method before obj.ee runs.
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnConnectionStatus with the event name, status code and description, using the
		/// same dispatch and failure path as OnConnected.
		/// </summary>
		void ipe81et.b(String connectionEvent, int statusCode, String description) {
			if (connectionStatusHandlers == null) return;
			SftpConnectionStatusEventArgs e = new SftpConnectionStatusEventArgs();
			e._ConnectionEvent = connectionEvent;
			e._StatusCode = statusCode;
			e._Description = description;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(connectionStatusHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.connectionStatusHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnDirList once per call with the entry's raw text and its parsed name, directory
		/// flag, size and time as obj supplies them.
		/// </summary>
		void ipe81et.a(String dirEntry, String fileName, bool isDir, long fileSize, String fileTime) {
			if (dirListHandlers == null) return;
			SftpDirListEventArgs e = new SftpDirListEventArgs();
			e._DirEntry = dirEntry;
			e._FileName = fileName;
			e._IsDir = isDir;
			e._FileSize = fileSize;
			e._FileTime = fileTime;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(dirListHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.dirListHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnDisconnected with the same dispatch and failure path as OnConnected.
		/// </summary>
		void ipe81et.e(int statusCode, String description) {
			if (disconnectedHandlers == null) return;
			SftpDisconnectedEventArgs e = new SftpDisconnectedEventArgs();
			e._StatusCode = statusCode;
			e._Description = description;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(disconnectedHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.disconnectedHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnEndTransfer with the direction value passed in by obj.
		/// </summary>
		void ipe81et.a(int direction) {
			if (endTransferHandlers == null) return;
			SftpEndTransferEventArgs e = new SftpEndTransferEventArgs();
			e._Direction = direction;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(endTransferHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.endTransferHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnError itself. A failure in an OnError handler is not re-reported to OnError,
		/// which avoids recursion; it goes only to obj.ee.
		/// </summary>
		void ipe81et.f(int errorCode, String description) {
			if (errorHandlers == null) return;
			SftpErrorEventArgs e = new SftpErrorEventArgs();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(errorHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.errorHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnSSHKeyboardInteractive. The response array carries one value in and out:
		/// element 0 seeds the event args, and the handler's edit is written back after dispatch.
		/// </summary>
		void ipe81cr.a(String name, String instructions, String prompt, String[] response, bool echoResponse) {
			if (sshKeyboardInteractiveHandlers == null) return;
			SftpSSHKeyboardInteractiveEventArgs e = new SftpSSHKeyboardInteractiveEventArgs();
			e._Name = name;
			e._Instructions = instructions;
			e._Prompt = prompt;
			// Only element 0 is read, so obj must pass an array with at least one slot.
			e._Response = response[0];
			e._EchoResponse = echoResponse;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(sshKeyboardInteractiveHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.sshKeyboardInteractiveHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
			// Runs after the catch, so the args' response is copied back even when a handler
			// threw. When there are no subscribers, the early return leaves response[0] untouched.
			response[0] = e._Response;
		}

		/// <summary>
		/// Raises OnSSHServerAuthentication. accept[0] goes in as the starting decision, and
		/// whatever a handler leaves in the args is written back to it.
		/// </summary>
		void ipe81cr.a(byte[] hostKey, String fingerprint, String keyAlgorithm, bool[] accept) {
			if (sshServerAuthenticationHandlers == null) return;
			SftpSSHServerAuthenticationEventArgs e = new SftpSSHServerAuthenticationEventArgs();
			e._HostKeyB = hostKey;
			e._Fingerprint = fingerprint;
			e._KeyAlgorithm = keyAlgorithm;
			e._Accept = accept[0];
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(sshServerAuthenticationHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.sshServerAuthenticationHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
			// Like the keyboard-interactive case, the decision is copied back even after a handler
			// exception; with no subscribers, accept[0] keeps the value obj supplied.
			accept[0] = e._Accept;
		}

		/// <summary>
		/// Raises OnSSHStatus with a single message string.
		/// </summary>
		void ipe81cr.c(String message) {
			if (sshStatusHandlers == null) return;
			SftpSSHStatusEventArgs e = new SftpSSHStatusEventArgs();
			e._Message = message;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(sshStatusHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.sshStatusHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnStartTransfer with the direction value passed in by obj.
		/// </summary>
		void ipe81et.b(int direction) {
			if (startTransferHandlers == null) return;
			SftpStartTransferEventArgs e = new SftpStartTransferEventArgs();
			e._Direction = direction;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(startTransferHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.startTransferHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		/// <summary>
		/// Raises OnTransfer with running byte count, percent and the chunk's bytes; the array
		/// reference goes into the args as is.
		/// </summary>
		void ipe81et.a(int direction, long bytesTransferred, int percentDone, byte[] text) {
			if (transferHandlers == null) return;
			SftpTransferEventArgs e = new SftpTransferEventArgs();
			e._Direction = direction;
			e._BytesTransferred = bytesTransferred;
			e._PercentDone = percentDone;
			e._TextB = text;
			try {
				if (invoker != null && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(transferHandlers, new object [] {this,e});
						while(!(ar.IsCompleted)) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				}
				else this.transferHandlers(this, e);
			}
			catch(Exception __ex) {
				ipe81dd __cse = new ipe81dd(__ex, -1, "External application error: " + __ex.Message);
				if (errorHandlers != null) {
					SftpErrorEventArgs __ee = new SftpErrorEventArgs();
					__ee._ErrorCode = __cse.a();
					__ee._Description = __cse.b();
					this.errorHandlers(this, __ee);
				}
				obj.ee(__cse);
			}
		}

		[Browsable(false)]
		[Description("Collection of entries resulting in the last directory listing.")]
		[Category("SFTP")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public DirEntryList DirList { get {
			// Each read builds a new DirEntryList over obj.z(), so the result reflects whatever
			// obj holds at that moment.
			return new DirEntryList(obj.z(), true);
		}}

		[Category("SFTP")]
		[Browsable(false)]
		[Description("The attributes of the RemoteFile.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SFTPFileAttributes FileAttributes { get {
			// A null from obj yields null rather than an empty wrapper.
			ipe81kj obj_SFTPFileAttributes = obj.s();
			return (obj_SFTPFileAttributes == null) ? null : new SFTPFileAttributes(obj_SFTPFileAttributes);
		}
		set {
			try {
				// Null is passed through; otherwise the wrapper's Unwrap result goes to obj, and
				// an ipe81dd rejection surfaces as SynoVelSftpException.
				obj.a(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeFileAttributes() {
			// Designer serialization finds this ShouldSerialize method by name and writes
			// FileAttributes only when it is non-null.
			return FileAttributes != null;
		}

		[Browsable(true)]
		[Description("A set of properties related to firewall access.")]
		[Category("SFTP")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Firewall Firewall { get {
			// Same wrap-or-null pattern as FileAttributes; the setter reaches obj through its
			// ipe81g6 type.
			ipe81bj obj_Firewall = obj.bh();
			return (obj_Firewall == null) ? null : new Firewall(obj_Firewall);
		}
		set {
			try {
				((ipe81g6)obj).a(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeFirewall() {
			return this.Firewall != null;
		}

		[Browsable(true)]
		[Description("Instructs the component to accept the server host key that matches the supplied key.")]
		[Category("SFTP")]
		[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Certificate SSHAcceptServerHostKey { get {
			// The setter reaches obj through its ipe81gk type; a null value is passed through
			// unwrapped.
			ipe81i obj_Certificate = obj.al();
			return (obj_Certificate == null) ? null : new Certificate(obj_Certificate);
		}
		set {
			try {
				((ipe81gk)obj).a(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSSHAcceptServerHostKey() {
			return SSHAcceptServerHostKey != null;
		}

		[Browsable(true)]
		[Description("A certificate to be used for authenticating the SSHUser.")]
		[Category("SFTP")]
		[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Certificate SSHCert { get {
			// Same wrap-or-null pattern; unlike SSHAcceptServerHostKey, the setter calls obj
			// directly.
			ipe81i obj_Certificate = obj.aq();
			return (obj_Certificate == null) ? null : new Certificate(obj_Certificate);
		}
		set {
			try {
				obj.b(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSSHCert() {
			return SSHCert != null;
		}

		[Browsable(false)]
		[Description("Triggers a connection or disconnection.")]
		[Category("SFTP")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Connected { get {
			// The setter below passes the flag to obj through its ipe81gk type, so assigning true
			// or false is what drives connect or disconnect.
			return obj.bf();
		}
		set {
			try {
				((ipe81gk)obj).c(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(false)]
		[Description("Returns true if the file specified by RemoteFile exists on the remote server.")]
		[Category("SFTP")]
		[DefaultValue(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FileExists { get {
			// Read-only; the value comes from obj on each read with no caching in this class.
			return obj.ag();
		}}

		[Browsable(true)]
		[Description("The current status of the component.")]
		[Category("SFTP")]
		[DefaultValue(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Idle { get {
			// Read-only and uncached, like FileExists.
			return obj.j();
		}}

		[Browsable(true)]
		[Description("The path to a local file for download/upload.  If the file exists, it is overwritten.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string LocalFile { get {
			// Each simple property below is a thin getter/setter pair over obj; only the setters
			// can throw, as SynoVelSftpException.
			return obj.k();
		}
		set {
			try {
				obj.m(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
		[Category("SFTP")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LocalHost { get {
			return obj.v();
		}
		set {
			try {
				obj.u(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The TCP port in the local host where IPPort binds.")]
		[Category("SFTP")]
		[DefaultValue(0)]
		public int LocalPort { get {
			return obj.t();
		}
		set {
			try {
				obj.s(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("Whether or not the component should overwrite files during transfer.")]
		[Category("SFTP")]
		[DefaultValue(false)]
		public bool Overwrite { get {
			return obj.aa();
		}
		set {
			try {
				obj.d(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The name of the remote file for uploading, downloading, etc.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string RemoteFile { get {
			return obj.af();
		}
		set {
			try {
				obj.p(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The current path in the SFTP server.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string RemotePath { get {
			return obj.ae();
		}
		set {
			try {
				obj.n(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The authentication method to be used the component when performing an SSHLogon.")]
		[Category("SFTP")]
		[DefaultValue(SftpSSHAuthModes.amPassword)]
		public SftpSSHAuthModes SSHAuthMode { get {
			// A plain cast: any int obj returns becomes an SftpSSHAuthModes value, named or not,
			// and the setter passes the enum's integer value straight back.
			return (SftpSSHAuthModes)(obj.ak());
		}
		set {
			try {
				obj.g((int)value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("A comma-separated list containing all allowable compression algorithms.")]
		[Category("SFTP")]
		[DefaultValue("none")]
		public string SSHCompressionAlgorithms { get {
			return obj.az();
		}
		set {
			try {
				obj.v(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("A comma-separated list containing all allowable compression algorithms.")]
		[Category("SFTP")]
		[DefaultValue("aes256-cbc,3des-cbc")]
		public string SSHEncryptionAlgorithms { get {
			return obj.a8();
		}
		set {
			try {
				obj.af(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The address of the SSH host.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string SSHHost { get {
			return obj.ba();
		}
		set {
			try {
				obj.z(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The password for SSH password-based authentication.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string SSHPassword { get {
			return obj.ao();
		}
		set {
			try {
				obj.t(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The port on the SSH server where the SSH service is running; by default, 22.")]
		[Category("SFTP")]
		[DefaultValue(22)]
		public int SSHPort { get {
			// The constructor seeds 22 here, matching the DefaultValue attribute.
			return obj.a1();
		}
		set {
			try {
				obj.h(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The username for SSH authentication.")]
		[Category("SFTP")]
		[DefaultValue("")]
		public string SSHUser { get {
			return obj.an();
		}
		set {
			try {
				obj.r(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("The offset in bytes at which to begin the Upload or Download.")]
		[Category("SFTP")]
		[DefaultValue(0L)]
		public long StartByte { get {
			// The constructor seeds 0L, matching the DefaultValue attribute.
			return obj.ab();
		}
		set {
			try {
				obj.a(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}

		[Browsable(true)]
		[Description("A timeout for the component.")]
		[Category("SFTP")]
		[DefaultValue(60)]
		public int Timeout { get {
			// The constructor seeds 60 through the same obj.dv call the setter uses.
			return obj.ds();
		}
		set {
			try {
				obj.dv(value);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}
		}


		/// <summary>
		/// Each public method performs the runtime key check on its first call only, when the
		/// constructor has not already passed it. The check runs before any work. Internal failures
		/// surface as SynoVelSftpException.
		/// </summary>
		public void Append() {
			// rtk is whatever the constructor or RuntimeLicense setter stored, and may still be
			// null at this point.
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.y();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public string Config(string configurationString) {
			if (!rtk_pass) {
				ipe81hr.a(17,typeof(Sftp),rtk);
				rtk_pass=true;
			}
			// "NodeID" is answered by ipe81bc.a() without consulting obj; every other string goes
			// to obj.bi.
			if (configurationString == "NodeID") return ipe81bc.a();
			try {
				return obj.bi(configurationString);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void DeleteFile(string fileName) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.k(fileName);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void DoEvents() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.dw();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void Download() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.ad();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void Interrupt() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.dp();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void ListDirectory() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.w();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void MakeDirectory(string newDir) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.j(newDir);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void RemoveDirectory(string dirName) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.o(dirName);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void RenameFile(string newName) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.l(newName);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void SetDownloadStream(Stream downloadStream) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				// The .NET Stream is wrapped by ipe81c.a before it reaches obj; the same
				// conversion is used for uploads below.
				obj.a(nsoftware.core.j2cs.ipe81c.a(downloadStream));
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void SetUploadStream(Stream uploadStream) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.b(nsoftware.core.j2cs.ipe81c.a(uploadStream));
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void SSHLogoff() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				obj.ai();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void SSHLogon(string SSHHost, int SSHPort) {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				// Host and port come from the arguments, not from the SSHHost and SSHPort
				// properties.
				obj.a(SSHHost, SSHPort);
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void UpdateFileAttributes() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				// Takes no argument; any target or attribute values come from what obj already
				// holds.
				obj.ac();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}

		public void Upload() {
			if (!rtk_pass) {
				ipe81hr.a(17, typeof(Sftp), rtk);
				rtk_pass = true;
			}
			try {
				// Takes no arguments, like Download; its inputs are whatever obj already holds
				// from earlier property assignments.
				obj.ah();
			} catch (ipe81dd e) {
				throw new SynoVelSftpException(e);
			}
		}


	}

}
