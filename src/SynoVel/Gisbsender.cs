#pragma warning disable 1591

using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using nsoftware.core;
using nsoftware.SynoVel;

namespace nsoftware.SynoVel {
  /// <summary>
  /// A streamlined system for sending EDI over HTTP(S).
  ///
  /// <para> The EDIData, EDIFile, EDIType, DataFrom, DataTo, ReceiptTo and ReceiptType properties deal with the contents of the EDI message. SignData, EncryptData and PGPProvider deal with its security. ResponseContent, ReplyHeaders and Timeout relate to the underlying HTTP exchange with the server.</para>
  ///
  /// <para> A simple example usage of this component will look similar to:</para>
  ///
  /// <para> Gisbsender1.URL = "https://ourserver:8484/gisb" ;</para>
  /// <para> Gisbsender1.EDIType = "X12";</para>
  /// <para> Gisbsender1.EDIData = "this is some data to be delivered";</para>
  /// <para> Gisbsender1.Post();</para>
  /// </summary>
  [DefaultEvent("OnTransfer")]
  [LicenseProviderAttribute(typeof(nsoftware.SynoVel.GisbsenderExtraValues))]
  public class Gisbsender : System.ComponentModel.Component, ipe81d3 {
    /// <summary>
    /// Engine object that holds the forwarded property values. It is created once in the
    /// constructor with this component passed for both arguments, and MyDispose disposes it.
    /// Because ipe81d3 is implemented explicitly below, those callback methods can be reached only
    /// through an ipe81d3 reference, such as the one handed to ipe81e7.
    /// </summary>
    internal ipe81e7 obj;
    /// <summary>
    /// Runtime key text. It comes from the two-argument constructor, from the RuntimeLicense
    /// setter, or from the lookup in the RuntimeLicense getter. The first method call that finds
    /// rtk_pass false hands it to ipe81hr.a, so it must be set before that call to take part.
    /// </summary>
    private String rtk;
    /// <summary>
    /// License returned by LicenseManager.Validate in the constructor's final branch; it stays null
    /// on every other branch. MyDispose disposes it and then clears it, so a second Dispose does
    /// not touch it again.
    /// </summary>
    private System.ComponentModel.License lob;

    /// <summary>
    /// Returns null; GetHttpContext is its only caller in this class, and its result feeds the
    /// constructor's choice of license branch.
    /// </summary>
    private static object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Shields the constructor from any exception GetHttpContextBase raises: a throw becomes null,
    /// which makes the constructor's third branch test false, so control falls through to
    /// LicenseManager.Validate.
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
    /// All three shorter constructors chain to the two-argument one, so seeding and licensing live
    /// in one place. A null container skips registration, and a null rtk sends licensing to the
    /// later branches.
    /// </summary>
    public Gisbsender() : this((System.ComponentModel.IContainer)null, (String)null) {}
    
    /// <summary>
    /// Supplying rtk here takes the constructor's second branch, which stores the key and sets
    /// rtk_pass, so later method calls skip the runtime-key step.
    /// </summary>
    public Gisbsender(String rtk)
      : this((System.ComponentModel.IContainer)null, rtk) {
    } 
    
    /// <summary>
    /// Registers with the given container; licensing then follows the null-rtk path.
    /// </summary>
    public Gisbsender(System.ComponentModel.IContainer container)
      : this(container, (String)null) {
    } 

