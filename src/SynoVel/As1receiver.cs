/*
 * Presents an internal engine object, obj, as a .NET component for receiving AS1 messages by mail.
 * Most properties, Config and the operation methods forward to obj, and the setters and methods
 * turn an ipe81dd thrown by the engine into SynoVelAs1receiverException. Calls coming back through
 * the ipe81gv interface, and the two private Fire methods, copy values into event-argument objects
 * and raise the public events, marshalling them to the InvokeThrough control's thread when that is
 * needed. Most of these firers turn a handler exception into an OnError call plus obj.ee. A
 * license check runs in the constructor or else once on the first public method call, tracked by
 * rtk_pass; disposal releases any LicenseManager license and then obj.
 */
namespace nsoftware.SynoVel {
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using nsoftware.SynoVel;

using nsoftware.core;

  /// <summary>
  ///   Receives AS1 messages from a POP3 mailbox, verifies and decrypts them, exposes the EDI data
  ///   they carry and creates MDN receipts.
  /// </summary>
  [DefaultEvent("OnTransfer")]
  [LicenseProvider(typeof(nsoftware.SynoVel.As1receiverExtraValues))]
  public class As1receiver : System.ComponentModel.Component, ipe81gv {
    #pragma warning disable 1591

    /// <summary>
    /// The engine behind the data properties, Config and the operation methods. It is created in
    /// the constructor and disposed by MyDispose, and its constructor is given this instance twice.
    /// </summary>
    internal ipe81z obj;

    private static readonly object licenseManagerLock = new object();

    /// <summary>
    /// Each handler delegate below pairs with one public event and one firing method; the argument
    /// classes carry the values those methods copy in before raising the event.
    /// </summary>
    public delegate void OnConnectionStatusHandler(object sender, As1receiverConnectionStatusEventArgs e);

    public delegate void OnEndTransferHandler(object sender, As1receiverEndTransferEventArgs e);

    public delegate void OnErrorHandler(object sender, As1receiverErrorEventArgs e);

    public delegate void OnHeaderHandler(object sender, As1receiverHeaderEventArgs e);

    public delegate void OnPITrailHandler(object sender, As1receiverPITrailEventArgs e);

    public delegate void OnSSLServerAuthenticationHandler(object sender, As1receiverSSLServerAuthenticationEventArgs e);

    public delegate void OnSSLStatusHandler(object sender, As1receiverSSLStatusEventArgs e);

    public delegate void OnStartTransferHandler(object sender, As1receiverStartTransferEventArgs e);

    public delegate void OnTransferHandler(object sender, As1receiverTransferEventArgs e);

    #pragma warning restore 1591

    private static object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Any exception from the lookup is swallowed and reported as null, so the constructor treats a
    /// failure the same way as having no context.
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
    /// All public constructors chain to the (container, rtk) overload; a null rtk leaves licensing
    /// to ipe81cg.b() or to LicenseManager.
    /// </summary>
    public As1receiver() : this(null, null) {
    }

    public As1receiver(string rtk) : this(null, rtk) {
    }

    public As1receiver(System.ComponentModel.IContainer container) : this(container, null) {
    }

