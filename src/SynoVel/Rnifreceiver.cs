/*
 * Exposes an RNIF receiving engine, held in the RnifServer field obj, as a component that can sit
 * on a design surface. Nearly every property and method passes straight through to an obj method,
 * and most setters and methods catch ipe81dd and rethrow it wrapped. The constructor builds obj,
 * feeds it a starting value through the same obj methods the setters use, and then settles
 * licensing, recording in rtk_pass whether the one-time ipe81hr.a call still has to run. Each
 * public method makes that call on first use before forwarding, and Dispose releases both the
 * validated License and obj.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using nsoftware.SynoVel;
using nsoftware.core;

namespace nsoftware.SynoVel {
	/// <summary>
	/// LicenseManager.Validate, called from the constructor, reads this attribute to find
	/// RnifreceiverExtraValues as the provider that checks this class.
	/// </summary>
	[LicenseProvider(typeof(RnifreceiverExtraValues))]

	[DefaultEvent("OnToService")]
	public class Rnifreceiver : System.ComponentModel.Component, ipe81ih {

/// <summary>
/// The single engine behind the component, created once in the constructor and disposed in
/// MyDispose. Properties keep no local copies, so every value read back is whatever obj currently
/// holds, not a cached field of this class.
/// </summary>
internal RnifServer obj;
	/// <summary>
	/// Runtime licence key: null until it is given to the constructor, assigned through
	/// RuntimeLicense or fetched by the RuntimeLicense getter. Its current value is what each
	/// public method hands to ipe81hr.a on first use when rtk_pass is still false.
	/// </summary>
	private string rtk;
	/// <summary>
	/// License returned by LicenseManager.Validate in the constructor's last branch. It stays null
	/// when ipe81cg.b() or a supplied key settled licensing, and MyDispose disposes it once and
	/// then clears it.
	/// </summary>
	private License lob;
	private System.Windows.Forms.Control invoker;

	private static object GetHttpContextBase() {
		return null;
	}

	private static object GetHttpContext() {
		try {
			return GetHttpContextBase();
		} catch(Exception) {
			return null;
		}
	}

	static private readonly object licenseManagerLock = new object();
	/// <summary>
	/// The parameterless, key-only and container-only constructors all chain to the two-argument
	/// one, passing null for what they omit, so setup and licensing happen in one place.
	/// </summary>
	public Rnifreceiver() : this(null, null) {}

	public Rnifreceiver(string rtk) : this(null, rtk) {}

	public Rnifreceiver(IContainer container) : this(container, null) {}

	/// <summary>
	/// True once licensing is settled. While it is false, each public method calls ipe81hr.a(90,
	/// typeof(Rnifreceiver), rtk) and only then sets the flag, so later calls skip it; if that call
	/// throws, the flag stays false and the next method call tries again.
	/// </summary>
	private bool rtk_pass = false;
	public Rnifreceiver(IContainer container, string rtk) {
		// Registering with the container first means the container disposes this component along
		// with its other members. A null container leaves the component standalone, and the caller
		// must dispose it.
		if (container != null)
			container.Add(this);

		try {
			// obj is created before anything else so the setup calls below, and every later
			// property access, have an engine to talk to.
			obj = new RnifServer(this, this);
			// Each call here is the obj method that the matching property setter uses, given the
			// value in that property's DefaultValue attribute: al is ActionCode's, e(false) is
			// ActionMessage's, and ac("3DES") matches EncryptingAlgorithm's default of "3DES". If
			// a DefaultValue changes without the value here changing, the designer treats the
			// starting value as modified and writes it out.
			obj.al("");
			obj.e(false);
			obj.x("");
			obj.z("");
			obj.k("");
			obj.y("");
			obj.ac("3DES");
			obj.c("");
			obj.ah("");
			// a(0) is the GlobalUsageCode setter's call, so the code starts as the enum member
			// with value 0. It matches the gucTest DefaultValue only while gucTest is 0.
			obj.a(0);
			obj.l("");
			obj.aa("");
			obj.m("");
			obj.p("");
			obj.n("");
			obj.w("");
			obj.e("");
			obj.af("");
			obj.o("");
			obj.q("");
			obj.aj("");
			obj.b(false);
			obj.an("");
			obj.ai("");
			obj.r("");
			obj.s("");
			obj.ao("");
			obj.ab("");
			obj.a("");
			obj.c(false);
			obj.d(false);
			obj.am("");
			obj.ad("");
			obj.j("");
			obj.a(false);
			obj.ae("");
			obj.ak("");
			obj.v("");
			obj.ag("");
			obj.i("");
		} catch (ipe81dd ex) {}

		// Licensing takes one of three routes. If ipe81cg.b() returns true, nothing more is
		// checked. Otherwise a supplied key is stored and passed to ipe81hr.a. Otherwise
		// LicenseManager validates the type and the License goes into lob, leaving rtk_pass false
		// so the first public method still runs ipe81hr.a, with rtk null unless RuntimeLicense was
		// set in the meantime.
		if (ipe81cg.b()) {
			rtk_pass = true;
		} else {
			if (rtk != null) {
				this.rtk = rtk;
				// No try surrounds this call, so an exception from it leaves the constructor and
				// rtk_pass is not set.
				ipe81hr.a(90, typeof(Rnifreceiver), rtk);
				rtk_pass = true;
			} else if (GetHttpContext() != null && (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)) {
				lock(typeof(LicenseManager)) {	
					LicenseContext previousContext = LicenseManager.CurrentContext;
					try {
						LicenseManager.CurrentContext = new ipe81dj();
						LicenseManager.LockContext(licenseManagerLock);
						LicenseManager.Validate(typeof(Rnifreceiver), this);
					} catch(Exception) {
					} finally {
						LicenseManager.UnlockContext(licenseManagerLock);
						LicenseManager.CurrentContext = previousContext;
					}
				}
			} else
				lob = LicenseManager.Validate(typeof(Rnifreceiver), this);
		}
	}

	/// <summary>
	/// lob is set to null after it is disposed, so a second dispose does not release it again. obj
	/// is disposed after lob.
	/// </summary>
	private void MyDispose() {
		if (lob != null) {
			lob.Dispose();
			lob = null;
		}
		if (obj != null)
			obj.Dispose();
	}

	[Category("RNIFReceiver")]
	[DefaultValue("")]
	[Description("Runtime license key (derived automatically from the development license).")]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public string RuntimeLicense {
		// Returns the cached key when it is non-empty. Otherwise it asks ipe81hr.a for one,
		// ignores any exception, stores the result in rtk and returns "" for null. Only a
		// non-empty result stops later reads from asking again; a null or empty result means the
		// next read repeats the call. The elev value it receives is discarded.
		get {
			if (rtk != null && rtk.Length > 0)
				return rtk;

			try {
				int elev = 0;
				rtk = ipe81hr.a(90, typeof(Rnifreceiver), ref elev);
			} catch (System.Exception) {
			}
			return (rtk == null) ? "" : rtk;
		}
		// Null and "" are ignored and the current key stays; any other text replaces it. "-" first
		// passes the length check and is stored, and the next line then clears rtk to null, so
		// assigning "-" forgets the key and the getter fetches a fresh one on its next read.
		set {
			if (value != null && value.Length > 0) rtk = value;
			if (value == "-") rtk = null;
		}
	}

	/// <summary>
	/// MyDispose runs inside try, so base.Dispose still runs, and removes the component from its
	/// container, even when releasing lob or obj throws.
	/// </summary>
	protected override void Dispose(bool disposing) {
		try {
			MyDispose();
		} finally {
			base.Dispose(disposing);
		}
	}

	/// <summary>Information about the component. Click to visit the product web page.</summary>
	[DefaultValue("IP*Works! EDI V8 - www.nsoftware.example")]
	[Description("Information about the component. Click to visit the product web page.")]
	[Editor(typeof(AboutRnifreceiverTypeEditor), typeof(System.Drawing.Design.UITypeEditor))] [ParenthesizePropertyName(true)]
	public string About 
	{
		// Returns a constant that does not depend on obj, and the setter ignores anything
		// assigned, so designer-serialized text cannot change it.
		get { return "IP*Works! EDI V8 [Build 4276]"; }
		set { }
	}

	/// <summary>If set to a valid Control, all event calls are synchronized through it.</summary>
	[DefaultValue(null)]
	[Browsable(true)]
	[Description("If set to a valid Control, all event calls are synchronized through it.")]
	public System.Windows.Forms.Control InvokeThrough 
	{
		get { return this.invoker; }

		set {
			this.invoker = value;
		}
	}

	/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	public object SyncRoot
	{
		// Both directions go straight to obj, d2 to read and f to write; this class keeps no copy
		// of the lock object.
		get { 
			return obj.d2(); }
		set { 
			obj.f(value); }
	}

	/// <summary>A collection of files attached to the current RNIF message.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("RNIFReceiver")]
	[Description("A collection of files attached to the current RNIF message.")]
	public RNIFAttachmentList Attachments
	{
		// Each read builds a new RNIFAttachmentList over obj.c(), so two reads give different
		// wrapper objects. Compare their contents, not their references.
		get {
			return new RNIFAttachmentList(this.obj.c(), false);
		}
	}

	/// <summary>The encryption certificate.</summary>
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The encryption certificate.")]
	[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public Certificate Certificate
	{
		// A null from obj.k() is returned as null. Otherwise each read wraps the ipe81i in a new
		// Certificate, so two reads are never the same reference.
		get {
			ipe81i val = obj.k();
			return (val != null) ? new Certificate(val) : null;
		}
		set {
			// null is passed on as null, and any other value as the inner ipe81i taken by Unwrap.
			// A failure in obj surfaces as SynoVelRnifreceiverException.
			try {
				obj.b((value != null)? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>
	/// The designer serializer finds this method by its name. When it returns false, no code is
	/// written for Certificate, so only a certificate that is set gets persisted. Each check reads
	/// Certificate, which builds a new wrapper.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeCertificate() {
		return (this.Certificate != null);
	}

	/// <summary>Specifies quality of service constraints for this message.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("RNIFReceiver")]
	[Description("Specifies quality of service constraints for this message.")]
	public QOSSpecificationList QOSSpecifications
	{
		// Same pattern as Attachments: each read builds a new QOSSpecificationList over obj.a().
		get {
			return new QOSSpecificationList(this.obj.a(), false);
		}
	}

	/// <summary>The encryption certificate of the recipient.</summary>
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The encryption certificate of the recipient.")]
	[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public Certificate RecipientCert
	{
		// Same null mapping as Certificate, reading through obj.aq and writing through the ipe81i
		// overload of obj.c.
		get {
			ipe81i val = obj.aq();
			return (val != null) ? new Certificate(val) : null;
		}
		set {
			try {
				obj.c((value != null)? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>
	/// Same rule as ShouldSerializeCertificate: RecipientCert is written to designer code only
	/// while it is non-null.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeRecipientCert() {
		return (this.RecipientCert != null);
	}

	/// <summary>Your trading partner's signing certificate.</summary>
	[Browsable(false)]
	[Category("RNIFReceiver")]
	[Description("Your trading partner's signing certificate.")]
	[Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Certificate SignerCert
	{
		// Browsable(false) and Hidden serialization keep this property out of the property grid
		// and out of designer code, so it can be set only in code, through the ipe81i overload of
		// obj.a.
		get {
			ipe81i val = obj.a2();
			return (val != null) ? new Certificate(val) : null;
		}
		set {
			try {
				obj.a((value != null)? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSignerCert() {
		return (this.SignerCert != null);
	}

	/// <summary>The code for this action.</summary>
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The code for this action.")]
	[DefaultValue("")]
	public string ActionCode
	{
		// The getter and the setter call obj methods with different names, here ah and al. When
		// editing any property below, pair the methods by property rather than by name, and keep
		// the constructor's starting call in step with the setter.
		get {
			return this.obj.ah();
		}
		set {
			try {
				this.obj.al(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Whether or not this message is an action message.</summary>
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Whether or not this message is an action message.")]
	public bool ActionMessage
	{
		// Read through aa and written through the bool overload of obj.e; the string overload of e
		// belongs to OriginalActionCode.
		get {
			return this.obj.aa();
		}
		set {
			try {
				this.obj.e(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The name of the standard used to create this action.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The name of the standard used to create this action.")]
	public string ActionMessageStandardName
	{
		get {
			return this.obj.a7();
		}
		set {
			try {
				this.obj.x(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The version of the standard used to create this action.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The version of the standard used to create this action.")]
	public string ActionMessageStandardVersion
	{
		get {
			return this.obj.u();
		}
		set {
			try {
				this.obj.z(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>This property denotes the type of business activity.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("This property denotes the type of business activity.")]
	public string BusinessActivity
	{
		get {
			return this.obj.ad();
		}
		set {
			try {
				this.obj.k(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The complete XML data from the Delivery Header.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The complete XML data from the Delivery Header.")]
	public string DeliveryHeaderXML
	{
		get {
			return this.obj.a9();
		}
		set {
			try {
				this.obj.y(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The algorithm used to encrypt the EDI data.</summary>
	[DefaultValue("3DES")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The algorithm used to encrypt the EDI data.")]
	public string EncryptingAlgorithm
	{
		get {
			return this.obj.ap();
		}
		set {
			try {
				this.obj.ac(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The encryption type for RNIF 2.0.</summary>
	[Browsable(false)]
	[DefaultValue(RnifreceiverEncryptionTypes.etNoEncryption)]
	[Category("RNIFReceiver")]
	[Description("The encryption type for RNIF 2.0.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RnifreceiverEncryptionTypes EncryptionType
	{
		get {
			// The int from obj.x() is cast to the enum without a check, so a number that matches
			// no member comes back as an unnamed enum value instead of causing an error.
			return (RnifreceiverEncryptionTypes)this.obj.x();
		}
		set {
			try {
				// obj.b is overloaded. The int cast selects the overload separate from
				// PartnerKnown's b(bool) and the certificate b(ipe81i), and C# has no implicit
				// enum-to-int conversion, so the cast is required.
				this.obj.b((int)value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The business role of the entity that originated this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The business role of the entity that originated this message.")]
	public string FromRole
	{
		get {
			return this.obj.av();
		}
		set {
			try {
				this.obj.c(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The service that originated this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The service that originated this message.")]
	public string FromService
	{
		get {
			return this.obj.bb();
		}
		set {
			try {
				this.obj.ah(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>A universal code describing basic usage for this message.</summary>
	[DefaultValue(RnifreceiverGlobalUsageCodes.gucTest)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("A universal code describing basic usage for this message.")]
	public RnifreceiverGlobalUsageCodes GlobalUsageCode
	{
		get {
			// Same unchecked int-to-enum cast as EncryptionType, reading through obj.a6.
			return (RnifreceiverGlobalUsageCodes)this.obj.a6();
		}
		set {
			try {
				// obj.a also has bool, string and ipe81i overloads, used by SignalMessage,
				// PreambleHeaderXML and SignerCert. The int cast is what routes this value to the
				// right one.
				this.obj.a((int)value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The time at which this message was sent.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The time at which this message was sent.")]
	public string MessageDateTime
	{
		// Kept as plain text. This class does no date parsing or formatting, so the format is
		// whatever obj accepts and returns.
		get {
			return this.obj.az();
		}
		set {
			try {
				this.obj.l(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Identity of the entity receiving this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Identity of the entity receiving this message.")]
	public string MessageReceiverId
	{
		get {
			return this.obj.ag();
		}
		set {
			try {
				this.obj.aa(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Location of the entity receiving this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Location of the entity receiving this message.")]
	public string MessageReceiverLocation
	{
		get {
			return this.obj.a8();
		}
		set {
			try {
				this.obj.m(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Identity of the entity that sent this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Identity of the entity that sent this message.")]
	public string MessageSenderId
	{
		get {
			return this.obj.z();
		}
		set {
			try {
				this.obj.p(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Location of the entity that sent this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Location of the entity that sent this message.")]
	public string MessageSenderLocation
	{
		get {
			return this.obj.an();
		}
		set {
			try {
				this.obj.n(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Unique value that identifies this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Unique value that identifies this message.")]
	public string MessageTrackingId
	{
		get {
			return this.obj.m();
		}
		set {
			try {
				this.obj.w(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The action code of the original message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The action code of the original message.")]
	public string OriginalActionCode
	{
		get {
			return this.obj.l();
		}
		set {
			try {
				this.obj.e(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The name of the standard used to create the original message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The name of the standard used to create the original message.")]
	public string OriginalMessageStandardName
	{
		get {
			return this.obj.af();
		}
		set {
			try {
				// Reading and writing share the name af: the overload with no arguments reads, and
				// the string overload writes.
				this.obj.af(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The version of the standard used to create the original message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The version of the standard used to create the original message.")]
	public string OriginalMessageStandardVersion
	{
		get {
			return this.obj.bc();
		}
		set {
			try {
				this.obj.o(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Tracking identifier for the original message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Tracking identifier for the original message.")]
	public string OriginalMessageTrackingId
	{
		get {
			return this.obj.f();
		}
		set {
			try {
				this.obj.q(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Identity of the partner.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Identity of the partner.")]
	public string PartnerId
	{
		get {
			return this.obj.a1();
		}
		set {
			try {
				this.obj.aj(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Whether or not the partner is known.</summary>
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Whether or not the partner is known.")]
	public bool PartnerKnown
	{
		// Read through aw and written through the bool overload of obj.b, which differs from
		// EncryptionType's b(int) only by argument type.
		get {
			return this.obj.aw();
		}
		set {
			try {
				this.obj.b(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Location of the partner.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Location of the partner.")]
	public string PartnerLocation
	{
		get {
			return this.obj.ao();
		}
		set {
			try {
				this.obj.an(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The partner-defined PIP payload binding ID.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The partner-defined PIP payload binding ID.")]
	public string PartnerPIPBindingId
	{
		get {
			return this.obj.am();
		}
		set {
			try {
				this.obj.ai(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>A URL to which replies must be sent if the partner is unknown.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("A URL to which replies must be sent if the partner is unknown.")]
	public string PartnerURL
	{
		// Stored as text with no URL check in this class; obj receives the value exactly as given.
		get {
			return this.obj.ba();
		}
		set {
			try {
				this.obj.r(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>RosettaNet PIP code of this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("RosettaNet PIP code of this message.")]
	public string PIPCode
	{
		get {
			return this.obj.e();
		}
		set {
			try {
				this.obj.s(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The ID of this PIP instance.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The ID of this PIP instance.")]
	public string PIPInstanceId
	{
		get {
			return this.obj.ak();
		}
		set {
			try {
				this.obj.ao(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>RosettaNet PIP version of this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("RosettaNet PIP version of this message.")]
	public string PIPVersion
	{
		get {
			return this.obj.ay();
		}
		set {
			try {
				this.obj.ab(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The complete XML data from the Preamble Header.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The complete XML data from the Preamble Header.")]
	public string PreambleHeaderXML
	{
		get {
			return this.obj.s();
		}
		set {
			try {
				this.obj.a(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Whether or not this message is a reply to another message.</summary>
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Whether or not this message is a reply to another message.")]
	public bool ReplyMessage
	{
		// ActionMessage, ReplyMessage and SignalMessage are separate flags in obj. This class does
		// not stop more than one of them from being true at once.
		get {
			return this.obj.g();
		}
		set {
			try {
				this.obj.c(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Requested response type. Available only in RNIF 2.0.</summary>
	[Browsable(false)]
	[DefaultValue(RnifreceiverResponseTypes.rtSync)]
	[Category("RNIFReceiver")]
	[Description("Requested response type. Available only in RNIF 2.0.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public RnifreceiverResponseTypes ResponseType
	{
		// No setter; the value comes from the no-argument obj.al(), whose string overload is
		// ActionCode's setter. It uses the same unchecked int-to-enum cast.
		get {
			return (RnifreceiverResponseTypes)this.obj.al();
		}
	}

	/// <summary>The RNIF Standard Version used to generate this message.</summary>
	[DefaultValue(RnifreceiverRNIFVersions.v1)]
	[Category("RNIFReceiver")]
	[Description("The RNIF Standard Version used to generate this message.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	[Browsable(false)]
	public RnifreceiverRNIFVersions RNIFVersion
	{
		// Read-only through the no-argument obj.ae(), whose string overload is SignalVersion's
		// setter. The value is cast to the enum without a range check.
		get {
			return (RnifreceiverRNIFVersions)this.obj.ae();
		}
	}

	/// <summary>Indicates that security is required when forwarding this message.</summary>
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Indicates that security is required when forwarding this message.")]
	public bool SecureTransportRequired
	{
		get {
			return this.obj.b();
		}
		set {
			try {
				this.obj.d(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The PIP message data.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The PIP message data.")]
	public string ServiceContent
	{
		// Read through obj.d and written through obj.am. The text passes unchanged in both
		// directions, with no encoding or XML handling in this class.
		get {
			return this.obj.d();
		}
		set {
			try {
				this.obj.am(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The complete XML data from the Service Header.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The complete XML data from the Service Header.")]
	public string ServiceHeaderXML
	{
		get {
			return this.obj.ax();
		}
		set {
			try {
				this.obj.ad(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The code for this signal.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The code for this signal.")]
	public string SignalCode
	{
		get {
			return this.obj.a3();
		}
		set {
			try {
				this.obj.j(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>Whether or not this message is a signal.</summary>
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("Whether or not this message is a signal.")]
	public bool SignalMessage
	{
		get {
			return this.obj.w();
		}
		set {
			try {
				this.obj.a(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The version of this signal.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The version of this signal.")]
	public string SignalVersion
	{
		get {
			return this.obj.a4();
		}
		set {
			try {
				this.obj.ae(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The name of the standard used to create this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The name of the standard used to create this message.")]
	public string StandardName
	{
		get {
			return this.obj.au();
		}
		set {
			try {
				this.obj.ak(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The version of the standard used to create this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The version of the standard used to create this message.")]
	public string StandardVersion
	{
		get {
			return this.obj.j();
		}
		set {
			try {
				this.obj.v(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The role of the entity receiving this message.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The role of the entity receiving this message.")]
	public string ToRole
	{
		get {
			return this.obj.ab();
		}
		set {
			try {
				this.obj.ag(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <summary>The service for which this message is bound.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Category("RNIFReceiver")]
	[Description("The service for which this message is bound.")]
	public string ToService
	{
		get {
			return this.obj.ai();
		}
		set {
			try {
				this.obj.i(value);
			} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
		}
	}

	/// <exclude/>
	public string Config(string configurationString)
	{
		// The licence step runs first, even for "NodeID". The == comparison is exact and
		// case-sensitive, so only "NodeID" is answered by ipe81bc.a() without reaching obj. Every
		// other string, including null, goes to obj.bi.
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		if (configurationString == "NodeID")
			return ipe81bc.a();
		try {
			// Errors from obj come back as ipe81dd and are rethrown wrapped in
			// SynoVelRnifreceiverException. Every setter and method in this class follows this
			// rule, so callers catch only the wrapper type.
			return this.obj.bi(configurationString);
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Parse the headers found in the buffer.</summary>
	public void ParseHeaders()
	{
		// Every method begins with the same one-time licence step as Config, using whatever rtk
		// holds at that moment, and then forwards to obj. A failure in that step is not wrapped,
		// because it runs outside the try.
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
            this.obj.ac();
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Parse the headers and the message part of the request.</summary>
	public void ParseRequest()
	{
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
            // Forwards to obj.i. Any ipe81dd it raises reaches callers as
            // SynoVelRnifreceiverException.
            this.obj.i();
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Ask the component to parse the request from http client.</summary>
	public void ReadRequest()
	{
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
            // Forwards to obj.h. This class reads nothing itself; any parsed values are available
            // only through the properties above, which read obj.
            this.obj.h();
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Gets the value of the HTTP header of the incoming request.</summary>
	public string RequestHeader(string header)
	{
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
			// The header name goes to obj.t unchanged, null included. What comes back for a header
			// that is not present is decided by obj.
			return this.obj.t(header);
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Reset the component.</summary>
	public void Reset()
	{
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
            // Forwards to obj.a5. It does not touch rtk, rtk_pass or lob, so the licence state
            // survives a reset.
            this.obj.a5();
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}
	/// <summary>Sends the response message.</summary>
	public void SendResponse()
	{
		if (! (rtk_pass)) {
			ipe81hr.a(90, typeof(Rnifreceiver), rtk);
			rtk_pass = true;
		}
		try {
            // Forwards to obj.y. The response uses the state that obj holds at the time of the
            // call, set earlier through the properties above.
            this.obj.y();
		} catch (ipe81dd e) { throw new SynoVelRnifreceiverException(e); }
	}

} // class rnifreceiver
} // namespace