    /// <summary>
    /// Records that the runtime-key step has run for this instance. The constructor sets it in its
    /// first two branches. Otherwise it stays false until Config, DoEvents, Post, Reset or
    /// SetPGPParam calls ipe81hr.a successfully, after which that step is not repeated.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Order matters: the component joins the container first, then obj is created and seeded, and
    /// finally exactly one licensing branch runs.
    /// </summary>
    public Gisbsender(System.ComponentModel.IContainer container, String rtk) {
      // A System.ComponentModel.Container disposes its components when it is itself disposed, and
      // that reaches Dispose(bool) below.
      if (container != null) 
        container.Add(this);
      // Any ipe81dd thrown while creating or seeding obj is caught here. The seed calls after the
      // one that threw are then skipped, and construction continues to the license check.
      try {
        obj = new ipe81e7(this, this);
        // Each seed below calls the same obj member that a property setter further down uses, so
        // these lines set the property defaults; this one is the member the DataFrom setter calls.
        obj.i("");
        // obj.a is overloaded, and the argument type picks the property. This string literal sets
        // DataTo, the empty byte array on the next line sets EDIData, and false further down sets
        // EncryptData. Changing a literal's type silently redirects the seed to another property.
        obj.a("");
        obj.a(new byte[0]);
        // obj.l with a string seeds EDIFile, while the parameterless obj.l() is the EncryptData
        // getter, so one member name reads and writes different properties.
        obj.l("");
        // Seeds EDIType with the same text as its DefaultValue attribute. The designer leaves a
        // property out of generated code when its value equals DefaultValue. Each seed here must
        // therefore match its attribute, or forms built in the designer would start with a
        // different value than the one shown.
        obj.c("X12");
        obj.a(false);
        // GISBVersion default; it is written through obj.q and read back through obj.ak.
        obj.q("1.4");
        obj.j("");
        obj.n("");
        // ReceiptSecurity default, repeated verbatim in its DefaultValue attribute; edit the two
        // together.
        obj.k("signed-receipt-protocol=optional, pgp-signature; signed-receipt-micalg=optional, sha1, md5");
        obj.p("");
        // obj.m with a string seeds ReceiptType, but the parameterless obj.m() is the ReceiptTo
        // getter; ReceiptTo itself is written through obj.p on the line above.
        obj.m("gisb-acknowledgement-receipt");
        obj.b(false);
        obj.e("");
        // Timeout seed of 60, matching its DefaultValue attribute; Timeout reads it back through
        // obj.ds.
        obj.dv(60);
        obj.ba("");
        // UserAgent seed, again matching its DefaultValue attribute text exactly.
        obj.ax("IP*Works! V8 EDI Component - www.nsoftware.com");
      } catch (ipe81dd) {
      }
      // Licensing starts here: when ipe81cg.b() returns true, the runtime-key step is marked done
      // without using a key, and no License is kept in lob.
      if (ipe81cg.b()) {
        rtk_pass = true;
      } else if (rtk != null) {
        this.rtk = rtk;
        ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      } else if ((GetHttpContext() != null) && (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)) {
        // LicenseManager.CurrentContext is process-wide, so the swap below is serialized on the
        // LicenseManager type object; other code that locks the same object waits until the
        // context is restored.
        lock (typeof(System.ComponentModel.LicenseManager)) {
          // Saved so that the finally block can put the caller's context back whatever happens in
          // between.
          System.ComponentModel.LicenseContext ctx = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            // Validation runs against a fresh ipe81dj context instead of the saved one.
            System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
            // LockContext stops other code from replacing CurrentContext until UnlockContext is
            // called with the same object. licenseManagerLock is static, so every instance uses
            // one key.
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            // The returned License is not stored, and the catch below absorbs any exception from
            // these three calls, so this branch does not end construction.
            System.ComponentModel.LicenseManager.Validate(typeof(Gisbsender), this);
          } catch (Exception) {
          } finally {
            // The unlock must come before the restore, because LicenseManager refuses to change
            // CurrentContext while the context is locked; swapping these two lines would throw
            // from the finally block.
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = ctx;
          }
        }
      } else {
        // Default path: the standard LicenseManager.Validate throws LicenseException when no valid
        // license is found, and nothing here catches it, so construction fails after the component
        // has already been added to the container. The License it returns is kept in lob for
        // disposal.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(Gisbsender), this);
      }
    } 