    /// <summary>
    /// Runtime key given to the constructor or through RuntimeLicense; null until one is set or
    /// fetched. The lazy check in Config and the operation methods passes its current value to
    /// ipe81hr.a.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Becomes true once a license check has returned without throwing. The constructor sets it
    /// when ipe81cg.b() is true or a key was given; otherwise the first of Config or the operation
    /// methods sets it, and if that check throws it stays false and the next call retries.
    /// </summary>
    private bool rtk_pass = false;
    public As1receiver(System.ComponentModel.IContainer container, string rtk) {
      // Adding the component to the container lets the container dispose it together with its
      // other components.
      if (container != null)
        container.Add(this);
      // Engine setup sits in a try, so an ipe81dd thrown here does not stop construction and the
      // license branches below still run.
      try {
        obj = new ipe81z(this, this);
        // These calls reach the same obj members that the From, LogDirectory, MailServer,
        // Password, Request, RequestHeadersString, SendTo, SSLStartMode and User setters use,
        // because each overload is picked by argument type.
        obj.e("");
        obj.ae("");
        obj.k("");
        obj.j("");
        obj.a(new byte[] { });
        obj.ad("");
        obj.i("");
        obj.b(3);
        obj.l("");
      } catch (ipe81dd) { }

      // When ipe81cg.b() returns true, no key is needed and the lazy check in the public methods
      // is skipped from the start.
      if (ipe81cg.b()) {
        rtk_pass = true;
      }
      else if (rtk != null) {
        // The parameter shadows the field, so this.rtk is needed to keep the key for
        // RuntimeLicense and later checks.
        this.rtk = rtk;
        // An exception from this check propagates out of the constructor, so rtk_pass is set only
        // when the key was accepted.
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      else if ((GetHttpContext() != null) && (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)) {
        lock (typeof(System.ComponentModel.LicenseManager)) {
          System.ComponentModel.LicenseContext oldContext = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.Validate(typeof(As1receiver), this);
          } catch (System.Exception) {
          } finally {
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = oldContext;
          }
        }
      }
      else lob = System.ComponentModel.LicenseManager.Validate(typeof(As1receiver), this);
    }

    /// <summary>
    /// Null unless the last constructor branch ran; MyDispose clears it after disposing, so a
    /// second dispose skips it.
    /// </summary>
    private System.ComponentModel.License lob;
    /// <summary>
    /// Releases the license first and then obj.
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
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [System.ComponentModel.Category("AS1Receiver")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Description("Runtime license key (derived automatically from the development license).")]
    [System.ComponentModel.Browsable(false)]
    public string RuntimeLicense {
      get {
        // A non-empty cached key is returned as it is, with no new lookup.
        if ((rtk != null) && (rtk.Length > 0)) return rtk;
        try {
          int licenseType = 0;
          // The lookup's result is cached in rtk. licenseType is passed by ref and its output is
          // discarded. Any exception is swallowed, so the getter returns an empty string instead
          // of throwing.
          rtk = ipe81hr.a(96, typeof(As1receiver), ref licenseType);
        } catch (System.Exception) {
        }
        return rtk != null ? rtk : "";
      }
      set {
        // Null and empty values leave the key unchanged. For "-", this line first stores "-"
        // because its length is 1, and the next check replaces it with null, so the getter will
        // look a key up again.
        if ((value != null) && (value.Length > 0)) rtk = value;
        if (value == "-") rtk = null;
      }
    }

