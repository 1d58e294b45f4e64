/*
 * Wraps an internal engine object in a designer-friendly Component for receiving AS2 messages:
 * properties read from or write to the engine, and each public method forwards to a single engine
 * call. The constructor builds the engine, clears three of its string settings and then settles
 * licensing along one of four paths. The rtk_pass flag records whether the key check has run, and
 * every public method except SetRequest runs it once, lazily, before touching the engine. The
 * engine calls back through the three explicit ipe81gi implementations, which raise OnError,
 * OnSSLServerAuthentication and OnSSLStatus, optionally marshalled through the InvokeThrough
 * control. Setters and methods that wrap their engine call in a try rethrow ipe81dd as
 * SynoVelAs2receiverException.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Security.Policy;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using nsoftware.core;
using nsoftware.SynoVel;


namespace nsoftware.SynoVel {
  /// <summary>The As2receiver component is used when processing AS2 messages for EDI or other transfers.</summary>
 
  [System.ComponentModel.DefaultEvent("OnSSLStatus")]
  [System.ComponentModel.LicenseProviderAttribute(typeof(As2receiverExtraValues))]
  public class As2receiver :
    System.ComponentModel.Component, ipe81gi {

    /// <summary>
    /// Engine that every property and method delegates to, created in the constructor with this
    /// component passed as both arguments; released in MyDispose.
    /// </summary>
    internal ipe81db obj;
    /// <summary>
    /// Filled by the string constructor, by the RuntimeLicense setter, or lazily by the
    /// RuntimeLicense getter; null means no key is held.
    /// </summary>
    private string rtk; // design-time license key
    /// <summary>
    /// Set only on the last licensing path, from LicenseManager.Validate; the other paths leave it
    /// null, and MyDispose disposes and clears it.
    /// </summary>
    private System.ComponentModel.License lob;

    /// <summary>
    /// Token passed to both LockContext and UnlockContext, so the temporary LicenseContext cannot
    /// be replaced by other code while Validate runs.
    /// </summary>
    private static readonly object licenseManagerLock = new object();

    #region Constructors

    /// <summary>
    /// Returns null in every case.
    /// </summary>
    private static object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Wraps GetHttpContextBase so that any exception also yields null, which makes the ASP.NET
    /// licensing branch's first condition false.
    /// </summary>
    private static object GetHttpContext() {
      try { return GetHttpContextBase(); }
      catch { return null; }
    }

    /// <summary>
    /// No container and no key, so licensing falls to the runtime check or to
    /// LicenseManager.Validate.
    /// </summary>
    public As2receiver() : this(null, null) {}

    /// <summary>
    /// A non-null key skips the LicenseManager paths: it is stored in rtk and checked at once,
    /// unless the runtime check in the full constructor passes first.
    /// </summary>
    public As2receiver(string rtk) : this(null, rtk) {}

    /// <summary>
    /// The container is given this component, so disposing the container disposes it too.
    /// </summary>
    public As2receiver(System.ComponentModel.IContainer container) : this(container, null) {}

    /// <summary>
    /// Becomes true once a key check has run; public methods test it first, so the check runs at
    /// most once per instance.
    /// </summary>
    private bool rtk_pass = false;

    /// <summary>
    /// Steps run in a fixed order: register with the container, build the engine and reset its
    /// settings, then choose a licensing path.
    /// </summary>
    public As2receiver(System.ComponentModel.IContainer container, string rtk) {

      if (container != null) { container.Add(this); }
      try {
        obj = new ipe81db(this, this);
        // These are the same engine setters used by IncomingDir, LogDirectory and
        // RequestHeadersString; each is given an empty string.
        obj.y("");
        obj.ae("");
        obj.ad("");
      }
      catch (ipe81dd ex) {
      }

      // The branches are tried in order and only the first match runs, so a supplied key is
      // ignored when this check passes.
      if (ipe81cg.b()) {
        // Runtime dll is being used
        rtk_pass = true;
      }
      else if (rtk != null) {
        // Supplied rtk
        this.rtk = rtk;
        // The result is not kept; if this call throws, the constructor throws and the flag below
        // is never set.
        ipe81hr.a(92, typeof(As2receiver), rtk);
        rtk_pass = true;
      }
      else if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {

        // Running in an ASP.NET context.
        lock (typeof(System.ComponentModel.LicenseManager)) {
          // Saved before the swap so the finally block can restore it even when Validate throws.
          System.ComponentModel.LicenseContext oldContext = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            // ipe81dj becomes the current context only for this one Validate call.
            System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            // The returned license is discarded on this path, so lob stays null.
            System.ComponentModel.LicenseManager.Validate(typeof(As2receiver), this);
          } catch (Exception ex) {
          } finally {
            // Unlocking has to come first, because LicenseManager refuses to replace
            // CurrentContext while the context is locked.
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = oldContext;
          }
        }
      }
      else {
        // Validate with the usual method.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(As2receiver), this);
      }
    }

    /// <summary>
    /// The license is nulled after disposal so a later call skips it.
    /// </summary>
    private void MyDispose() {
      if (lob != null) { lob.Dispose(); lob = null; }
      if (obj != null) obj.Dispose();
    }

    /// <summary>
    /// The getter returns a cached non-empty rtk; otherwise it asks ipe81hr.a for a key, caches
    /// whatever comes back, and returns "" when that is null or the call throws. The setter ignores
    /// null and empty values. For "-": its length is 1, so rtk is first set to "-", then the second
    /// test sets it to null, and the next get fetches a key afresh.
    /// </summary>
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Runtime license key (derived automatically from the development license).")]
    [Category("AS2Receiver")]
    public string RuntimeLicense {
      get {
        if (rtk != null && rtk.Length > 0) return rtk;
        try {
          int i = 0;
          rtk = ipe81hr.a(92, typeof(As2receiver), ref i);
        } catch (Exception ex) {}
        return rtk != null ? rtk : "";
      }
      set {
        if (value != null && value.Length > 0) rtk = value;
        if (value == "-") rtk = null;
      }

    }

    /// <summary>
    /// The finally makes base.Dispose run even if MyDispose throws.
    /// </summary>
    protected override void Dispose(bool disposing) {
      try {
        MyDispose();
      }
      finally {
        base.Dispose(disposing);
      }

    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The getter always returns a fixed build string and the setter discards any value given.
    /// </summary>
    [Editor(typeof(AboutAs2receiverTypeEditor), typeof(UITypeEditor))]
    [DefaultValue("IP*Works! EDI V8 - www.componentvendor.example")]
    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.")]
    public string About {
      get { return "IP*Works! EDI V8 [Build 4276]"; }
      set {  }
    }

    #endregion Properties

    #region Events

    /// <summary>Information about errors during data delivery.</summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    /// <summary>
    /// The handler receives the numeric error code and the description passed to the engine
    /// callback.
    /// </summary>
    public delegate void OnErrorHandler(object sender, As2receiverErrorEventArgs e);


    /// <summary>For asynchronous HTTPS MDNs, fired after the server presents its certificate.</summary>
    [Description("For asynchronous HTTPS MDNs, fired after the server presents its certificate.")]
    public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;
    /// <summary>
    /// The handler can change Accept on its event args; the callback copies that value back to the
    /// engine.
    /// </summary>
    public delegate void OnSSLServerAuthenticationHandler(object sender, As2receiverSSLServerAuthenticationEventArgs e);


    /// <summary>Shows the progress of the secure connection.</summary>
    [Description("Shows the progress of the secure connection.")]
    public event OnSSLStatusHandler OnSSLStatus;
    /// <summary>
    /// The handler receives one text message per call.
    /// </summary>
    public delegate void OnSSLStatusHandler(object sender, As2receiverSSLStatusEventArgs e);


    #endregion

    #region Events

    /// <summary>
    /// If set to a valid Control, all event calls are synchronized through it.
    /// </summary>
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    [DefaultValue(null)]
    [Browsable(true)]
    public Control InvokeThrough { get { return invoker; } set { invoker = value; } }

    /// <summary>
    /// Gets or sets an object that can be used to synchronize access to this component.
    /// </summary>
    /// <value>An object implementing ISynchronizeInvoke, or null (Nothing in Visual Basic).</value>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object SyncRoot { get { return obj.d2(); } set { ((ipe81cg)obj).f(value); } }

    #endregion

    #region Event Invocation

    /// <summary>
    /// Backs InvokeThrough; when set and InvokeRequired is true, handlers run on that control's
    /// thread.
    /// </summary>
    private Control invoker;

    /// <summary>
    /// Raises OnError only when there are subscribers. With a marshalling control, it locks the
    /// component, posts the handler with BeginInvoke and calls ipe81id.a repeatedly until the call
    /// completes, so the calling thread waits for the handler. Handler exceptions are wrapped with
    /// code -1 and handed to obj.ee rather than thrown; OnError is not raised again for its own
    /// failure.
    /// </summary>
    void ipe81gi.a(int errorCode, string description) {

      // checks for OnError subscribers
      if (OnError != null) {
        As2receiverErrorEventArgs e = new As2receiverErrorEventArgs();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {
          if (invoker != null && invoker.InvokeRequired) {
            lock(this) {
              IAsyncResult ar = invoker.BeginInvoke(OnError, new object[] {this, e});
              while (!ar.IsCompleted) {
                // Called repeatedly while the posted handler is still running.
                ipe81id.a(this, 10);
              }
              // EndInvoke finishes the posted call after the loop has seen it complete.
              invoker.EndInvoke(ar);
            }
          } else
            OnError(this, e);

        } catch (Exception ex) {
          // Trace this exception and continue
          ipe81dd ex2 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          // Handler failures go to the engine instead of reaching the code that triggered the
          // event.
          obj.ee(ex2);
        }
      }

    }

    /// <summary>
    /// accept is a one-element in/out array: its first slot seeds e.Accept, and the final e.Accept
    /// is written back after the handler, even when the handler threw. With no subscribers nothing
    /// is written, so accept[0] keeps the value the engine passed in.
    /// </summary>
    void ipe81gi.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {

      // checks for OnSSLServerAuthentication subscribers
      if (OnSSLServerAuthentication != null) {
        As2receiverSSLServerAuthenticationEventArgs e = new As2receiverSSLServerAuthenticationEventArgs();
        e._CertEncodedB = certEncoded; 
        e._CertSubject = certSubject; 
        e._CertIssuer = certIssuer; 
        e._Status = status; 
        // Only the first element is read; callers must pass an array with at least one slot.
        e._Accept = accept[0];
        try {
          if (invoker != null && invoker.InvokeRequired) {
            lock(this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLServerAuthentication, new object[] {this, e});
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          } else
            OnSSLServerAuthentication(this, e);

        } catch (Exception ex) {
          // Trace this exception and continue
          ipe81dd ex2 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          // Here the handler failure is also raised as OnError directly on the current thread,
          // without the marshalling control, before it goes to obj.ee.
          if (OnError != null) {
            As2receiverErrorEventArgs e2 = new As2receiverErrorEventArgs();
            e2._ErrorCode = ex2.a(); e2._Description = ex2.b();
            OnError(this, e2);
          }
          obj.ee(ex2);
        }
        // Written after the try/catch, so the handler's last Accept value reaches the engine
        // whether or not the handler threw.
        accept[0] = e._Accept;
      }

    }

    /// <summary>
    /// Follows the same pattern as the other callbacks: raised only when subscribed, marshalled
    /// when required, and failures reported to OnError and then to obj.ee.
    /// </summary>
    void ipe81gi.a(string message) {

      // checks for OnSSLStatus subscribers
      if (OnSSLStatus != null) {
        As2receiverSSLStatusEventArgs e = new As2receiverSSLStatusEventArgs();
        e._Message = message;
        try {
          if (invoker != null && invoker.InvokeRequired) {
            lock(this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLStatus, new object[] {this, e});
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          } else
            OnSSLStatus(this, e);

        } catch (Exception ex) {
          // Trace this exception and continue
          ipe81dd ex2 = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As2receiverErrorEventArgs e2 = new As2receiverErrorEventArgs();
            e2._ErrorCode = ex2.a(); e2._Description = ex2.b();
            OnError(this, e2);
          }
          obj.ee(ex2);
        }
      }

    }

    #endregion

    #region Public Properties

    /// <summary>Collection of files attached to the current message.</summary>
    [Browsable(false)]
    [Description("Collection of files attached to the current message.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("AS2Receiver")]
    public EDIAttachmentList Attachments{
      // Each read builds a new list wrapper over the engine's collection.
      get { return new EDIAttachmentList(obj.an(), true); }
    }


    /// <summary>The decryption and receipt signing certificate.</summary>
    [Category("AS2Receiver")]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    [Description("The decryption and receipt signing certificate.")]
    public Certificate Certificate {
      // Each read wraps the engine's certificate in a new Certificate, or returns null when the
      // engine holds none.
      get {
        ipe81i val = obj.aw();
        return val != null ? new Certificate(val) : null;
      }
      set {
        try {
          // A null value passes null to the engine; any other value is unwrapped first.
          obj.d(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>
    /// The designer serializes this property only when the engine holds a certificate.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeCertificate() {
      return !(this.Certificate == null);
    }

    /// <summary>The EDI data sent in Request.</summary>
    [Category("AS2Receiver")]
    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The EDI data sent in Request.")]
    public EDIData EDIData {
      // Read-only: the value comes from the engine and is wrapped on each read.
      get {
        ipe81j val = obj.bl();
        return val != null ? new EDIData(val) : null;
      }
    }

    /// <summary>
    /// Always false, so the designer never writes EDIData out.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEDIData() {
      return false;
    }

    /// <summary>A set of properties related to firewall access.</summary>
    [Category("AS2Receiver")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A set of properties related to firewall access.")]
    [Browsable(true)]
    public Firewall Firewall {
      get {
        // The same engine name y that takes a string in the constructor is called here with no
        // argument to read the firewall settings.
        ipe81bj val = obj.y();
        return val != null ? new Firewall(val) : null;
      }
      set {
        try {
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeFirewall() {
      return !(this.Firewall == null);
    }

    /// <summary>The MDN-based receipt generated by the component.</summary>
    [Category("AS2Receiver")]
    [Description("The MDN-based receipt generated by the component.")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public MDNReceipt MDNReceipt {
      get {
        ipe81at val = obj.br();
        return val != null ? new MDNReceipt(val) : null;
      }
      set {
        try {
          // This goes to an overload of obj.a; the compiler chooses it by the unwrapped MDNReceipt
          // argument type.
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeMDNReceipt() {
      return !(this.MDNReceipt == null);
    }

    /// <summary>The HTTP headers in the AS2 request.</summary>
    [Description("The HTTP headers in the AS2 request.")]
    [Category("AS2Receiver")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public HeaderList RequestHeaders{
      // RequestHeaders passes false as the second list argument, while Attachments passes true.
      get { return new HeaderList(obj.bq(), false); }
    }


    /// <summary>Your trading partner's certificate.</summary>
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Category("AS2Receiver")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Your trading partner's certificate.")]
    [Browsable(false)]
    public Certificate SignerCert {
      // Reads and writes the engine's signer certificate through bh and c; null round-trips as
      // null.
      get {
        ipe81i val = obj.bh();
        return val != null ? new Certificate(val) : null;
      }
      set {
        try {
          obj.c(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSignerCert() {
      return !(SignerCert == null);
    }

    /// <summary>For sending HTTPS asynchronous MDNs, a server certificate to unconditionally accept.</summary>
    [Category("AS2Receiver")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Description("For sending HTTPS asynchronous MDNs, a server certificate to unconditionally accept.")]
    [Browsable(true)]
    public Certificate SSLAcceptServerCert {
      get {
        // Reads the engine value through x; the setter calls a different overload of obj.a, chosen
        // by the unwrapped certificate type.
        ipe81i val = obj.x();
        return val != null ? new Certificate(val) : null;
      }
      set {
        try {
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLAcceptServerCert() {
      return !(SSLAcceptServerCert == null);
    }

    /// <summary>The certificate used for client authentication.</summary>
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS2Receiver")]
    [Description("The certificate used for client authentication.")]
    [Browsable(true)]
    public Certificate SSLCert {
      get {
        // Reads and writes through a9 and b; a null value stays null in both directions.
        ipe81i val = obj.a9();
        return val != null ? new Certificate(val) : null;
      }
      set {
        try {
          obj.b(value != null ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLCert() {
      return !(SSLCert == null);
    }

    /// <summary>The AS2 Identifier of the sending system.</summary>
    [Category("AS2Receiver")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The AS2 Identifier of the sending system.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string AS2From {
      // Read-only and filled by the engine, not by the caller.
      get { return obj.ax(); }
    }

    /// <summary>The AS2 Identifier of the receiving system.</summary>
    [Category("AS2Receiver")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The AS2 Identifier of the receiving system.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string AS2To {
      get { return obj.bb(); }
    }

    /// <summary>The compression format used on the incoming message.</summary>
    [Category("AS2Receiver")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The compression format used on the incoming message.")]
    [DefaultValue(As2receiverCompressionFormats.cfNone)]
    [Browsable(true)]
    public As2receiverCompressionFormats CompressionFormat {
      // The engine's integer is cast to the enum; C# lets a value outside the enum's named members
      // pass through the cast unchanged.
      get { return (As2receiverCompressionFormats)obj.aq(); }
    }

    /// <summary>The directory to be used to store incoming messages.</summary>
    [Category("AS2Receiver")]
    [Description("The directory to be used to store incoming messages.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string IncomingDir {
      get { return obj.a1(); }
      set {
        try {
          // Engine exceptions come back as SynoVelAs2receiverException; this setter is the same
          // call the constructor makes with "".
          obj.y(value);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>The name of the local host or user-assigned IP interface through which connections are initiated or accepted.</summary>
    [Category("AS2Receiver")]
    [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
    [DefaultValue("")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LocalHost {
      get { return obj.d6(); }
      set {
        try {
          // LocalHost reads with d6 and writes with d5.
          obj.d5(value);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>The path to a directory for logging.</summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Category("AS2Receiver")]
    [Description("The path to a directory for logging.")]
    public string LogDirectory {
      get { return obj.ce(); }
      set {
        try {
          // The constructor initialises this value to "" through the same call.
          obj.ae(value);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>The log file written.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [ReadOnly(true)]
    [Category("AS2Receiver")]
    [Browsable(true)]
    [Description("The log file written.")]
    public string LogFile {
      // Read-only, taken from a2.
      get { return obj.a2(); }
    }

    /// <summary>The recipient for the Message Disposition Notification (MDN).</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Category("AS2Receiver")]
    [Browsable(true)]
    [Description("The recipient for the Message Disposition Notification (MDN).")]
    public string MDNTo {
      // Read-only, taken from av.
      get { return obj.av(); }
    }

    /// <summary>The message ID of the incoming message.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Category("AS2Receiver")]
    [Browsable(true)]
    [Description("The message ID of the incoming message.")]
    public string MessageId {
      // Read-only, taken from bg.
      get { return obj.bg(); }
    }

    /// <summary>A URL indicating how the receipt is to be delivered.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Category("AS2Receiver")]
    [Browsable(true)]
    [Description("A URL indicating how the receipt is to be delivered.")]
    public string ReceiptDeliveryOption {
      // Read-only, taken from bs.
      get { return obj.bs(); }
    }

    /// <summary>The HTTP request to be processed.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS2Receiver")]
    [Description("The HTTP request to be processed.")]
    public byte[] RequestB {
      // The setter hands the engine a clone of the array, so later changes to the caller's array
      // do not reach it; null stays null.
      get { return obj.a5(); }
      set {
        try {
          obj.a(value != null ? (byte[])value.Clone() : null);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>The HTTP request to be processed.</summary>
    [Browsable(false)]
    [DefaultValue("")]
    [Category("AS2Receiver")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The HTTP request to be processed.")]
    public string Request {
      // Converts between the string and the engine's byte array with ipe81i.a in both directions;
      // the bytes are the same value that RequestB reads and writes.
      get { return nsoftware.core.j2cs.ipe81i.a(obj.a5()); }
      set {
        try {
          obj.a(nsoftware.core.j2cs.ipe81i.a(value));
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>
    /// Passes value, offset and length to ipe81bl.h and gives the result to the engine. This is the
    /// one public method that skips the rtk_pass key check.
    /// </summary>
    public void SetRequest(byte[] value, int offset, int length) {
      try {
        obj.a(ipe81bl.h(value, offset, length));
      } catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    /// <summary>The HTTP headers in the AS2 request.</summary>
    [Category("AS2Receiver")]
    [Browsable(true)]
    [Description("The HTTP headers in the AS2 request.")]
    [DefaultValue("")]
    public string RequestHeadersString {
      // Reads with bk; writes go through ad, the same call the constructor makes with "".
      get { return obj.bk(); }
      set {
        try {
          obj.ad(value);
        }
        catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
      }
    }

    /// <summary>The result of invoking ParseRequest.</summary>
    [Category("AS2Receiver")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The result of invoking ParseRequest.")]
    [DefaultValue(0)]
    [Browsable(true)]
    public int ScanResult {
      // Read-only, taken from ba.
      get { return obj.ba(); }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The key check runs first with the current rtk, which may be null, and the flag is then set;
    /// every public method below follows the same pattern before calling the engine.
    /// </summary>
    public void AckRequest() {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        obj.ap();
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    /// <summary>Processes a config command.</summary>
    /// <param name="configurationString">A configuration string.</param>
    public string Config(string configurationString) {
      // The check runs before the NodeID test, so even that query sets rtk_pass.
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      // "NodeID" is matched exactly and case-sensitively; ipe81bc.a answers it without the engine,
      // and every other string goes to obj.bi, whose result is returned.
      if (configurationString == "NodeID") {
        return ipe81bc.a();
      }
      try {
        return obj.bi(configurationString);
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    /// <summary>
    /// Like the other public methods, this wraps ipe81dd in SynoVelAs2receiverException, so
    /// callers only ever see the public exception type.
    /// </summary>
    public void CreateMDNReceipt(string headers, string MDN, string message) {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // The three strings are passed to the engine in the order given.
        obj.a(headers, MDN, message);
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void ParseRequest() {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // Calls the engine's ak.
        obj.ak();
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void ProcessRequest() {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // Calls the engine's d7.
        obj.d7();
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void ReadRequest() {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // Calls the engine's n.
        obj.n();
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void SendAsyncMDN(string URL, byte[] MDNReceipt, string MDNReceiptHeaders) {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // The URL, the receipt bytes and the receipt header string are passed through unchanged.
        obj.a(URL, MDNReceipt, MDNReceiptHeaders);
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void SendResponse() {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // Calls the engine's o.
        obj.o();
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void SetRequestStream(System.IO.Stream inputStream) {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // The stream is converted by ipe81c.a before obj.g receives it.
        obj.g(nsoftware.core.j2cs.ipe81c.a(inputStream));
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }

    public void SetTPInfo(string profile) {
      if (!rtk_pass) { ipe81hr.a(92, typeof(As2receiver), rtk); rtk_pass = true; }
      try {
        // The profile string is passed to obj.v unchanged.
        obj.v(profile);
      }
      catch(ipe81dd ex) { throw new SynoVelAs2receiverException(ex); }
    }


    #endregion
  }
}
