namespace nsoftware.SynoVel
{
#region Standard Imports
using System;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web;
#endregion
using nsoftware.core;

	#region Event Arguments

#region OnError

/// <summary>
/// The event data passed to receivers of the <c>OnError</c> event of type <c>Profilemgr</c>.
/// </summary>
public class ProfilemgrErrorEventArgs : EventArgs {
	/// <summary>
	/// These fields are filled in by Profilemgr before the event is raised. Receivers see them only
	/// through the read-only properties.
	/// </summary>
	internal int _ErrorCode;
	internal string _Description;


	/// <summary>Contains the error code.</summary>
	public int ErrorCode { get { return this._ErrorCode; } }

	/// <summary>Contains a description of the error.</summary>
	public string Description { get { return this._Description; } }

}
#endregion

#region OnPartner

/// <summary>
/// The event data passed to receivers of the <c>OnPartner</c> event of type <c>Profilemgr</c>.
/// </summary>
/// <remarks>
/// The <c>OnPartner</c> event is fired when <c>ListPartners</c> is invoked on the Profile Manager.
/// </remarks>
public class ProfilemgrPartnerEventArgs : EventArgs {
	/// <summary>
	/// Only Profilemgr sets these fields, once per partner, before raising OnPartner.
	/// </summary>
	internal string _partnerIdentifier;
	internal string _partnerUrl;

	/// <summary>Partner Identifier.</summary>
	/// <remarks>Partner Identifier.</remarks>
	public string PartnerIdentifier { get { return this._partnerIdentifier; } }

	/// <summary>Partner URL.</summary>
	/// <remarks>Partner URL.</remarks>
	public string PartnerUrl { get { return this._partnerUrl; } }

}
#endregion

#region OnPartnerDirectory

/// <summary>
/// The event data passed to receivers of the <c>OnPartnerDirectory</c> event of type <c>Profilemgr</c>.
/// </summary>
/// <remarks>
/// This event is fired before accessing <c>partner.cfg</c> of a trading partner.
/// </remarks>
public class ProfilemgrPartnerDirectoryEventArgs : EventArgs {
	internal string _Name;
	internal string _Directory;

	/// <summary>Name of trading partner's organization.</summary>
	/// <remarks>
	/// Name of trading partner's organization.
	/// </remarks>
	public string Name { get { return this._Name; } }

	/// <summary>Returns or sets a string value.</summary>
	/// <remarks>
	/// Returns or sets a string value.
	/// </remarks>
	public string Directory {
		// This is the only writable member of the event data. Its value at handler return becomes
		// the directory passed back to the caller.
		get { return this._Directory; }
		set { this._Directory = value; }
	}

}
#endregion

#region OnProperty

/// <summary>
/// The event data passed to receivers of the <c>OnProperty</c> event of type <c>Profilemgr</c>.
/// </summary>
/// <remarks>
/// This event is fired when the <c>ListProperties</c> method is called.
/// A separate event reports each property.
/// </remarks>
public class ProfilemgrPropertyEventArgs : EventArgs {
	/// <summary>
	/// Only Profilemgr sets these fields, once per reported property, before raising OnProperty.
	/// </summary>
	internal string _propName;
	internal string _propValue;

	/// <summary>The name of the property that is being reported.</summary>
	public string PropName { get { return this._propName; } }

	/// <summary>The current value of the property that is being reported.</summary>
	public string PropValue { get { return this._propValue; } }

}
#endregion

	#endregion


///<summary><para>Allows an application to configure and manage EDI communication over the web.</para></summary>
[LicenseProviderAttribute(typeof(ProfilemgrExtraValues))]
[DefaultEvent("OnProperty")]
public class Profilemgr : System.ComponentModel.Component, ipe81f2 {


	#region Implementation

	internal ipe81q obj;
	private string rtk;

	private static object GetHttpContextBase() {
		return null;
	}

	private static object GetHttpContext() {
		try {
			return GetHttpContextBase();
		} catch {
			return null;
		}
	}

	/// <summary>
	///  Creates an instance of Profilemgr.
	/// </summary>
	public Profilemgr() : this ((IContainer)null, (string)null) {
	}

