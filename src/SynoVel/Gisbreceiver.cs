/*
 * Adapts an ipe81g2 engine held in obj to the component model, with licensing layered around it.
 * The constructor registers with any container and seeds obj with the same calls the LogDirectory,
 * PGPProvider, ReceiptSigningProtocol, RequestHeaders, RequestStatus, ServerId and TransactionId
 * setters make. It then settles licensing on one of four paths. If no path set rtk_pass, Config,
 * SetPGPParam and the Parse, Read, Process, Create and Send methods run ipe81hr.a with code 98 and
 * rtk on their first call. LicenseManager.Validate reaches GisbreceiverExtraValues, which can
 * write a saved key back through RuntimeLicense, and Dispose releases the kept License and obj.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.SynoVel {
	/// <summary>
	/// Receiving-side GISB/NAESB component; every public call goes through obj, and core errors are
	/// rethrown as SynoVelGisbreceiverException.
	/// </summary>
	[DefaultEvent("OnTransactionId")]
	[LicenseProvider(typeof(GisbreceiverExtraValues))]
	public class Gisbreceiver : System.ComponentModel.Component, ipe81w {
		/// <summary>
		/// Stays null if the ipe81g2 constructor throws ipe81dd; MyDispose allows for that.
		/// </summary>
		internal ipe81g2 obj;
		/// <summary>
		/// Runtime key: set by the string constructors and the RuntimeLicense setter, filled lazily
		/// by the RuntimeLicense getter, and passed to ipe81hr.a by the deferred check.
		/// </summary>
		private String rtk;
		/// <summary>
		/// License from LicenseManager.Validate on the last constructor path only; MyDispose
		/// disposes and clears it.
		/// </summary>
		private License lob;

		private System.Windows.Forms.Control invoker;
		/// <summary>
		/// Always returns null here; GetHttpContext wraps the call so that a throw also comes back
		/// as null.
		/// </summary>
		private static Object GetHttpContextBase() {
			return null;
		}
		private static Object GetHttpContext() {
			try { return GetHttpContextBase(); } catch { return null; }
		}


		//Constructors and Protected fields
		public Gisbreceiver() : this(null, null) { }
		public Gisbreceiver(System.ComponentModel.IContainer container) : this(container, null) { }
		public Gisbreceiver(String rtk) : this(null, rtk) { }
		/// <summary>
		/// Set when ipe81cg.b() is true, when an rtk is given to the constructor, or after the
		/// first successful deferred check. The two Validate paths leave it false.
		/// </summary>
		private bool rtk_pass = false;
		
		/// <summary>
		/// Licensing precedence: ipe81cg.b() true skips all checks. A non-null rtk is checked at
		/// once. A non-null HTTP context at runtime validates under a temporary ipe81dj context.
		/// Anything else calls LicenseManager.Validate and keeps its License.
		/// </summary>
		public Gisbreceiver(System.ComponentModel.IContainer container, string rtk) {
			LicenseContext ocontext;

			if (container != null)
				container.Add(this);

			// An ipe81dd from building or seeding obj is swallowed, so construction continues with
			// obj in whatever state it reached.
			try {
				obj = new ipe81g2(this, this);	
				obj.m("");		
				obj.l("");		
				obj.i("");		
				obj.c("");		
				// "ok" matches RequestStatus's DefaultValue; every other seed is an empty string.
				obj.j("ok");		
				obj.e("");		
				obj.k("");		
			} catch (ipe81dd) {
				//eat the exception
			}
		
			if (ipe81cg.b()) {
				rtk_pass = true;
			}
			else if(rtk != null){
				this.rtk = rtk;
				// The check runs once here, and setting rtk_pass keeps the per-call check from
				// repeating it.
				ipe81hr.a(98, typeof(Gisbreceiver), rtk);
				rtk_pass = true;
			}
			else if (GetHttpContext() != null && LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
				// CurrentContext is process-wide, so the swap runs under this lock. The finally
				// restores the previous context even when Validate throws, and that exception is
				// discarded.
				lock(typeof(LicenseManager)) {
					ocontext = LicenseManager.CurrentContext;
					try {
						LicenseManager.CurrentContext = new ipe81dj();
						// The static licenseManagerLock is the key that UnlockContext needs in the
						// finally; until then, other code cannot replace CurrentContext.
						LicenseManager.LockContext(licenseManagerLock);
						LicenseManager.Validate(typeof(Gisbreceiver), this);
					} catch(Exception) { //eat it
					} finally {
						LicenseManager.UnlockContext(licenseManagerLock);
						LicenseManager.CurrentContext = ocontext;
					}
				}
			}
			else {
				// Validate goes through GisbreceiverExtraValues.GetLicense and throws
				// LicenseException if that returns null.
				lob = LicenseManager.Validate(typeof(Gisbreceiver), this);
			}

		}

		/// <summary>
		/// Clearing lob keeps a repeated Dispose from disposing the same License twice.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null) obj.Dispose();
		}

		//Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GISBReceiver"), DefaultValue(""), Description("Runtime license key (derived automatically from the development license)."), Browsable(false)]
		public string RuntimeLicense {
			// Returns a non-empty stored key as is. Otherwise it asks ipe81hr.a with code 98,
			// caches the result in rtk, and returns "" when the result is null or the call threw.
			get {
				if(!(rtk == null || rtk.Length <= 0)) return rtk ;
				try{
					int ak = 0;
					rtk = ipe81hr.a(98, typeof(Gisbreceiver), ref ak);
				}catch(Exception){ //eat it
				}
				return  rtk == null ? "" : rtk;
			}
			// Null and "" are ignored. "-" is first stored, then turned into null, and is the only
			// way to reset rtk; the next get then derives a key again.
			set {
				if (value != null && value.Length > 0)
					rtk = value;
				if(value == "-")
					rtk = null;
			}
		}
	
		/// <summary>
		/// The finally runs base.Dispose even if MyDispose throws.
		/// </summary>
		protected override void Dispose(Boolean disposing) {
			try {
				MyDispose();
			} finally {
				base.Dispose(disposing);
			}
		}

		[DefaultValue("IP*Works! EDI V8 - www.componentvendor.example"), Editor(typeof(AboutGisbreceiverTypeEditor), typeof(UITypeEditor)), Description("Information about the component. Click to visit the product web page."), ParenthesizePropertyName(true)]
		public string About {
			get {
				// Fixed text; the empty setter drops assigned values, so the property serves only
				// the About editor.
				return "IP*Works! EDI V8 [Build 4276]";
			}
			set { }
		}

		[Browsable(true), Description("If set to a valid Control, all event calls are synchronized through it."), DefaultValue(null)]
		public System.Windows.Forms.Control InvokeThrough {
			// Only stored and returned here.
			get { return invoker; }
			set { invoker = value; }
		}

		[Description("Gets or sets an object that can be used to synchronize access to this component."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public object SyncRoot {
			get { return obj.d2(); }
			set { obj.f(value); }
		}

		[Category("GISBReceiver"), Description("Collection of data elements for the client's request."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public DataElementList DataElements {
			// Every read builds a new DataElementList around obj.ax(), with false passed through.
			get { return new DataElementList(obj.ax(), false); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true), Category("GISBReceiver"), Description("The identity of the sending system."), DefaultValue(""), Browsable(true)]
		public string DataFrom {
			get { return obj.au(); }
		}

		[Description("The identity of the receiving system."), Category("GISBReceiver"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(""), ReadOnly(true), Browsable(true)]
		public string DataTo {
			get { return obj.ak(); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("GISBReceiver"), Description("The EDI data sent in Request."), ReadOnly(true), Browsable(false)]
		public byte[] EDIDataB {
			get { return obj.an(); }
		}

		[DefaultValue(""), Description("The EDI data sent in Request."), Category("GISBReceiver"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(true)]
		public string EDIData {
			// Same bytes as EDIDataB, turned into a string by ipe81i.a on every read.
			get { return nsoftware.core.j2cs.ipe81i.a(obj.an()); }
		}

		[Browsable(true), Category("GISBReceiver"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The type of EDI data received."), DefaultValue(""), ReadOnly(true)]
		public string EDIType {
			get { return obj.am(); }
		}

		[Description("The MIME type of the encrypted data."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("GISBReceiver"), Browsable(true), DefaultValue(""), ReadOnly(true)]
		public string EncryptionType {
			get { return obj.ab(); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(""), Category("GISBReceiver"), Description("If the client sent an error notification, the error message."), ReadOnly(true), Browsable(true)]
		public string ErrorMessage {
			get { return obj.aq(); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("1.4"), ReadOnly(true), Description("The version of the GISB/NAESB protocol used."), Category("GISBReceiver"), Browsable(true)]
		public string GISBVersion {
			get { return obj.z(); }
		}

		[Category("GISBReceiver"), Description("The path to a directory for logging."), DefaultValue(""), Browsable(true)]
		public string LogDirectory {
			get { return obj.ce(); }
			// Setters here and below rethrow ipe81dd as SynoVelGisbreceiverException; getters let
			// exceptions through unchanged.
			set { try { obj.m(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[Category("GISBReceiver"), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The log file written."), DefaultValue(""), Browsable(true)]
		public string LogFile {
			get { return obj.aa(); }
		}

		[Category("GISBReceiver"), Description("The PGP provider provides an interface to the PGP cryptography software."), DefaultValue(""), Browsable(true)]
		public string PGPProvider {
			get { return obj.s(); }
			set { try { obj.l(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[DefaultValue(""), Description("The protocol used to sign the receipt, if any."), Category("GISBReceiver"), Browsable(true)]
		public string ReceiptSigningProtocol {
			get { return obj.ay(); }
			set { try { obj.i(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[Description("The type of receipt to be returned, if any."), Category("GISBReceiver"), DefaultValue(""), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
		public string ReceiptType {
			get { return obj.ag(); }
		}

		[Category("GISBReceiver"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The HTTP request to be processed.")]
		public byte[] RequestB {
			get { return obj.ac(); }
			// The clone stops later edits to the caller's array from reaching obj; null passes
			// through as null.
			set { try { obj.a((value != null)?(byte[]) value.Clone():null);			 } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}
	
		[Category("GISBReceiver"), DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The HTTP request to be processed."), Browsable(false)]
		public string Request {
			// Request is the string view of RequestB: ipe81i.a turns the bytes into text when
			// reading and turns text into bytes when writing.
			get { return nsoftware.core.j2cs.ipe81i.a(obj.ac()); }
			set { try { obj.a(nsoftware.core.j2cs.ipe81i.a(value)); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}
		/// <summary>
		/// Hands obj.a whatever ipe81bl.h builds from value, offset and length. It has no rtk_pass
		/// step.
		/// </summary>
		public void SetRequest(byte[] value, int offset, int length) {       
			try { obj.a(ipe81bl.h(value, offset, length)); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		[Category("GISBReceiver"), Description("The HTTP headers in the request."), DefaultValue(""), Browsable(true)]
		public string RequestHeaders {
			get { return obj.ae(); }
			set { try { obj.c(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[Category("GISBReceiver"), Description("The status of the request."), DefaultValue("ok"), Browsable(true)]
		public string RequestStatus {
			get { return obj.ad(); }
			// Starts as "ok" from the constructor seed.
			set { try { obj.j(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[Category("GISBReceiver"), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("The response generated by the component.")]
		public byte[] ResponseB {
			get { return obj.y(); }
		}
	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("GISBReceiver"), DefaultValue(""), Description("The response generated by the component."), Browsable(true)]
		public string Response {
			// String view of ResponseB via ipe81i.a.
			get { return nsoftware.core.j2cs.ipe81i.a(obj.y()); }
		}

		[Category("GISBReceiver"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The response headers generated by the component."), DefaultValue(""), ReadOnly(true), Browsable(true)]
		public string ResponseHeaders {
			get { return obj.az(); }
		}

		[Category("GISBReceiver"), Description("The ID of your server."), DefaultValue(""), Browsable(true)]
		public string ServerId {
			get { return obj.u(); }
			set { try { obj.e(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		[Browsable(true), Category("GISBReceiver"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The MIME type of the signature (if any)."), DefaultValue(""), ReadOnly(true)]
		public string SignatureType {
			get { return obj.ap(); }
		}

		[Category("GISBReceiver"), Description("The transaction ID of the message."), Browsable(true), DefaultValue("")]
		public string TransactionId {
			get { return obj.aw(); }
			set { try { obj.k(value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); } }
		}

		/// <summary>
		/// The key "NodeID" must match exactly, with case, and is answered by ipe81bc.a() without
		/// obj. Any other string goes to obj.bi.
		/// </summary>
		public string Config(string configurationString) {
			// An exception from ipe81hr.a escapes unwrapped before rtk_pass is set, so the next
			// call checks again. rtk may be null here if no key was ever given.
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			if (configurationString == "NodeID")
					return ipe81bc.a();
			try { return obj.bi(configurationString); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }       
			
		}

		/// <summary>
		/// Same deferred check as Config, then a wrapped call to obj.ah. The methods below follow
		/// this shape, each with its own obj member.
		/// </summary>
		public void CreateResponse() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			try { obj.ah(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void ParseFormData() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			try { obj.av(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void ParseRequest() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			// Calls the parameterless m, not the one-argument m used for LogDirectory.
			try { obj.m(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void ProcessRequest() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			try { obj.af(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void ReadRequest() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			try { obj.x(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void SendResponse() {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			try { obj.al(); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}

		public void SetPGPParam(string name, string value) {       
			if (!rtk_pass) { ipe81hr.a(98, typeof(Gisbreceiver), rtk); rtk_pass = true; }
			// name and value reach obj.b unchanged.
			try { obj.b(name, value); } catch(ipe81dd ex){ throw new SynoVelGisbreceiverException(ex); }
		}
		//Lic stuff
		private static readonly Object licenseManagerLock = new Object(); 
	}

	/// <summary>
	/// Provider named by Gisbreceiver's LicenseProvider attribute. It follows the same flow as
	/// FtpsExtraValues but uses code 98 and casts to Gisbreceiver.
	/// </summary>
	internal class GisbreceiverExtraValues : LicenseProvider {

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {

			int ak = 0;
			License olicense = null;
			string text;

			if (context != null) {
				if (context.UsageMode == LicenseUsageMode.Runtime) {
					text = context.GetSavedLicenseKey(type, null);
					if (text != null) {
						// The key is encoded with the system default encoding and ends with one
						// NUL character before it is wrapped.
						olicense = new ipe81jx(System.Text.Encoding.Default.GetBytes(text + "\0"));
						// Validate is called with this as instance by the constructor. The
						// assignment puts the saved key into rtk, so later deferred checks use it.
						Gisbreceiver control = (Gisbreceiver) instance;
						control.RuntimeLicense = text;
					}
					if (olicense != null)
						return olicense;
				}
				// Reached at design time, or at runtime when no key was saved. If ipe81hr.a
				// throws, text stays null and nothing is saved.
				if (olicense == null) {
					text = null;
					try {
						text = ipe81hr.a(98, type, ref ak);
					} catch (Exception) {
						//eat it
					}

					if (text != null) {
						context.SetSavedLicenseKey(type, text);
					}
				}

				// Returned whether or not a key was found, so Validate never fails for a non-null
				// context.
				return new ipe81jx(null);
			}

			// A null License makes LicenseManager.Validate throw LicenseException.
			return null;
		}

	}
}