    /// <summary>
    /// Dispose the object, freeing the memory and resources it may be using.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // The finally makes base.Dispose run even if releasing the license or obj throws.
      try {
        MyDispose();
      }
      finally {
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Information about the component. Click to visit the product web page.
    /// </summary>
    [DefaultValue("IP*Works! EDI V8 - www.nsoftware.com")]
    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutAs1receiverTypeEditor), typeof(UITypeEditor))]
    public string About { get { return "IP*Works! EDI V8 [Build 4276]"; } set { } }

    /// <summary>
    /// Fired to indicate changes in connection state.
    /// </summary>
    [Description("Fired to indicate changes in connection state.")]
    public event As1receiver.OnConnectionStatusHandler OnConnectionStatus;

    /// <summary>
    /// Fired when the message text completes transferring.
    /// </summary>
    [Description("Fired when the message text completes transferring.")]
    public event As1receiver.OnEndTransferHandler OnEndTransfer;

    /// <summary>
    /// Information about errors during data delivery.
    /// </summary>
    [Description("Information about errors during data delivery.")]
    public event As1receiver.OnErrorHandler OnError;

    /// <summary>
    /// Fired for every message header being retrieved.
    /// </summary>
    [Description("Fired for every message header being retrieved.")]
    public event As1receiver.OnHeaderHandler OnHeader;

    /// <summary>
    /// Traces the commands sent to the mail server, and the respective replies.
    /// </summary>
    [Description("Traces the commands sent to the mail server, and the respective replies.")]
    public event As1receiver.OnPITrailHandler OnPITrail;

    /// <summary>
    /// Fired after the server presents its certificate to the client.
    /// </summary>
    [Description("Fired after the server presents its certificate to the client.")]
    public event As1receiver.OnSSLServerAuthenticationHandler OnSSLServerAuthentication;

    /// <summary>
    /// Shows the progress of the secure connection.
    /// </summary>
    [Description("Shows the progress of the secure connection.")]
    public event As1receiver.OnSSLStatusHandler OnSSLStatus;

    /// <summary>
    /// Fired when the message text starts transferring (on either a send or receive).
    /// </summary>
    [Description("Fired when the message text starts transferring (on either a send or receive).")]
    public event As1receiver.OnStartTransferHandler OnStartTransfer;

    /// <summary>
    /// Fired while the message text gets transferred to or from MailServer.
    /// </summary>
    [Description("Fired while the message text gets transferred to or from MailServer.")]
    public event As1receiver.OnTransferHandler OnTransfer;

    /// <summary>
    /// If set to a valid Control, all event calls are synchronized through it.
    /// </summary>
    [DefaultValue(null)]
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    [Browsable(true)]
    public System.Windows.Forms.Control InvokeThrough { get { return invoker; } set { invoker = value; } }
    /// <summary>
    /// When this is set and its InvokeRequired is true, events are raised on the control's thread;
    /// when it is null, handlers run on the thread that calls the firing method.
    /// </summary>
    private System.Windows.Forms.Control invoker;

    /// <summary>
    /// Gets or sets an object that can be used to synchronize access to this component.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public Object SyncRoot { get { return obj.d2(); } set { obj.f(value); } }

    #pragma warning disable 1591

    /// <summary>
    /// Pattern shared by the event firers below: nothing happens when no handler is attached;
    /// otherwise the values are copied into a new args object and the handlers are either called
    /// directly or marshalled to invoker. A handler exception is wrapped in ipe81dd with code -1
    /// and the text "External application error: " plus the handler's message, reported through
    /// OnError, and passed to obj.ee.
    /// </summary>
    void ipe81gv.a(string connectionEvent, int statusCode, string description) {
      if (OnConnectionStatus != null) {
        As1receiverConnectionStatusEventArgs e = new As1receiverConnectionStatusEventArgs();
        e._ConnectionEvent = connectionEvent;
        e._StatusCode = statusCode;
        e._Description = description;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            // The lock is held while waiting, so other firers that also marshal wait their turn.
            // The loop calls ipe81id.a(this, 10) between checks of IsCompleted until the control's
            // thread has run the handlers.
            lock (this) {
              ar = invoker.BeginInvoke(OnConnectionStatus, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              // Control.EndInvoke rethrows an exception raised by a handler on the control's
              // thread, so the catch below handles it the same way as an exception from a direct
              // call.
              invoker.EndInvoke(ar);
            }
          }
          else OnConnectionStatus(this, e);
        } catch (System.Exception ex) {
          // OnError is called directly here, not through invoker.
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          // obj.ee receives the wrapped error even when no OnError handler is attached.
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// Same pattern as the connection-status firer, but the args object carries no values from the
    /// engine.
    /// </summary>
    private void FireEndTransfer() {
      if (OnEndTransfer != null) {
        As1receiverEndTransferEventArgs e = new As1receiverEndTransferEventArgs();
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnEndTransfer, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnEndTransfer(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// Unlike the other firers, a handler exception here is only wrapped and passed to obj.ee.
    /// OnError is not raised again, so a failing error handler does not call itself.
    /// </summary>
    void ipe81gv.b(int errorCode, string description) {
      if (OnError != null) {
        As1receiverErrorEventArgs e = new As1receiverErrorEventArgs();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnError, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnError(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// Raised once for each field and value pair the engine passes in; both strings are copied into
    /// the args unchanged.
    /// </summary>
    void ipe81gv.a(string field, string value) {
      if (OnHeader != null) {
        As1receiverHeaderEventArgs e = new As1receiverHeaderEventArgs();
        e._Field = field;
        e._Value = value;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnHeader, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnHeader(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// direction is copied through as an integer; no mapping to names happens here.
    /// </summary>
    void ipe81gv.a(int direction, string message) {
      if (OnPITrail != null) {
        As1receiverPITrailEventArgs e = new As1receiverPITrailEventArgs();
        e._Direction = direction;
        e._Message = message;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnPITrail, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnPITrail(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// accept is a one-element array used as an in/out flag: its first element seeds e.Accept, and
    /// the handler's final choice is written back into it. With no handler attached, the array is
    /// left as it was received; an empty array throws IndexOutOfRangeException before any handler
    /// runs.
    /// </summary>
    void ipe81gv.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
      if (OnSSLServerAuthentication != null) {
        As1receiverSSLServerAuthenticationEventArgs e = new As1receiverSSLServerAuthenticationEventArgs();
        e._CertEncodedB = certEncoded;
        e._CertSubject = certSubject;
        e._CertIssuer = certIssuer;
        e._Status = status;
        e._Accept = accept[0];
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnSSLServerAuthentication, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnSSLServerAuthentication(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
        // This line sits outside the try, so the value is written back even after a handler threw,
        // and whatever Accept held at that point is returned.
        accept[0] = e._Accept;
      }
    }

    /// <summary>
    /// Same pattern as the connection-status firer, carrying only the status message.
    /// </summary>
    void ipe81gv.a(string message) {
      if (OnSSLStatus != null) {
        As1receiverSSLStatusEventArgs e = new As1receiverSSLStatusEventArgs();
        e._Message = message;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnSSLStatus, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnSSLStatus(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// Same pattern as the connection-status firer, with an empty args object.
    /// </summary>
    private void FireStartTransfer() {
      if (OnStartTransfer != null) {
        As1receiverStartTransferEventArgs e = new As1receiverStartTransferEventArgs();
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnStartTransfer, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnStartTransfer(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }

    /// <summary>
    /// bytesTransferred is copied unchanged; this class keeps no count of its own.
    /// </summary>
    void ipe81gv.a(long bytesTransferred) {
      if (OnTransfer != null) {
        As1receiverTransferEventArgs e = new As1receiverTransferEventArgs();
        e._BytesTransferred = bytesTransferred;
        try {
          if ((invoker != null) && (invoker.InvokeRequired)) {
            IAsyncResult ar;
            lock (this) {
              ar = invoker.BeginInvoke(OnTransfer, new object[] {this, e});
              while (!ar.IsCompleted) ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
            }
          }
          else OnTransfer(this, e);
        } catch (System.Exception ex) {
          ipe81dd iPE = new ipe81dd(ex, -1, "External application error: " + ex.Message);
          if (OnError != null) {
            As1receiverErrorEventArgs errorArgs = new As1receiverErrorEventArgs();
            errorArgs._ErrorCode = iPE.a();
            errorArgs._Description = iPE.b();
            OnError(this, errorArgs);
          }
          obj.ee(iPE);
        }
      }
    }
    #pragma warning restore 1591

    /// <summary>
    /// Collection of files attached to the current message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("Collection of files attached to the current message.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(false)]
    public EDIAttachmentList Attachments {
      get {
        // Each get builds a new EDIAttachmentList over obj.an(), so two reads return different
        // wrapper objects.
        return new EDIAttachmentList(obj.an(), true);
      }
    }

    /// <summary>
    /// The decryption and receipt signing certificate.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The decryption and receipt signing certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Browsable(true)]
    public Certificate Certificate {
      get {
        // Each get wraps obj.aw() in a new Certificate, or returns null when the engine returns
        // null.
        ipe81i iPE = obj.aw();
        return iPE != null ? new Certificate(iPE) : null;
      }
      set {
        try {
          // A null value reaches the engine as null; otherwise the engine receives the unwrapped
          // inner object, and an ipe81dd from it becomes SynoVelAs1receiverException, as in the
          // other certificate setters.
          obj.d((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the Certificate property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeCertificate() {
      // This follows the designer's ShouldSerialize naming convention: the certificate is written
      // into designer code only when the getter returns non-null. Each call builds a throwaway
      // wrapper through the getter.
      return Certificate != null;
    }

    /// <summary>
    /// The EDI data sent in Request.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The EDI data sent in Request.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public EDIData EDIData {
      get {
        // There is no setter; each get wraps obj.bl() in a new EDIData, or returns null.
        ipe81j iPE = obj.bl();
        return iPE != null ? new EDIData(iPE) : null;
      }
    }

    /// <summary>
    /// Determines whether the EDIData property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeEDIData() {
      // Always false, so the designer never persists EDIData, which has no setter.
      return false;
    }

    /// <summary>
    /// A set of properties related to firewall access.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("A set of properties related to firewall access.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public Firewall Firewall {
      get {
        ipe81bj iPE = obj.y();
        // Each get wraps obj.y() in a new Firewall, or returns null.
        return iPE != null ? new Firewall(iPE) : null;
      }
      set {
        try {
          // obj.a is overloaded, and which member runs depends on the static type that
          // Firewall.Unwrap returns. MDNReceipt, SSLAcceptServerCert, Connected,
          // MailMessageNumber, Request, Queue and CreateMDNReceipt call other overloads of the
          // same name, so changing an argument type changes which engine member is reached.
          obj.a((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the Firewall property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeFirewall() {
      // Persisted only while a non-null Firewall comes back from the getter.
      return Firewall != null;
    }

    /// <summary>
    /// The MDN-based receipt generated by the component.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The MDN-based receipt generated by the component.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public MDNReceipt MDNReceipt {
      get {
        ipe81at iPE = obj.br();
        return iPE != null ? new MDNReceipt(iPE) : null;
      }
      set {
        try {
          obj.a((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the MDNReceipt property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeMDNReceipt() {
      // Persisted only while the engine holds a receipt.
      return MDNReceipt != null;
    }

    /// <summary>
    /// The headers in the AS1 request.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The headers in the AS1 request.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public HeaderList RequestHeaders {
      get {
        // Each get wraps obj.bq() in a new HeaderList; the property has no setter.
        return new HeaderList(obj.bq(), false);
      }
    }

    /// <summary>
    /// Your trading partner's certificate.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("Your trading partner's certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Browsable(false)]
    public Certificate SignerCert {
      get {
        ipe81i iPE = obj.bh();
        return iPE != null ? new Certificate(iPE) : null;
      }
      // Same null handling and exception conversion as the Certificate setter, going to obj.c.
      set {
        try {
          obj.c((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the SignerCert property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSignerCert() {
      return SignerCert != null;
    }

    /// <summary>
    /// Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Browsable(true)]
    public Certificate SSLAcceptServerCert {
      get {
        ipe81i iPE = obj.x();
        return iPE != null ? new Certificate(iPE) : null;
      }
      set {
        try {
          // Goes to the obj.a overload that takes the unwrapped certificate type; null passes
          // through.
          obj.a((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the SSLAcceptServerCert property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLAcceptServerCert() {
      return SSLAcceptServerCert != null;
    }

    /// <summary>
    /// The certificate to be used during SSL negotiation.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The certificate to be used during SSL negotiation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor(typeof(CertificateUITypeEditor), typeof(UITypeEditor))]
    [Browsable(true)]
    public Certificate SSLCert {
      get {
        ipe81i iPE = obj.a9();
        return iPE != null ? new Certificate(iPE) : null;
      }
      set {
        try {
          // Goes to obj.b with the unwrapped certificate; the int overload of obj.b is the
          // SSLStartMode setter.
          obj.b((value != null) ? value.Unwrap() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines whether the SSLCert property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLCert() {
      return SSLCert != null;
    }

    /// <summary>
    /// The server certificate for the last established connection.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The server certificate for the last established connection.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public Certificate SSLServerCert {
      get {
        ipe81i iPE = obj.ad();
        return iPE != null ? new Certificate(iPE) : null;
      }
    }

    /// <summary>
    /// Determines whether the SSLServerCert property is serialized.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLServerCert() {
      // Always false, since SSLServerCert has no setter and so is never persisted.
      return false;
    }

    /// <summary>
    /// The compression format used on the incoming message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The compression format used on the incoming message.")]
    [DefaultValue(As1receiverCompressionFormats.cfNone)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public As1receiverCompressionFormats CompressionFormat {
      // The engine's integer is cast straight to the enum, so a value with no matching member
      // comes back as a bare number and does not throw.
      get { return (As1receiverCompressionFormats) obj.aq();}
    }

    /// <summary>
    /// Shows whether the component is connected.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("Shows whether the component is connected.")]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool Connected {
      get { return obj.ag();}
      set {
        try {
          // A set goes to obj.a(bool), so what setting true or false does is decided by the
          // engine, not by this wrapper.
          obj.a(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The sender of the original message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The sender of the original message.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string From {
      get { return obj.ai();}
      set {
        try {
          obj.e(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The name of the local host or user-assigned IP interface through which connections are initiated or accepted.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string LocalHost {
      get { return obj.d6();}
      set {
        try {
          obj.d5(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The path to a directory for logging.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The path to a directory for logging.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string LogDirectory {
      get { return obj.ce();}
      set {
        try {
          obj.ae(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The log file written.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The log file written.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string LogFile { get { return obj.a2();} }

    /// <summary>
    /// The value of the Cc header of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The value of the Cc header of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageCc { get { return obj.s();} }

    /// <summary>
    /// The number of messages waiting in the mailbox.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The number of messages waiting in the mailbox.")]
    [DefaultValue(0)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public int MailMessageCount { get { return obj.c();} }

    /// <summary>
    /// The message date for the currently selected message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The message date for the currently selected message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageDate { get { return obj.e();} }

    /// <summary>
    /// The sender of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The sender of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageFrom { get { return obj.j();} }

    /// <summary>
    /// The message headers for the currently selected message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The message headers for the currently selected message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageHeaders { get { return obj.u();} }

    /// <summary>
    /// The message number on the incoming mail server.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The message number on the incoming mail server.")]
    [DefaultValue(0)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int MailMessageNumber {
      get { return obj.ac();}
      set {
        try {
          // Reaches the int overload of obj.a; the getter reads obj.ac().
          obj.a(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The value of the ReplyTo header of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The value of the ReplyTo header of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageReplyTo { get { return obj.f();} }

    /// <summary>
    /// The size of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The size of the mail message.")]
    [DefaultValue(0)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public int MailMessageSize { get { return obj.af();} }

    /// <summary>
    /// The subject of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The subject of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageSubject { get { return obj.ab();} }

    /// <summary>
    /// The text of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The text of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageText { get { return obj.d();} }

    /// <summary>
    /// The recipient of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The recipient of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageTo { get { return obj.aa();} }

    /// <summary>
    /// The unique id of the mail message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The unique id of the mail message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MailMessageUID { get { return obj.ae();} }

    /// <summary>
    /// The address of your mail server.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The address of your mail server.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string MailServer {
      get { return obj.h();}
      set {
        try {
          obj.k(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The recipient for the Message Disposition Notification (MDN).
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The recipient for the Message Disposition Notification (MDN).")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MDNTo { get { return obj.av();} }

    /// <summary>
    /// The message ID of the incoming message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The message ID of the incoming message.")]
    [DefaultValue("")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public string MessageId { get { return obj.bg();} }

    /// <summary>
    /// The password for your incoming mail server.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The password for your incoming mail server.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string Password {
      get { return obj.w();}
      set {
        try {
          obj.j(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The AS1 request to be processed.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The AS1 request to be processed.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public byte[] RequestB {
      // The getter returns obj.a5() without calling Clone.
      get { return obj.a5();}
      set {
        try {
          // The array is cloned before it is stored, so later writes to the caller's array do not
          // change the request the engine holds; null passes through as null.
          obj.a((value != null) ? (byte[]) value.Clone() : null);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The AS1 request to be processed.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The AS1 request to be processed.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string Request {
      // Reads and writes the same engine buffer as RequestB, converting between string and bytes
      // with the two overloads of ipe81i.a, so setting either property changes what the other
      // returns.
      get { return nsoftware.core.j2cs.ipe81i.a(obj.a5());}
      set {
        try {
          obj.a(nsoftware.core.j2cs.ipe81i.a(value));
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Lets a caller supply part of a larger buffer: the array, offset and length go to ipe81bl.h,
    /// and its result is stored as the request that RequestB and Request then return.
    /// </summary>
    public void SetRequest(byte[] value, int offset, int length) {
      try {
        obj.a(ipe81bl.h(value, offset, length));
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// The headers in the AS1 request.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The headers in the AS1 request.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string RequestHeadersString {
      get { return obj.bk();}
      set {
        try {
          obj.ad(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The result of invoking ParseRequest.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The result of invoking ParseRequest.")]
    [DefaultValue(0)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public int ScanResult { get { return obj.ba();} }

    /// <summary>
    /// The recipient of the original message.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The recipient of the original message.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string SendTo {
      get { return obj.z();}
      set {
        try {
          obj.i(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Determines how the component starts the SSL negotiation. By default, SSL will not be used.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("Determines how the component starts the SSL negotiation. By default, SSL will not be used.")]
    [DefaultValue(As1receiverSSLStartModes.sslNone)]
    [Browsable(true)]
    public As1receiverSSLStartModes SSLStartMode {
      get { return (As1receiverSSLStartModes) obj.m();}
      set {
        try {
          // The enum is cast to int unchecked, so an undefined value reaches the engine as its
          // number, and any ipe81dd it raises is converted like the other setters.
          obj.b((int)value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// The username for your incoming mail server.
    /// </summary>
    [Category("AS1Receiver")]
    [Description("The username for your incoming mail server.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string User {
      get { return obj.l();}
      set {
        try {
          obj.l(value);
        }
        catch(ipe81dd ex) {
          throw new SynoVelAs1receiverException(ex);
        }
      }
    }

    /// <summary>
    /// Sets or retrieves a configuration setting.
    /// </summary>
    public string Config(string configurationString) {
      // Lazy license check shared by Config and every operation method. It uses the current rtk,
      // which may have been set through RuntimeLicense after construction, and sets rtk_pass only
      // if ipe81hr.a returns, so a check that throws is retried on the next call.
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }

      // Answered here from ipe81bc.a(), after the license check and without reaching obj. The
      // comparison is exact and case-sensitive, so "nodeid" goes to obj.bi like any other setting.
      if (configurationString == "NodeID") return ipe81bc.a();
      try {
        // The whole string is passed unchanged to obj.bi, and its return value is returned as it
        // is.
        return obj.bi(configurationString);
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }
    /// <summary>
    /// Establishes a connection to the mail server.
    /// </summary>
    public void Connect() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // Forwards to the parameterless obj.i(); the SendTo setter uses the string overload of the
        // same name.
        obj.i();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Creates a new MDN Receipt.
    /// </summary>
    ///
    public void CreateMDNReceipt(string headers, string MDN, string message) {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // The three strings go to obj.a in the given order, through the three-string overload,
        // which is different from the single-string one Queue uses.
        obj.a(headers, MDN, message);
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Deletes the current message from the POP3 mailbox.
    /// </summary>
    public void DeleteMessage() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // obj.g() takes no argument, so which message it acts on comes from state already held in
        // the engine.
        obj.g();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Closes the mail server connection.
    /// </summary>
    public void Disconnect() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        obj.ah();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Parses the AS1 request.
    /// </summary>
    public void ParseRequest() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // ScanResult reads obj.ba(); this method does not reset or return that value itself.
        obj.ak();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Processes the requests saved in the given directory.
    /// </summary>
    public void ProcessQueue(string directory) {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // The directory string goes to obj.c(string); the overload of obj.c that takes a
        // certificate is the SignerCert setter.
        obj.c(directory);
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Processes the AS1 request.
    /// </summary>
    public void ProcessRequest() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // Like the other operation methods, this checks the license once, forwards to obj, and
        // converts ipe81dd to SynoVelAs1receiverException.
        obj.d7();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Saves the request to a directory.
    /// </summary>
    public void Queue(string directory) {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // Goes to the single-string overload of obj.a with the directory unchanged.
        obj.a(directory);
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Reads the request.
    /// </summary>
    public void ReadRequest() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        obj.n();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

    /// <summary>
    /// Sends the AS1 response.
    /// </summary>
    public void SendResponse() {
      if (!rtk_pass) {
        ipe81hr.a(96, typeof(As1receiver), rtk);
        rtk_pass = true;
      }
      try {
        // Forwards to obj.o() under the same license check and exception conversion as the other
        // operation methods.
        obj.o();
      }
      catch(ipe81dd ex) {
        throw new SynoVelAs1receiverException(ex);
      }
    }

  }
}
