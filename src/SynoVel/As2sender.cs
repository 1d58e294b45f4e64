/*
 * Wraps an inner object, obj, as a designer-friendly Component for sending AS2 messages.
 * Properties and methods forward to obj, and any ipe81dd it throws is rethrown as
 * SynoVelAs2senderException. obj calls back through the explicitly implemented ipe81gn members;
 * each one fills an event-args object and raises the matching public event, moving onto the
 * InvokeThrough control's thread when that control requires it. Handler exceptions become an
 * ipe81dd with code -1 that is handed back to obj. The constructor gives obj starting values that
 * match the properties' DefaultValue attributes and then checks the license, and Dispose releases
 * the license object and obj.
 */
namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Net.Sockets;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Security.Cryptography.X509Certificates;

	using nsoftware.core;

	/// <summary>
	///   The As2sender component can be used to send messages using the AS2 protocol.
	/// </summary>
	[DefaultEvent("OnTransfer")]
	[LicenseProviderAttribute(typeof(As2senderExtraValues))]
	public class As2sender : System.ComponentModel.Component, nsoftware.core.ipe81gn {

		/// <summary>
		/// Static, so every instance shares it. It is the key passed to LicenseManager.LockContext
		/// and UnlockContext, which means only code holding this object can unlock the context that
		/// the constructor locks.
		/// </summary>
		static readonly object licenseManagerLock = new object();

		/// <summary>
		/// Every property getter, setter and method forwards here. MyDispose checks it for null
		/// because the constructor catches ipe81dd around its creation.
		/// </summary>
		internal nsoftware.core.ipe81ew obj;

		/// <summary>
		/// Converts an exception thrown by a user handler into an ipe81dd with code -1. For
		/// example, a message of "boom" becomes "External application error: boom". If OnError has
		/// a handler, it is called directly on the current thread, not through invoker, with args
		/// filled from d. d is then passed to obj.ee.
		/// </summary>
		void RaiseExternalError(Exception ex) {
		  nsoftware.core.ipe81dd d = new nsoftware.core.ipe81dd(ex, -1, "External application error: " + ex.Message);
		  if (this.OnError != null) {
		    As2senderErrorEventArgs err = new As2senderErrorEventArgs();
		    err._ErrorCode = d.a();
		    err._Description = d.b();
		    OnError(this, err);
		  }
		  obj.ee(d);
		}

		/// <summary>
		/// Raises OnConnected with the status code and description unchanged. The same dispatch
		/// shape recurs in each callback below: nothing is built when no handler is attached; the
		/// handler runs inline unless invoker needs cross-thread invocation; exceptions are
		/// reported rather than thrown back to obj.
		/// </summary>
		void ipe81gn.a(int statusCode, string description) {
		  if (this.OnConnected != null) {
		    As2senderConnectedEventArgs e = new As2senderConnectedEventArgs();
		    e._StatusCode = statusCode;
		    e._Description = description;
		    try {
            // InvokeRequired is true only when the current thread does not own the control's
            // handle. Only then is the handler queued on the control's thread. With no
            // InvokeThrough control set, the handler always runs on obj's calling thread.
            if (invoker != null && invoker.InvokeRequired) {
              // The lock is held for the whole wait. A second thread dispatching any event of this
              // component through invoker blocks here until the first queued handler has finished.
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnConnected, new object[]{this, e});
                // Loops until the queued handler has finished, calling ipe81id.a with this and 10
                // on each pass. As a result, the handler has always run, and any changes it made
                // to e are in place, before this callback returns.
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                // Completes the BeginInvoke pair. The call has already finished by this point, so
                // this does not wait.
                invoker.EndInvoke(res);
              }
            } else {
		      OnConnected(this, e);
            }
		    } catch (Exception ex) {
		      // Exceptions caught here, whether from the direct call or from BeginInvoke or
		      // EndInvoke, go to RaiseExternalError instead of escaping back to obj's call into
		      // this member.
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Raises OnDisconnected with the status code and description, using the same dispatch
		/// steps as the OnConnected callback.
		/// </summary>
		void ipe81gn.b(int statusCode, string description) {
		  if (this.OnDisconnected != null) {
		    As2senderDisconnectedEventArgs e = new As2senderDisconnectedEventArgs();
		    e._StatusCode = statusCode;
		    e._Description = description;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnDisconnected, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnDisconnected(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Raises OnEndTransfer. The direction value from obj is copied through unchanged.
		/// </summary>
		void ipe81gn.a(int direction) {
		  if (this.OnEndTransfer != null) {
		    As2senderEndTransferEventArgs e = new As2senderEndTransferEventArgs();
		    e._Direction = direction;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnEndTransfer, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnEndTransfer(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Raises OnError with obj's own error code and description. Unlike the other callbacks,
		/// its catch does not use RaiseExternalError, because that method would call OnError again,
		/// the same handler that just threw.
		/// </summary>
		void ipe81gn.c(int errorCode, string description) {
		  if (this.OnError != null) {
		    As2senderErrorEventArgs e = new As2senderErrorEventArgs();
		    e._ErrorCode = errorCode;
		    e._Description = description;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnError, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnError(this, e);
            }
		    } catch (Exception ex) {
		      // The handler's exception is wrapped with code -1 and the "External application
		      // error: " prefix, then passed straight to obj.ee without firing any event.
		      obj.ee(new nsoftware.core.ipe81dd(ex, -1, "External application error: " + ex.Message));
		    }
		  }
		}

		/// <summary>
		/// Raises OnHeader once per callback from obj, with the header field name and value passed
		/// through as strings.
		/// </summary>
		void ipe81gn.a(string field, string value) {
		  if (this.OnHeader != null) {
		    As2senderHeaderEventArgs e = new As2senderHeaderEventArgs();
		    e._Field = field;
		    e._Value = value;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnHeader, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnHeader(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Every cookie field is copied into the args before the handler is called.
		/// </summary>
		void ipe81gn.a(string name, string value, string expires, string domain, string path, bool secure) {
		  if (this.OnSetCookie != null) {
		    As2senderSetCookieEventArgs e = new As2senderSetCookieEventArgs();
		    e._Name = name;
		    e._Value = value;
		    e._Expires = expires;
		    e._Domain = domain;
		    e._Path = path;
		    e._Secure = secure;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnSetCookie, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnSetCookie(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// accept is an in/out channel: the one-element array carries obj's initial decision in and
		/// the handler's decision back out. accept[0] is read before the try block, so a null or
		/// empty array throws directly to obj rather than being reported through
		/// RaiseExternalError.
		/// </summary>
		void ipe81gn.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
		  if (this.OnSSLServerAuthentication != null) {
		    As2senderSSLServerAuthenticationEventArgs e = new As2senderSSLServerAuthenticationEventArgs();
		    e._CertEncodedB = certEncoded;
		    e._CertSubject = certSubject;
		    e._CertIssuer = certIssuer;
		    e._Status = status;
		    e._Accept = accept[0];
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              System.IAsyncResult res;
              lock(this) {
                res = invoker.BeginInvoke(OnSSLServerAuthentication, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnSSLServerAuthentication(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }

		    // This runs after the try/catch, so it runs even when the handler threw. For example,
		    // with accept[0] false, a handler that sets Accept to true and then throws still
		    // leaves true in accept[0]. On the invoker path, the wait loop guarantees the
		    // handler's choice is already in e.
		    accept[0] = e._Accept;
		  }
		}

		/// <summary>
		/// Raises OnSSLStatus with the status message from obj.
		/// </summary>
		void ipe81gn.a(string message) {
		  if (this.OnSSLStatus != null) {
		    As2senderSSLStatusEventArgs e = new As2senderSSLStatusEventArgs();
		    e._Message = message;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnSSLStatus, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnSSLStatus(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Raises OnStartTransfer with obj's direction value, using the same dispatch steps as
		/// OnEndTransfer.
		/// </summary>
		void ipe81gn.b(int direction) {
		  if (this.OnStartTransfer != null) {
		    As2senderStartTransferEventArgs e = new As2senderStartTransferEventArgs();
		    e._Direction = direction;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnStartTransfer, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnStartTransfer(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Raises OnTransfer with the direction, the running byte count as a long, the percentage
		/// as an int, and the raw byte array. All four are passed to the args as received.
		/// </summary>
		void ipe81gn.a(int direction, long bytesTransferred, int percentDone, byte[] text) {
		  if (this.OnTransfer != null) {
		    As2senderTransferEventArgs e = new As2senderTransferEventArgs();
		    e._Direction = direction;
		    e._BytesTransferred = bytesTransferred;
		    e._PercentDone = percentDone;
		    e._TextB = text;
		    try {
            if (invoker != null && invoker.InvokeRequired) {
              lock(this) {
                System.IAsyncResult res = invoker.BeginInvoke(OnTransfer, new object[]{this, e});
                while (!res.IsCompleted){
                  nsoftware.core.ipe81id.a(this, 10);
                }
                invoker.EndInvoke(res);
              }
            } else {
		      OnTransfer(this, e);
            }
		    } catch (Exception ex) {
		      RaiseExternalError(ex);
		    }
		  }
		}

		/// <summary>
		/// Always returns null. GetHttpContext and the constructor's third license branch depend on
		/// this result.
		/// </summary>
		private static object GetHttpContextBase() {
			return null;
		}

		/// <summary>
		/// Any exception from GetHttpContextBase is turned into null, so the constructor's branch
		/// test cannot throw from this call.
		/// </summary>
		private static object GetHttpContext() {
			try {
				return GetHttpContextBase();
			}
			catch {
				return null;
			}
		}


	 /// <summary>
      /// Creates a new As2sender object.
      /// </summary>
      public As2sender() : this(null, null) {
      }

	  /// <summary>
      /// Creates a new As2sender object using the supplied run-time key.
      /// </summary>
      public As2sender(string rtk) : this(null, rtk) {
      }

	  /// <summary>
      /// Creates a new As2sender object using the supplied container.
      /// </summary>
      public As2sender(IContainer container) : this(container, null) {
      }

	  /// <summary>
	  /// Starts false, and the constructor sets it true when either of its first two license
	  /// branches is taken. Each public method checks it before forwarding to obj and sets it after
	  /// calling ipe81hr.a, so that call happens at most once per instance once it succeeds.
	  /// </summary>
	  private bool rtk_pass = false;

      /// <summary>
      /// Creates a new As2sender object within the supplied container, and the supplied run-time key.
      /// </summary>
	  public As2sender(IContainer container, string rtk) {
      // Adding the component to a container ties it to that container's lifetime. Disposing the
      // container disposes this component, which reaches MyDispose.
      if (container != null) {
        container.Add(this);
      }
      try {
        // this is passed for both arguments. As2sender implements ipe81gn, whose members above
        // raise the public events.
        obj = new nsoftware.core.ipe81ew(this, this);
        // Each value set here matches the DefaultValue attribute of the property whose setter
        // calls the same member. Examples: v to AS2From, ab to AS2To, z to AsyncMDNInfoDir, b(0)
        // to CompressionFormat, ad("3DES") to EncryptingAlgorithm, dv(60) to Timeout, ba to URL,
        // and ax to UserAgent. Change a value and its attribute together, because the designer
        // compares against DefaultValue to decide what to serialize and reset.
        obj.v("");
        obj.ab("");
        obj.z("");
        obj.b(0);
        obj.ad("3DES");
        obj.ai("");
        obj.ac("");
        obj.t("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5");
        obj.w("");
        obj.x("");
        obj.ae("");
        obj.dv(60);
        obj.ba("");
        obj.ax("IP*Works! V8 EDI Component - www.vendor.example");
      } catch (nsoftware.core.ipe81dd e) {
      }

      // The branches are tried in order and only the first match runs. ipe81cg.b() is checked
      // first, then a supplied key, then the HTTP-context case, and finally a plain
      // LicenseManager.Validate call.
      if (nsoftware.core.ipe81cg.b()) {
        rtk_pass = true;
      } else if (rtk != null) {
        // The key is stored before ipe81hr.a is called, so RuntimeLicense returns it afterwards.
        // If that call throws, the constructor throws and rtk_pass is never set.
        this.rtk = rtk;
        nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
        rtk_pass = true;
      } else if (GetHttpContext() != null && LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
        // Locking on typeof(LicenseManager) serializes context swaps between threads. The current
        // context is saved so it can be restored, and an ipe81dj context is installed only while
        // Validate runs. Any exception from Validate is caught, and lob is not assigned in this
        // branch.
        lock(typeof(LicenseManager)) {
          LicenseContext saveContext = LicenseManager.CurrentContext;
          try {
            LicenseManager.CurrentContext = new nsoftware.core.ipe81dj();
            LicenseManager.LockContext(licenseManagerLock);
            LicenseManager.Validate(typeof(As2sender), this);
          } catch (Exception e) {
          } finally {
            // Unlocking must come before restoring the context, because LicenseManager refuses to
            // change CurrentContext while the context is locked.
            LicenseManager.UnlockContext(licenseManagerLock);
            LicenseManager.CurrentContext = saveContext;
          }
        }
      } else {
        // LicenseManager.Validate throws a LicenseException when no valid license is found, so
        // construction fails at this point. The returned License is kept in lob so that MyDispose
        // can dispose it.
        lob = LicenseManager.Validate(typeof(As2sender), this);
      }
	  }

	  /// <summary>
	  /// Setting lob to null after disposing it means a second call skips that step. obj is
	  /// disposed whenever it was created.
	  /// </summary>
	  void MyDispose() {
		if (lob != null) {
		  lob.Dispose();
		  lob = null;
		}
    if (obj != null) obj.Dispose();
	}

    /// <summary>
    /// Holds the run-time key. It is filled by the constructor, by the RuntimeLicense setter, or
    /// lazily by the RuntimeLicense getter.
    /// </summary>
    private string rtk;

    /// <summary>
    /// The license returned by LicenseManager.Validate in the constructor's last branch. It stays
    /// null in the other branches.
    /// </summary>
    private System.ComponentModel.License lob;

	/// <summary>Runtime license key (derived automatically from the development license).</summary>
    [Browsable(false)]
    [DefaultValue("")]
    [Category("AS2Sender")]
    [Description("Runtime license key (derived automatically from the development license).")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public string RuntimeLicense {
      // A non-empty rtk is returned as is. Otherwise ipe81hr.a is called with a cookie of 0, any
      // exception is ignored, and the result is cached in rtk. A null result is reported as "", so
      // the getter never returns null.
      get{ if ((rtk != null) && (rtk.Length > 0)) return rtk; try { int cookie = 0; rtk = nsoftware.core.ipe81hr.a(91, typeof(As2sender), ref cookie); } catch (Exception e) {} return (rtk == null) ? "" : rtk; }
      // A null or empty value leaves rtk unchanged. "-" is first stored because it is non-empty
      // and then replaced with null, so assigning "-" clears the key and makes the next get fetch
      // it again.
      set{ if ((value != null) && (value.Length > 0)) rtk = value; if (value == "-") rtk = null; }	
	}

	  /// <summary>
	  /// The finally block ensures base.Dispose runs even if MyDispose throws.
	  /// </summary>
	  protected override void Dispose(bool disposing) {
		try {
		  MyDispose();
		} finally {
	  	  base.Dispose(disposing);
		}
	  }

	  [Description("Information about the component. Click to visit the product web page.")]
	  [DefaultValue("IP*Works! EDI V8 - www.vendor.example")]
	  [ParenthesizePropertyName(true)]
	  [Editor(typeof(AboutAs2senderTypeEditor), typeof(UITypeEditor))]
	  public string About {
        // Returns a fixed string regardless of any state.
        get {
          return "IP*Works! EDI V8 [Build 4276]";
        }
        // The assigned value is discarded, so writes to About have no effect.
        set {
        }
      }

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnConnected"]/*'/>
      [Description("Fired immediately after a connection completes (or fails).")]
	  public event OnConnectedHandler OnConnected;
      /// <summary>
      /// Each event has its own delegate type taking the sender and a specific args class. A
      /// handler for one event cannot be attached to another.
      /// </summary>
      public delegate void OnConnectedHandler(object sender, As2senderConnectedEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnDisconnected"]/*'/>
      [Description("Fired when a connection is closed.")]
	  public event OnDisconnectedHandler OnDisconnected;
      public delegate void OnDisconnectedHandler(object sender, As2senderDisconnectedEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnEndTransfer"]/*'/>
      [Description("Fired when a document finishes transferring.")]
	  public event OnEndTransferHandler OnEndTransfer;
      public delegate void OnEndTransferHandler(object sender, As2senderEndTransferEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnError"]/*'/>
      [Description("Information about errors during data delivery.")]
	  public event OnErrorHandler OnError;
      public delegate void OnErrorHandler(object sender, As2senderErrorEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnHeader"]/*'/>
      [Description("Fired every time a header line comes in.")]
	  public event OnHeaderHandler OnHeader;
      public delegate void OnHeaderHandler(object sender, As2senderHeaderEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnSetCookie"]/*'/>
      [Description("Fired for every cookie set by the server.")]
	  public event OnSetCookieHandler OnSetCookie;
      public delegate void OnSetCookieHandler(object sender, As2senderSetCookieEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnSSLServerAuthentication"]/*'/>
      [Description("Fired after the server presents its certificate to the client.")]
	  public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;
      public delegate void OnSSLServerAuthenticationHandler(object sender, As2senderSSLServerAuthenticationEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnSSLStatus"]/*'/>
      [Description("Shows the progress of the secure connection.")]
	  public event OnSSLStatusHandler OnSSLStatus;
      public delegate void OnSSLStatusHandler(object sender, As2senderSSLStatusEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnStartTransfer"]/*'/>
      [Description("Fired when a document starts transferring (after the headers).")]
	  public event OnStartTransferHandler OnStartTransfer;
      public delegate void OnStartTransferHandler(object sender, As2senderStartTransferEventArgs e);

      /// <include file='As2send.xml' path='//type[@name="As2sender"]/messages[@name="OnTransfer"]/*'/>
      [Description("Fired while a document transfers (delivers document).")]
	  public event OnTransferHandler OnTransfer;
      public delegate void OnTransferHandler(object sender, As2senderTransferEventArgs e);

	  /// <summary>
	  /// Backs InvokeThrough. Every dispatcher reads it on each callback, so a change takes effect
	  /// on the next event.
	  /// </summary>
	  private Control invoker;

      [DefaultValue(null)]
      [Description("If set to a valid Control, all event calls are synchronized through it.")]
      [Browsable(true)]
      public Control InvokeThrough {
        get {
          return invoker; 
        }
        set {
          // The control is stored without any check. Setting null makes all handlers run inline on
          // obj's thread.
          invoker = value;
        }
      }

	  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
	  [Browsable(false)]
	  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	  public object SyncRoot {
        get {
          // Both accessors go straight to obj. The setter goes through the ipe81cg view of obj.
          return obj.d2();
        }
        set {
          ((nsoftware.core.ipe81cg)obj).f(value);
        }
      }
			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/collection[@name="Attachments"]/*'/>
			[Description("Collection of files attached to the current message.")]
			[Category("AS2Sender")]
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.EDIAttachmentList Attachments {
				get {
					// Each read builds a new EDIAttachmentList around obj.ah(), so two reads
					// return distinct list objects.
					return new EDIAttachmentList(obj.ah(), false);
					}
			}


			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/collection[@name="Cookies"]/*'/>
			[Description("Collection of cookies.")]
			[Category("AS2Sender")]
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.HTTPCookieList Cookies {
				get {
					// Each read builds a new HTTPCookieList around obj.b3(), passing false in the
					// same way Attachments does.
					return new HTTPCookieList(obj.b3(), false);
					}
			}


			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="EDIData"]/*'/>
			[Description("The EDI or other data to be sent.")]
			[Category("AS2Sender")]
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public nsoftware.SynoVel.EDIData EDIData {
				get { 
					// Returns null when obj has no data. Otherwise it returns a new EDIData
					// wrapper on every read.
					nsoftware.core.ipe81j r = obj.a9();
					return r == null ? null : new nsoftware.SynoVel.EDIData(r); 
				}
				set {
					try {
						// Assigning null clears the data in the inner object. Errors from the
						// inner object are rethrown as SynoVelAs2senderException, as in every
						// setter below.
						obj.a(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeEDIData() {
				// The designer calls ShouldSerialize methods by name. EDIData is written out only
				// when the getter returns a non-null value.
				return EDIData != null;
			}


			[Description("A set of properties related to firewall access.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Firewall Firewall {
				get { 
					// Returns null when obj has none. Otherwise it returns a fresh Firewall
					// wrapper on every read, and the setter passes the wrapped inner object back.
					nsoftware.core.ipe81bj r = obj.bh();
					return r == null ? null : new nsoftware.SynoVel.Firewall(r); 
				}
				set {
					// The setter calls through the ipe81g6 view of obj rather than obj's own
					// overloads.
					try {
						((ipe81g6)obj).a(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeFirewall() {
				return Firewall != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="MDNReceipt"]/*'/>
			[Description("The MDN receipt returned from the server.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.MDNReceipt MDNReceipt {
				get { 
					// Each non-null read returns a new MDNReceipt wrapper. A null value assigned
					// to the setter is passed to obj as null.
					nsoftware.core.ipe81at r = obj.av();
					return r == null ? null : new nsoftware.SynoVel.MDNReceipt(r); 
				}
				set {
					try {
						// This obj.a overload is picked by the argument type of Unwrap(). EDIData
						// and Proxy also call a member named a, each with its own argument type.
						obj.a(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeMDNReceipt() {
				return MDNReceipt != null;
			}

			[Description("A set of properties related to proxy access.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Proxy Proxy {
				get { 
					// Proxy follows the same null-or-new-wrapper rule as Firewall, but its setter
					// calls obj directly with no cast.
					nsoftware.core.ipe81eb r = obj.ci();
					return r == null ? null : new nsoftware.SynoVel.Proxy(r); 
				}
				set {
					try {
						obj.a(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeProxy() {
				return Proxy != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="ReceiptSignerCert"]/*'/>
			[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
			[Description("The public key certificate for the MDN receipt signature.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate ReceiptSignerCert {
				get { 
					// The four Certificate properties below read and write through different obj
					// members, so changing one does not affect another.
					nsoftware.core.ipe81i r = obj.a1();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
				set {
					try {
						obj.d(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeReceiptSignerCert() {
				return ReceiptSignerCert != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="RecipientCert"]/*'/>
			[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
			[Description("The public key certificate of the recipient.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate RecipientCert {
				get { 
					nsoftware.core.ipe81i r = obj.a5();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
				set {
					try {
						// obj.b here takes the unwrapped certificate. It is a different overload
						// from obj.b(0), which the constructor calls for CompressionFormat.
						obj.b(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeRecipientCert() {
				return RecipientCert != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="SigningCert"]/*'/>
			[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
			[Description("Contains the certificate to use when signing messages.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate SigningCert {
				get { 
					nsoftware.core.ipe81i r = obj.al();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
				set {
					try {
						// obj.e takes the signing certificate. The getter reads through obj.al(),
						// a different overload from obj.al(string), which the From setter calls.
						obj.e(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeSigningCert() {
				return SigningCert != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="SSLAcceptServerCert"]/*'/>
			[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
			[Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate SSLAcceptServerCert {
				get { 
					nsoftware.core.ipe81i r = obj.bg();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
				set {
					try {
						((ipe81g6)obj).c(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeSSLAcceptServerCert() {
				return SSLAcceptServerCert != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="SSLCert"]/*'/>
			[Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
			[Description("The certificate to be used during SSL negotiation.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate SSLCert {
				get { 
					nsoftware.core.ipe81i r = obj.cu();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
				set {
					try {
						obj.cv(value == null ? null : value.Unwrap());
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeSSLCert() {
				return SSLCert != null;
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/object[@name="SSLServerCert"]/*'/>
			[Description("The server certificate for the last established connection.")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[ReadOnly(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public nsoftware.SynoVel.Certificate SSLServerCert {
				get { 
					// Read-only: there is no setter, and the value can change only through obj.
					nsoftware.core.ipe81i r = obj.bp();
					return r == null ? null : new nsoftware.SynoVel.Certificate(r); 
				}
			}

			/// <exclude/>
			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ShouldSerializeSSLServerCert() {
				// Always false, so the read-only server certificate is never written out by the
				// designer.
				return false;
			}


			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="AS2From"]/*'/>
			[Description("The AS2 Identifier of the sending system.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string AS2From {
				get { 
					// Reads through obj.ag(). The setter's obj.v(string) is the member the
					// constructor calls with "", which is why DefaultValue is "".
					return obj.ag();
				}
				set {
					try {
						obj.v(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="AS2To"]/*'/>
			[Description("The AS2 Identifier of the receiving system.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string AS2To {
				get { 
					// AS2To writes through obj.ab, which the constructor also sets to "".
					return obj.ao();
				}
				set {
					try {
						obj.ab(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="AS2Version"]/*'/>
			[Description("The version of AS2 being used.")]
			[DefaultValue("1.2")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[ReadOnly(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string AS2Version {
				get { 
					// No setter is defined, so the value comes only from obj. The "1.2"
					// DefaultValue is not set by the constructor.
					return obj.aw();
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="AsyncMDNInfoDir"]/*'/>
			[Description("Path to a directory to store data used in verifying AsyncMDNs.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string AsyncMDNInfoDir {
				get { 
					// Starts as "" because the constructor calls obj.z("").
					return obj.af();
				}
				set {
					try {
						obj.z(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="CompressionFormat"]/*'/>
			[Description("The compression format (if any) to use.")]
			[DefaultValue(As2senderCompressionFormats.cfNone)]
			[Category("AS2Sender")]
			[Browsable(true)]
			public As2senderCompressionFormats CompressionFormat {
				get { 
					// The int from obj.a7() is cast to the enum as is, and the setter casts the
					// enum back to int. An int with no matching named member still casts without
					// error.
					return (As2senderCompressionFormats) obj.a7();
				}
				set {
					try {
						obj.b((int) value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="EncryptingAlgorithm"]/*'/>
			[Description("The algorithm used to encrypt the EDI data.")]
			[DefaultValue("3DES")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string EncryptingAlgorithm {
				get { 
					return obj.au();
				}
				set {
					try {
						// The constructor sets "3DES" through this same obj.ad member, matching
						// DefaultValue.
						obj.ad(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="From"]/*'/>
			[Description("The email address of the HTTP agent (optional).")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string From {
				get { 
					return obj.bc();
				}
				set {
					try {
						// From writes through obj.al(string). The constructor does not call it, so
						// its starting value is whatever obj holds.
						obj.al(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="LocalHost"]/*'/>
			[Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string LocalHost {
				get { 
					// LocalHost reads through obj.v() with no argument and writes through obj.u.
					// The constructor's obj.v("") is the AS2From setter, not this property.
					return obj.v();
				}
				set {
					try {
						obj.u(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="LogDirectory"]/*'/>
			[Description("The path to a directory for logging.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string LogDirectory {
				get { 
					return obj.ce();
				}
				set {
					try {
						// The constructor calls the same obj.ai(string) overload with "". Post
						// calls the separate no-argument obj.ai().
						obj.ai(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="LogFile"]/*'/>
			[Description("The log file written.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			[ReadOnly(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string LogFile {
				get { 
					// Read-only. The value comes from obj.a2() with no setter here.
					return obj.a2();
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="MDNDeliveryOption"]/*'/>
			[Description("A URL indicating how the receipt is to be delivered.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string MDNDeliveryOption {
				get { 
					return obj.a3();
				}
				set {
					try {
						// Starts as "" through the constructor's obj.ac("").
						obj.ac(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="MDNOptions"]/*'/>
			[Description("Used to indicate the options requested for the MDN receipt.")]
			[DefaultValue("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string MDNOptions {
				get { 
					return obj.a6();
				}
				set {
					try {
						// The constructor calls obj.t with the same options string that
						// DefaultValue declares, so a new instance reports its default.
						obj.t(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="MDNTo"]/*'/>
			[Description("Used to indicate that a message disposition notification is requested.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string MDNTo {
				get { 
					// MDNTo reads through obj.ba() but writes through obj.w. The URL setter uses
					// the separate obj.ba(string) overload.
					return obj.ba();
				}
				set {
					try {
						obj.w(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="MessageId"]/*'/>
			[Description("The Id of the message.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string MessageId {
				get { 
					return obj.at();
				}
				set {
					try {
						// MessageId writes through obj.y, which the constructor never calls.
						obj.y(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="OriginalContentMIC"]/*'/>
			[Description("The Message Integrity Check(s) (one-way hash) of the outgoing message.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string OriginalContentMIC {
				get { 
					return obj.ay();
				}
				set {
					try {
						// Starts as "" through the constructor's obj.x("").
						obj.x(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="Subject"]/*'/>
			[Description("The subject of the message.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string Subject {
				get { 
					return obj.ak();
				}
				set {
					try {
						// Starts as "" through the constructor's obj.ae("").
						obj.ae(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="Timeout"]/*'/>
			[Description("A timeout for the component.")]
			[DefaultValue(60)]
			[Category("AS2Sender")]
			[Browsable(true)]
			public int Timeout {
				get { 
					return obj.ds();
				}
				set {
					try {
						// Reads through obj.ds and writes through obj.dv. The constructor's
						// obj.dv(60) is where the default of 60 comes from.
						obj.dv(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="URL"]/*'/>
			[Description("The URL to post to.")]
			[DefaultValue("")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string URL {
				get { 
					return obj.b6();
				}
				set {
					try {
						// The constructor's obj.ba("") goes through this same overload, which is
						// why URL starts empty.
						obj.ba(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/properties/method[@name="UserAgent"]/*'/>
			[Description("Information about the user agent.")]
			[DefaultValue("IP*Works! V8 EDI Component - www.vendor.example")]
			[Category("AS2Sender")]
			[Browsable(true)]
			public string UserAgent {
				get { 
					return obj.cf();
				}
				set {
					try {
						// The constructor sets the same string that DefaultValue declares through
						// obj.ax.
						obj.ax(value);
					}
					catch (nsoftware.core.ipe81dd e) {
						throw new SynoVelAs2senderException(e);
					}
				}
			}

			/// <summary>
			///   Sets or retrieves a configuration setting.
			/// </summary>
			public string Config(string configurationString) {
				// ipe81hr.a is called outside the try block. If it throws, the exception is not
				// wrapped as SynoVelAs2senderException, rtk_pass stays false, and the next call
				// tries again.
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				// The comparison is exact and case-sensitive. Only "NodeID" returns ipe81bc.a()
				// without reaching obj; every other string, including "nodeid", goes to obj.bi.
				if (configurationString == "NodeID") {
					return nsoftware.core.ipe81bc.a();
				}
				try {
					return obj.bi(configurationString);
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <summary>
			///   Processes events from the internal message queue.
			/// </summary>
			public void DoEvents(){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// The same ipe81hr.a step runs first, then obj.dw is called, with ipe81dd
					// rewrapped.
					obj.dw();
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="Post"]/*'/>
			public void Post(){
				// Sends the message using the current properties; failures come back as
				// SynoVelAs2senderException.
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// obj.ai() takes no argument. It is a different member from obj.ai(string),
					// which the LogDirectory setter and the constructor call.
					obj.ai();
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="ReadAsyncReceipt"]/*'/>
			public void ReadAsyncReceipt(){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// After the usual ipe81hr.a step, this forwards to obj.ap with no arguments.
					// The values it uses come from the properties already set on obj.
					obj.ap();
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="Reset"]/*'/>
			public void Reset(){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// Only obj is affected. The wrapper's rtk, rtk_pass and invoker are left as
					// they were.
					obj.bb();
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="SetRequestHeader"]/*'/>
			public void SetRequestHeader(string headerName, string headerValue){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// Both strings are passed to obj.c as given, with no check for null or empty
					// values at this level.
					obj.c(headerName, headerValue);
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="SetTPInfo"]/*'/>
			public void SetTPInfo(string profile){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// The profile string goes unchanged to obj.aj. Errors are rethrown as
					// SynoVelAs2senderException, like every other call here.
					obj.aj(profile);
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

			/// <include file='As2send.xml' path='//type[@name="As2sender"]/methods/method[@name="VerifyReceipt"]/*'/>
			public void VerifyReceipt(){
				if (!rtk_pass) {
					nsoftware.core.ipe81hr.a(91, typeof(As2sender), rtk);
				  rtk_pass = true;
				}
				try {
					// Forwards to obj.a8 after the same one-time ipe81hr.a step used by every
					// public method in this class.
					obj.a8();
				}
				catch (nsoftware.core.ipe81dd e) {
					throw new SynoVelAs2senderException(e);
				}
			}

}
}