	/// <summary>
	///  Creates an instance of Profilemgr with the given runtime license.
	/// </summary>
	public Profilemgr(string rtk) : this ((IContainer)null, rtk) {
	}

	/// <summary>
	///  Used by the Visual Component Designer. 
	/// </summary>
	public Profilemgr(IContainer container) : this (container, (string)null) {
	}

	private bool rtk_pass = false;
	public Profilemgr(IContainer container, string rtk) {
		// Joining the container ties this component's disposal to the container's.
		if (container != null) container.Add(this);
		try {
			// Every setter called below is the same call the matching public property setter
			// makes. AsyncMDNUrl, CreateDirStruct, DataDir, Email, OptionCompress, OptionEncrypt,
			// OptionSign, Organization, RequestMDN, RequestMDNSigned, RequestMDNSynchronous,
			// RequireEncrypt, RequireSign and Url are covered in that order. Each value equals
			// that property's DefaultValue attribute, so the designer omits unchanged properties
			// from generated code. Changing one here means changing the attribute too.
			obj = new ipe81q(this, (ipe81f2)this);
			obj.v("");
			obj.j(true);
			obj.s("");
			obj.o("");
			obj.i(false);
			obj.h(false);
			obj.b(false);
			obj.t("");
			obj.g(false);
			obj.e(true);
			obj.c(true);
			obj.f(false);
			obj.d(false);
			obj.p("");
		}
		catch (ipe81dd) { }
		if (ipe81cg.b()) {
			rtk_pass = true;
		} else if (rtk != null) {
			this.rtk = rtk;
			ipe81hr.a(99, typeof(Profilemgr), rtk);
			rtk_pass = true;
		// Start up license if component is in design mode or does not have a key; if key is unauthorized, an exception will be thrown.
		} else if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
			lock (typeof(System.ComponentModel.LicenseManager)) {
				System.ComponentModel.LicenseContext oldContext = System.ComponentModel.LicenseManager.CurrentContext;
				try {
					System.ComponentModel.LicenseManager.CurrentContext = new ipe81dj();
					System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
					System.ComponentModel.LicenseManager.Validate(typeof(Profilemgr), this);
				} catch (Exception) {
				} finally {
					System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
					System.ComponentModel.LicenseManager.CurrentContext = oldContext;
				}
			}
		} else {
			// The License returned here is kept so that MyDispose can dispose it with the
			// component.
			lob = System.ComponentModel.LicenseManager.Validate(typeof(Profilemgr), this);
		}
	}
	
	private void MyDispose() {
		// lob is nulled after disposal, so a second Dispose call does not dispose it again.
		if (lob != null) { lob.Dispose(); lob = null; }
		if (obj != null) obj.Dispose();
	}

	/// <summary>Runtime license key (derived automatically from the development license).</summary>
	[
	Browsable(false),
	Category("ProfileMgr"),
	Description(@"Runtime license key (derived automatically from the development license)."),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
	]
	public string RuntimeLicense {
		get { 
			// A non-empty key is cached and returned without a lookup. Any exception from the
			// lookup is swallowed, and the getter returns "" rather than null.
			if (rtk != null && rtk.Length > 0) return rtk;
			try {
				int mode = 0;
				rtk = ipe81hr.a(99, typeof(Profilemgr), ref mode);
			} catch (Exception) {
			}
			return (rtk == null ? "" : rtk);
		}
		// Null or empty values leave the stored key unchanged. "-" clears it: the first line
		// stores "-", then the second resets it to null, so the next get fetches a key again.
		set {
			if (value != null && value.Length > 0) rtk = value;
			if (value == "-") rtk = null;
		}
	}

	/// <summary>
	/// The finally ensures base.Dispose runs, and the component leaves its container, even when
	/// releasing the license or obj throws.
	/// </summary>
	protected override void Dispose(bool disposing) {
		try {
				MyDispose();
		} finally {
			base.Dispose(disposing);
		}
	}