    /// <summary>
    /// Hidden from the property grid but serialized as content, so the designer can persist the
    /// key. Reading the property can fill rtk as a side effect, and that value then becomes the key
    /// the method prologues hand to ipe81hr.a.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(false)]
    [DefaultValue("")]
    [Description("Runtime license key (derived automatically from the development license).")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public String RuntimeLicense {
      get {
      // A non-empty cached key is returned without any lookup.
      if ((this.rtk != null) && (this.rtk.Length > 0))
        return this.rtk;
      // Otherwise ipe81hr.a is asked for a key, with a status value sta that is ignored
      // afterwards. Any exception is swallowed, so the getter never throws, and a failed lookup
      // leaves rtk as it was.
      try {
        int sta = 0;
        this.rtk = ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), ref sta);
      } catch (Exception) {
      }
      // Null is returned as an empty string. An empty rtk, possible when the constructor received
      // "", makes each read retry the lookup until a non-empty key is stored.
      return (this.rtk != null) ? this.rtk : ""; 
      }
      // Null and empty values are ignored and leave the current key. The single character "-"
      // clears it: the first test stores "-" because its length is 1, then the second replaces it
      // with null, so the next read performs the lookup again.
      set { if((value != null) && (value.Length > 0)) this.rtk = value; if(value == "-") this.rtk = null; }
    }

    /// <summary>
    /// MyDispose runs inside try so that base.Dispose always runs, even when disposing the engine
    /// or the license throws.
    /// </summary>
    protected override void Dispose(bool disposing) {
      try {
        MyDispose();
      } finally {
        base.Dispose(disposing);
      }
    }

    
    /// <summary>
    /// lob is set to null after disposal, so a repeated Dispose skips it. obj is only null-checked,
    /// which covers a constructor that stopped before obj was assigned.
    /// </summary>
    private void MyDispose() {
      if (lob != null) {
        lob.Dispose();
        lob = null;
      }
      if (obj != null) obj.Dispose();
    }

    

    #region About
    /// <summary>
    /// Informational designer property: its custom editor opens from the property grid, and
    /// ParenthesizePropertyName shows the name in parentheses, which sorts it to the top of the
    /// grid.
    /// </summary>
    [DefaultValue("IP*Works! EDI V8 - www.nsoftware.com")]
    [Editor(typeof(AboutGisbsenderTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.") ]
    public string About {
      // Returns the same fixed string every time, independent of any state.
      get { return "IP*Works! EDI V8 [Build 4276]"; }
      // Assignments are discarded, so setting About has no effect, including values that generated
      // designer code writes back.
      set { }
    }
    #endregion


    
    /// <summary>
    /// licenseManagerLock is static and shared by every instance, so the constructor's LockContext
    /// and UnlockContext calls pass the same object. The delegates that follow set each event's
    /// handler signature: this component as sender and a freshly built event-args object.
    /// </summary>
    private static readonly object licenseManagerLock = new object();public delegate void OnConnectedHandler(object sender, GisbsenderConnectedEventArgs e);public delegate void OnDisconnectedHandler(object sender, GisbsenderDisconnectedEventArgs e);public delegate void OnEndTransferHandler(object sender, GisbsenderEndTransferEventArgs e);public delegate void OnErrorHandler(object sender, GisbsenderErrorEventArgs e);public delegate void OnHeaderHandler(object sender, GisbsenderHeaderEventArgs e);public delegate void OnSSLServerAuthenticationHandler(object sender, GisbsenderSSLServerAuthenticationEventArgs e);public delegate void OnSSLStatusHandler(object sender, GisbsenderSSLStatusEventArgs e);public delegate void OnSetCookieHandler(object sender, GisbsenderSetCookieEventArgs e);public delegate void OnStartTransferHandler(object sender, GisbsenderStartTransferEventArgs e);public delegate void OnTransferHandler(object sender, GisbsenderTransferEventArgs e);

    #region Events

    /// <summary>
    /// Each handler field below backs a custom event whose add and remove accessors are
    /// Synchronized. For instance members that locks on this component, the same monitor the raise
    /// methods hold with lock(this) while they wait for a marshalled handler.
    /// </summary>
    OnConnectedHandler connectedHandler; 
    ///<summary>Fired immediately after a connection completes (or fails).</summary>
    [Description("Fired immediately after a connection completes (or fails).")]
    public event OnConnectedHandler OnConnected {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { connectedHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { connectedHandler -= value; }
    }


    OnDisconnectedHandler disconnectedHandler; 
    ///<summary>Fired when a connection is closed.</summary>
    [Description("Fired when a connection is closed.")]
    public event OnDisconnectedHandler OnDisconnected {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { disconnectedHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { disconnectedHandler -= value; }
    }


    OnEndTransferHandler endTransferHandler; 
    ///<summary>Fired when a document finishes transferring.</summary>
    [Description("Fired when a document finishes transferring.")]
    public event OnEndTransferHandler OnEndTransfer {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { endTransferHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { endTransferHandler -= value; }
    }

    /// <summary>
    /// errorHandler is also read directly by the other raise methods' catch blocks, so OnError
    /// subscribers hear about exceptions thrown by handlers of any other event.
    /// </summary>
    OnErrorHandler errorHandler; 
    ///<summary>Information about errors during data delivery.</summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { errorHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { errorHandler -= value; }
    }

    /// <summary>
    /// Raised by the ipe81d3.a(string, string) callback below, with the field name and value as
    /// separate arguments.
    /// </summary>
    OnHeaderHandler headerHandler; 
    ///<summary>
    ///Fired every time a header line comes in.
    ///</summary>
    [Description("Fired every time a header line comes in.")]
    public event OnHeaderHandler OnHeader {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { headerHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { headerHandler -= value; }
    }


    OnSetCookieHandler setCookieHandler; 
    ///<summary>Fired for every cookie set by the server.</summary>
    [Description("Fired for every cookie set by the server.")]
    public event OnSetCookieHandler OnSetCookie {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { setCookieHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { setCookieHandler -= value; }
    }


    /// <summary>
    /// This is the only event whose result flows back: FireSSLServerAuthentication copies the
    /// handler's Accept choice into its caller's array.
    /// </summary>
    OnSSLServerAuthenticationHandler sslServerAuthenticationHandler; 
    ///<summary>
    ///Fired after the server presents its certificate to the client.
    ///</summary>
    [Description("Fired after the server presents its certificate to the client.")]
    public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { sslServerAuthenticationHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { sslServerAuthenticationHandler -= value; }
    }


    OnSSLStatusHandler sslStatusHandler; 
    ///<summary>
    ///Shows the progress of the secure connection.
    ///</summary>
    [Description("Shows the progress of the secure connection.")]
    public event OnSSLStatusHandler OnSSLStatus {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { sslStatusHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { sslStatusHandler -= value; }
    }


    OnStartTransferHandler startTransferHandler; 
    ///<summary>Fired when a document starts transferring (after the headers).</summary>
    [Description("Fired when a document starts transferring (after the headers).")]
    public event OnStartTransferHandler OnStartTransfer {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { startTransferHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { startTransferHandler -= value; }
    }

    /// <summary>
    /// The class-level DefaultEvent names this event, so the designer wires it up when the
    /// component is double-clicked.
    /// </summary>
    OnTransferHandler transferHandler; 
    ///<summary>
    ///Fired while a document transfers (delivers document).
    ///</summary>
    [Description("Fired while a document transfers (delivers document).")]
    public event OnTransferHandler OnTransfer {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { transferHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { transferHandler -= value; }
    }

    /// <summary>
    /// If set to a valid Control, all event calls are synchronized through it.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(null)]
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="InvokeThrough"]/*' />
    public Control InvokeThrough {
      // Null, the default, runs handlers on whichever thread raises the event. A Control makes
      // raises from other threads marshal to that control's thread through BeginInvoke.
      get {return invoker;}
      set {invoker = value;}
    }
    /// <summary>
    /// Every raise method reads this field without locking when it chooses between direct and
    /// marshalled invocation.
    /// </summary>
    private Control invoker;

     /// <summary>
     /// Gets or sets an object that can be used to synchronize access to this component.
     /// </summary>
     [Browsable(false)]
     [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
     [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    
    public object SyncRoot {
      // Reads through obj.d2 but writes through obj viewed as ipe81cg, the same type whose static
      // b() the constructor checks.
      get { return obj.d2(); }
      set { ((ipe81cg)obj).f(value); }
    }



    /// <summary>
    /// Raises OnConnected with a status code and a description. With no subscribers nothing
    /// happens, not even the args allocation. Without InvokeThrough, or when already on the
    /// control's thread, the handler runs inline; otherwise it is posted with BeginInvoke and this
    /// thread polls until the control's thread finishes.
    /// </summary>
    void ipe81d3.a(int statusCode, string description) {
      GisbsenderConnectedEventArgs e = null;
      if (connectedHandler != null) {
        e = new GisbsenderConnectedEventArgs();
        e.@_StatusCode = statusCode;e.@_Description = description;
        try {
          // InvokeRequired is false on the control's own thread, so a raise that starts there
          // calls the handler directly. Posting instead would wait on a message loop that is busy
          // running this very code.
          if (invoker == null || !invoker.InvokeRequired) {
            connectedHandler(this, e);
          } else {
            // lock(this) holds the component's monitor for the whole wait. Two worker threads
            // raising events at once therefore deliver them to the control one at a time, and
            // event add and remove calls wait on the same monitor.
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(connectedHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              // Control.EndInvoke rethrows on this thread any exception the handler threw on the
              // control's thread, so marshalled and direct handlers share the catch below.
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          // A handler failure becomes an ipe81dd built from the caught exception, -1 and a
          // prefixed message. For a handler that throws with the message busy, the text becomes
          // "External application error: busy".
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          // OnError is raised inline here, not through InvokeThrough, and its own exceptions are
          // not caught, so an error handler that throws leaves this method before obj.ee is
          // reached.
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          // ex1 then goes to obj.ee whether or not any OnError subscriber exists.
          obj.ee(ex1);
        }
      }
    }


    /// <summary>
    /// Same pattern as the connected callback, here for OnDisconnected with a status code and a
    /// description.
    /// </summary>
    void ipe81d3.b(int statusCode, string description) {
      GisbsenderDisconnectedEventArgs e = null;
      if (disconnectedHandler != null) {
        e = new GisbsenderDisconnectedEventArgs();
        e.@_StatusCode = statusCode;e.@_Description = description;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            disconnectedHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(disconnectedHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }

    /// <summary>
    /// Private raise for OnEndTransfer that carries only a direction value; it is built the same
    /// way as the interface callbacks.
    /// </summary>
    private void FireEndTransfer(int direction) {
      GisbsenderEndTransferEventArgs e = null;
      if (endTransferHandler != null) {
        e = new GisbsenderEndTransferEventArgs();
        e.@_Direction = direction;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            endTransferHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(endTransferHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }



    /// <summary>
    /// Raises OnError itself. A failure inside the error handler goes only to obj.ee and never back
    /// to OnError, so an error handler that throws cannot recurse into itself.
    /// </summary>
    void ipe81d3.c(int errorCode, string description) {
      GisbsenderErrorEventArgs e = null;
      if (errorHandler != null) {
        e = new GisbsenderErrorEventArgs();
        e.@_ErrorCode = errorCode;e.@_Description = description;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            errorHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(errorHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          obj.ee(ex1);
        }
      }
    }

    /// <summary>
    /// Header callback: req becomes the args' Field and val becomes its Value, so the signature's
    /// names differ from the args' names.
    /// </summary>
    void ipe81d3.a(string req, string val) {
      GisbsenderHeaderEventArgs e = null;
      if (headerHandler != null) {
        e = new GisbsenderHeaderEventArgs();
        e.@_Field = req;e.@_Value = val;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            headerHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(headerHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }


    /// <summary>
    /// The cookie callback copies all six values, including the secure flag, into the args without
    /// changing them.
    /// </summary>
    void ipe81d3.a(string name, string value, string expires, string domain, string path, bool secure) {
      GisbsenderSetCookieEventArgs e = null;
      if (setCookieHandler != null) {
        e = new GisbsenderSetCookieEventArgs();
        e.@_Name = name;e.@_Value = value;e.@_Expires = expires;e.@_Domain = domain;e.@_Path = path;e.@_Secure = secure;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            setCookieHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(setCookieHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }


    /// <summary>
    /// Raises OnSSLServerAuthentication with accept used as a one-element in/out cell: accept[0]
    /// seeds the Accept choice and receives it back after the handler. An empty array throws
    /// IndexOutOfRangeException only when a handler is subscribed; with no subscribers, accept[0]
    /// is neither read nor changed.
    /// </summary>
    private void FireSSLServerAuthentication(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
      GisbsenderSSLServerAuthenticationEventArgs e = null;
      if (sslServerAuthenticationHandler != null) {
        e = new GisbsenderSSLServerAuthenticationEventArgs();
        // certEncoded goes into the args' byte-array field as the same array reference.
        e.@_CertEncodedB = certEncoded;e.@_CertSubject = certSubject;e.@_CertIssuer = certIssuer;e.@_Status = status;e.@_Accept = accept[0];
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            sslServerAuthenticationHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(sslServerAuthenticationHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
        // The write-back sits after the catch, so it runs even if the handler threw. Example:
        // accept is {false}, and the handler sets Accept to true and then throws. If OnError
        // itself does not throw, obj.ee receives the failure and accept[0] still ends true.
        accept[0] = e.@_Accept;
      }
    }


    /// <summary>
    /// Raises OnSSLStatus with a single message string, following the shared pattern.
    /// </summary>
    private void FireSSLStatus(string message) {
      GisbsenderSSLStatusEventArgs e = null;
      if (sslStatusHandler != null) {
        e = new GisbsenderSSLStatusEventArgs();
        e.@_Message = message;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            sslStatusHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(sslStatusHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }

    /// <summary>
    /// Raises OnStartTransfer with a direction value; it pairs with FireEndTransfer, which takes
    /// the same argument.
    /// </summary>
    private void FireStartTransfer(int direction) {
      GisbsenderStartTransferEventArgs e = null;
      if (startTransferHandler != null) {
        e = new GisbsenderStartTransferEventArgs();
        e.@_Direction = direction;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            startTransferHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(startTransferHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }

    /// <summary>
    /// Transfer progress callback. Direction, the running byte count, percentDone and the data
    /// chunk go into the args; the count is a long, so values beyond the int range fit. text is
    /// stored by reference, so the args hold the same array the caller passed.
    /// </summary>
    void ipe81d3.a(int direction, long bytesTransferred, int percentDone, byte[] text) {
      GisbsenderTransferEventArgs e = null;
      if (transferHandler != null) {
        e = new GisbsenderTransferEventArgs();
        e.@_Direction = direction;e.@_BytesTransferred = bytesTransferred;e.@_PercentDone = percentDone;e.@_TextB = text;
        try {
          if (invoker == null || !invoker.InvokeRequired) {
            transferHandler(this, e);
          } else {
            lock (this) {
              // Block until the invocation completes.
              IAsyncResult ar = invoker.BeginInvoke(transferHandler, new object[] { this, e });
              while(!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
        } catch (Exception ex) {
          ipe81dd ex1 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (errorHandler != null) {
            GisbsenderErrorEventArgs errArgs = new GisbsenderErrorEventArgs();
            errArgs._ErrorCode = ex1.a();
            errArgs._Description= ex1.b();
            errorHandler(this, errArgs);
          }
          obj.ee(ex1);
        }
      }
    }
    #endregion





    #region Properties

    [Description("Collection of cookies.") ]
    [Category("GISBSender") ]
    [Browsable(false) ]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content) ]
    public HTTPCookieList Cookies {
      // Each read wraps obj.b3() in a new HTTPCookieList, so two reads return different wrapper
      // objects; compare their contents, not their references.
      get { return new HTTPCookieList(obj.b3(), false); }
    }


    
    /// <summary>
    /// Collection of extra data elements for the outgoing request.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Collection of extra data elements for the outgoing request.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="DataElements"]/*' />
    public DataElementList DataElements {
      // As with Cookies, every read builds a new DataElementList wrapper over obj.af().
      get { return new DataElementList(obj.af(), false); }
    }

    
    /// <summary>
    /// A set of properties related to firewall access.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A set of properties related to firewall access.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="Firewall"]/*' />
    public Firewall Firewall {
      get {
        // A null from obj.bh() stays null; any other value gets a fresh Firewall wrapper on each
        // read.
        ipe81bj value = obj.bh();
        return (value == null ? null : new Firewall(value));
      }
      // The setter unwraps the given Firewall, or passes null, through obj viewed as ipe81g6.
      set {
        try {
          ((ipe81g6) obj).a((value == null ? null : value.Unwrap()));
        } catch (ipe81dd e) {
          // Internal exceptions are rethrown as SynoVelGisbsenderException so callers only have
          // to catch that type; every setter and method below does the same.
          throw new SynoVelGisbsenderException(e);
        }
      }
    }

    /// <summary>
    /// The designer's serializer finds this method by name. Firewall is written to generated code
    /// whenever the getter yields non-null, and the getter builds a wrapper just for this test.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeFirewall() {
       return !(this.Firewall == null);
    }
    

    
    /// <summary>
    /// A set of properties related to proxy access.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A set of properties related to proxy access.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="Proxy"]/*' />
    public Proxy Proxy {
      // Proxy follows the Firewall pattern: it reads through obj.ci and writes through obj viewed
      // as ipe81jr.
      get {
        ipe81eb value = obj.ci();
        return (value == null ? null : new Proxy(value));
      }
      set {
        try {
          ((ipe81jr) obj).a((value == null ? null : value.Unwrap()));
        } catch (ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeProxy() {
       return !(this.Proxy == null);
    }
    

    /// <summary>
    /// Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
    /// </summary>
    [Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("GISBSender")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="SSLAcceptServerCert"]/*' />
    public Certificate SSLAcceptServerCert {
      // Reads obj.bg and writes through the ipe81g6 view, the same view the Firewall setter uses.
      get {
        ipe81i value = obj.bg();
        return (value == null ? null : new Certificate(value));
      }
      set {
        try {
          ((ipe81g6) obj).c((value == null ? null : value.Unwrap()));
        } catch (ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLAcceptServerCert() {
       return !(this.SSLAcceptServerCert == null);
    }
    

    /// <summary>
    /// The certificate to be used during SSL negotiation.
    /// </summary>
    [Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("GISBSender")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The certificate to be used during SSL negotiation.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="SSLCert"]/*' />
    public Certificate SSLCert {
      // Unlike the other writable certificate property, SSLCert writes through obj.cv directly,
      // with no cast.
      get {
        ipe81i value = obj.cu();
        return (value == null ? null : new Certificate(value));
      }
      set {
        try {
          obj.cv((value == null ? null : value.Unwrap()));
        } catch (ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLCert() {
       return !(this.SSLCert == null);
    }
    

    /// <summary>
    /// The server certificate for the last established connection.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The server certificate for the last established connection.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="SSLServerCert"]/*' />
    public Certificate SSLServerCert {
      // Read-only: there is no setter, and the value comes from obj.bp.
      get {
        ipe81i value = obj.bp();
        return (value == null ? null : new Certificate(value));
      }
    }
    

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLServerCert() {
       // Always false, so the designer never writes the server certificate into generated code,
       // even though the property is marked for content serialization.
       return false;
    }
    

    /// <summary>
    /// The identity of the sending system.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The identity of the sending system.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="DataFrom"]/*' />
    public string DataFrom {
      // Read through obj.g and written through obj.i, the member the constructor seeds with an
      // empty string.
      get { return obj.g(); }
      set {
        try {
          obj.i(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The identity of the receiving system.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The identity of the receiving system.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="DataTo"]/*' />
    public string DataTo {
      // Written through the string overload of obj.a; the byte[] and bool overloads set EDIData
      // and EncryptData instead.
      get { return obj.al(); }
      set {
        try {
          obj.a(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The EDI or other data to be sent.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The EDI or other data to be sent.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EDIData"]/*' />
    public byte[] EDIDataB {
      // EDIDataB and EDIData share one store, read through obj.ae and written through
      // obj.a(byte[]), so setting either one replaces the other.
      get { return obj.ae(); }
      set {
        try {
          // The incoming array is cloned before it is stored, so later edits to the caller's array
          // do not change the stored data; null is passed on as null.
          obj.a((byte[])(value == null ? null : value.Clone()));
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The EDI or other data to be sent.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The EDI or other data to be sent.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EDIData"]/*' />
    public string EDIData {
      // Text view of the same bytes, converted by j2cs.ipe81i.a in each direction, so a string set
      // here reads back from EDIDataB as its converted bytes.
      get { return nsoftware.core.j2cs.ipe81i.a(obj.ae()); }
      set {
        try {
          obj.a(nsoftware.core.j2cs.ipe81i.a(value));
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }

    /// <summary>
    /// The EDI or other data to be sent.
    /// </summary>
    /// <include file='..\..\docs\propargs.xml' path='props/arg[@name="value"]/*' />
    /// <include file='..\..\docs\propargs.xml' path='props/arg[@name="length"]/*' />
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EDIData"]/*' />
    public void SetEDIData(byte[] value, int offset, int length) {
      try {
        // Stores the bytes that ipe81bl.h produces from value, offset and length in the EDIData
        // store, replacing anything set through EDIData or EDIDataB.
        obj.a(ipe81bl.h(value, offset, length));
      } catch(ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }
    


    /// <summary>
    /// The name of the file containing the EDI or other data to be sent.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The name of the file containing the EDI or other data to be sent.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EDIFile"]/*' />
    public string EDIFile {
      // Read through obj.aa and written through the string overload of obj.l.
      get { return obj.aa(); }
      set {
        try {
          obj.l(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The type of the data to be sent.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("X12")]
    [Description("The type of the data to be sent.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EDIType"]/*' />
    public string EDIType {
      // Read through obj.h and written through the one-argument obj.c; the two-argument obj.c
      // belongs to SetPGPParam instead.
      get { return obj.h(); }
      set {
        try {
          obj.c(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// Whether or not to encrypt the data.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Whether or not to encrypt the data.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="EncryptData"]/*' />
    public bool EncryptData {
      // Reads obj.l() and writes obj.a(bool); the default false matches the constructor seed.
      get { return obj.l(); }
      set {
        try {
          obj.a(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The version of GISB/NAESB being used.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("1.4")]
    [Description("The version of GISB/NAESB being used.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="GISBVersion"]/*' />
    public string GISBVersion {
      // Any string is forwarded here without checks, so a value obj does not accept shows up only
      // as a SynoVelGisbsenderException from this setter.
      get { return obj.ak(); }
      set {
        try {
          obj.q(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The name of the local host or user-assigned IP interface through which connections are initiated or accepted.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="LocalHost"]/*' />
    public string LocalHost {
      // Hidden from designer serialization, so a design-time value is not written into generated
      // code. obj.u with a string writes it, while the parameterless obj.u() is the
      // ResponseContentB getter.
      get { return obj.v(); }
      set {
        try {
          obj.u(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The path to a directory for logging.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The path to a directory for logging.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="LogDirectory"]/*' />
    public string LogDirectory {
      // Read through obj.ce and written through obj.j(string); the parameterless obj.j() reads
      // RequestStatus instead.
      get { return obj.ce(); }
      set {
        try {
          obj.j(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The log file written.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The log file written.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="LogFile"]/*' />
    public string LogFile {
      // Read-only value from obj.ai; nothing in this class assigns it.
      get { return obj.ai(); }
    }


    /// <summary>
    /// The PGP provider provides an interface to the PGP cryptography software.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The PGP provider provides an interface to the PGP cryptography software.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="PGPProvider"]/*' />
    public string PGPProvider {
      // Read through obj.ab and written through obj.n; SetPGPParam passes further name-value
      // settings separately.
      get { return obj.ab(); }
      set {
        try {
          obj.n(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// [1.6] Used to indicate the security options requested for the receipt.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("signed-receipt-protocol=optional, pgp-signature; signed-receipt-micalg=optional, sha1, md5")]
    [Description("[1.6] Used to indicate the security options requested for the receipt.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ReceiptSecurity"]/*' />
    public string ReceiptSecurity {
      get { return obj.ad(); }
      set {
        try {
          obj.k(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// [1.6] Indicates the protocol used to sign the receipt.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("[1.6] Indicates the protocol used to sign the receipt.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ReceiptSigningProtocol"]/*' />
    public string ReceiptSigningProtocol {
      get { return obj.x(); }
    }


    /// <summary>
    /// [1.6] Used to request a receipt.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("[1.6] Used to request a receipt.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ReceiptTo"]/*' />
    public string ReceiptTo {
      // Read through obj.m() and written through obj.p, unlike ReceiptType, which writes through
      // obj.m.
      get { return obj.m(); }
      set {
        try {
          obj.p(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// [1.6] The type of receipt requested.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("gisb-acknowledgement-receipt")]
    [Description("[1.6] The type of receipt requested.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ReceiptType"]/*' />
    public string ReceiptType {
      // Read through obj.s and written through obj.m with a string argument.
      get { return obj.s(); }
      set {
        try {
          obj.m(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The HTTP headers provided for the Response.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The HTTP headers provided for the Response.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ReplyHeaders"]/*' />
    public string ReplyHeaders {
      get { return obj.f(); }
    }


    /// <summary>
    /// The status of the request.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("ok")]
    [Description("The status of the request.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="RequestStatus"]/*' />
    public string RequestStatus {
      // Its DefaultValue says ok, but the constructor seeds nothing for it, so the starting value
      // is whatever obj.j() reports.
      get { return obj.j(); }
    }


    /// <summary>
    /// The response returned from the server.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Description("The response returned from the server.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ResponseContent"]/*' />
    public byte[] ResponseContentB {
      // Byte view of the response, read from obj.u(); ResponseContent converts the same bytes to
      // text.
      get { return obj.u(); }
    }


    /// <summary>
    /// The response returned from the server.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The response returned from the server.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="ResponseContent"]/*' />
    public string ResponseContent {
      // Text view built by j2cs.ipe81i.a from obj.u(); it has no setter.
      get { return nsoftware.core.j2cs.ipe81i.a(obj.u()); }
    }


    /// <summary>
    /// Whether or not to sign the data.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Whether or not to sign the data.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="SignData"]/*' />
    public bool SignData {
      // Reads obj.w and writes the bool overload of obj.b; like EncryptData, it defaults to false.
      get { return obj.w(); }
      set {
        try {
          obj.b(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The subject of the message.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The subject of the message.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="Subject"]/*' />
    public string Subject {
      // Read through obj.y and written through obj.e, which the constructor seeds with an empty
      // string.
      get { return obj.y(); }
      set {
        try {
          obj.e(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// A timeout for the component.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue(60)]
    [Description("A timeout for the component.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="Timeout"]/*' />
    public int Timeout {
      // Read through obj.ds and written through obj.dv, the member the constructor seeds with 60.
      // No range check happens here, so zero or negative values reach obj unchanged.
      get { return obj.ds(); }
      set {
        try {
          obj.dv(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// The transaction ID of the message.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The transaction ID of the message.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="TransactionId"]/*' />
    public string TransactionId {
      // Read-only value from obj.ac, hidden from designer serialization.
      get { return obj.ac(); }
    }


    /// <summary>
    /// The URL to post to.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The URL to post to.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="URL"]/*' />
    public string URL {
      // Read through obj.b6 and written through obj.ba; the constructor seeds it empty.
      get { return obj.b6(); }
      set {
        try {
          obj.ba(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    /// <summary>
    /// Information about the user agent.
    /// </summary>
    [Category("GISBSender")]
    [Browsable(true)]
    [DefaultValue("IP*Works! V8 EDI Component - www.nsoftware.com")]
    [Description("Information about the user agent.")]
    /// <include file='..\..\docs\proptable.xml' path='main/props[@name="UserAgent"]/*' />
    public string UserAgent {
      // Read through obj.cf and written through obj.ax.
      get { return obj.cf(); }
      set {
        try {
          obj.ax(value);
        } catch(ipe81dd e) {
          throw new SynoVelGisbsenderException(e);
        }
      } 
    }


    #endregion



    #region Methods

    /// <include file='..\..\docs\methods.xml' path='methods/method[@name="Config(configurationString)"]/*' />
    public string Config(string configurationString) {
      // This runtime-key prologue is shared with DoEvents, Post, Reset and SetPGPParam. While
      // rtk_pass is false, ipe81hr.a receives the current rtk, which may be null. rtk_pass is set
      // only after that call returns, so a throw leaves it false and the next call retries. The
      // call sits outside the try, so its exceptions reach the caller unwrapped.
      if (!rtk_pass) {
        nsoftware.core.ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      }
      // The exact, case-sensitive key NodeID is answered by ipe81bc.a() without reaching obj;
      // nodeid or a null string falls through to obj.bi.
      if (configurationString == "NodeID") {
        return nsoftware.core.ipe81bc.a();
      }
      try {
        // Every other configuration string is passed whole to obj.bi, and its ipe81dd failures are
        // rewrapped.
        return obj.bi(configurationString);
      } catch (ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }


    /// <summary>
    /// Forwards to obj.dw once the runtime-key prologue has run.
    /// </summary>
    public void DoEvents() {
      if (!rtk_pass) {
        nsoftware.core.ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      }
      try {
        obj.dw();
      } catch (ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }

    /// <include file='..\..\docs\methods.xml' path='methods/method[@name="Post()"]/*' />
    public void Post() {
      // obj.k takes no arguments, so Post works entirely from state the property setters have
      // already placed in obj; set URL and the data before calling it.
      if (!rtk_pass) {
        nsoftware.core.ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      }
      try {
        obj.k();
      } catch (ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }

    /// <include file='..\..\docs\methods.xml' path='methods/method[@name="Reset()"]/*' />
    public void Reset() {
      // Calls obj.ag after the prologue, so a first-ever Reset still performs the runtime-key
      // step.
      if (!rtk_pass) {
        nsoftware.core.ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      }
      try {
        obj.ag();
      } catch (ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }

    /// <summary>
    /// Passes name and value to the two-argument obj.c. The prologue retries after a throw here
    /// just as it does in Config.
    /// </summary>
    public void SetPGPParam(string name, string value) {
      if (!rtk_pass) {
        nsoftware.core.ipe81hr.a(97, typeof(nsoftware.SynoVel.Gisbsender), rtk);
        rtk_pass = true;
      }
      try {
        obj.c(name, value);
      } catch (ipe81dd e) {
        throw new SynoVelGisbsenderException(e);
      }
    }
    #endregion



    
  }

}
