using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;
using nsoftware.core;

namespace nsoftware.SynoVel {
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", 
    "CA1506:AvoidExcessiveClassCoupling",
    Justification = "Code for this class is generated.")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", 
    "CA1501:AvoidExcessiveInheritance",
    Justification = "Code for this class is generated.")]
  [LicenseProviderAttribute(typeof(As1senderExtraValues)), DefaultEvent("OnTransfer")]
  public class As1sender : System.ComponentModel.Component, ipe81c9  {
   #region Statics

    private static readonly object licenseManagerLock = new object();

   #endregion

    internal ipe81du obj;
    private string rtk;
    private System.ComponentModel.License lic;
    private System.Windows.Forms.Control invoker;

    #region Constructors and Destructors

    private static object GetHttpContextBase() { return null; }

    private static object GetHttpContext() {
      try { return GetHttpContextBase(); } catch { return null; }
    }

    public As1sender() : this((System.ComponentModel.IContainer) null, (string) null) {
    }

    public As1sender(string rtk) : this((System.ComponentModel.IContainer) null, rtk) {
    }

    public As1sender(System.ComponentModel.IContainer container)
       : this(container, (string) null) {
    }

    private bool rtk_pass = false;

    public As1sender(System.ComponentModel.IContainer container, string rtk) {

      // Adding to the container first lets it dispose this component even if later setup fails.
      if (container != null) container.Add(this);
      // Seeds the defaults that the DefaultValue attributes on the properties advertise, such as
      // "3DES", the MDN options text and "AS1 Message"; changing one here needs the matching
      // attribute changed too.
      try {
        obj = new ipe81du(this, this);
        obj.b(0);
        obj.ad("3DES");
        obj.al("");
        obj.ai("");
        obj.i("");
        obj.t("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5");
        obj.w("");
        obj.x("");
        obj.r("");
        obj.a("");
        obj.i(3);
        obj.ae("AS1 Message");
        obj.s("");
      }
      catch(ipe81dd ex) {
      }

      // When ipe81cg.b() is true, no runtime key is needed and later calls skip the key
      // registration.
      if (ipe81cg.b()) {
        rtk_pass = true;
      }
      else if (rtk != null) {
        this.rtk = rtk;
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      else if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
        // Locking on the LicenseManager type keeps other threads from seeing the swapped
        // CurrentContext.
        lock (typeof(System.ComponentModel.LicenseManager)) {
          System.ComponentModel.LicenseContext prevContext = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.Validate(typeof(As1sender), this);
          } catch (Exception) {
          } finally {
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = prevContext;
          }
        }
      }
      else {
        // Outside the cases above a failed validation throws out of the constructor; the returned
        // license is kept so MyDispose can release it.
        lic = System.ComponentModel.LicenseManager.Validate(typeof(As1sender), this);
      }
    }

    /// <summary>
    /// Releases the license and the inner object; safe to call when either was never created.
    /// </summary>
    private void MyDispose() {
      if (lic != null) {
        lic.Dispose();
        lic = null;
      }
      // obj is disposed but not cleared, so it must not be used after disposal.
      if (obj != null) obj.Dispose();
    }

    #region Designer

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("AS1Sender"),
    Description("Runtime license key (derived automatically from the development license)."),
    DefaultValue("")]
    public string RuntimeLicense {
      get {
        // A key already held is returned as is; otherwise one is looked up once and cached, and
        // any failure yields "" rather than null.
        if (rtk != null && rtk.Length > 0) return rtk;
        else {
          try { int res = 0; 
          rtk = ipe81hr.a(95, typeof(As1sender), ref res); }
          catch(Exception) {
          }
          return rtk == null ? "" : rtk;
        }
      }
      set {
        // Null or empty input leaves the current key untouched; "-" is the only way to clear it.
        if (value != null && value.Length > 0) rtk = value;
        if (value == "-") rtk = null;
      }
    }

    protected override void Dispose(bool disposing) {
      // MyDispose runs inside try so base.Dispose always runs even if releasing the license or obj
      // throws.
      try { MyDispose(); } finally { base.Dispose(disposing); }
    }

    [Editor(typeof(AboutAs1senderTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [DefaultValue("IP*Works! EDI V8 - www.component-vendor.example")]
    public string About {
      get { return "IP*Works! EDI V8 [Build 4276]"; }
      set { }
    }
    #endregion
    #endregion


    #region Events

    /// <summary>
    ///   Fired to indicate changes in connection state.
    /// </summary>
    [Description("Fired to indicate changes in connection state.")]
    public event OnConnectionStatusHandler OnConnectionStatus;
    public delegate void OnConnectionStatusHandler(object sender, As1senderConnectionStatusEventArgs e);

    /// <summary>
    ///   Fired when the message text completes transferring.
    /// </summary>
    [Description("Fired when the message text completes transferring.")]
    public event OnEndTransferHandler OnEndTransfer;
    public delegate void OnEndTransferHandler(object sender, As1senderEndTransferEventArgs e);

    /// <summary>
    ///   Information about errors during data delivery.
    /// </summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    public delegate void OnErrorHandler(object sender, As1senderErrorEventArgs e);

    /// <summary>
    ///   Fired for every message header being retrieved.
    /// </summary>
    [Description("Fired for every message header being retrieved.")]
    public event OnHeaderHandler OnHeader;
    public delegate void OnHeaderHandler(object sender, As1senderHeaderEventArgs e);

    /// <summary>
    ///   Traces the commands sent to the mail server, and the respective replies.
    /// </summary>
    [Description("Traces the commands sent to the mail server, and the respective replies.")]
    public event OnPITrailHandler OnPITrail;
    public delegate void OnPITrailHandler(object sender, As1senderPITrailEventArgs e);

    /// <summary>
    ///   Fired after the server presents its certificate to the client.
    /// </summary>
    [Description("Fired after the server presents its certificate to the client.")]
    public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;
    public delegate void OnSSLServerAuthenticationHandler(object sender, As1senderSSLServerAuthenticationEventArgs e);

    /// <summary>
    ///   Shows the progress of the secure connection.
    /// </summary>
    [Description("Shows the progress of the secure connection.")]
    public event OnSSLStatusHandler OnSSLStatus;
    public delegate void OnSSLStatusHandler(object sender, As1senderSSLStatusEventArgs e);

    /// <summary>
    ///   Fired when the message text starts transferring (on either a send or receive).
    /// </summary>
    [Description("Fired when the message text starts transferring (on either a send or receive).")]
    public event OnStartTransferHandler OnStartTransfer;
    public delegate void OnStartTransferHandler(object sender, As1senderStartTransferEventArgs e);

    /// <summary>
    ///   Fired while the message text gets transferred to or from MailServer.
    /// </summary>
    [Description("Fired while the message text gets transferred to or from MailServer.")]
    public event OnTransferHandler OnTransfer;
    public delegate void OnTransferHandler(object sender, As1senderTransferEventArgs e);

    #endregion
    #region Properties


    /// <summary>
    ///   If set to a valid Control, all event calls are synchronized through it.
    /// </summary>
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    [Browsable(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", 
      "CA1044:PropertiesShouldNotBeWriteOnly",
      Justification = "This helps users to diagnose technical issues related to UI interaction.")]
    [DefaultValue(null)]
    public System.Windows.Forms.Control InvokeThrough {
      get { return invoker; }
      set { invoker = value; }
    }

    /// <summary>
    ///   Gets or sets an object that can be used to synchronize access to this component.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot {
      // The lock object lives in obj, so the getter and setter go through it rather than a local
      // field.
      get { return obj.d2(); }
      set { ((ipe81cg) obj).f(value); }
    }

    #endregion Properties

    #region Methods

    #region ipe81c9 Members

    void ipe81c9.a(string connectionEvent, int statusCode, string description) {
      if (OnConnectionStatus != null) {

        As1senderConnectionStatusEventArgs e = new As1senderConnectionStatusEventArgs();
        e._ConnectionEvent = connectionEvent;
        e._StatusCode = statusCode;
        e._Description = description;

        try {

          if (invoker != null && invoker.InvokeRequired) {
            // Locking on this serializes marshalled events, so only one handler call is in flight
            // through the Control at a time.
            lock (this) {
              // When a Control is set and the call comes from another thread, the handler is
              // marshalled to the UI thread and this thread waits for it to finish, so the event
              // stays synchronous for the caller.
              IAsyncResult ar = invoker.BeginInvoke(OnConnectionStatus, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnConnectionStatus(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }

    }
      private void FireEndTransfer() {

      if (OnEndTransfer != null) {

        As1senderEndTransferEventArgs e = new As1senderEndTransferEventArgs();
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnEndTransfer, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnEndTransfer(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }
    }

      void ipe81c9.b(int errorCode, string description) {

      if (OnError != null) {

        As1senderErrorEventArgs e = new As1senderErrorEventArgs();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnError, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnError(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);
        obj.ee(exception); }

      }
    }

      void ipe81c9.a(string field, string value) {

      if (OnHeader != null) {

        As1senderHeaderEventArgs e = new As1senderHeaderEventArgs();
        e._Field = field;
        e._Value = value;
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnHeader, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnHeader(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }

    }
      void ipe81c9.a(int direction, string message) {

      if (OnPITrail != null) {

        As1senderPITrailEventArgs e = new As1senderPITrailEventArgs();
        e._Direction = direction;
        e._Message = message;
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnPITrail, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnPITrail(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }

    }
      void ipe81c9.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {

      if (OnSSLServerAuthentication != null) {

        As1senderSSLServerAuthenticationEventArgs e = new As1senderSSLServerAuthenticationEventArgs();
        e._CertEncodedB = certEncoded;
        e._CertSubject = certSubject;
        e._CertIssuer = certIssuer;
        e._Status = status;
        // Only the first element of accept is read; the caller must pass an array of at least one
        // element.
        e._Accept = accept[0];
        try {
          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLServerAuthentication, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnSSLServerAuthentication(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

        // The handler's decision is written back into the shared one-element array so the caller
        // sees it; this runs even when the handler threw, leaving the value passed in unless the
        // handler changed it first.
        accept[0] =  e._Accept;
      }

    }
      void ipe81c9.a(string message) {

      if (OnSSLStatus != null) {

        As1senderSSLStatusEventArgs e = new As1senderSSLStatusEventArgs();
        e._Message = message;
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLStatus, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnSSLStatus(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }
    }

      private void FireStartTransfer() {

      if (OnStartTransfer != null) {

        As1senderStartTransferEventArgs e = new As1senderStartTransferEventArgs();
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnStartTransfer, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnStartTransfer(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }

    }
      void ipe81c9.a(long bytesTransferred) {

      if (OnTransfer != null) {

        As1senderTransferEventArgs e = new As1senderTransferEventArgs();
        e._BytesTransferred = bytesTransferred;
        try {

          if (invoker != null && invoker.InvokeRequired) {
            lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnTransfer, new object[] {this, e});
              // do a wait loop so that there will be no competing for control
              while (!ar.IsCompleted) {
                ipe81id.a(this, 10);
              }
              invoker.EndInvoke(ar);
            }
          }
          else {
            OnTransfer(this, e);
          }
        } catch(Exception ex) {
          ipe81dd exception = new ipe81dd(ex, -1, "External application error: " + ex.Message);

          if (OnError != null) {
            As1senderErrorEventArgs exEvent = new As1senderErrorEventArgs();
            exEvent._ErrorCode = exception.a();
            exEvent._Description = exception.b();
            OnError(this, exEvent);
          }
        obj.ee(exception); }

      }
    }
#endregion

    [Description("Collection of files attached to the current message.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender")]
    public EDIAttachmentList Attachments {
      get {
        // Each read builds a new wrapper over the same underlying list, so changes made through it
        // reach the component.
        return new EDIAttachmentList(obj.ah(),false);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS1Sender"), Description("The EDI or other data to be sent.")]
    public EDIData EDIData {
      get {
        ipe81j retVal = obj.a9();
        // A null inner object comes back as null instead of an empty wrapper; the same holds for
        // every wrapped property below.
        return retVal == null ? null : new EDIData(retVal);
      }
      set {
        try {
          // Passing null clears the value in obj rather than being rejected here.
          obj.a(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEDIData() {
      return this.EDIData != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("A set of properties related to firewall access.")]
    public Firewall Firewall {
      get {
        ipe81bj retVal = obj.bh();
        return retVal == null ? null : new Firewall(retVal);
      }
      set {
        try {
          obj.a(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeFirewall() {
      return this.Firewall != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("The MDN receipt returned from the server.")]
    public MDNReceipt MDNReceipt {
      get {
        ipe81at retVal = obj.av();
        return retVal == null ? null : new MDNReceipt(retVal);
      }
      set {
        try {
          obj.a(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeMDNReceipt() {
      return this.MDNReceipt != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("The public key certificate for the MDN receipt signature.")]
    [Editor(typeof(CertificateUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    public Certificate ReceiptSignerCert {
      get {
        ipe81i retVal = obj.a1();
        return retVal == null ? null : new Certificate(retVal);
      }
      set {
        try {
          obj.d(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeReceiptSignerCert() {
      return this.ReceiptSignerCert != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("The public key certificate of the recipient.")]
    [Editor(typeof(CertificateUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    public Certificate RecipientCert {
      get {
        ipe81i retVal = obj.a5();
        return retVal == null ? null : new Certificate(retVal);
      }
      set {
        try {
          obj.b(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeRecipientCert() {
      return this.RecipientCert != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("Contains the certificate to use when signing messages.")]
    [Editor(typeof(CertificateUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    public Certificate SigningCert {
      get {
        ipe81i retVal = obj.al();
        return retVal == null ? null : new Certificate(retVal);
      }
      set {
        try {
          obj.e(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCert() {
      return this.SigningCert != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    [Editor(typeof(CertificateUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    public Certificate SSLAcceptServerCert {
      get {
        ipe81i retVal = obj.bg();
        return retVal == null ? null : new Certificate(retVal);
      }
      set {
        try {
          obj.c(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLAcceptServerCert() {
      return this.SSLAcceptServerCert != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("The certificate to be used during SSL negotiation.")]
    [Editor(typeof(CertificateUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    public Certificate SSLCert {
      get {
        ipe81i retVal = obj.ae();
        return retVal == null ? null : new Certificate(retVal);
      }
      set {
        try {
          obj.a(value == null ? null : value.Unwrap());
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLCert() {
      return this.SSLCert != null;
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("AS1Sender"), Description("The server certificate for the last established connection."), ReadOnly(true)]
    public Certificate SSLServerCert {
      // Read-only; it holds a value only after a connection was made.
      get {
        ipe81i retVal = obj.bp();
        return retVal == null ? null : new Certificate(retVal);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLServerCert() {
      // The server certificate comes from the last connection, so it is never serialized by the
      // designer.
      return false;
    }

    /// <summary> The compression format (if any) to use. </summary>
    [Browsable(true)]
    [DefaultValue(As1senderCompressionFormats.cfNone)]
    [Category("AS1Sender")]
    [Description("The compression format (if any) to use.")]
    public As1senderCompressionFormats CompressionFormat {
      // The int from obj is cast straight to the enum; an unknown value becomes an unnamed enum
      // value, not an error.
      get { return (As1senderCompressionFormats)obj.a7(); }
      set {
        try {
          obj.b((int) value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   Shows whether the component is connected.
    /// </summary>
    [Description("Shows whether the component is connected.")]
    [Category("AS1Sender")]
    [DefaultValue(false)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Connected {
      get { return obj.bf(); }
      // Setting Connected hands the request to obj, which may connect or disconnect; failures
      // surface as SynoVelAs1senderException.
      set {
        try {
          obj.c(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The algorithm used to encrypt the EDI data.
    /// </summary>
    [Description("The algorithm used to encrypt the EDI data.")]
    [Category("AS1Sender")]
    [DefaultValue("3DES")]
    [Browsable(true)]
    public string EncryptingAlgorithm {
      get {
        return obj.au();
      }
      set {
        try {
          obj.ad(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The sender of the original message.
    /// </summary>
    [Description("The sender of the original message.")]
    [Browsable(true)]
    [DefaultValue("")]
    [Category("AS1Sender")]
    public string From {
      get {
        return obj.bc();
      }
      set {
        try {
          obj.al(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    /// The name of the local host or user-assigned IP interface through which connections are initiated or accepted.
    /// </summary>
    /// <remarks>
    ///  <para>This property must contain the name of either a network interface on the local host, or the local host itself.</para>
    ///  <para>
    ///   If this property contains the name of a network interface, the component will initiate all communication using the IP address assigned to that network interface.<br />
    ///   This name must follow the format "if-n", where "n" is an integer starting from 0 (zero). For example, the first network interface on a host would be named "if-0", the second "if-1", and so on.
    ///  </para>
    ///  <para>
    ///   If this property contains the name of the local host, the component will initiate all communication using the IP address(es) assigned to the local host by the operating system. In this mode, the the host may use an IP address that differs from the one assigned to its network card, as is the case when Network Address Translation (NAT) is used.<br />
    ///   This mode is also useful when the host has multiple IP addresses assigned to its network card. In this case, it is possible to force an IP address by separating it from the host name with an exclamation point (!). For example "!192.168.10.20" (on Windows') or "myhost!192.168.10.20" (on UNIX and Linux) will instruct the component take both the host name and network address of the system into account when initiating connections.
    ///  </para>
    /// </remarks>
    [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string LocalHost {
      get {
        return obj.v();
      }
      set {
        try {
          obj.u(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The path to a directory for logging.
    /// </summary>
    [Description("The path to a directory for logging.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string LogDirectory {
      get {
        return obj.ce();
      }
      set {
        try {
          obj.ai(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The log file written.
    /// </summary>
    [Description("The log file written.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS1Sender")]
    [ReadOnly(true)]
    [DefaultValue("")]
    public string LogFile {
      get {
        return obj.a2();
      }
    }

    /// <summary>
    ///   The value of the Cc header of the mail message.
    /// </summary>
    [Description("The value of the Cc header of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageCc {
      get {
        return obj.u();
      }
    }

    /// <summary>
    ///   The number of messages waiting in the mailbox.
    /// </summary>
    [Description("The number of messages waiting in the mailbox.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue(0)]
    public int MailMessageCount {
      get {
        return obj.c();
      }
    }

    /// <summary>
    ///   The message date for the currently selected message.
    /// </summary>
    [Description("The message date for the currently selected message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageDate {
      get {
        return obj.f();
      }
    }

    /// <summary>
    ///   The sender of the mail message.
    /// </summary>
    [Description("The sender of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageFrom {
      get {
        return obj.l();
      }
    }

    /// <summary>
    ///   The message headers for the currently selected message.
    /// </summary>
    [Description("The message headers for the currently selected message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageHeaders {
      get {
        return obj.m();
      }
    }

    /// <summary>
    ///   The message number on the incoming mail server.
    /// </summary>
    [Description("The message number on the incoming mail server.")]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS1Sender")]
    [DefaultValue(0)]
    public int MailMessageNumber {
      get {
        return obj.ab();
      }
      set {
        try {
          obj.a(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The value of the ReplyTo header of the mail message.
    /// </summary>
    [Description("The value of the ReplyTo header of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageReplyTo {
      get {
        return obj.g();
      }
    }

    /// <summary>
    ///   The size of the mail message.
    /// </summary>
    [Description("The size of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue(0)]
    public int MailMessageSize {
      get {
        return obj.e();
      }
    }

    /// <summary>
    ///   The subject of the mail message.
    /// </summary>
    [Description("The subject of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageSubject {
      get {
        return obj.y();
      }
    }

    /// <summary>
    ///   The text of the mail message.
    /// </summary>
    [Description("The text of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageText {
      get {
        return obj.d();
      }
    }

    /// <summary>
    ///   The recipient of the mail message.
    /// </summary>
    [Description("The recipient of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageTo {
      get {
        return obj.x();
      }
    }

    /// <summary>
    ///   The unique id of the mail message.
    /// </summary>
    [Description("The unique id of the mail message.")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailMessageUID {
      get {
        return obj.ad();
      }
    }

    /// <summary>
    ///   The address of your mail server.
    /// </summary>
    [Description("The address of your mail server.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MailServer {
      get {
        return obj.i();
      }
      set {
        try {
          obj.i(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   Used to indicate the options requested for the MDN receipt.
    /// </summary>
    [Description("Used to indicate the options requested for the MDN receipt.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5")]
    public string MDNOptions {
      get {
        return obj.a6();
      }
      set {
        try {
          obj.t(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The system to which an MDN should be directed.
    /// </summary>
    [Description("The system to which an MDN should be directed.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MDNTo {
      get {
        return obj.ba();
      }
      set {
        try {
          obj.w(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The Id of the message.
    /// </summary>
    [Description("The Id of the message.")]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string MessageId {
      get {
        return obj.at();
      }
      set {
        try {
          obj.y(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The Message Integrity Check(s) (one-way hash) of the outgoing message.
    /// </summary>
    [Description("The Message Integrity Check(s) (one-way hash) of the outgoing message.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string OriginalContentMIC {
      get {
        return obj.ay();
      }
      set {
        try {
          obj.x(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The password for your incoming mail server.
    /// </summary>
    [Description("The password for your incoming mail server.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string Password {
      get {
        return obj.am();
      }
      set {
        try {
          obj.r(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The recipient of the message.
    /// </summary>
    [Description("The recipient of the message.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string SendTo {
      get {
        return obj.w();
      }
      set {
        try {
          // Setting SendTo goes through obj.a with a string, the same call the constructor uses to
          // clear it.
          obj.a(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   Determines how the component starts the SSL negotiation. By default, SSL will not be used.
    /// </summary>
    [Description("Determines how the component starts the SSL negotiation. By default, SSL will not be used.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue(As1senderSSLStartModes.sslNone)]
    public As1senderSSLStartModes SSLStartMode {
      get {
        return (As1senderSSLStartModes)obj.be();
      }
      set {
        try {
          obj.i((int) value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The subject of the message.
    /// </summary>
    [Description("The subject of the message.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("AS1 Message")]
    public string Subject {
      get {
        return obj.ak();
      }
      set {
        try {
          obj.ae(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   The username for your incoming mail server.
    /// </summary>
    [Description("The username for your incoming mail server.")]
    [Browsable(true)]
    [Category("AS1Sender")]
    [DefaultValue("")]
    public string User {
      get {
        return obj.an();
      }
      set {
        try {
          obj.s(value);
        } catch(ipe81dd ex) {
          throw new SynoVelAs1senderException(ex);
        }
      }
    }

    /// <summary>
    ///   This method sets or retrieves a configuration setting.
    /// </summary>
    public string Config(string configurationString) {
      // Each public method registers the stored key on first use when the constructor did not,
      // then sets rtk_pass so it happens once.
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      // "NodeID" is answered locally and never reaches obj, so it cannot be set through Config.
      if (configurationString == "NodeID") return ipe81bc.a();
      try {
        return obj.bi(configurationString);
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Connects to the EDI service prior to message delivery.
    /// </summary>
    public void Connect() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.j(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Deletes the message currently in context.
    /// </summary>
    public void DeleteMessage() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.h(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Disconnects from the EDI service.
    /// </summary>
    public void Disconnect() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.bi(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Processes all queued messages.
    /// </summary>
    /// <param name="directory">The directory containing the queued messages.</param>
    public void ProcessQueue(string directory) {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.c(directory); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Prepares a message for sending and adds it to the queue.
    /// </summary>
    /// <param name="directory">The directory in which to create the queued message.</param>
    public void Queue(string directory) {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.e(directory); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Retrieves an MDN receipt message for the last sent message.
    /// </summary>
    public void ReadReceipt() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.s(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Sends a message via email.
    /// </summary>
    public void Send() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.z(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Sets the value of the provided request header.
    /// </summary>
    /// <param name="headerName">The name of the header.</param>
    /// <param name="headerValue">The value of the header.</param>
    public void SetRequestHeader(string headerName, string headerValue) {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.c(headerName, headerValue); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    /// <summary>
    ///   Verifies the provided MDN receipt message.
    /// </summary>
    public void VerifyReceipt() {
      if (!rtk_pass) {
        ipe81hr.a(95, typeof(As1sender), rtk);
        rtk_pass = true;
      }
      try { obj.a8(); }
      catch(ipe81dd ex) {
        throw new SynoVelAs1senderException(ex);
      }
    }

    #endregion Methods
  }
}