	/// <summary>Information about the component. Click to visit the product web page.</summary>
	[
	DefaultValue("IP*Works! EDI V8 - www.edi-vendor.example"),
	Description(@"Information about the component. Click to visit the product web page."),
	Editor(typeof(AboutProfilemgrTypeEditor), typeof(UITypeEditor)),
	ParenthesizePropertyName(true)
	]
	public string About { 
		// The setter ignores its value, so the designer can list About while the shown text stays
		// fixed.
		get { return "IP*Works! EDI V8 [Build 4276]"; }
		set { }
	}

	private OnErrorHandler errorHandlers;
	/// <summary>Information about errors during data delivery.</summary>
	[Description(@"Information about errors during data delivery.")]
	public event OnErrorHandler OnError {
		// Synchronized on an instance accessor locks on this, the same monitor the dispatch
		// methods take. Adding or removing a handler therefore waits while a marshaled event is
		// still pending.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { errorHandlers += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { errorHandlers -= value; }
	}

	private OnPartnerHandler partnerHandlers;
	/// <summary>Fired when ListPartners is invoked.</summary>
	[Description(@"Fired when ListPartners is invoked.")]
	public event OnPartnerHandler OnPartner {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { partnerHandlers += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { partnerHandlers -= value; }
	}

	private OnPartnerDirectoryHandler partnerDirectoryHandlers;
	/// <summary>Fired before accessing partner.cfg of a trading partner.</summary>
	[Description(@"Fired before accessing partner.cfg of a trading partner.")]
	public event OnPartnerDirectoryHandler OnPartnerDirectory {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { partnerDirectoryHandlers += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { partnerDirectoryHandlers -= value; }
	}

	private OnPropertyHandler propertyHandlers;
	/// <summary>Fired when ListProperties is invoked.</summary>
	[Description(@"Fired when ListProperties is invoked.")]
	public event OnPropertyHandler OnProperty {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { propertyHandlers += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { propertyHandlers -= value; }
	}

	private System.Windows.Forms.Control invoker;

	/// <summary>If set to a valid Control, all event calls are synchronized through it.</summary>
	[Description(@"If set to a valid Control, all event calls are synchronized through it."),
	DefaultValue(null),
	Browsable(true)]
	public System.Windows.Forms.Control InvokeThrough {
		// Null, the default, makes every event run on whichever thread raised it.
		get { return invoker; }
		set { invoker = value; }
	}

	/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
	[Browsable(false),
	Description(@"Gets or sets an object that can be used to synchronize access to this component."),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object SyncRoot {
		get { return obj.d2(); }
		// The setter reaches obj through a cast to ipe81cg, while the getter calls obj directly.
		set { ((ipe81cg)obj).f(value); }
	}

	/// <summary>
	/// This path raises OnError for failures reported by obj. It does nothing when no handler is
	/// attached.
	/// </summary>
	void ipe81f2.a(int errorCode, string description) {
		if (errorHandlers != null) {
			ProfilemgrErrorEventArgs e = new ProfilemgrErrorEventArgs();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				// Handlers on a thread other than the InvokeThrough control's run through
				// BeginInvoke on that control. The worker then loops until the call completes, and
				// EndInvoke rethrows any handler exception into the catch below. lock(this) lets
				// only one marshaled event wait at a time per component.
				if ((invoker != null) && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(errorHandlers, new object[] { this, e });
						while (!ar.IsCompleted) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				} else errorHandlers(this, e);
			} catch (Exception e1) {
				ipe81dd ob1 = new ipe81dd(e1, -1, String.Copy("External application error: " + e1.Message));
				obj.ee(ob1);
			}
		}
	}

	/// <summary>
	/// OnPartner is raised once per partner found by ListPartners. Nothing happens without a
	/// handler.
	/// </summary>
	void ipe81f2.a(string partnerIdentifier, string partnerUrl) {
		if (partnerHandlers != null) {
			ProfilemgrPartnerEventArgs e = new ProfilemgrPartnerEventArgs();
			e._partnerIdentifier = partnerIdentifier;
			e._partnerUrl = partnerUrl;
			try {
				if ((invoker != null) && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(partnerHandlers, new object[] { this, e });
						while (!ar.IsCompleted) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				} else partnerHandlers(this, e);
			} catch (Exception e1) {
				// For these events the OnError handlers are called directly on the current thread,
				// not through InvokeThrough, before the wrapper is passed on to obj.ee.
				ipe81dd ob1 = new ipe81dd(e1, -1, String.Copy("External application error: " + e1.Message));
				if (errorHandlers != null) {
					ProfilemgrErrorEventArgs ee = new ProfilemgrErrorEventArgs();
					ee._ErrorCode = ob1.a();
					ee._Description = ob1.b();
					errorHandlers(this, ee);
				}
				obj.ee(ob1);
			}
		}
		return;
	}

	/// <summary>
	/// The string[] acts as a by-reference slot. Element 0 is read as the starting directory, and
	/// whatever the handler leaves in Directory is written back to it. The array must therefore be
	/// non-null and hold at least one element.
	/// </summary>
	void ipe81f2.a(string name, string[] directory) {
		if (partnerDirectoryHandlers != null) {
			ProfilemgrPartnerDirectoryEventArgs e = new ProfilemgrPartnerDirectoryEventArgs();
			e._Name = name;
			e._Directory = directory[0];
			try {
				if ((invoker != null) && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(partnerDirectoryHandlers, new object[] { this, e });
						while (!ar.IsCompleted) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				} else partnerDirectoryHandlers(this, e);
			} catch (Exception e1) {
				ipe81dd ob1 = new ipe81dd(e1, -1, String.Copy("External application error: " + e1.Message));
				if (errorHandlers != null) {
					ProfilemgrErrorEventArgs ee = new ProfilemgrErrorEventArgs();
					ee._ErrorCode = ob1.a();
					ee._Description = ob1.b();
					errorHandlers(this, ee);
				}
				obj.ee(ob1);
			}
			// This runs after the try/catch, so the handler's value is written back even when the
			// handler threw. It is skipped entirely when no handler is attached, leaving
			// directory[0] as the caller passed it.
			directory[0] = e._Directory;
		}
	}

	/// <summary>
	/// OnProperty is raised once per property reported by ListProperties. Nothing happens without a
	/// handler.
	/// </summary>
	void ipe81f2.b(string propName, string propValue) {
		if (propertyHandlers != null) {
			ProfilemgrPropertyEventArgs e = new ProfilemgrPropertyEventArgs();
			e._propName = propName;
			e._propValue = propValue;
			try {
				if ((invoker != null) && invoker.InvokeRequired) {
					lock (this) {
						IAsyncResult ar = invoker.BeginInvoke(propertyHandlers, new object[] { this, e });
						while (!ar.IsCompleted) {
							ipe81id.a(this, 10);
						}
						invoker.EndInvoke(ar);
					}
				} else propertyHandlers(this, e);
			} catch (Exception e1) {
				ipe81dd ob1 = new ipe81dd(e1, -1, String.Copy("External application error: " + e1.Message));
				if (errorHandlers != null) {
					ProfilemgrErrorEventArgs ee = new ProfilemgrErrorEventArgs();
					ee._ErrorCode = ob1.a();
					ee._Description = ob1.b();
					errorHandlers(this, ee);
				}
				obj.ee(ob1);
			}
		}
		return;
	}

	/// <summary>Certificate used for encryption or decryption.</summary>
	[
	Category("ProfileMgr"),
	Description("Certificate used for encryption or decryption."),
	Browsable(true),
	Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
	]
	public Certificate EncryptionCert {
		// Each read builds a new Certificate wrapper, so two reads are never the same reference.
		// The getter returns null when none is set.
		get {
			ipe81i ret = obj.ad();
			return ret != null ? new Certificate(ret) : null;
		}
		set {
			try {
				// Null is passed through as null.
				obj.c(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>
	/// The designer consults this and writes EncryptionCert into generated code only when one is
	/// set.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeEncryptionCert() {
		return EncryptionCert != null;
	}

	/// <summary>Certificate used for signing or signature validation.</summary>
	[
	Category("ProfileMgr"),
	Description("Certificate used for signing or signature validation."),
	Browsable(true),
	Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
	]
	public Certificate SigningCert {
		get {
			ipe81i ret = obj.am();
			return ret != null ? new Certificate(ret) : null;
		}
		set {
			try {
				obj.b(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>
	/// SigningCert is written into generated code only when one is set.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSigningCert() {
		return SigningCert != null;
	}

	/// <summary>Certificate used for secure communication over SSL.</summary>
	[
	Category("ProfileMgr"),
	Description("Certificate used for secure communication over SSL."),
	Browsable(true),
	Editor(typeof(CertificateUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
	]
	public Certificate SSLCert {
		get {
			ipe81i ret = obj.y();
			return ret != null ? new Certificate(ret) : null;
		}
		set {
			try {
				obj.a(value != null ? value.Unwrap() : null);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>
	/// SSLCert is written into generated code only when one is set.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSSLCert() {
		return SSLCert != null;
	}

	/// <summary>The URL for posting Async MDNs.</summary>
	[
	Category("ProfileMgr"),
	Description("The URL for posting Async MDNs."),
	Browsable(true),
	DefaultValue("")
	]
	public string AsyncMDNUrl {
		get { return obj.x(); }
		set {
			try {
				obj.v(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Option to create file management directories.</summary>
	[
	Category("ProfileMgr"),
	Description("Option to create file management directories."),
	Browsable(true),
	DefaultValue(true)
	]
	public bool CreateDirStruct {
		get { return obj.ah(); }
		set {
			try {
				obj.j(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>The directory that the ProfileMgr uses to store self and trading partner profiles.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory that the ProfileMgr uses to store self and trading partner profiles."),
	Browsable(true),
	DefaultValue("")
	]
	public string DataDir {
		get { return obj.i(); }
		set {
			try {
				obj.s(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>The directory used to store deleted files.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store deleted files."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirDeleted {
		get { return obj.af(); }
	}

	/// <summary>The directory used to store incoming files.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store incoming files."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirIncoming {
		get { return obj.l(); }
	}

	/// <summary>The directory used to store log files.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store log files."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirLogs {
		get { return obj.z(); }
	}

	/// <summary>The directory used to store outgoing files.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store outgoing files."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirOutgoing {
		get { return obj.ak(); }
	}

	/// <summary>The directory used to store files waiting for Async MDN.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store files waiting for Async MDN."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirPending {
		get { return obj.d(); }
	}

	/// <summary>The directory used to store files containing data to verify Async MDN.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store files containing data to verify Async MDN."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirPendingInfo {
		get { return obj.aa(); }
	}

	/// <summary>The directory used to store sent files.</summary>
	[
	Category("ProfileMgr"),
	Description("The directory used to store sent files."),
	Browsable(true),
	DefaultValue(""),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public string DirSent {
		get { return obj.w(); }
	}

	/// <summary>Your email address.</summary>
	[
	Category("ProfileMgr"),
	Description("Your email address."),
	Browsable(true),
	DefaultValue("")
	]
	public string Email {
		get { return obj.k(); }
		set {
			try {
				obj.o(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to compress outgoing data.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to compress outgoing data."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool OptionCompress {
		get { return obj.u(); }
		set {
			try {
				obj.i(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to encrypt outgoing data.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to encrypt outgoing data."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool OptionEncrypt {
		get { return obj.s(); }
		set {
			try {
				obj.h(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to sign outgoing data.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to sign outgoing data."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool OptionSign {
		get { return obj.ao(); }
		set {
			try {
				obj.b(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>The name of your, or your trading partner's organization.</summary>
	[
	Category("ProfileMgr"),
	Browsable(true),
	Description("The name of your, or your trading partner's organization."),
	DefaultValue("")
	]
	public string Organization {
		get { return obj.j(); }
		set {
			try {
				obj.t(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>The number of partners found in DataDir.</summary>
	[
	Browsable(false),
	Category("ProfileMgr"),
	Description("The number of partners found in DataDir."),
	DefaultValue(0),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	ReadOnly(true)
	]
	public int PartnerCount {
		get { return obj.h(); }
	}

	/// <summary>Preference to receive MDNs from trading partner.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to receive MDNs from trading partner."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool RequestMDN {
		get { return obj.al(); }
		set {
			try {
				obj.g(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to request for signed MDNs.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to request for signed MDNs."),
	Browsable(true),
	DefaultValue(true)
	]
	public bool RequestMDNSigned {
		get { return obj.ag(); }
		set {
			try {
				obj.e(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to request for synchronous MDNs.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to request for synchronous MDNs."),
	Browsable(true),
	DefaultValue(true)
	]
	public bool RequestMDNSynchronous {
		get { return obj.ae(); }
		set {
			try {
				obj.c(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to receive encrypted messages.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to receive encrypted messages."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool RequireEncrypt {
		get { return obj.g(); }
		set {
			try {
				obj.f(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Preference to receive signed messages.</summary>
	[
	Category("ProfileMgr"),
	Description("Preference to receive signed messages."),
	Browsable(true),
	DefaultValue(false)
	]
	public bool RequireSign {
		get { return obj.ab(); }
		set {
			try {
				obj.d(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>The URL for posting EDI data.</summary>
	[
	Category("ProfileMgr"),
	Description("The URL for posting EDI data."),
	Browsable(true),
	DefaultValue("")
	]
	public string Url {
		get { return obj.an(); }
		set {
			try {
				obj.p(value);
			} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
		}
	}

	/// <summary>Returns runtime configuration settings.</summary>
	public string Config(string configurationString) { 
		// Each public method performs this check once. After the first call sets rtk_pass, later
		// calls skip it. The constructor sets the flag up front whenever it already validated or
		// was given a key.
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		// "NodeID" is answered by ipe81bc.a() without reaching obj. Every other name, including
		// unknown ones, goes to obj, and its ipe81dd failures surface as
		// SynoVelProfilemgrException.
		if (configurationString == "NodeID") return ipe81bc.a();
		try {
			return obj.bi(configurationString);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Deletes the specified TP's profile.</summary>
	public void DeleteProfile(string partnerOrganization) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			obj.r(partnerOrganization);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Returns the value of a specified property.</summary>
	public string GetProperty(string propName) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			return obj.l(propName);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Returns information used by ProfileMgr for the specified TP.</summary>
	public string GetTPInfo(string partnerOrganization) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			return obj.w(partnerOrganization);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Lists the available trading partner profile.</summary>
	public void ListPartners() { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			// Partners are reported through OnPartner as they are found, so the handler must be
			// attached before this call.
			obj.f();
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Lists the properties of the ProfileMgr.</summary>
	public void ListProperties() { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			// Properties arrive only through OnProperty, so attach the handler first.
			obj.ac();
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Loads a TP profile from specifed ProfileMgr data directory.</summary>
	public void LoadProfile(string partnerOrganization) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			obj.q(partnerOrganization);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Resets class variables.</summary>
	public void Reset() { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			obj.ai();
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Saves a TP profile to specified ProfileMgr data directory.</summary>
	public void SaveProfile(string partnerOrganization) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			obj.m(partnerOrganization);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

	/// <summary>Sets the value of a property.</summary>
	public void SetProperty(string propName, string propValue) { 
		if (!rtk_pass) { ipe81hr.a(99, typeof(Profilemgr), rtk); rtk_pass = true; }
		try {
			obj.a(propName, propValue);
		} catch (ipe81dd e) { throw new SynoVelProfilemgrException(e); }
	}

private static readonly object licenseManagerLock = new object();
private System.ComponentModel.License lob;


	#endregion

	#region Event Handler Delegates
	
	/// <summary>
	/// The delegate for the <c>Profilemgr.OnError</c> event.
	/// </summary>
	public delegate void OnErrorHandler(object sender, ProfilemgrErrorEventArgs e);
	
	/// <summary>
	/// The delegate for the <c>Profilemgr.OnPartnerDirectory</c> event.
	/// </summary>
	public delegate void OnPartnerDirectoryHandler(object sender, ProfilemgrPartnerDirectoryEventArgs e);
	
	/// <summary>
	/// The delegate for the <c>Profilemgr.OnPartner</c> event.
	/// </summary>
	public delegate void OnPartnerHandler(object sender, ProfilemgrPartnerEventArgs e);
	
	/// <summary>
	/// The delegate for the <c>Profilemgr.OnProperty</c> event.
	/// </summary>
	public delegate void OnPropertyHandler(object sender, ProfilemgrPropertyEventArgs e);
	#endregion
}

}
