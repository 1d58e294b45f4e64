/*
 * Exposes an inner object, obj, as a designer-friendly component. Public properties read from and
 * write to obj, and public methods call into it. The explicit ipe81hw members turn incoming calls
 * into the public events. The constructor seeds obj with starting values and settles licensing,
 * either at once or on the first public method call, which the rtk_pass flag tracks. Setters and
 * methods turn ipe81dd failures into SynoVelAs3senderException. Handlers run on the calling
 * thread, or on the InvokeThrough control's thread when that control needs marshaling. Exceptions
 * thrown by handlers are reported through OnError and handed to obj.
 */
namespace nsoftware.SynoVel {
  using System;
  using System.ComponentModel;
  using System.IO;
  using nsoftware.core;



  /// <summary>
  /// DefaultEvent makes the designer create an OnTransfer handler when the component is
  /// double-clicked. LicenseProvider names the provider that LicenseManager.Validate consults when
  /// the constructor ends in its final branch.
  /// </summary>
  [DefaultEvent("OnTransfer")]
  [LicenseProvider(typeof(As3senderExtraValues))]
  public class As3sender : System.ComponentModel.Component, nsoftware.core.ipe81hw
  {
    #region Public Events Listing

    /// <summary>Fired to indicate changes in connection state.</summary>
    [Description("Fired to indicate changes in connection state.")]
    public event OnConnectionStatusHandler OnConnectionStatus;
    
    /// <summary>Fired when a directory entry is received.</summary>
    [Description("Fired when a directory entry is received.")]
    public event OnDirListHandler OnDirList;
    
    /// <summary>Fired when a file completes downloading/uploading.</summary>
    [Description("Fired when a file completes downloading/uploading.")]
    public event OnEndTransferHandler OnEndTransfer;
    
    /// <summary>Information about errors during data delivery.</summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    
    /// <summary>Traces the commands sent to the server, and the respective replies.</summary>
    [Description("Traces the commands sent to the server, and the respective replies.")]
    public event OnPITrailHandler OnPITrail;
    
    /// <summary>Fired after the server presents its certificate to the client.</summary>
    [Description("Fired after the server presents its certificate to the client.")]
    public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;
    
    /// <summary>Shows the progress of the secure connection.</summary>
    [Description("Shows the progress of the secure connection.")]
    public event OnSSLStatusHandler OnSSLStatus;
    
    /// <summary>Fired when a file starts downloading/uploading.</summary>
    [Description("Fired when a file starts downloading/uploading.")]
    public event OnStartTransferHandler OnStartTransfer;
    
    /// <summary>Fired during file download/upload.</summary>
    [Description("Fired during file download/upload.")]
    public event OnTransferHandler OnTransfer;
    
    #endregion    

    /// <summary>
    /// Created once in the constructor and used by every property, method and event path; MyDispose
    /// disposes it.
    /// </summary>
    internal ipe81hx obj;
    /// <summary>
    /// Runtime key, which comes from the constructor argument, the RuntimeLicense setter, or a lazy
    /// lookup in the RuntimeLicense getter. Whatever it holds when the first public method call
    /// runs is passed to ipe81hr.a.
    /// </summary>
    string rtk;
    /// <summary>
    /// Backing field for InvokeThrough. Every event dispatch reads it again, so a change applies
    /// from the next event onward.
    /// </summary>
    System.Windows.Forms.Control invoker;

    #region Constructors and Destructors

