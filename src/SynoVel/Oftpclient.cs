/*
 * Wraps an internal core object in a designer-friendly Component for sending and receiving files
 * over OFTP. Each public property passes straight through to a core getter or setter, and each
 * public method calls one core operation. The core reports progress back through the ipe81av
 * interface methods, which fill event-args objects, raise the public events (optionally marshaled
 * onto a WinForms control's thread) and copy any by-ref values back into the core's one-element
 * arrays. Licensing runs once in the constructor, and the public methods repeat the runtime-key
 * registration lazily if it has not yet succeeded. Core exceptions of type ipe81dd never leave the
 * class: setters and methods rethrow them as SynoVelOftpclientException, and handler exceptions
 * are reported through OnError and then handed back to the core.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Permissions;

using System.Web;
using System.Runtime.CompilerServices;

using System.Windows.Forms;
using System.Drawing.Design;

using nsoftware.core;
using nsoftware.SynoVel;

namespace nsoftware.SynoVel {
/// <summary>
/// LicenseManager.Validate, called in the constructor, looks up the provider named in this
/// attribute to decide whether a license is granted for this type.
/// </summary>
[LicenseProvider(typeof(OftpclientExtraValues))]
[DefaultEvent("OnTransfer")]
public class Oftpclient : Component, ipe81av, System.IDisposable {
    public delegate void OnEndResponseHandler(object sender, OftpclientEndResponseEventArgs e);
    public delegate void OnEndTransferHandler(object sender, OftpclientEndTransferEventArgs e);
    public delegate void OnErrorHandler(object sender, OftpclientErrorEventArgs e);
    public delegate void OnSSLServerAuthenticationHandler(object sender, OftpclientSSLServerAuthenticationEventArgs e);
    public delegate void OnSSLStatusHandler(object sender, OftpclientSSLStatusEventArgs e);
    public delegate void OnStartTransferHandler(object sender, OftpclientStartTransferEventArgs e);
    public delegate void OnTransferHandler(object sender, OftpclientTransferEventArgs e);
  /// <summary>
  /// Core instance behind every property, method and callback. It is created in the constructor and
  /// disposed in MyDispose.
  /// </summary>
  internal ipe81f6 obj;
  /// <summary>
  /// Runtime key: set by the constructor or the RuntimeLicense setter, or filled lazily by the
  /// RuntimeLicense getter.
  /// </summary>
  private String rtk;
  /// <summary>
  /// Always returns null. GetHttpContext wraps it so that an exception thrown there also becomes
  /// null instead of escaping the constructor.
  /// </summary>
  private static Object GetHttpContextBase() {
    return null;
  }
  private static Object GetHttpContext()
  {
    try {
      return GetHttpContextBase();
    } catch {
      return null;
    }
  }
  /// <summary>
  /// License returned by LicenseManager.Validate in the constructor's final branch. It stays null
  /// on the other branches and is released in MyDispose.
  /// </summary>
  private System.ComponentModel.License lob;
  /// <summary>
  /// The same object must be passed to LockContext and UnlockContext, so it is a single static
  /// shared by all instances.
  /// </summary>
  private static readonly Object licenseManagerLock = new Object();

  /// <summary>
  /// All four constructors funnel into the (container, rtk) overload, passing null for whatever is
  /// not supplied.
  /// </summary>
  public Oftpclient() : this (null, null) {}

  public Oftpclient(String rtk) : this (null, rtk) {}

  public Oftpclient(System.ComponentModel.IContainer container) : this (container, null) {}

  /// <summary>
  /// Once true, the public methods skip their ipe81hr.a registration step. It is set by the first
  /// two licensing branches in the constructor or by the first public method call.
  /// </summary>
  private bool rtk_pass = false;
  /// <summary>
  /// Order matters here: the component joins the container first, the core is built and given its
  /// defaults second, and licensing runs last, so a licensing exception is thrown after the core
  /// already exists.
  /// </summary>
  public Oftpclient(System.ComponentModel.IContainer container, String rtk) {
  if (container != null) container.Add(this);
    try {
      // The core receives this object twice: once as the owner and once as the context; as the
      // owner it is the ipe81av sink that the core's events land on.
      obj = new ipe81f6(this, this);
      // These are the same core setters the public properties use, so the defaults match the
      // DefaultValue attributes, e.g. obj.m is ClientPassword's setter, obj.l(".\\") is
      // DownloadDirectory's, obj.g(0) is MaxRecordSize's and obj.d(0) is the int overload Version
      // uses. Any ipe81dd thrown here is swallowed.
      obj.m("");
      obj.c("");
      obj.j("");
      obj.l(".\\");
      obj.g(0);
      obj.f(false);
      obj.an("");
      obj.a("");
      obj.i("");
      obj.k("");
      obj.d(0);
      obj.e("");
    } catch (ipe81dd e) {
    }

    // Licensing branches are tried in order and only one runs: ipe81cg.b(), an explicit key, a
    // non-null HTTP context at runtime, and otherwise plain LicenseManager.Validate.
    if (ipe81cg.b()) {
      rtk_pass = true;
    }
    else if (rtk != null) {
      this.rtk = rtk;
      // The key is registered with ipe81hr.a together with this type. The lazy check in each
      // public method repeats this same call when rtk_pass is still false.
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    else if ((GetHttpContext() != null) && (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)) {
      // Locking on typeof(LicenseManager) serializes the swap of the process-wide CurrentContext
      // with any other code that locks the same type.
      lock (typeof(LicenseManager)) {
        LicenseContext licenseContext = LicenseManager.CurrentContext; 
        try {
          // The context is replaced before LockContext is called, because once locked,
          // CurrentContext cannot be changed until UnlockContext receives the same lock object.
          LicenseManager.CurrentContext = new ipe81dj();
          LicenseManager.LockContext(licenseManagerLock);
          // A failed validation is swallowed in this branch, so the constructor completes with lob
          // still null.
          LicenseManager.Validate(typeof(Oftpclient), this);
        }
        catch(Exception ex) {

        }
        finally {
          // Unlocking comes before restoring, so the original context can be put back. Both run in
          // finally, which means other components never see the temporary context, even if
          // Validate throws.
          LicenseManager.UnlockContext(licenseManagerLock);
          LicenseManager.CurrentContext = licenseContext;
        }
      }

    } else {

      // Validate throws LicenseException when no license is granted, and that exception propagates
      // out of the constructor.
      lob = LicenseManager.Validate(typeof(Oftpclient), this);
    }


  }

  /// <summary>
  /// The license is disposed and then set to null, so a repeated call does not dispose it twice.
  /// The core is disposed whenever it exists.
  /// </summary>
  private void MyDispose() {
    if (lob != null) {
      lob.Dispose();
      lob = null;
    }
    if (obj != null) obj.Dispose();
  }

  [DefaultValue("")]
  [Category("OFTPClient")]
  [Description("Runtime license key (derived automatically from the development license).")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public string RuntimeLicense {
    // A non-empty cached key is returned as is. Otherwise ipe81hr.a is asked for one, its result
    // is cached in rtk, retCode is ignored, and any failure is swallowed.
    get {
      if (rtk != null && rtk.Length > 0) return rtk;
      else {
        try {
          int retCode = 0;
          rtk = ipe81hr.a(88, typeof(Oftpclient), ref retCode);
        }
        catch(System.Exception e) {

        }
        // Callers get an empty string rather than null when no key could be obtained.
        return rtk == null ? "" : rtk;
      }
    }
    // Null or empty values leave the key unchanged. "-" clears it: the first line stores "-"
    // because its length is 1, then the second sets rtk to null, so the next get asks ipe81hr.a
    // again.
    set {
      if (value != null && value.Length > 0) rtk = value;
      if (value == "-") rtk = null;
    }
  }

  /// <summary>
  /// MyDispose runs inside try so that base.Dispose, which removes the component from its container
  /// and raises Disposed, still runs if releasing the core throws.
  /// </summary>
  protected override void Dispose(bool disposing) {
    try {
      MyDispose();
    } finally {
      base.Dispose(disposing);
    }
  }


  /// <summary>
  /// The designer finds ShouldSerializeX methods by reflection, even private ones, and writes a
  /// property only when its method returns true. Here that means whenever the core currently holds
  /// a certificate.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeCertificate() {
    return Certificate != null;
  }

  /// <summary>
  /// True whenever the core returns a Firewall object. The getter wraps a fresh Firewall around it
  /// on each call.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeFirewall() {
    return Firewall != null;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeRecipientCert() {
    return RecipientCert != null;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSSLAcceptServerCert() {
    return SSLAcceptServerCert != null;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSSLCert() {
    return SSLCert != null;
  }

  /// <summary>
  /// The getter returns a fixed string and the setter discards its value, so the designer can show
  /// and edit the entry without anything being stored.
  /// </summary>
  [DefaultValue("IP*Works! EDI V8 - www.nsoftware.com")]
  [ParenthesizePropertyName(true)]
  [Description("Information about the component. Click to visit the product web page.")]
  [Editor(typeof(AboutOftpclientTypeEditor), typeof(UITypeEditor))]
  public string About {
    get {
      return "IP*Works! EDI V8 [Build 4276]";
    }
    set { }
  }

  /// <summary>
  /// Raised only from the ipe81av callbacks below, which the core calls while connecting, logging
  /// on and transferring.
  /// </summary>
  [Description("Fired every time an end response is received from the server.")]
  public event OnEndResponseHandler OnEndResponse;

  [Description("Fired when a file finishes transferring.")]
  public event OnEndTransferHandler OnEndTransfer;

  [Description("Information about errors during data delivery.")]
  public event OnErrorHandler OnError;

  [Description("Fired after the server presents its certificate to the client.")]
  public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;

  [Description("Shows the progress of the secure connection.")]
  public event OnSSLStatusHandler OnSSLStatus;

  [Description("Fired when a document starts transferring.")]
  public event OnStartTransferHandler OnStartTransfer;

  [Description("Fired while a document transfers (delivers document).")]
  public event OnTransferHandler OnTransfer;


  /// <summary>
  /// When set, and when the calling thread is not the control's thread, every handler runs on the
  /// control's thread. When null, handlers run on whichever thread the core calls back from.
  /// </summary>
  [Description("If set to a valid Control, all event calls are synchronized through it.")]
  [DefaultValue(null)]
  [Browsable(true)]
  public Control InvokeThrough { 
    get {
      return invoker; 
    }
    set {
      invoker = value; 
    }
  }
  private Control invoker;


  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public Object SyncRoot {
    // Both accessors are forwarded to the core, and the setter goes through the ipe81cg view of
    // obj, so the lock object lives in the core and not in this wrapper.
    get { 
      return obj.d2(); 
    }
    set { 
      ((ipe81cg) obj).f(value); 
    }
  }  
  /// <summary>
  /// Each ipe81av method raises its event only when a handler is attached. With no subscriber, no
  /// event-args object is built.
  /// </summary>
  void ipe81av.a(string virtualFileName, string dateTimeStamp, string userData, string destination, string originator, string creator, int reasonCode, string reasonText) {
    // Raised when the core receives an end response. Each argument is copied into the event args,
    // including the numeric reason code and its text.
    if(OnEndResponse != null) {
      OftpclientEndResponseEventArgs e = new OftpclientEndResponseEventArgs();
      e._VirtualFileName = virtualFileName;
      e._DateTimeStamp = dateTimeStamp;
      e._UserData = userData;
      e._Destination = destination;
      e._Originator = originator;
      e._Creator = creator;
      e._ReasonCode = reasonCode;
      e._ReasonText = reasonText;

      try {
        // The lock on this means only one marshaled event is waiting on the UI thread at a time.
        // The loop polls IsCompleted every 10 ms through ipe81id.a instead of blocking
        // straight inside EndInvoke.
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnEndResponse, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          // EndInvoke returns once the handler has finished and rethrows any exception the handler
          // raised on the UI thread, so that exception reaches the catch below.
          invoker.EndInvoke(iar);
        }
        else OnEndResponse(this, e);
      }catch(Exception exc1){
        // A handler exception is wrapped with code -1 and a prefixed message. For example, a
        // handler throwing "disk full" yields "External application error: disk full".
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          // OnError is called directly on the current thread, not marshaled through InvokeThrough,
          // and an exception thrown from it is not caught here.
          OnError(this, e1);
        }
        // The wrapped exception is always passed to obj.ee, whether or not an OnError handler
        // exists.
        obj.ee(exc);
      }
    }
  }

  /// <summary>
  /// Passes the transfer direction and final file size to OnEndTransfer, using the same marshaling
  /// and error path as the other callbacks.
  /// </summary>
  void ipe81av.a(int direction, long fileSize) {
    if(OnEndTransfer != null) {
      OftpclientEndTransferEventArgs e = new OftpclientEndTransferEventArgs();
      e._Direction = direction;
      e._FileSize = fileSize;

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnEndTransfer, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnEndTransfer(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          OnError(this, e1);
        }
        obj.ee(exc);
      }
    }
  }

  /// <summary>
  /// Unlike the other callbacks, a throwing OnError handler is not reported through OnError again.
  /// The exception only goes to obj.ee, which keeps an error handler from feeding back into itself.
  /// </summary>
  void ipe81av.a(int errorCode, string description) {
    if(OnError != null) {
      OftpclientErrorEventArgs e = new OftpclientErrorEventArgs();
      e._ErrorCode = errorCode;
      e._Description = description;

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnError, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnError(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        obj.ee(exc);
      }
    }
  }

  /// <summary>
  /// accept is a one-element array acting as a by-ref flag. The core's current decision is shown to
  /// the handler, which may change it.
  /// </summary>
  void ipe81av.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
    if(OnSSLServerAuthentication != null) {
      OftpclientSSLServerAuthenticationEventArgs e = new OftpclientSSLServerAuthenticationEventArgs();
      e._CertEncodedB = certEncoded;
      e._CertSubject = certSubject;
      e._CertIssuer = certIssuer;
      e._Status = status;
      // Only element 0 is read, so the core must pass an array of at least one element.
      e._Accept = accept[0];

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnSSLServerAuthentication, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnSSLServerAuthentication(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          OnError(this, e1);
        }
        obj.ee(exc);
      }
      // Copied back after the try/catch, so the handler's choice is kept even when the handler
      // threw. With no handler attached, the array is left untouched.
      accept[0] = e._Accept;
    }
  }

  /// <summary>
  /// Forwards each SSL progress message to OnSSLStatus and leaves the core's state unchanged.
  /// </summary>
  void ipe81av.a(string message) {
    if(OnSSLStatus != null) {
      OftpclientSSLStatusEventArgs e = new OftpclientSSLStatusEventArgs();
      e._Message = message;

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnSSLStatus, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnSSLStatus(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          OnError(this, e1);
        }
        obj.ee(exc);
      }
    }
  }

  /// <summary>
  /// localFile is a one-element array, so the handler can replace the local path the core uses for
  /// this transfer. The virtual file name and date are informational only.
  /// </summary>
  void ipe81av.a(int direction, string[] localFile, string virtualFileName, string virtualFileDate) {
    if(OnStartTransfer != null) {
      OftpclientStartTransferEventArgs e = new OftpclientStartTransferEventArgs();
      e._Direction = direction;
      e._LocalFile = localFile[0];
      e._VirtualFileName = virtualFileName;
      e._VirtualFileDate = virtualFileDate;

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnStartTransfer, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnStartTransfer(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          OnError(this, e1);
        }
        obj.ee(exc);
      }
      // Like accept above, this is written back even after a handler exception, but only when an
      // OnStartTransfer handler is attached.
      localFile[0] = e._LocalFile;
    }
  }

  /// <summary>
  /// The event args hold a reference to the core's text array itself rather than a copy of it.
  /// </summary>
  void ipe81av.a(int direction, long bytesTransferred, byte[] text) {
    if(OnTransfer != null) {
      OftpclientTransferEventArgs e = new OftpclientTransferEventArgs();
      e._Direction = direction;
      e._BytesTransferred = bytesTransferred;
      e._TextB = text;

      try {
        if(invoker != null && invoker.InvokeRequired) lock(this) {
          IAsyncResult iar;
          iar = invoker.BeginInvoke(OnTransfer, new object[] {this, e});
          while (!(iar.IsCompleted)) ipe81id.a(this, 10);
          invoker.EndInvoke(iar);
        }
        else OnTransfer(this, e);
      }catch(Exception exc1){
        ipe81dd exc = new ipe81dd(exc1, -1, "External application error: " + exc1.Message);
        if(OnError != null) {
          OftpclientErrorEventArgs e1 = new OftpclientErrorEventArgs();
          e1._ErrorCode = exc.a();
          e1._Description = exc.b();
          OnError(this, e1);
        }
        obj.ee(exc);
      }
    }
  }


  [Description("The current selected certificate.")]
  [Category("OFTPClient")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
  public Certificate Certificate {
    get {
      // A new Certificate wrapper is built on every read, so two reads return different objects
      // around the same core certificate. Null from the core stays null.
      ipe81i retVal = obj.av();
      return retVal != null ? new Certificate(retVal) : null;
    }
    set {
      try {
        // Null passes straight through to the core. Otherwise Unwrap hands over the underlying
        // core certificate.
        obj.a(value != null ? value.Unwrap() : null);
      } catch(ipe81dd e) {
        // Core exceptions are rethrown as SynoVelOftpclientException, so callers only ever see
        // the public exception type. Every setter below follows the same rule.
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("A set of properties related to firewall access.")]
  [Category("OFTPClient")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public Firewall Firewall {
    get {
      ipe81bj retVal = obj.bh();
      return retVal != null ? new Firewall(retVal) : null;
    }
    // Goes through the ipe81g6 view of obj rather than obj directly. SSLAcceptServerCert and
    // Connected do the same.
    set {
      try {
        ((ipe81g6) obj).a(value != null ? value.Unwrap() : null);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The recipient certificate of the message.")]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
  public Certificate RecipientCert {
    get {
      ipe81i retVal = obj.ah();
      return retVal != null ? new Certificate(retVal) : null;
    }
    set {
      try {
        obj.b(value != null ? value.Unwrap() : null);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
  [Category("OFTPClient")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
  public Certificate SSLAcceptServerCert {
    get {
      ipe81i retVal = obj.bg();
      return retVal != null ? new Certificate(retVal) : null;
    }
    set {
      try {
        ((ipe81g6) obj).c(value != null ? value.Unwrap() : null);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The certificate to be used during SSL negotiation.")]
  [Category("OFTPClient")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
  public Certificate SSLCert {
    get {
      ipe81i retVal = obj.cu();
      return retVal != null ? new Certificate(retVal) : null;
    }
    set {
      try {
        obj.cv(value != null ? value.Unwrap() : null);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The client's password.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ClientPassword {
    get {
      return obj.al();
    }
    set {
      try {
        obj.m(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Client's SFID code.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ClientSFIDCode {
    get {
      return obj.z();
    }
    set {
      try {
        obj.c(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The client's SSID code.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ClientSSIDCode {
    get {
      return obj.x();
    }
    set {
      try {
        obj.j(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Whether or not to compress the outgoing file.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool Compress {
    get {
      return obj.ag();
    }
    set {
      try {
        obj.d(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Shows whether the component is connected.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool Connected {
    get {
      return obj.bf();
    }
    // Passes the requested state to the core, which carries out any connect or disconnect. Core
    // failures surface as SynoVelOftpclientException.
    set {
      try {
        ((ipe81g6) obj).c(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Download directory.")]
  [DefaultValue(".\\")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string DownloadDirectory {
    get {
      return obj.ak();
    }
    set {
      try {
        obj.l(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The encryption algorithm.")]
  [DefaultValue(OftpclientEncryptionAlgorithms.encra3DES)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public OftpclientEncryptionAlgorithms EncryptionAlgorithm {
    get {
      // The core's integer is cast to the enum without a range check, so a value with no named
      // member comes back as a bare number.
      return (OftpclientEncryptionAlgorithms) obj.ae();
    }
    set {
      try {
        // The enum is sent to the core as its underlying integer, so the numeric values of
        // OftpclientEncryptionAlgorithms must match what the core expects.
        obj.h((int)value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public string LocalHost {
    get {
      return obj.v();
    }
    set {
      try {
        obj.u(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The maximum length of a given record.")]
  [DefaultValue(0)]
  [Category("OFTPClient")]
  [Browsable(true)]
  public int MaxRecordSize {
    get {
      // The constructor sets this to 0 through obj.g(0), which matches its DefaultValue.
      return obj.ad();
    }
    set {
      try {
        obj.g(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Whether or not the component should overwrite files during transfer.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(true)]
  public bool Overwrite {
    get {
      return obj.ap();
    }
    set {
      try {
        obj.f(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The domain name or IP address of the OFTP server.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string RemoteHost {
    get {
      return obj.c5();
    }
    set {
      try {
        obj.an(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The port for the OFTP service (default is 3305).")]
  [DefaultValue(3305)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int RemotePort {
    get {
      // The constructor sets no port, so the initial value comes from the core itself. The
      // DefaultValue of 3305 only guides the designer.
      return obj.bo();
    }
    set {
      try {
        obj.j(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Whether or not the component should perform secure odette authentication.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool SecureAuthentication {
    get {
      return obj.aq();
    }
    set {
      try {
        obj.a(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The server's password.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ServerPassword {
    get {
      return obj.u();
    }
    set {
      try {
        obj.a(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Server's SFID code.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ServerSFIDCode {
    get {
      return obj.af();
    }
    set {
      try {
        obj.i(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The server's SSID code.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string ServerSSIDCode {
    get {
      return obj.a1();
    }
    set {
      try {
        obj.k(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Whether or not to require signed receipts.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool SignedReceipt {
    get {
      return obj.ai();
    }
    set {
      try {
        obj.e(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Use SSL to access the RemoteHost.")]
  [DefaultValue(false)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool UseSSL {
    get {
      return obj.w();
    }
    set {
      try {
        obj.b(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("Which version of the OFTP protocol the component is using.")]
  [DefaultValue(OftpclientVersions.oftpVer12)]
  [Category("OFTPClient")]
  [Browsable(true)]
  public OftpclientVersions Version {
    get {
      return (OftpclientVersions) obj.ax();
    }
    set {
      try {
        // This uses the same obj.d(int) overload the constructor calls with 0, so a freshly built
        // component holds raw version value 0.
        obj.d((int)value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The date/time stamp for the virtual file.")]
  [DefaultValue("")]
  [Category("OFTPClient")]
  [Browsable(true)]
  public string VirtualFileDate {
    get {
      return obj.ab();
    }
    set {
      try {
        obj.e(value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The structure of the outgoing file.")]
  [DefaultValue(OftpclientVirtualFileFormats.ffUnstructured)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public OftpclientVirtualFileFormats VirtualFileFormat {
    get {
      // obj.an here is the parameterless getter overload, distinct from obj.an(string), which
      // RemoteHost's setter and the constructor use.
      return (OftpclientVirtualFileFormats) obj.an();
    }
    set {
      try {
        obj.f((int)value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  [Description("The level of security for the file.")]
  [DefaultValue(OftpclientVirtualFileSecurityLevels.slNone)]
  [Category("OFTPClient")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public OftpclientVirtualFileSecurityLevels VirtualFileSecurityLevel {
    get {
      return (OftpclientVirtualFileSecurityLevels) obj.y();
    }
    set {
      try {
        obj.c((int)value);
      } catch(ipe81dd e) {
        throw new SynoVelOftpclientException(e);
      }
    }
  }

  /**
  * Sets or retrieves a configuration setting.
  * @return Returns the requested configured value.
  *
   * @param configurationString Configuration name.
  */
  public String Config(String configurationString) {
    // Every public method starts with this step. If the constructor did not set rtk_pass, the
    // first call registers rtk, possibly null, with ipe81hr.a and sets the flag, so later calls
    // skip it.
    if (!rtk_pass) {
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    // The "NodeID" name is answered locally from ipe81bc and never reaches the core, so it
    // cannot be set through Config.
    if (configurationString == "NodeID") return ipe81bc.a();
    try {
      // Any other name goes to the core, which both reads and assigns settings through this single
      // string. Core errors come back as SynoVelOftpclientException.
      return obj.bi(configurationString);
    } catch(ipe81dd e) {
      throw new SynoVelOftpclientException(e);
    }
  }

  /**
  * Logs off from the OFTP server.
  */
  public void Logoff() {
    // Follows the same lazy registration step as Config before asking the core to log off.
    if (!rtk_pass) {
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    try {
      obj.au();
    } catch(ipe81dd e) {
      throw new SynoVelOftpclientException(e);
    }
  }

  /**
  * Logs on to the OFTP Server, and initiates a connection.
  */
  public void Logon() {
    // Follows the same lazy registration step as Config. Connection settings such as RemoteHost,
    // the SSID and SFID codes and the passwords should be set before this call, because the core
    // reads them from its own state.
    if (!rtk_pass) {
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    try {
      obj.az();
    } catch(ipe81dd e) {
      throw new SynoVelOftpclientException(e);
    }
  }

  /**
  * This method puts the component into receive mode.
  *
  * Incoming files are reported through the <b>OnStartTransfer</b>, <b>OnTransfer</b> and
  * <b>OnEndTransfer</b> events.
  */
  public void ReceiveFiles() {
    // After the lazy registration step, the core receives files, and each incoming file passes
    // through OnStartTransfer, where the handler may change the local path, before being saved
    // relative to DownloadDirectory.
    if (!rtk_pass) {
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    try {
      obj.ac();
    } catch(ipe81dd e) {
      throw new SynoVelOftpclientException(e);
    }
  }

  /**
  * Sends a file through the server.
  *
   * @param localFile File to be sent.
   * @param virtualFileName Name of the virtual file.
  */
  public void SendFile(String localFile, String virtualFileName) {
    // After the lazy registration step, both arguments pass unchanged to the core. Progress then
    // arrives through OnStartTransfer, OnTransfer and OnEndTransfer, and core failures are
    // rethrown as SynoVelOftpclientException.
    if (!rtk_pass) {
      ipe81hr.a(88, typeof(Oftpclient), rtk);
      rtk_pass = true;
    }
    try {
      obj.c(localFile, virtualFileName);
    } catch(ipe81dd e) {
      throw new SynoVelOftpclientException(e);
    }
  }

}
}
