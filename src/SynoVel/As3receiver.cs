/*
 * Presents an ipe81ix instance as a designer-aware Component for handling AS3 requests and
 * receipts. Properties and methods forward to obj and turn ipe81dd into
 * SynoVelAs3receiverException, while the ipe81j1 members carry obj's callbacks back out as .NET
 * events. The constructor builds and seeds obj, then settles licensing through ipe81cg.b, an
 * explicit key or LicenseManager. Until one of those passes, each public method runs ipe81hr.a
 * first. Event handlers run on obj's calling thread unless InvokeThrough names a control that
 * needs marshaling, and Dispose releases any LicenseManager license and then obj.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using nsoftware.core;

namespace nsoftware.SynoVel{
    /// <summary>
    /// Component front end over ipe81ix. Every public member forwards to obj, and
    /// internal errors are rethrown as SynoVelAs3receiverException. Events raised by obj come
    /// back through its ipe81j1 members.
    /// </summary>
    [DefaultEvent("OnTransfer")]
    [LicenseProvider(typeof(nsoftware.SynoVel.As3receiverExtraValues))]
	public class As3receiver : System.ComponentModel.Component, ipe81j1 {
		/// <summary>
		/// Created once in the constructor with this as both arguments, which lets it call back
		/// through ipe81j1. It is never replaced afterwards, and the property getters dereference
		/// it without a null check.
		/// </summary>
		internal ipe81ix obj;
		/// <summary>
		/// Runtime key, null when none is known. It comes from the constructor, the RuntimeLicense
		/// setter or a lazy fetch in the RuntimeLicense getter, and it is what the method gate
		/// hands to ipe81hr.a.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Holds the License returned by LicenseManager.Validate on the plain validation path; the
		/// other paths leave it null. MyDispose disposes and clears it.
		/// </summary>
		private System.ComponentModel.License lob;
		/// <summary>
		/// Becomes true once any license path has passed, so later method calls skip
		/// ipe81hr.a.
		/// </summary>
		private bool rtk_pass = false;
		/// <summary>
		/// Static so every instance passes the same key to LockContext and UnlockContext;
		/// LicenseManager only unlocks for the object that locked it.
		/// </summary>
		private static readonly object licenseManagerLock = new object();

		private static object GetHttpContextBase() {
			return null;
		}

		/// <summary>
		/// Turns any exception from GetHttpContextBase into null, so the constructor's context test
		/// only ever sees an object or null.
		/// </summary>
		private static object GetHttpContext() {
			try {
				return GetHttpContextBase();
			} catch {
				return null;
			}
		}

        /// <summary>
        /// The convenience constructors chain to the container-and-key constructor, passing null
        /// for whatever was not supplied; a null key sends licensing to ipe81cg.b or
        /// LicenseManager.
        /// </summary>
        public As3receiver() : this((System.ComponentModel.IContainer)null, null) {}
        public As3receiver(string rtk) : this((System.ComponentModel.IContainer)null, rtk) {}
        public As3receiver(System.ComponentModel.IContainer container) : this(container, null) {}

        /// <summary>
        /// Work runs in three steps whose order matters: join the container, create and seed obj,
        /// then license. Because licensing comes last, a license failure throws after the instance
        /// is already in the container and obj already exists.
        /// </summary>
        public As3receiver(System.ComponentModel.IContainer container, string rtk) {
			// With a container the component is added before anything else, so the container will
			// dispose it along with its other components.
			bool dbg = (container != null);
			if (dbg) container.Add(this);
			try {
				// Any ipe81dd from the constructor call or a seeding call below ends this block
				// early and is swallowed, and construction goes on to licensing. Other exception
				// types are not caught here.
				obj = new ipe81ix(this, this);
                // Seeds the values the property attributes advertise. Through the setters shown
                // later, these calls set AS3VersionOutgoing to "1.0", LogDirectory, MDNTo,
                // Password, RemoteHost, RemotePath, RequestHeadersString and User to empty,
                // Passive to true, RequestB to an empty array and SSLStartMode to sslNone.
                obj.a("1.0");
                obj.ae("");
                obj.n("");
                obj.a(true);
                obj.l("");
                obj.r("");
                obj.p("");
                obj.a(new byte[0]);
                obj.ad("");
                obj.a((int)As3receiverSSLStartModes.sslNone);
                obj.s("");
            }
            catch (ipe81dd) {}
			// License paths are tried in order: an already validated license, then an explicit
			// runtime key, then the .NET LicenseManager. A failing ipe81hr.a throws out
			// of the constructor before rtk_pass is set.
			if (ipe81cg.b()) {
				// On this path no key is stored and rtk stays null, so RuntimeLicense fetches one
				// on its first read.
				rtk_pass = true;
			} else if (rtk != null) {
				// Stored before ipe81hr.a runs. If that call throws, the exception leaves the
				// constructor and the new reference is never handed back to the caller.
				this.rtk = rtk;
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			} else {
				// rdbg needs both a non-null context object and a LicenseManager usage mode of
				// Runtime. Otherwise the else branch calls Validate with the current context
				// unchanged.
				bool rdbg = (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime);
				if (rdbg) {
					System.Type t;
					// The monitor on the LicenseManager type object serializes this swap of the
					// process-wide CurrentContext with any other code locking the same type. t
					// holds the exact object so that Exit releases what Enter took.
					System.Threading.Monitor.Enter(t=typeof(System.ComponentModel.LicenseManager));
					try {
						// Saved so the finally block can put the caller's context back whatever
						// Validate does.
						System.ComponentModel.LicenseContext ctx = System.ComponentModel.LicenseManager.CurrentContext;
						try {
							// For this one Validate the context is replaced with an ipe81dj
							// instance and locked, so no other code can change CurrentContext
							// while it is in use.
							System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
							System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
							// The License returned here is not kept, so lob stays null on this
							// path.
							System.ComponentModel.LicenseManager.Validate(typeof(As3receiver), this);
						} catch (System.Exception) {
						} finally {
							// Unlock must come before the restore. LicenseManager rejects setting
							// CurrentContext while the context is locked, so swapping these two
							// lines would throw from the finally block and leave ipe81dj in place.
							System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
							System.ComponentModel.LicenseManager.CurrentContext = ctx;
						}
					} finally {
						// Exit sits in its own outer finally so the type monitor is released even
						// if unlocking or restoring the context throws.
						System.Threading.Monitor.Exit(t);
					}
				} else {
					// On this usual path Validate throws a LicenseException when no license can be
					// granted, and that exception escapes the constructor. A granted License is
					// kept in lob so MyDispose can release it.
					lob = System.ComponentModel.LicenseManager.Validate(typeof(As3receiver), this);
				}
			}
		}

		/// <summary>
		/// Releases the license first, then obj. lob is cleared so a repeated call skips it. obj is
		/// checked for null because a swallowed ipe81dd during construction can leave it
		/// unassigned.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null)
				obj.Dispose();
		}

		[Category("AS3Receiver")]
		[DefaultValue("")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense {
			// A stored non-empty key wins. Otherwise ipe81hr.a is asked for one and the result is
			// cached in rtk; its status output is not read, and an exception leaves rtk as it was.
			// Example: rtk is "" → treated as missing and fetched again; a null result reads back
			// as "".
			get {
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
					int status = 0;
					rtk = ipe81hr.a(94, typeof(As3receiver), ref status);
				} catch (System.Exception) { }
				return (rtk == null? "" : rtk);
			}
			// Null and empty values are ignored, leaving the current key. "-" is first stored and
			// then cleared, so it resets rtk to null and the next read fetches again. A new key
			// does not reset rtk_pass, so methods will not check it once rtk_pass is already true.
			set {
				if (value != null && value.Length > 0) rtk = value;
				if (value == "-") rtk = null;
			}//set
		}//RuntimeLicense


        /// <summary>
        /// MyDispose runs first. The finally block makes the base Component cleanup, which removes
        /// the component from its container, still happen if disposing the license or obj throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            try  {
                MyDispose();
            }
            finally {
                base.Dispose(disposing);
            }
        }

        [Editor(typeof(AboutAs3receiverTypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
		ParenthesizePropertyName(true),
		Description("Information about the component. Click to visit the product web page."),
        DefaultValue("IP*Works! EDI V8 - www.nsoftware.example")]
        public string About {
			// Reads always return the fixed build text, and the setter discards whatever it is
			// given.
			get { return "IP*Works! EDI V8 [Build 4276]"; }
			set { }
        }


		/** 
		* Fired to indicate changes in connection state.
		*/
		public delegate void OnConnectionStatusHandler(object sender, As3receiverConnectionStatusEventArgs e);
		/// <summary>
		/// Backing delegate for OnConnectionStatus. The ipe81j1 members read these fields directly:
		/// a null field means no subscriber, and the callback returns at once without building
		/// args.
		/// </summary>
		private OnConnectionStatusHandler onConnectionStatus;
		[Description("Fired to indicate changes in connection state.")]
		public event OnConnectionStatusHandler OnConnectionStatus {
			// Synchronized instance accessors lock on this, the same monitor the ipe81j1 members hold
			// while waiting on a marshaled call. Subscribing from another thread therefore blocks
			// until that event has finished.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onConnectionStatus += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onConnectionStatus -= value; }
		}//OnConnectionStatus

		/** 
		* Fired when a directory entry is received.
		*/
		public delegate void OnDirListHandler(object sender, As3receiverDirListEventArgs e);
		private OnDirListHandler onDirList;
		[Description("Fired when a directory entry is received.")]
		public event OnDirListHandler OnDirList {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onDirList += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onDirList -= value; }
		}//OnDirList

		/** 
		* Fired when a file completes downloading/uploading.
		*/
		public delegate void OnEndTransferHandler(object sender, As3receiverEndTransferEventArgs e);
		private OnEndTransferHandler onEndTransfer;
		[Description("Fired when a file completes downloading/uploading.")]
		public event OnEndTransferHandler OnEndTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onEndTransfer += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onEndTransfer -= value; }
		}//OnEndTransfer

		/** 
		* Information about errors during data delivery.
		*/
		public delegate void OnErrorHandler(object sender, As3receiverErrorEventArgs e);
		/// <summary>
		/// Read not only by its own callback but also by every other callback's catch block, which
		/// uses it to report failures thrown by their handlers.
		/// </summary>
		private OnErrorHandler onError;
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onError -= value; }
		}//OnError

		/** 
		* Traces the commands sent to the server, and the respective replies.
		*/
		public delegate void OnPITrailHandler(object sender, As3receiverPITrailEventArgs e);
		private OnPITrailHandler onPITrail;
		[Description("Traces the commands sent to the server, and the respective replies.")]
		public event OnPITrailHandler OnPITrail {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onPITrail += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onPITrail -= value; }
		}//OnPITrail

		/** 
		* Fired after the server presents its certificate to the client.
		*/
		public delegate void OnSSLServerAuthenticationHandler(object sender, As3receiverSSLServerAuthenticationEventArgs e);
		private OnSSLServerAuthenticationHandler onSSLServerAuthentication;
		[Description("Fired after the server presents its certificate to the client.")]
		public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onSSLServerAuthentication += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onSSLServerAuthentication -= value; }
		}//OnSSLServerAuthentication

		/** 
		* Shows the progress of the secure connection.
		*/
		public delegate void OnSSLStatusHandler(object sender, As3receiverSSLStatusEventArgs e);
		private OnSSLStatusHandler onSSLStatus;
		[Description("Shows the progress of the secure connection.")]
		public event OnSSLStatusHandler OnSSLStatus {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onSSLStatus += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onSSLStatus -= value; }
		}//OnSSLStatus

		/** 
		* Fired when a file starts downloading/uploading.
		*/
		public delegate void OnStartTransferHandler(object sender, As3receiverStartTransferEventArgs e);
		private OnStartTransferHandler onStartTransfer;
		[Description("Fired when a file starts downloading/uploading.")]
		public event OnStartTransferHandler OnStartTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onStartTransfer += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onStartTransfer -= value; }
		}//OnStartTransfer

		/** 
		* Fired during file download/upload.
		*/
		public delegate void OnTransferHandler(object sender, As3receiverTransferEventArgs e);
		/// <summary>
		/// OnTransfer is the DefaultEvent named on the class, so a designer double-click on the
		/// component wires a handler to this field.
		/// </summary>
		private OnTransferHandler onTransfer;
		[Description("Fired during file download/upload.")]
		public event OnTransferHandler OnTransfer {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onTransfer += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onTransfer -= value; }
		}//OnTransfer

		/// <summary>
		/// Null by default. When set, each callback checks InvokeRequired on it at call time, so a
		/// control owned by the calling thread still makes handlers run directly.
		/// </summary>
		private System.Windows.Forms.Control invoker;
		[DefaultValue(null),
		Browsable(true),
		Description("If set to a valid Control, all event calls are synchronized through it.")]
		public System.Windows.Forms.Control InvokeThrough {
			get { return invoker; }
			// Not synchronized with the event callbacks; a new value applies to the next callback
			// that reads it.
			set { invoker = value; }
		}

		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot {
			// Get and set go straight to obj.d2 and obj.f. The locks taken in this class, in the
			// event accessors and the marshaling code, are on this, not on this value.
			get { return obj.d2(); }
			set { obj.f(value); }
		}


		/// <summary>
		/// The ipe81j1 members all follow one pattern. Args are built only when a handler is attached.
		/// The handler runs directly, or through invoker when it lives on another thread. Any
		/// exception a handler throws is reported, not passed back into obj.
		/// </summary>
		void ipe81j1.a(string connectionEvent, int statusCode, string description) {
			// The handler field is tested once. With no subscriber the method returns without
			// building args, and the connection change is not reported.
			if (onConnectionStatus != null) {
				As3receiverConnectionStatusEventArgs e = new As3receiverConnectionStatusEventArgs();
				e._ConnectionEvent = connectionEvent;
				e._StatusCode = statusCode;
				e._Description = description;
				try {
					// The call is queued with BeginInvoke and polled every 10 ms through
					// ipe81id.a until complete. EndInvoke then rethrows a handler exception
					// into the catch below. lock(this) keeps a second marshaled event from
					// starting while one is pending.
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onConnectionStatus, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onConnectionStatus(this, e);
				} catch (System.Exception ex) {
					// Handler failures get error code -1 and a fixed prefix. They go first to the
					// user's OnError, if any, and then always to obj.ee.
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					// OnError is called directly on the current thread here, even when the failed
					// handler was marshaled through invoker. An exception it throws is not caught
					// and leaves this method before obj.ee is called.
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Each argument is copied into the args as given. Unlike the certificate callback, nothing
		/// is read back from e afterwards, so handler edits have no effect on obj.
		/// </summary>
		void ipe81j1.a(string dirEntry, string fileName, bool isDir, long fileSize, string fileTime) {
			if (onDirList != null) {
				As3receiverDirListEventArgs e = new As3receiverDirListEventArgs();
				e._DirEntry = dirEntry;
				e._FileName = fileName;
				e._IsDir = isDir;
				e._FileSize = fileSize;
				e._FileTime = fileTime;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onDirList, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onDirList(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Mirrors ipe81j1.b(int) for OnStartTransfer: the same single direction value, marshaling
		/// and error routing, differing only in which event fires.
		/// </summary>
		void ipe81j1.a(int direction) {
			if (onEndTransfer != null) {
				As3receiverEndTransferEventArgs e = new As3receiverEndTransferEventArgs();
				e._Direction = direction;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onEndTransfer, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onEndTransfer(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// The only ipe81j1 member whose catch does not raise OnError. A failing error handler is
		/// passed to obj.ee, not called again with its own failure.
		/// </summary>
		void ipe81j1.a(int errorCode, string description) {
			// With no OnError subscriber this method reports the error nowhere, and obj.ee is not
			// called.
			if (onError != null) {
				As3receiverErrorEventArgs e = new As3receiverErrorEventArgs();
				e._ErrorCode = errorCode;
				e._Description = description;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onError, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onError(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Direction and message are passed through unchanged. This is one of two b overloads on
		/// ipe81j1, told apart from OnStartTransfer's by the extra string.
		/// </summary>
		void ipe81j1.b(int direction, string message) {
			if (onPITrail != null) {
				As3receiverPITrailEventArgs e = new As3receiverPITrailEventArgs();
				e._Direction = direction;
				e._Message = message;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onPITrail, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onPITrail(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Works as an in/out call: accept is a one-slot array whose first element carries obj's
		/// current decision in and the handler's decision out.
		/// </summary>
		void ipe81j1.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
			if (onSSLServerAuthentication != null) {
				As3receiverSSLServerAuthenticationEventArgs e = new As3receiverSSLServerAuthenticationEventArgs();
				e._CertEncodedB = certEncoded;
				e._CertSubject = certSubject;
				e._CertIssuer = certIssuer;
				e._Status = status;
				// accept needs at least one element. An empty array throws
				// IndexOutOfRangeException here, before any handler runs and outside the try.
				e._Accept = accept[0];
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onSSLServerAuthentication, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onSSLServerAuthentication(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
				// Written back after the try, so it also runs when the handler threw and the
				// failure was reported; an Accept value set before the throw is kept. With no
				// subscriber accept[0] is left untouched.
				accept[0] = e._Accept;
			}//end if
		}

		/// <summary>
		/// The status message is passed through unchanged, and no state is read back from the args.
		/// </summary>
		void ipe81j1.a(string message) {
			if (onSSLStatus != null) {
				As3receiverSSLStatusEventArgs e = new As3receiverSSLStatusEventArgs();
				e._Message = message;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onSSLStatus, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onSSLStatus(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Fires OnStartTransfer with the single direction value; the EndTransfer callback has the
		/// same shape.
		/// </summary>
		void ipe81j1.b(int direction) {
			if (onStartTransfer != null) {
				As3receiverStartTransferEventArgs e = new As3receiverStartTransferEventArgs();
				e._Direction = direction;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onStartTransfer, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onStartTransfer(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}

		/// <summary>
		/// Direction, bytesTransferred, percentDone and text pass through as obj supplies them;
		/// nothing is computed or checked here.
		/// </summary>
		void ipe81j1.a(int direction, long bytesTransferred, int percentDone, byte[] text) {
			if (onTransfer != null) {
				As3receiverTransferEventArgs e = new As3receiverTransferEventArgs();
				e._Direction = direction;
				e._BytesTransferred = bytesTransferred;
				e._PercentDone = percentDone;
				e._TextB = text;
				try {
					if (invoker != null && invoker.InvokeRequired)
						lock(this) { System.IAsyncResult ar = invoker.BeginInvoke(onTransfer, new object[]{this, e}); while(!ar.IsCompleted) { ipe81id.a(this, 10); }; invoker.EndInvoke(ar); }
					else
						onTransfer(this, e);
				} catch (System.Exception ex) {
					ipe81dd _iex = new ipe81dd(ex, -1, "External application error: " + ex.Message);
					if (onError != null) {
						nsoftware.SynoVel.As3receiverErrorEventArgs _eex = new nsoftware.SynoVel.As3receiverErrorEventArgs();
						_eex._ErrorCode = _iex.a();
						_eex._Description = _iex.b();
						onError(this, _eex);
					}
					obj.ee(_iex);
				}
			}//end if
		}
		/** 
		* Collection of files attached to the current message.
		*/
		[Category("AS3Receiver")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		[Description("Collection of files attached to the current message.")]
		public EDIAttachmentList Attachments {
            // A new wrapper is built over obj.an() on every read, so two reads return distinct
            // EDIAttachmentList objects.
            get { return new EDIAttachmentList(obj.an(), true); }
		}

		/** 
		* The decryption and receipt signing certificate.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The decryption and receipt signing certificate.")]
		public Certificate Certificate {
			get {
				// A null from obj.aw gives null; otherwise each read wraps the result in a new
				// Certificate.
				ipe81i ret = obj.aw();
				return ret==null? null : new Certificate(ret);
			}
			set {
				try {
					// Null passes through as null; otherwise the Certificate's Unwrap result goes
					// to obj. An ipe81dd from obj surfaces as SynoVelAs3receiverException.
					obj.d(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCertificate() {
			// Found by the designer through the ShouldSerialize naming convention. It reads
			// Certificate, so each check builds a wrapper when obj holds a certificate.
			return (this.Certificate != null);
		}

		/** 
		* The EDI data sent in Request.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The EDI data sent in Request.")]
		public EDIData EDIData {
			get {
				ipe81j ret = obj.bl();
				return ret==null? null : new EDIData(ret);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeEDIData() {
			// Always false because EDIData has no setter, so a serialized value could not be
			// applied.
			return false;
		}

		/** 
		* A set of properties related to firewall access.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("A set of properties related to firewall access.")]
		public Firewall Firewall {
			get {
				ipe81bj ret = obj.y();
				return ret==null? null : new Firewall(ret);
			}
			set {
				try {
					obj.a(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeFirewall() {
			return (this.Firewall != null);
		}

		/** 
		* The MDN-based receipt generated by the component.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The MDN-based receipt generated by the component.")]
		public MDNReceipt MDNReceipt {
			get {
				ipe81at ret = obj.br();
				return ret==null? null : new MDNReceipt(ret);
			}
			set {
				try {
					// Reaches the obj.a overload that takes ipe81at; the compiler picks the
					// overload from the static type of Unwrap's result, the same way the Firewall
					// and SSLAcceptServerCert setters reach theirs.
					obj.a(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeMDNReceipt() {
			return (this.MDNReceipt != null);
		}

		/** 
		* The headers in the AS3 request.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The headers in the AS3 request.")]
		public HeaderList RequestHeaders {
            // Same wrapper-per-read pattern as Attachments, but with false as the second argument
            // and no setter.
            get { return new HeaderList(obj.bq(), false); }
		}

		/** 
		* Your trading partner's certificate.
		*/
		[Category("AS3Receiver")]
		[Browsable(false)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Your trading partner's certificate.")]
		public Certificate SignerCert {
			get {
				ipe81i ret = obj.bh();
				return ret==null? null : new Certificate(ret);
			}
			set {
				try {
					obj.c(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSignerCert() {
			return (this.SignerCert != null);
		}

		/** 
		* Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
		public Certificate SSLAcceptServerCert {
			get {
				ipe81i ret = obj.x();
				return ret==null? null : new Certificate(ret);
			}
			set {
				try {
					obj.a(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSSLAcceptServerCert() {
			return (this.SSLAcceptServerCert != null);
		}

		/** 
		* The certificate to be used during SSL negotiation.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The certificate to be used during SSL negotiation.")]
		public Certificate SSLCert {
			get {
				ipe81i ret = obj.a9();
				return ret==null? null : new Certificate(ret);
			}
			set {
				try {
					obj.b(value == null? null : value.Unwrap());
				} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSSLCert() {
			return (this.SSLCert != null);
		}

		/** 
		* The server certificate for the last established connection.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The server certificate for the last established connection.")]
		public Certificate SSLServerCert {
			get {
				ipe81i ret = obj.s();
				return ret==null? null : new Certificate(ret);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSSLServerCert() {
			// Always false: SSLServerCert has no setter, so a serialized value could not be
			// applied.
			return false;
		}

		/** 
		* The identity of the sending system.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The identity of the sending system.")]
		public string AS3From {
			get {
				// The parameterless obj.l here is a different overload from the obj.l(string) that
				// the Password setter calls.
				return obj.l();
			}
		}
		/** 
		* The identity of the receiving system.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The identity of the receiving system.")]
		public string AS3To {
			get {
				return obj.z();
			}
		}
		/** 
		* The version of AS3 being used.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("1.0")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The version of AS3 being used.")]
		public string AS3VersionIncoming {
			get {
				// Reads obj.b(), while AS3VersionOutgoing reads obj.m(); they are different
				// members, and only the outgoing one is seeded to "1.0" in the constructor.
				return obj.b();
			}
		}
		/** 
		* The version of AS3 being used.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("1.0")]
		[Description("The version of AS3 being used.")]
		public string AS3VersionOutgoing {
			get {
				return obj.m();
			}
			set {
				try {
					obj.a(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The compression format used on the incoming message.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue(As3receiverCompressionFormats.cfNone)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The compression format used on the incoming message.")]
		public As3receiverCompressionFormats CompressionFormat {
			get {
				// The int from obj.aq is cast without a check, so a value outside the enum shows
				// up as an unnamed As3receiverCompressionFormats value and does not throw.
				return (As3receiverCompressionFormats)obj.aq();
			}
		}
		/** 
		* Shows whether the component is connected.
		*/
		[Category("AS3Receiver")]
		[Browsable(false)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Shows whether the component is connected.")]
		public bool Connected {
			get {
				return obj.u();
			}
			set {
				try {
					// The bool goes to the obj.b(bool) overload; RemotePort's setter uses
					// obj.b(int), and SSLCert's setter uses obj.b with a certificate.
					obj.b(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* An FTP command to be sent directly to the FTP server.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("An FTP command to be sent directly to the FTP server.")]
		public string FTPCommand {
			get {
				// The getter always returns "". Whatever was set is handed to obj.i and never read
				// back through this property.
				return "";
			}
			set {
				try {
					obj.i(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The last reply from the FTP server.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The last reply from the FTP server.")]
		public string FTPLastReply {
			get {
				return obj.a();
			}
		}
		/** 
		* The name of the local host or user-assigned IP interface through which connections are initiated or accepted.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
		public string LocalHost {
			get {
				return obj.d6();
			}
			set {
				try {
					obj.d5(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The path to a directory for logging.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The path to a directory for logging.")]
		public string LogDirectory {
			get {
				return obj.ce();
			}
			set {
				try {
					obj.ae(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The log file written.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The log file written.")]
		public string LogFile {
			get {
				return obj.a2();
			}
		}
		/** 
		* The URL for the Message Disposition Notification (MDN).
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The URL for the Message Disposition Notification (MDN).")]
		public string MDNTo {
			get {
				return obj.av();
			}
			set {
				try {
					obj.n(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The message ID of the incoming message.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The message ID of the incoming message.")]
		public string MessageId {
			get {
				return obj.bg();
			}
		}
		/** 
		* Controls whether to direct the server into passive mode.  Recommended if behind a firewall.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Controls whether to direct the server into passive mode.  Recommended if behind a firewall.")]
		public bool Passive {
			get {
				return obj.g();
			}
			set {
				try {
					obj.a(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The password to log in.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The password to log in.")]
		public string Password {
			get {
				return obj.h();
			}
			set {
				try {
					obj.l(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The domain name or IP address of the FTP server.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The domain name or IP address of the FTP server.")]
		public string RemoteHost {
			get {
				return obj.i();
			}
			set {
				try {
					obj.r(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The current path in the FTP server.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The current path in the FTP server.")]
		public string RemotePath {
			get {
				return obj.d();
			}
			set {
				try {
					obj.p(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The port for the FTP service (default is 21).
		*/
		[Category("AS3Receiver")]
		[Browsable(false)]
		[DefaultValue(21)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The port for the FTP service (default is 21).")]
		public int RemotePort {
			get {
				return obj.j();
			}
			set {
				try {
					obj.b(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The AS3 request to process.
		*/
		[Category("AS3Receiver")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The AS3 request to process.")]
		public byte[] RequestB {
			get {
				// The getter returns obj.a5() as is, with no copy here. The setter clones non-null
				// arrays so later changes to the caller's array do not reach obj, and null passes
				// through.
				return obj.a5();
			}
			set {
				try {
					obj.a(value == null? null : (byte[])value.Clone());
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The AS3 request to process.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The AS3 request to process.")]
		public string Request {
			get {
				// Request and RequestB read and write the same obj members. The getter converts
				// obj.a5's bytes with j2cs.ipe81i.a, and the setter converts the string with the
				// other overload before calling the same obj.a(byte[]) as RequestB.
				return nsoftware.core.j2cs.ipe81i.a(obj.a5());
			}
			set {
				try {
					obj.a(nsoftware.core.j2cs.ipe81i.a(value));
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		public void SetRequest(byte[] value, int offset, int length) {
			try {
				// The array and its range go to ipe81bl.h, and the result is stored through the
				// same obj.a(byte[]) call as RequestB. Only ipe81dd is wrapped, so other
				// exceptions reach the caller as thrown.
				obj.a(ipe81bl.h(value, offset, length));
			} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
		}
		/** 
		* The headers in the AS3 request.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The headers in the AS3 request.")]
		public string RequestHeadersString {
			get {
				// Forwards to obj.bk and obj.ad; the constructor seeds it with "" through the same
				// obj.ad.
				return obj.bk();
			}
			set {
				try {
					obj.ad(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The result of invoking ParseRequest.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The result of invoking ParseRequest.")]
		public int ScanResult {
			get {
				// DefaultValue(0) does not set anything; the value always comes from obj.ba.
				return obj.ba();
			}
		}
		/** 
		* Determines how the component starts the SSL negotiation. By default, SSL will not be used.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue(As3receiverSSLStartModes.sslNone)]
		[Description("Determines how the component starts the SSL negotiation. By default, SSL will not be used.")]
		public As3receiverSSLStartModes SSLStartMode {
			get {
				// Cast both ways without range checks. The setter passes the enum's underlying int
				// to the same obj.a(int) overload the constructor seeds with sslNone.
				return (As3receiverSSLStartModes)obj.f();
			}
			set {
				try {
					obj.a((int)value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/** 
		* The user identifier to use for login.
		*/
		[Category("AS3Receiver")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The user identifier to use for login.")]
		public string User {
			get {
				return obj.e();
			}
			set {
				try {
					obj.s(value);
				} catch(ipe81dd ex) { throw new SynoVelAs3receiverException(ex); }
			}
		}
		/// <summary>
		/// License gate shared by every public method: while rtk_pass is false, ipe81hr.a runs with
		/// the current rtk, which may be null. A throw from it escapes unwrapped, before obj is
		/// touched, and leaves rtk_pass false so the next call checks again. After one success no
		/// method checks again.
		/// </summary>
		public void Abort() {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.c();
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		/// <summary>
		/// The gate runs before the NodeID shortcut, so even that query needs a passing license
		/// check.
		/// </summary>
		public string Config(string configurationString) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			// "NodeID" is answered here from ipe81bc and never reaches obj.bi. The match is
			// exact and case-sensitive.
			if (configurationString == "NodeID") {
				// Returned without calling obj. Exceptions from ipe81bc.a are not caught here and
				// pass through unwrapped.
				return ipe81bc.a();
			}
			try {
			    // Every other string is handed to obj.bi as is, and its return value goes back to
			    // the caller.
			    return obj.bi(configurationString);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}//Config method

		/// <summary>
		/// Any ipe81dd from obj is wrapped in SynoVelAs3receiverException;
		/// other exception types pass through unchanged.
		/// </summary>
		public void CreateMDNReceipt(string headers, string MDN, string message) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				// The three strings are passed to obj.a in the order received; nothing here checks
				// them for null or empty.
				obj.a(headers, MDN, message);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void DeleteFile(string fileName) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				// The file name is forwarded to obj.e without any check here.
				obj.e(fileName);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void GetFileSize(string fileName) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				// GetFileSize and GetFileTime return nothing themselves; they only forward the
				// name to obj.q and obj.c.
				obj.q(fileName);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void GetFileTime(string fileName) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.c(fileName);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void ListDirectory(string filesToList) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				// ListDirectory and ListDirectoryLong differ only in the obj member called, o
				// versus k(string). The parameterless obj.k that Logoff uses is a separate
				// overload.
				obj.o(filesToList);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void ListDirectoryLong(string filesToList) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.k(filesToList);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void Logoff() {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.k();
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void Logon() {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.w();
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void ParseRequest() {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.ak();
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void ProcessRequest() {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.d7();
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void ReadRequest(string filename) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				// ReadRequest and SendResponse each pass one file name, to obj.j and
				// obj.m(string). The parameterless obj.m is the AS3VersionOutgoing getter, a
				// different member.
				obj.j(filename);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

		public void SendResponse(string filename) {
			if (!rtk_pass) {
				ipe81hr.a(94, typeof(As3receiver), rtk);
				rtk_pass = true;
			}
			try {
				obj.m(filename);
			} catch (ipe81dd e) { throw new SynoVelAs3receiverException(e); }
		}

	}//class

}