    /// <summary>
    /// MyDispose runs first and base.Dispose sits in finally. So even if releasing lob or obj
    /// throws, the component is still removed from its container and Disposed is raised.
    /// </summary>
    protected override void Dispose(bool disposing) {
      try {
        MyDispose();
      }
      finally {
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Set only when the constructor ends in its final branch, LicenseManager.Validate; null in the
    /// other branches. MyDispose releases it and clears it.
    /// </summary>
    System.ComponentModel.License lob;

    static object GetHttpContext() {
      try {
        return GetHttpContextBase();
      } catch {
        return null;
      }
    }

    static object GetHttpContextBase() {
      return null;
    }

    private static readonly object licenseManagerLock = new object();

    /// <summary>
    /// True once licensing is settled for this instance. It starts true when ipe81cg.b() returns
    /// true or an rtk is supplied. Otherwise the first public method call runs ipe81hr.a and sets
    /// it. If that call throws, the flag stays false and the next call tries again.
    /// </summary>
    bool rtk_pass = false;

    /// <summary>
    /// The three shorter constructors forward to the full one, passing null for what they omit. The
    /// casts select the (IContainer, string) overload unambiguously.
    /// </summary>
    public As3sender() : this((System.ComponentModel.IContainer) null, (string) null){}
    
    public As3sender(string rtk) : this((System.ComponentModel.IContainer) null, rtk){}
    
    public As3sender(System.ComponentModel.IContainer container) : this(container, (string) null){}

    /// <summary>
    /// Adding to a non-null container makes the container dispose this component along with its
    /// other members, through the Dispose override above.
    /// </summary>
    public As3sender(System.ComponentModel.IContainer container, string rtk) {
      if(container != null)
        container.Add(this);
      try {
        // This instance is passed to obj twice; the ipe81hw members at the end of the class raise
        // the public events when they are called.
        obj = new nsoftware.core.ipe81hx(this, this);
        // Each call below uses the same obj setter as a public property: k for AS3From, l for
        // AS3To, e for AS3Version, b for CompressionFormat, ad for EncryptingAlgorithm, ai for
        // LogDirectory, t for MDNOptions, i for SSLStartMode, and so on. So these literals are the
        // starting property values. Keep them in step with the DefaultValue attributes, because
        // the designer leaves a property out of generated code only when its value equals that
        // attribute.
        obj.k("");
        obj.l("");
        obj.e("1.0");
        obj.b(0);
        obj.ad("3DES");
        obj.ai("");
        obj.t("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5");
        obj.w("");
        obj.x("");
        obj.a(true);
        obj.r("");
        obj.an("");
        obj.a("");
        obj.i(3);
        obj.ae("");
        obj.s("");
      } catch (ipe81dd e) {
      }

      // When ipe81cg.b() returns true, neither the key nor LicenseManager is consulted. A supplied
      // rtk is checked now through ipe81hr.a. Without one, construction ends in the final
      // LicenseManager.Validate branch.
      if (nsoftware.core.ipe81cg.b())
      {
          rtk_pass = true;
      }
      else if (rtk != null)
      {
          this.rtk = rtk;
          // The key is stored before the check, so RuntimeLicense later returns exactly the string
          // given to the constructor. The flag is set only if ipe81hr.a returns normally.
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      else if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
      {
        lock (typeof(System.ComponentModel.LicenseManager)) {
          System.ComponentModel.LicenseContext old_context = System.ComponentModel.LicenseManager.CurrentContext;
          try
          {
              System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
              System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.Validate(typeof(As3sender), this);
          }
          catch (Exception ex)
          {
          }
          finally
          {
              System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.CurrentContext = old_context;
          }
        }
      }
      else {
        // LicenseManager.Validate throws LicenseException when no license can be granted, which
        // aborts construction. On success rtk_pass stays false, so the first public method call
        // also runs ipe81hr.a. It then uses rtk, which is null unless RuntimeLicense was set in
        // between.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(As3sender), this);
      }
    }
    
    /// <summary>
    /// lob is nulled after disposal, so a second Dispose call skips the license instead of
    /// disposing it again.
    /// </summary>
    private void MyDispose() {
      if (lob != null) {
        ((System.IDisposable)lob).Dispose();
        lob = null;
      }
      if (obj != null)
        ((System.IDisposable)obj).Dispose();
    }
    
    #endregion
    
    #region Public Properties

    
    /// <summary>Runtime license key (derived automatically from the development license).</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DefaultValue("")]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      // A cached non-empty key is returned without calling ipe81hr. Otherwise ipe81hr.a is asked
      // for one with the same arguments the methods use, and the result is cached in rtk. The
      // cached value serves later reads and the deferred check in the public methods.
      get {
        if (rtk != null && !(rtk.Length <= 0)) return rtk;
        try
        {
            // err is filled through ref; only the returned string decides what the property
            // reports.
            int err = 0;
            rtk = nsoftware.core.ipe81hr.a(93, typeof(As3sender), ref err);
        }
        catch (Exception e)
        {
        }
        // Callers never get null. If the lookup left rtk null, the read yields "", and the next
        // read attempts the lookup again.
        return rtk != null ? rtk : "";
      }
      // null and "" leave the current key untouched, so they cannot clear it. "-" is the clearing
      // value: it has length 1, so the first line stores "-" and the second replaces it with null.
      // The next read then looks the key up again.
      set {
          if (value != null && value.Length > 0) rtk = value;
          if (value == "-") rtk = null;
      }
    }
    
    /// <summary>Collection of files attached to the current message.</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Collection of files attached to the current message.")]
    public EDIAttachmentList Attachments {
      // A new EDIAttachmentList is built around obj.ah() on every read, so two reads give
      // different wrapper objects. With no setter, the list can be changed only through the
      // wrapper.
      get {
        return new EDIAttachmentList(obj.ah(), false);
      }
    }

    /// <summary>The EDI or other data to be sent.</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The EDI or other data to be sent.")]
    public EDIData EDIData {
      // Each read wraps obj's current object in a new EDIData, and a null from obj gives null. The
      // other object-valued properties below follow the same pattern.
      get {
        nsoftware.core.ipe81j ret = obj.a9();
        return ret != null ? new EDIData(ret) : null;
      }
      // null is passed through as null; any other value is passed as its Unwrap() result. Only
      // ipe81dd is converted to SynoVelAs3senderException; other exception types reach the caller
      // unchanged.
      set {
        try {
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>
    /// The designer finds ShouldSerialize&lt;Property&gt; by name through reflection, so the name
    /// must match the property exactly. Each call runs the getter, building a throwaway wrapper,
    /// and returns true whenever obj holds a value.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEDIData() {
      return (EDIData != null);
    }

    /// <summary>A set of properties related to firewall access.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A set of properties related to firewall access.")]
    public Firewall Firewall {
      get {
        nsoftware.core.ipe81bj ret = obj.bh();
        return ret != null ? new Firewall(ret) : null;
      }
      set {
        try {
          // obj.a is overloaded: EDIData, Firewall, MDNReceipt and SSLCert all call it. The
          // conditional expression takes Unwrap's return type even when null is chosen, so each
          // setter always reaches the overload for its own type.
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeFirewall() {
      return (Firewall != null);
    }

    /// <summary>The MDN receipt returned from the server.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The MDN receipt returned from the server.")]
    public MDNReceipt MDNReceipt {
      get {
        nsoftware.core.ipe81at ret = obj.av();
        return ret != null ? new MDNReceipt(ret) : null;
      }
      set {
        try {
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeMDNReceipt() {
      return (MDNReceipt != null);
    }

    /// <summary>The public key certificate for the MDN receipt signature.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The public key certificate for the MDN receipt signature.")]
    [Editor(typeof(CertificateUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public Certificate ReceiptSignerCert {
      // The five certificate properties share the Certificate wrapper but map to different obj
      // members: a1/d here, a5/b, al/e, bg/c and j/a. A block copied for a new certificate needs
      // both calls changed.
      get {
        nsoftware.core.ipe81i ret = obj.a1();
        return ret != null ? new Certificate(ret) : null;
      }
      set {
        try {
          obj.d(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeReceiptSignerCert() {
      return (ReceiptSignerCert != null);
    }

    /// <summary>The public key certificate of the recipient.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The public key certificate of the recipient.")]
    [Editor(typeof(CertificateUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public Certificate RecipientCert {
      get {
        nsoftware.core.ipe81i ret = obj.a5();
        return ret != null ? new Certificate(ret) : null;
      }
      set {
        try {
          obj.b(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeRecipientCert() {
      return (RecipientCert != null);
    }

    /// <summary>Contains the certificate to use when signing messages.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Contains the certificate to use when signing messages.")]
    [Editor(typeof(CertificateUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public Certificate SigningCert {
      get {
        nsoftware.core.ipe81i ret = obj.al();
        return ret != null ? new Certificate(ret) : null;
      }
      set {
        try {
          obj.e(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCert() {
      return (SigningCert != null);
    }

    /// <summary>Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    [Editor(typeof(CertificateUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public Certificate SSLAcceptServerCert {
      get {
        nsoftware.core.ipe81i ret = obj.bg();
        return ret != null ? new Certificate(ret) : null;
      }
      set {
        try {
          obj.c(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLAcceptServerCert() {
      return (SSLAcceptServerCert != null);
    }

    /// <summary>The certificate to be used during SSL negotiation.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The certificate to be used during SSL negotiation.")]
    [Editor(typeof(CertificateUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public Certificate SSLCert {
      get {
        nsoftware.core.ipe81i ret = obj.j();
        return ret != null ? new Certificate(ret) : null;
      }
      set {
        try {
          obj.a(value != null ? value.Unwrap() : null);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLCert() {
      return (SSLCert != null);
    }

    /// <summary>The server certificate for the last established connection.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("The server certificate for the last established connection.")]
    public Certificate SSLServerCert {
      // There is no setter, and obj is the only source of this value.
      get {
        nsoftware.core.ipe81i ret = obj.bp();
        return ret != null ? new Certificate(ret) : null;
      }
    }

    /// <summary>
    /// Returning false keeps this read-only value out of designer-generated code, even when the
    /// getter has a certificate.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSSLServerCert() {
      return false;
    }


    /// <summary>The identity of the sending system.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The identity of the sending system.")]
    public string AS3From {
      // Each simple property reads through one obj member and writes through another. Only setters
      // convert ipe81dd, so a failing getter throws whatever obj throws.
      get {
        return (string) (obj.i());
      }
      set {
        try {
          obj.k((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The identity of the receiving system.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The identity of the receiving system.")]
    public string AS3To {
      get {
        return (string) (obj.e());
      }
      set {
        try {
          obj.l((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The version of AS3 being used.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("1.0")]
    [Description("The version of AS3 being used.")]
    public string AS3Version {
      get {
        return (string) (obj.a());
      }
      set {
        try {
          obj.e((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The compression format (if any) to use.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue(As3senderCompressionFormats.cfNone)]
    [Description("The compression format (if any) to use.")]
    public As3senderCompressionFormats CompressionFormat {
      // The enum crosses to obj as its int value, in both directions. Casting an int that matches
      // no named member still succeeds, so the getter can return an unnamed
      // As3senderCompressionFormats value.
      get {
        return (As3senderCompressionFormats) (obj.a7());
      }
      set {
        try {
          obj.b((int) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>Shows whether the component is connected.</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    [Description("Shows whether the component is connected.")]
    public bool Connected {
      // Hidden from both the property grid and serialization, so it is read and written only from
      // code at run time.
      get {
        return (bool) (obj.bf());
      }
      set {
        try {
          obj.c(value);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The algorithm used to encrypt the EDI data.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("3DES")]
    [Description("The algorithm used to encrypt the EDI data.")]
    public string EncryptingAlgorithm {
      get {
        return (string) (obj.au());
      }
      set {
        try {
          obj.ad((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>An FTP command to be sent directly to the FTP server.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [Description("An FTP command to be sent directly to the FTP server.")]
    public string FTPCommand {
      // Reading always yields "" because no copy of the command is kept. Writes go straight to
      // obj, and a failure arrives as SynoVelAs3senderException from the assignment itself.
      get {
        return "";
      }
      set {
        try {
          obj.m(value);
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The last reply from the FTP server.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Description("The last reply from the FTP server.")]
    public string FTPLastReply {
      // Read-only, and every read asks obj again.
      get {
        return (string) (obj.b());
      }
    }

    /// <summary>The name of the local host or user-assigned IP interface through which connections are initiated or accepted.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [Description("The name of the local host or user-assigned IP interface through which connections are initiated or accepted.")]
    public string LocalHost {
      get {
        return (string) (obj.v());
      }
      set {
        try {
          obj.u((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The path to a directory for logging.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The path to a directory for logging.")]
    public string LogDirectory {
      get {
        return (string) (obj.ce());
      }
      set {
        try {
          obj.ai((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The log file written.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Description("The log file written.")]
    public string LogFile {
      // Read-only: the designer shows it but cannot set it, and code cannot assign it.
      get {
        return (string) (obj.a2());
      }
    }

    /// <summary>Used to indicate the options requested for the MDN receipt.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5")]
    [Description("Used to indicate the options requested for the MDN receipt.")]
    public string MDNOptions {
      // The DefaultValue string is identical to the literal the constructor passes to obj.t. The
      // designer therefore omits this property until it is changed.
      get {
        return (string) (obj.a6());
      }
      set {
        try {
          obj.t((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The system to which an MDN should be directed.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The system to which an MDN should be directed.")]
    public string MDNTo {
      get {
        return (string) (obj.ba());
      }
      set {
        try {
          obj.w((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The Id of the message.</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [Description("The Id of the message.")]
    public string MessageId {
      get {
        return (string) (obj.at());
      }
      set {
        try {
          obj.y((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The Message Integrity Check(s) (one-way hash) of the outgoing message.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The Message Integrity Check(s) (one-way hash) of the outgoing message.")]
    public string OriginalContentMIC {
      get {
        return (string) (obj.ay());
      }
      set {
        try {
          obj.x((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>Controls whether to direct the server into passive mode.  Recommended if behind a firewall.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue(true)]
    [Description("Controls whether to direct the server into passive mode.  Recommended if behind a firewall.")]
    public bool Passive {
      // DefaultValue true matches the obj.a(true) call in the constructor.
      get {
        return (bool) (obj.f());
      }
      set {
        try {
          obj.a((bool) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The password to log in.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The password to log in.")]
    public string Password {
      get {
        return (string) (obj.am());
      }
      set {
        try {
          obj.r((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The domain name or IP address of the FTP server.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The domain name or IP address of the FTP server.")]
    public string RemoteHost {
      get {
        return (string) (obj.g());
      }
      set {
        try {
          obj.an((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The current path in the FTP server.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The current path in the FTP server.")]
    public string RemotePath {
      get {
        return (string) (obj.k());
      }
      set {
        try {
          obj.a((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The port for the FTP service (default is 21).</summary>
    [Browsable(false)]
    [Category("AS3Sender")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(21)]
    [Description("The port for the FTP service (default is 21).")]
    public int RemotePort {
      // The constructor seeds no port, so until set, the value is whatever obj.bo() returns.
      // DefaultValue 21 only affects the designer, and the property is hidden from it anyway.
      get {
        return (int) (obj.bo());
      }
      set {
        try {
          obj.j((int) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>Determines how the component starts the SSL negotiation. By default, SSL will not be used.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue(As3senderSSLStartModes.sslNone)]
    [Description("Determines how the component starts the SSL negotiation. By default, SSL will not be used.")]
    public As3senderSSLStartModes SSLStartMode {
      // Travels to obj as an int through obj.i, the same setter the constructor calls with 3.
      get {
        return (As3senderSSLStartModes) (obj.be());
      }
      set {
        try {
          obj.i((int) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The subject of the message.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The subject of the message.")]
    public string Subject {
      get {
        return (string) (obj.ak());
      }
      set {
        try {
          obj.ae((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }

    /// <summary>The user identifier to use for login.</summary>
    [Browsable(true)]
    [Category("AS3Sender")]
    [DefaultValue("")]
    [Description("The user identifier to use for login.")]
    public string User {
      get {
        return (string) (obj.an());
      }
      set {
        try {
          obj.s((string) (value));
        }
        catch (ipe81dd e) { throw new SynoVelAs3senderException(e); }
      }
    }
    
    /// <summary>Information about the component. Click to visit the product web page.</summary>
    [DefaultValue("IP*Works! EDI V8 - www.nsoftware.com")]
    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.")]
    [Editor(typeof(AboutAs3senderTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string About {
      // The getter returns a constant, and the setter discards its input. The designer can show
      // the property and accept edits without anything changing.
      get { return "IP*Works! EDI V8 [Build 4276]"; }
      set {}
    }
    
    /// <summary>If set to a valid Control, all event calls are synchronized through it.</summary>
    [Browsable(true)]
    [DefaultValue(null)]
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    public System.Windows.Forms.Control InvokeThrough {
      // Null, the default, makes handlers run on whichever thread raised the event. A control
      // makes handlers run on its thread whenever its InvokeRequired is true at dispatch time.
      get { return this.invoker; }
      set { this.invoker = value; }
    }

    /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
    [Browsable(false)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot { get { return this.obj.d2(); } set { ((nsoftware.core.ipe81cg)this.obj).f(value); } }
    #endregion    
    #region Public Methods
    
    
    /// <summary>Terminates the file transfer.</summary>
    public void Abort() {
      // Every public method opens with this deferred licensing step. While rtk_pass is false,
      // ipe81hr.a runs with the current rtk and the flag is then set. If it throws, the method
      // never reaches obj and the flag stays false.
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.c();
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }

    /// <summary>
    /// Passes a free-form setting string to obj and returns obj's answer as a string.
    /// </summary>
    public string Config(string configurationString) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      // "NodeID" is matched exactly and case-sensitively and answered by ipe81bc.a() without
      // calling obj. A different spelling such as "nodeid" goes to obj like any other string.
      if (configurationString == "NodeID") return nsoftware.core.ipe81bc.a();
      try {
        // Other failures are wrapped, so callers only ever see SynoVelAs3senderException from
        // this method.
        return (string) (obj.bi(configurationString));
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Deletes the remote file specified.</summary>
    public void DeleteFile(string fileName) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        // fileName reaches obj unchanged, with no null or empty check at this level.
        obj.p(fileName);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Gets the size of the file specified.</summary>
    public void GetFileSize(string fileName) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        // obj.c is overloaded: Abort calls it with no arguments, this method with a string, and
        // the Connected setter with a bool. The parameter list alone decides which runs. This
        // method returns nothing; it reports failure only by throwing.
        obj.c(fileName);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Gets the timestamp of the file specified.</summary>
    public void GetFileTime(string fileName) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.o(fileName);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Lists a file or directory on the FTP server.</summary>
    public void ListDirectory(string filesToList) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        // The argument is passed through unchanged; any listing reaches this class through the
        // ipe81hw member that raises OnDirList.
        obj.q(filesToList);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Lists files and directories on the server with full details. Directory information will be delivered in the DirList event.</summary>
    public void ListDirectoryLong(string filesToList) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.i(filesToList);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Terminates the connection with the remote host or file server.</summary>
    public void Logoff() {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.h();
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Opens a connection to the FTP or file server.</summary>
    public void Logon() {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        // Logon and Logoff only forward to obj; the Connected property exposes the connection
        // state through obj.bf().
        obj.d();
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Reads the MDN receipt from the specified file.</summary>
    public void ReadReceipt(string filename) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.n(filename);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Sends the message to the specified file on the server.</summary>
    public void Send(string filename) {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        // obj.j is overloaded: RemotePort's setter passes an int, and Send passes the file name
        // string.
        obj.j(filename);
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }
    
    /// <summary>Checks the signature of the receipt.</summary>
    public void VerifyReceipt() {
      if (!rtk_pass)
      {
          nsoftware.core.ipe81hr.a(93, typeof(As3sender), rtk);
          rtk_pass = true;
      }
      try {
        obj.a8();
      } catch (ipe81dd e) {
        throw new SynoVelAs3senderException(e);
      }
    }

    #endregion

    #region Events Implementation

    /// <summary>
    /// Returns before building arguments when nobody is subscribed. Otherwise the handler runs
    /// directly, or through BeginInvoke when InvokeThrough needs marshaling. In that case this
    /// thread loops until IsCompleted, calling ipe81id.a(this, 10) between checks, and then calls
    /// EndInvoke to finish the call.
    /// </summary>
    void nsoftware.core.ipe81hw.a(string connectionEvent, int statusCode, string description) {
      if (this.OnConnectionStatus == null) return;
      As3senderConnectionStatusEventArgs e = new As3senderConnectionStatusEventArgs();
      e._ConnectionEvent = connectionEvent;e._StatusCode = statusCode;e._Description = description;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          // Only one thread at a time can wait on a marshaled event for this instance. Outside
          // code that locks the same component object also contends for this lock.
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnConnectionStatus, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnConnectionStatus(this, e);
        }
      } catch (System.Exception ex0) {
        // A handler exception is wrapped in an ipe81dd built with -1 and a prefixed message. For
        // example, an ArgumentException("bad") gives "External application error: bad". OnError
        // then fires on the current thread, not through InvokeThrough, and obj receives the
        // wrapped exception.
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// Same dispatch as for connection status. The five entry values are copied into new args for
    /// each call, so a handler that keeps one args object sees only its own entry.
    /// </summary>
    void nsoftware.core.ipe81hw.a(string dirEntry, string fileName, bool isDir, long fileSize, string fileTime) {
      if (this.OnDirList == null) return;
      As3senderDirListEventArgs e = new As3senderDirListEventArgs();
      e._DirEntry = dirEntry;e._FileName = fileName;e._IsDir = isDir;e._FileSize = fileSize;e._FileTime = fileTime;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnDirList, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnDirList(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// direction is passed through as a plain int, and each call gets a new args object. A handler
    /// failure follows the same OnError-then-obj path as the other events.
    /// </summary>
    void nsoftware.core.ipe81hw.a(int direction) {
      if (this.OnEndTransfer == null) return;
      As3senderEndTransferEventArgs e = new As3senderEndTransferEventArgs();
      e._Direction = direction;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnEndTransfer, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnEndTransfer(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// Unlike the other dispatchers, a failing OnError handler does not raise OnError again. Its
    /// wrapped exception goes only to obj, so a throwing error handler cannot re-enter this method.
    /// </summary>
    void nsoftware.core.ipe81hw.a(int errorCode, string description) {
      if (this.OnError == null) return;
      As3senderErrorEventArgs e = new As3senderErrorEventArgs();
      e._ErrorCode = errorCode;e._Description = description;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnError, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnError(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        obj.ee(ex);
      }
    }

    /// <summary>
    /// Same dispatch pattern, carrying direction and message unchanged into new args each time.
    /// </summary>
    void nsoftware.core.ipe81hw.b(int direction, string message) {
      if (this.OnPITrail == null) return;
      As3senderPITrailEventArgs e = new As3senderPITrailEventArgs();
      e._Direction = direction;e._Message = message;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnPITrail, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnPITrail(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// accept is a one-element array that serves as an in/out slot: accept[0] seeds e.Accept, and
    /// e._Accept is copied back after the try. With no subscribers the method returns early and
    /// accept[0] keeps the value obj passed in. For example, if accept[0] is false and the handler
    /// sets Accept = true, accept[0] becomes true.
    /// </summary>
    void nsoftware.core.ipe81hw.a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
      if (this.OnSSLServerAuthentication == null) return;
      As3senderSSLServerAuthenticationEventArgs e = new As3senderSSLServerAuthenticationEventArgs();
      e._CertEncodedB = certEncoded;e._CertSubject = certSubject;e._CertIssuer = certIssuer;e._Status = status;e._Accept = accept[0];      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLServerAuthentication, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnSSLServerAuthentication(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    // This runs even after a handler exception has been reported, so an Accept value set before
    // the throw is still returned to obj.
    accept[0] = e._Accept;
    }

    /// <summary>
    /// Same dispatch pattern as the other events, carrying the single message string.
    /// </summary>
    void nsoftware.core.ipe81hw.a(string message) {
      if (this.OnSSLStatus == null) return;
      As3senderSSLStatusEventArgs e = new As3senderSSLStatusEventArgs();
      e._Message = message;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnSSLStatus, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnSSLStatus(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// Mirrors the end-of-transfer dispatcher above, raising OnStartTransfer instead.
    /// </summary>
    void nsoftware.core.ipe81hw.b(int direction) {
      if (this.OnStartTransfer == null) return;
      As3senderStartTransferEventArgs e = new As3senderStartTransferEventArgs();
      e._Direction = direction;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnStartTransfer, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnStartTransfer(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    /// <summary>
    /// text is stored in the args as the same array reference, not a copy. The args' Text property
    /// converts it through ipe81i.a on every read, so handlers that only need bytes should read
    /// TextB.
    /// </summary>
    void nsoftware.core.ipe81hw.a(int direction, long bytesTransferred, int percentDone, byte[] text) {
      if (this.OnTransfer == null) return;
      As3senderTransferEventArgs e = new As3senderTransferEventArgs();
      e._Direction = direction;e._BytesTransferred = bytesTransferred;e._PercentDone = percentDone;e._TextB = text;      try {
        if ((invoker != null) && (invoker.InvokeRequired)) {
          lock (this) {
              IAsyncResult ar = invoker.BeginInvoke(OnTransfer, new object[] {this, e});
              while (!ar.IsCompleted)
                  nsoftware.core.ipe81id.a(this, 10);
              invoker.EndInvoke(ar);
          }
        } else {
          OnTransfer(this, e);
        }
      } catch (System.Exception ex0) {
        ipe81dd ex = new ipe81dd(ex0, -1, "External application error: " + ex0.Message);
        if (this.OnError != null) {
          As3senderErrorEventArgs ea = new As3senderErrorEventArgs();
          ea._ErrorCode = ex.a();
          ea._Description = ex.b();
          OnError(this, ea);
        }
        obj.ee(ex);
      }
    }

    #endregion 

    #region Event Handler Delegates

    /// <summary>Fired to indicate changes in connection state.</summary>
    public delegate void OnConnectionStatusHandler(object sender, As3senderConnectionStatusEventArgs e);
    /// <summary>Fired when a directory entry is received.</summary>
    public delegate void OnDirListHandler(object sender, As3senderDirListEventArgs e);
    /// <summary>Fired when a file completes downloading/uploading.</summary>
    public delegate void OnEndTransferHandler(object sender, As3senderEndTransferEventArgs e);
    /// <summary>Information about errors during data delivery.</summary>
    public delegate void OnErrorHandler(object sender, As3senderErrorEventArgs e);
    /// <summary>Traces the commands sent to the server, and the respective replies.</summary>
    public delegate void OnPITrailHandler(object sender, As3senderPITrailEventArgs e);
    /// <summary>Fired after the server presents its certificate to the client.</summary>
    public delegate void OnSSLServerAuthenticationHandler(object sender, As3senderSSLServerAuthenticationEventArgs e);
    /// <summary>Shows the progress of the secure connection.</summary>
    public delegate void OnSSLStatusHandler(object sender, As3senderSSLStatusEventArgs e);
    /// <summary>Fired when a file starts downloading/uploading.</summary>
    public delegate void OnStartTransferHandler(object sender, As3senderStartTransferEventArgs e);
    /// <summary>Fired during file download/upload.</summary>
    public delegate void OnTransferHandler(object sender, As3senderTransferEventArgs e);

    #endregion

  }

}
