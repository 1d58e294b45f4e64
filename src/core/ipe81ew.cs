/*
 * Builds outgoing AS2 messages, posts them and verifies the MDN receipts that come back, either in
 * the HTTP reply or later as asynchronous receipts. The caller sets the sender and receiver ids
 * (apq, apr), the MDN request (apt, apu, l) and certificates held in smime. Then ai() runs d() to
 * encode the payload into a memory buffer or temp file, and sendData() posts it, parses the reply
 * into n and checks it with verifyReceipt. d() either copies the payload raw while hashing it or
 * hands it to encodeData for signing, encryption and compression, and records the MICs that
 * checkDisposition later compares with the receipt. Asynchronous receipts arrive through
 * a(ipe81at) and are checked by a8(), which can reload the MIC and options that sendData saved
 * under aqa. Logging through apx is gated by ah(), and the InSitu fields drive a test mode that
 * writes status and upload files through a(string, ipe81ks, bool).
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using nsoftware.core;

namespace nsoftware.core{
	/// <summary>
	/// Passed to apx.b as ipe81ai when logging starts, and receives base-class callbacks through
	/// the overrides below.
	/// </summary>
	internal class ipe81ew : ipe81jg, ipe81ai{
		/// <summary>
		/// Null unless the constructor's first argument is an ipe81gn; the forwarding overrides
		/// then drop their callbacks.
		/// </summary>
		private ipe81gn events;
		/// <summary>
		/// Set by chooseMicAlgorithms before each send and passed to smime by encodeData to pick
		/// which MIC digests are computed.
		/// </summary>
		private bool micSha1;
		private bool micMd5;
		/// <summary>
		/// MICs of the last outgoing payload; checkDisposition compares them with the receipt's
		/// Received-Content-MIC. They are filled by storeMics, by the raw-copy path in d(), or by
		/// x().
		/// </summary>
		private byte[] md5Mic = null;
		private byte[] sha1Mic = null;
		/// <summary>
		/// Payload source: d() reads its stream e(), then its bytes a(), then its file path c();
		/// b() is the content type and d() the file name.
		/// </summary>
		public ipe81j apm = new ipe81j();
		/// <summary>
		/// applyUrlSettings does nothing until both localUrl and partnerUrl are set through aj().
		/// </summary>
		private string localUrl = "";
		private string partnerUrl = "";
		/// <summary>
		/// When false and signing is on, encodeData calls smime.f(false) before encoding.
		/// </summary>
		protected internal bool app = true;
		/// <summary>
		/// Sent as the AS2-From header value (am) and required by d() while am is non-empty; for an
		/// incoming MDN, a(ipe81at) fills it from the receipt's AS2-To header.
		/// </summary>
		public string apq = "";
		/// <summary>
		/// Sent as the AS2-To header value (an); for an incoming MDN, it is filled from the
		/// receipt's AS2-From header.
		/// </summary>
		public string apr = "";
		public string aps = "1.2";
		/// <summary>
		/// Disposition-Notification-To value; non-empty means a receipt is requested, which is
		/// synchronous when l is empty.
		/// </summary>
		public string apt = "";
		/// <summary>
		/// Disposition-Notification-Options; verification and algorithm choice search its
		/// lowercased text for "signed-receipt-protocol", "signed-receipt-micalg", "sha1" and
		/// "md5".
		/// </summary>
		public string apu = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5";
		/// <summary>
		/// Receipt-delivery-option value; non-empty means the receipt is expected asynchronously
		/// rather than in the HTTP reply.
		/// </summary>
		public string l = "";
		/// <summary>
		/// When non-empty, replaces apm's content type in the S/MIME and raw paths; buildMultipart
		/// sets it to a multipart/related type.
		/// </summary>
		public string m = "";
		/// <summary>
		/// The receipt currently being verified: headers in c(), body in h(), MDN text in d(),
		/// original message id in b().
		/// </summary>
		protected internal ipe81at n = null;
		/// <summary>
		/// Matched by substring in ah(); ez lowercases values set through "LogOptions".
		/// </summary>
		private string logOptions = LogAll;
		/// <summary>
		/// Signature algorithm, "sha1", "md5" or empty; when empty, chooseSignatureAlgorithm
		/// derives it from apu.
		/// </summary>
		public string apw = "";
		protected internal ipe81ap apx = new ipe81ap("-sent");
		/// <summary>
		/// When apy is non-empty and logging is not yet active, apx.b is called before sending or
		/// verifying; ce() returns apz instead once logging is active.
		/// </summary>
		public string apy = "";
		public string apz = "";
		/// <summary>
		/// Directory for asynchronous-MDN verification files, stored by z() with a trailing
		/// separator; sendData writes one file per message and a8 reads it back.
		/// </summary>
		public string aqa = "";
		/// <summary>
		/// Compression flag, 0 or 1 only; d() compresses when it is 1.
		/// </summary>
		public int aqb = 0;
		private nsoftware.core.j2cs.ipe81g attachments = new nsoftware.core.j2cs.ipe81g();
		/// <summary>
		/// Certificate used to verify receipt signatures; after a successful verification it is
		/// replaced by the signer certificate from smime.ab().
		/// </summary>
		public ipe81i aqd = null;
		/// <summary>
		/// Extra certificate added to smime's recipient list only when encrypting.
		/// </summary>
		protected internal ipe81i aqe = null;
		/// <summary>
		/// Message id of the previous send; d() refreshes aqg when it still equals this, so two
		/// posts never reuse an id.
		/// </summary>
		private string lastMessageId = "";
		/// <summary>
		/// Message id without angle brackets; aqh is true only when the caller set a full id
		/// through y().
		/// </summary>
		public string aqg = "";
		protected internal bool aqh = false;
		private bool binarySignature = false;
		/// <summary>
		/// Parallel lists of custom headers: a name at index i pairs with the value at the same
		/// index.
		/// </summary>
		private nsoftware.core.j2cs.ipe81g headerNames = new nsoftware.core.j2cs.ipe81g();
		private nsoftware.core.j2cs.ipe81g headerValues = new nsoftware.core.j2cs.ipe81g();
		public string aql = "";
		/// <summary>
		/// Debug text accumulated across calls and returned by the "DebugInfo" setting.
		/// </summary>
		protected internal string aqm = "";
		/// <summary>
		/// Header names used by az and du; d() checks apq only while am is non-empty, and az emits
		/// the AS2 header block only while an is non-empty.
		/// </summary>
		protected internal string am = "AS2-From";
		protected internal string an = "AS2-To";
		protected internal string aqn = "AS2-Version";
		protected internal string aqp = "EDIINT-Features";
		/// <summary>
		/// Selects MIME part encoding 2 instead of 4 in buildMultipart, and makes the raw path wrap
		/// the payload in a MIME entity instead of copying it.
		/// </summary>
		protected internal bool aqq = false;
		/// <summary>
		/// Sized for exactly the 16 names du() writes; adding a name needs a larger array.
		/// </summary>
		private string[] reservedHeaders = new string[16];
		protected internal string aqs = "";
		private bool acceptAnySignerCert = false;
		private ipe81fi mimeBuilder = null;
		private ipe81g4 smime = null;
		/// <summary>
		/// Temp directory for the encoded request; empty means a4() buffers in memory instead.
		/// </summary>
		protected internal string aqw = "";
		/// <summary>
		/// Temp file created by a4(); postToFile and ai delete it and null it when done.
		/// </summary>
		protected internal nsoftware.core.j2cs.ipe81p aqx = null;
		/// <summary>
		/// arb captures data passed to ek and exists only during an InSitu test; arc captures data
		/// passed to e4 on every send. Both feed the InSitu status files.
		/// </summary>
		protected ipe81eq arb = null;
		protected ipe81eq arc = null;
		/// <summary>
		/// InSitu settings filled through ez (own id, data, request, log, status, archive and
		/// payload directories) and copied into a new InSitu by prepareInSitu and "InSitu-File".
		/// </summary>
		protected string ard = "";
		protected string are = "";
		protected string arf = "";
		protected string arg = "";
		protected string arh = "";
		protected string ari = "";
		protected string arj = "";
		/// <summary>
		/// The active InSitu test entry, or null; most InSitu file writing depends on this being
		/// set.
		/// </summary>
		protected ipe81gf ark = null;
		protected InSitu arl = null;
		/// <summary>
		/// True only while verifyReceipt(true) runs, so a(string, ipe81ks, bool) writes the
		/// received MDN rather than captured reply bytes.
		/// </summary>
		private bool verifyingReceipt = false;

		public ipe81ew(object A_0, object A_1) : base(A_0, A_1){
			if (A_0 is ipe81gn) {
				events = (ipe81gn)A_0;
			}
			mimeBuilder = new ipe81fi(null, A_1);
			smime = new ipe81g4(null, A_1);
			// Seeds aqg with a GUID@GUID id so each instance starts with a usable Message-Id.
			newMessageId();
			// Must run after an, am, aqn and aqp hold their values, because du copies their
			// current values into reservedHeaders.
			du();
			((ipe81g6)this).av = true;
			a8("1.1");
			smime.d(true);
			ax("IP*Works! EDI Component - www.edicomponent.example");
			base.l(true);
		}
		protected internal virtual void du(){
			int index = 0;
			reservedHeaders[index++] = "Accept";
			reservedHeaders[index++] = "From";
			reservedHeaders[index++] = "Referer";
			reservedHeaders[index++] = "Pragma";
			reservedHeaders[index++] = "Date";
			reservedHeaders[index++] = an;
			reservedHeaders[index++] = am;
			reservedHeaders[index++] = aqn;
			reservedHeaders[index++] = aqp;
			reservedHeaders[index++] = "Subject";
			reservedHeaders[index++] = "Message-Id";
			reservedHeaders[index++] = "Disposition-Notification-To";
			reservedHeaders[index++] = "Disposition-Notification-Options";
			reservedHeaders[index++] = "Receipt-Delivery-Option";
			reservedHeaders[index++] = "Host";
			reservedHeaders[index++] = "Content-Length";
		}
		/// <summary>
		/// Resets per-message state between sends. Fields such as m, attachments, aqa, apy,
		/// logOptions and binarySignature are left as they are.
		/// </summary>
		public void bb(){
			ca();
			ark = null;
			md5Mic = sha1Mic = null;
			apm = new ipe81j();
			apq = "";
			apr = "";
			// Reset to "1.1", while the field starts at "1.2".
			aps = "1.1";
			apt = "";
			apu = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5";
			l = "";
			aqb = 0;
			n = null;
			lastMessageId = "";
			apw = "";
			// With aqg empty, the next d() finds it equal to the emptied lastMessageId and calls
			// refreshMessageId.
			aqg = "";
			aqh = false;
			aql = "";
			a7(null);
			localUrl = "";
			partnerUrl = "";
			headerNames = new nsoftware.core.j2cs.ipe81g();
			headerValues = new nsoftware.core.j2cs.ipe81g();
			mimeBuilder.u();
		}
		public string ag(){
			return apq;
		}
		public void v(string A_0){
			apq = A_0;
			return;
		}
		
		public string ao(){
			return apr;
		}
		public void ab(string A_0){
			apr = A_0;
			return;
		}
		public string aw(){
			return aps;
		}
		public void aa(string A_0){
			aps = A_0;
			return;
		}
		
		public int a7(){
			return aqb;
		}
		/// <summary>
		/// Accepts only 0 (no compression) or 1; any other value throws ipe81dd 511 and leaves aqb
		/// unchanged.
		/// </summary>
		public void b(int A_0){
			if ((A_0 == 0) || (A_0 == 1)){
				 aqb = A_0;
			}
			else throw new ipe81dd(511,"Unsupported compression format.");
			return;
		}
		public ipe81j a9(){
			return apm;
		}
		public void a(ipe81j A_0){
			apm = A_0;
			return;
		}
		/// <summary>
		/// Encryption algorithm lives in smime; d() encrypts only when this is non-empty and a5()
		/// returns a certificate.
		/// </summary>
		public string au(){
			return smime.aa();
		}
		public void ad(string A_0){
			smime.k(A_0);
			return;
		}
		
		public string a2(){
			return apx.e();
		}
		public string ce(){
			if (apx.d()) {
				return apz;
			} else return apy;
		}
		public void ai(string A_0){
			apy = A_0;
			return;
		}
		public void cf(string A_0){
			apz = A_0;
			return;
		}
		
		public string ax(){
			return logOptions;
		}
		public void ak(string A_0){
			logOptions = A_0;
			return;
		}
		/// <summary>
		/// Always false while logging is inactive; otherwise true when logOptions contains "all" or
		/// the token. For example, "status,errors" gives true for LogErrors and false for LogMdn.
		/// </summary>
		protected internal bool ah(string A_0){
			if (!apx.d()) {
				return false;
			} else return (logOptions.IndexOf(LogAll) != -1) || (logOptions.IndexOf(A_0) != -1);
		}
		public string af(){
			return aqa;
		}
		/// <summary>
		/// Stores the directory as a full path ending in the separator and creates it when missing,
		/// so sendData and a8 can join file names onto it. Any failure becomes ipe81dd 614, and an
		/// empty argument leaves aqa empty.
		/// </summary>
		public void z(string A_0){
			 aqa = "";
			 if (A_0.Equals("")) return;
			 try {
				 aqa = new nsoftware.core.j2cs.ipe81p(A_0).e();
				 if(!aqa.EndsWith("" + nsoftware.core.j2cs.ipe81p.a())) {
					 aqa = aqa + nsoftware.core.j2cs.ipe81p.a();
				 }
				 if(!new nsoftware.core.j2cs.ipe81p(aqa).j()) {
					 new nsoftware.core.j2cs.ipe81p(aqa).d();
				 }
			 } catch(System.Exception e) {
				 throw new ipe81dd(614,ipe81dd.c(e));
			 }
			return;
		}
		public string a3(){
			return l;
		}
		public void ac(string A_0){
			l = A_0;
			return;
		}
		public string a6(){
			return apu;
		}
		/// <summary>
		/// Expands the shorthands "sha1" and "md5" (any case) to a full options string naming only
		/// that algorithm; any other text is stored as given.
		/// </summary>
		public void t(string A_0){
			if (A_0.ToLower().Equals("sha1")) {
				A_0 = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1";
			} else
			if (A_0.ToLower().Equals("md5")) {
				A_0 = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, md5";
			}
			apu = A_0;
			return;
		}
		public string ba(){
			return apt;
		}
		public void w(string A_0){
			apt = A_0;
			return;
		}
		public virtual string at(){
			return aqg;
		}
		public void y(string A_0){
			aqh = false;
			if (A_0.Equals("")) {
				refreshMessageId();
				return;
			}
			if (A_0.StartsWith("@")) {
				A_0 = ipe81bl.a(A_0,1);
				char[] special = new char[]{'"', '(', ')', '<', '>', '[', ']', ':', ';', '@', ',', '.', ' ', '\t', '\r', '\n'};
				for(int i=0;
				 i<special.Length;
				 i++) {
					A_0 = A_0.Replace(special[i],'_');
				}
				aqg = "x@" + A_0;
				refreshMessageId();
				return;
			}
			aqg = A_0;
			aqh = true;
			return;
		}
		/// <summary>
		/// Parses MIC text as written by ay(): one CRLF-separated line per digest ending in ",
		/// sha1" or ", md5", with the encoded value before the comma decoded by ipe81bl.d. An empty
		/// string clears both, and a line with any other ending throws 524.
		/// </summary>
		public void x(string A_0){
			if (A_0.Equals("")) {
				sha1Mic = null;
				md5Mic = null;
				return;
			}
			nsoftware.core.j2cs.ipe81n lines = new nsoftware.core.j2cs.ipe81n(A_0,"\r\n");
			while(lines.c()) {
				string currentLine = lines.b();
				if (currentLine.EndsWith(", sha1")) {
					sha1Mic = ipe81bl.d(ipe81bl.a(currentLine,0,currentLine.ToLower().IndexOf(", sha1")));
				} else
				if (currentLine.EndsWith(", md5")) {
					md5Mic = ipe81bl.d(ipe81bl.a(currentLine,0,currentLine.ToLower().IndexOf(", md5")));
				} else {
					string error = "Unrecognized or absent hashing algorithm name in MIC value " + currentLine;
					throw new ipe81dd(524,error);
				}
			}
			return;
		}
		/// <summary>
		/// Emits the stored MICs, md5 first, each as encoded value + ", md5" or ", sha1" + CRLF;
		/// the result is empty when neither is set.
		/// </summary>
		public string ay(){
			string returnSt = "";
			if (md5Mic != null) returnSt = returnSt + ipe81bl.b(md5Mic) + ", md5\r\n";
			if (sha1Mic != null) returnSt = returnSt + ipe81bl.b(sha1Mic) + ", sha1\r\n";
			return returnSt;
		}
		public ipe81i a1(){
			return aqd;
		}
		public void d(ipe81i A_0){
			aqd = A_0;
			return;
		}
		public ipe81at av(){
			return n;
		}
		/// <summary>
		/// Loads a received MDN. The AS2 ids are read swapped, because the receipt travels from
		/// partner to us, and unquoted by c(). aqg is set to the receipt's original message id, so
		/// the later Message-ID check compares against n itself.
		/// </summary>
		public void a(ipe81at A_0){
			n = A_0;
			{
				try  {
					apr = c(a(n.c(),am));
					apq = c(a(n.c(),an));
					// An own InSitu id means this receipt may belong to a test, so the test lookup
					// runs before verification.
					if (ard != null && ard.Length > 0) this.prepareInSitu();
					aqg = n.b();
				} catch(System.Exception e) {
					// Starts logging if it is configured but not active, so the parse failure and
					// the raw MDN still reach the log files before 611 is thrown.
					if (!(apy.Equals("")) && !apx.d()) {
						apx.b((ipe81ai)this);
					}
					if (apx.d()) {
						string err = "Could not parse incoming message as an MDN: " + ipe81dd.c(e);
						if (ah(LogStatus)) {
							apx.a(".log",err);
						}
						if (ah(LogErrors)) {
							apx.a(".err",err);
						}
						if (ah(LogMdn)) {
							apx.a(".mdn",n.c() + "\r\n");
							apx.a(".mdn",n.h());
						}
					}
					throw new ipe81dd(611,"Message was not a valid Message Disposition Notification.");
				}
				// A receipt without an original message id cannot be matched to a sent message, so
				// it is logged and rejected with 611.
				if (aqg == null || aqg.Equals("")) {
					string err = "Could not parse Message Id in MDN.";
					if (!(apy.Equals("")) && !apx.d()) {
						apx.b((ipe81ai)this);
					}
					if (ah(LogStatus)) {
						apx.a(".log",err);
					}
					if (ah(LogErrors)) {
						apx.a(".err",err);
					}
					if (ah(LogMdn)) {
						apx.a(".mdn",n.c() + "\r\n");
						apx.a(".mdn",n.h());
					}
					throw new ipe81dd(611,"Was not able to find a MessageId.");
				}
			}
			return;
		}
		/// <summary>
		/// The recipient (encryption) certificate is the first entry of smime's certificate list,
		/// or null when the list is empty.
		/// </summary>
		public ipe81i a5(){
			if (smime.z().a() > 0) {
				return (ipe81i)smime.z().b(0);
			} else return null;
		}
		/// <summary>
		/// Replaces the whole recipient list with this one certificate and also passes it to smime
		/// directly.
		/// </summary>
		public void b(ipe81i A_0){
			smime.z().Clear();
			smime.z().a((System.Object)A_0);
			((ipe81g8)smime).a(A_0);
			return;
		}
		/// <summary>
		/// Accepts "", "sha1", "md5" (any case) or the ipe81cb.aj and ipe81cb.ad identifiers, which
		/// map to sha1 and md5; anything else throws 601.
		/// </summary>
		public void ag(string A_0){
			if (A_0 == null) A_0 = "";
			A_0 = A_0.ToLower();
			if (A_0.Equals("")) {
				apw = "";
			} else
			if (A_0.Equals("sha1")) {
				apw = "sha1";
			} else
			if (A_0.Equals("md5")) {
				apw = "md5";
			} else
			if (A_0.Equals(ipe81cb.aj)) {
				apw = "sha1";
			} else
			if (A_0.Equals(ipe81cb.ad)) {
				apw = "md5";
			} else throw new ipe81dd(601,"Unsupported signature algorithm.");
			return;
		}
		public ipe81i al(){
			return smime.x();
		}
		/// <summary>
		/// Throws 223 when the certificate's i() is false (the error text calls this a missing
		/// private key); null is passed through to smime.
		/// </summary>
		public void e(ipe81i A_0){
			if (A_0 != null && !A_0.i()) {
				throw new ipe81dd(223,"SigningCert must have a private key.");
			}
			smime.b(A_0);
			return;
		}
		public bool aq(){
			return acceptAnySignerCert;
		}
		public void b(bool A_0){
			acceptAnySignerCert = A_0;
			return;
		}
		public string ak(){
			return aql;
		}
		public void ae(string A_0){
			aql = A_0;
			return;
		}
		public nsoftware.core.j2cs.ipe81g ah(){
			return attachments;
		}
		/// <summary>
		/// ipe81q parses the URL; one whose e() is "self" is the local profile and any other is the
		/// partner's. Settings are applied only once both are known.
		/// </summary>
		public void aj(string A_0){
			ipe81q wurl = new ipe81q(null,this);
				wurl.n(A_0);
			if (wurl.e().Equals("self")) { localUrl = A_0; }
			else { partnerUrl = A_0; }
			applyUrlSettings();
			return;
		}
		private void newMessageId(){
			
			String sLeft = System.Guid.NewGuid().ToString();
			String sRight = System.Guid.NewGuid().ToString();
			aqg = sLeft + "@" + sRight;
			aqh = false;
		}
		/// <summary>
		/// Keeps everything from the first '@' of aqg and puts a new GUID before it; if that fails,
		/// for instance on an id without '@', a fully new id is made.
		/// </summary>
		private void refreshMessageId(){
			try {
			   String sLeft = System.Guid.NewGuid().ToString();
			   aqg = sLeft + ipe81bl.a(aqg,aqg.IndexOf('@'));
			   aqh = false;
			} catch(System.Exception) {
				newMessageId();
			}
		}
		/// <summary>
		/// Each of these overrides forwards the base callback to events when one was given at
		/// construction.
		/// </summary>
		public override void e2(int A_0, string A_1) {
			if (events != null) {
				events.a(A_0,A_1);
			}
			return;
		}
		public override void e3(int A_0, string A_1) {
			if (events != null) {
				events.b(A_0,A_1);
			}
			return;
		}
		public override void e8(int A_0, string A_1) {
			if (events != null) {
				events.c(A_0,A_1);
			}
			return;
		}
		public override void bc(string A_0, string A_1) {
			if (events != null) {
				events.a(A_0,A_1);
			}
			return;
		}
		public override void e5(int A_0) {
			if (events != null) {
				events.b(A_0);
			}
			return;
		}
		public override void ad(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5) {
			if (events != null) {
				events.a(A_0,A_1,A_2,A_3,A_4,A_5);
			}
			return;
		}
		public override void e7(int A_0) {
			if (events != null) {
				events.a(A_0);
			}
			return;
		}
		public override void bd(int A_0, long A_1, int A_2, byte[] A_3) {
			if (events != null) {
				events.a(A_0,A_1,A_2,A_3);
			}
			return;
		}
		/// <summary>
		/// Copies the bytes into arc, plus dd() when A_1 is true, before normal processing, so
		/// InSitu status files can contain them later.
		/// </summary>
		public override void e4(byte[] A_0, bool A_1) {
			if (arc != null) {
						arc.d(A_0);
						if (A_1) {
							arc.d(dd());
						}
					}
			base.e4(A_0,A_1);
			return;
		}
		/// <summary>
		/// arb is non-null only during an InSitu test, so outside tests these bytes are not kept.
		/// </summary>
		public override void ek(int A_0, byte[] A_1) {
			if (arb != null) {
							arb.d(A_1);
						}
			base.ek(A_0,A_1);
			return;
		}
		public override void eh(string A_0) {
			if (events != null) {
				events.a(A_0);
			}
			return;
		}
		public override void ed(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4) {
			if (events != null) {
				events.a(A_0,A_1,A_2,A_3,A_4);
			}
			return;
		}
		/// <summary>
		/// Returns "" when either part is empty, which lets az append optional headers without
		/// checking them first.
		/// </summary>
		private string headerLine(string A_0, string A_1) {
			if (!A_1.Equals("") && !A_0.Equals("")) {
				return A_0 + ": " + A_1 + ipe81cg.g;
			} else {
				return "";
			}
		}
		/// <summary>
		/// Returns the index of the first custom header whose name matches by ipe81bl.c, or -1.
		/// </summary>
		public int af(string A_0){
			for (int i = 0; i < headerNames.a(); i++) {
				if (ipe81bl.c(A_0,(System.String)headerNames.b(i))) {
					return i;
				}
			}
			return -1;
		}
		
		private bool isReservedHeader(string A_0) {
			for (int i=0; i<reservedHeaders.Length; i++) {
				if (ipe81bl.c(A_0,reservedHeaders[i])) return true;
			}
			return false;
		}
		/// <summary>
		/// Copies settings from the local (actual) and partner (parsed) profiles into this sender.
		/// Any check that throws 618 aborts the remaining settings.
		/// </summary>
		private void applyUrlSettings(){
			ipe81q actual = new ipe81q(null,this);
			ipe81q parsed = new ipe81q(null,this);
			if (localUrl.Equals("") || partnerUrl.Equals("")) {
				return;
			}
			actual.n(localUrl);
			parsed.n(partnerUrl);
			if (actual.j() != null) {
				v(actual.j());
			}
			if (parsed.j() != null) {
				ab(parsed.j());
			}
			// A local TLS certificate is rejected when its password is missing.
			if (actual.y() != null) {
				if (actual.m() == null) {
					String message = "SSL cert specified, but SSL cert password omitted.";
					throw new ipe81dd(618,message);
				}
				cv(actual.y());
			}
			// Creates a "Sent" folder under the partner's z() path and makes it the log directory
			// when usable; any error here is ignored and logging stays as it was.
			if (parsed.z() != null) {
				try {
					nsoftware.core.j2cs.ipe81p output = new nsoftware.core.j2cs.ipe81p(parsed.z(),"Sent");
					if(!output.j()) {
						output.d();
					}
					if(output.j() && output.n()) {
						ai(output.e());
					}
				} catch(System.Exception) {
				}
			}
			if (parsed.al()) {
				if (actual.k() != null && !(actual.k().Equals(""))) {
					w(actual.k());
				} else {
					w("request-mdn@none.org");
				}
			}
			if (!(apt).Equals("")) {
				// If the partner doesn't sign receipts, apu is cleared, so verifyReceipt neither
				// requires a signature nor checks the MIC algorithm.
				if (!parsed.ag()) {
					apu = "";
				}
				// When ae() is false, the receipt is asynchronous and the local x() URL becomes
				// the Receipt-delivery-option; without it, 618 is thrown.
				if (!parsed.ae()) {
					if (null == actual.x()) {
						String message = "Async MDN requested, but url for Async MDN not specified.";
						throw new ipe81dd(618,message);
					}
					ac(actual.x());
				}
			}
			ipe81i remotePublicCert = parsed.ad();
			if (remotePublicCert != null) {
				b(remotePublicCert);
			}
			// Encryption uses "3DES" when the partner prefers it, which needs the partner
			// certificate; otherwise it is turned off by clearing the algorithm.
			if (parsed.s()) {
				if (remotePublicCert == null) {
					String message = "Encryption preferred, but partner's encryption cert not specified.";
					throw new ipe81dd(618,message);
				}
				ad("3DES");
			} else {
				ad("");
			}
			// For signed receipts, the verification certificate is the partner's signing
			// certificate, or else the partner's encryption certificate; with neither, 618 is
			// thrown.
			if (parsed.ag()) {
				ipe81i remotePublicSigningCert = parsed.am();
				if (remotePublicSigningCert != null) {
					d(remotePublicSigningCert);
				} else
				if (remotePublicCert != null) {
					d(remotePublicCert);
				} else {
					String message = "Requesting signed MDN, but partner's signing cert unknown.";
					throw new ipe81dd(618,message);
				}
			}
			// To sign outgoing data, the local signing certificate is preferred, with the local
			// ad() certificate as the fallback.
			if (parsed.ao()) {
				ipe81i localPrivateCert = actual.am();
				ipe81i localPublicOrPrivateCert = actual.ad();
				if (localPrivateCert != null) {
					e(localPrivateCert);
				} else
				if (localPublicOrPrivateCert != null) {
					e(localPublicOrPrivateCert);
				} else {
					String message = "Preference to sign outgoing data, but neither signing nor encryption cert(is also used for signing if a separate signing cert is not configured) is specified.";
					throw new ipe81dd(618,message);
				}
			}
			if (parsed.y() != null) {
				((ipe81g6)this).c(parsed.y());
			}
			if (parsed.u()) {
				b(1);
			}
			if (parsed.an() != null) {
				ba(parsed.an());
			}
			// Partner setting for the asynchronous-MDN info directory, normalised and created by
			// z().
			if (parsed.aa() != null) {
				z(parsed.aa());
			}
			return;
		}
		
		/// <summary>
		/// Reserved custom headers are skipped by az, so these four go through the base setters
		/// instead; Date is read by az directly.
		/// </summary>
		private void applyCustomHeaders(){
			int ind;
			if ((ind = af("Accept")) != -1) {
				a6((System.String)headerValues.b(ind));
			}
			if ((ind = af("From")) != -1) {
				al((System.String)headerValues.b(ind));
			}
			if ((ind = af("Referer")) != -1) {
				a5((System.String)headerValues.b(ind));
			}
			if ((ind = af("Pragma")) != -1) {
				a3((System.String)headerValues.b(ind));
			}
			return;
		}
		/// <summary>
		/// Builds the header block that d() later adds to. The AS2 headers, Date, Subject and
		/// Message-Id appear only while an is non-empty. IDs containing spaces, backslashes or
		/// quotes are quoted by e(); for example, the sender id my id becomes AS2-From: "my id".
		/// </summary>
		public string az() {
			string newParams = "";
			if (!(an).Equals("")) {
				newParams += this.headerLine(an,e(apr));
				newParams += this.headerLine(am,e(apq));
				newParams += this.headerLine(aqn,aps);
				newParams += this.headerLine(aqp,EdiintFeatures);
				int ind;
				// A custom Date header overrides the current UTC time.
				if ((ind = af("Date")) == -1) {
					newParams += this.headerLine("Date",c());
				} else {
					newParams += this.headerLine("Date",(System.String)headerValues.b(ind));
				}
				newParams += this.headerLine("Subject",aql);
				newParams += this.headerLine("Message-Id","<" + aqg + ">");
			}
			// The receipt options and delivery option follow only when a receipt is requested;
			// headerLine drops any empty value.
			newParams += this.headerLine("Disposition-Notification-To",apt);
			if (!apt.Equals("")) {
				newParams += this.headerLine("Disposition-Notification-Options",apu);
				newParams += this.headerLine("Receipt-delivery-option",l);
			}
			// Custom headers that are not reserved are appended in the order they were added.
			for (int i=0; i<headerNames.a(); i++) {
					if (!isReservedHeader((System.String)headerNames.b(i))) {
						newParams += this.headerLine((System.String)headerNames.b(i),(System.String)headerValues.b(i));
					}
			}
			return newParams;
		}
		
		/// <summary>
		/// Without a signing certificate the algorithm is always sha1. With one and no explicit
		/// choice, whichever of sha1 or md5 appears first in apu wins. The default options "… sha1,
		/// md5" give sha1, "… md5, sha1" gives md5, and naming neither gives sha1.
		/// </summary>
		private void chooseSignatureAlgorithm(){
			if (al() == null) {
				apw = "sha1";
			} else
			if (apw.Equals("")) {
					String result = apu.ToLower();
					int pos_sha1 = result.IndexOf("sha1");
					int pos_md5 = result.IndexOf("md5");
					if (pos_md5 != -1 && (pos_sha1 == -1 || pos_sha1 > pos_md5)) {
						apw = "md5";
					} else {
						apw = "sha1";
					}
				}
			apw = apw.ToLower();
			return;
		}
		/// <summary>
		/// MICs are computed only when a receipt is requested and apu is non-empty; signed sends
		/// use the signature's algorithm, and unsigned sends use sha1.
		/// </summary>
		private void chooseMicAlgorithms(){
			micSha1 = false;
			micMd5 = false;
			if (!apt.Equals("") && !apu.Equals("")) {
				if (al() != null) {
					String signAlg = apw.ToLower();
					if (signAlg.Equals("sha1")) {
						micSha1 = true;
					} else if (signAlg.Equals("md5")) {
						micMd5 = true;
					}
				} else {
					micSha1 = true;
				}
			}
			return;
		}
		/// <summary>
		/// Runs in encodeData's finally block, so the MICs reflect whatever smime holds even after
		/// a failed encoding.
		/// </summary>
		private void storeMics(){
			md5Mic = smime.af();
			sha1Mic = smime.y();
			return;
		}
		/// <summary>
		/// Finds the first case-insensitive "A_1:" anywhere in the text, even inside a longer
		/// header name, and returns ipe81fu.a of the text after the colon, trimmed. It returns ""
		/// when A_1 is empty or no match is found.
		/// </summary>
		internal static string a(string name, string A_1) {
			if (A_1 == "") {
				return "";
			}
			int pos = name.ToLower().IndexOf(A_1.ToLower() + ":");
			if (pos == -1) {
				return "";
			}
			var value = ipe81fu.a(name,(pos + A_1.Length) + 1);
			return value.Trim();
		}
		/// <summary>
		/// Timestamp separator written before each logged MDN.
		/// </summary>
		internal static string d() {
			string message = "";
			message += "---TIMESTAMP " + ipe81c5.b("") + " [" + nsoftware.core.j2cs.ipe81o.a() + "]---\r\n";
			return message;
		}
		/// <summary>
		/// Current UTC time in the .NET "r" (RFC 1123) pattern with invariant culture, used for the
		/// Date header.
		/// </summary>
		internal static string c() {
			return DateTime.UtcNow.ToString("r",DateTimeFormatInfo.InvariantInfo); 
		}
		/// <summary>
		/// Reads the Disposition field of the MDN text and maps each failure kind to its own code;
		/// warnings also throw, as 621 or 622. The success test for "processed" must come last,
		/// because the error, failure and warning forms also contain "processed".
		/// </summary>
		private void checkDisposition(bool A_0, bool A_1){
			var getDispositionsFailure = a(n.d(),"Disposition");
			var tempString = getDispositionsFailure.ToLower();
			int found = tempString.IndexOf("failed/");
			if (found != -1) {
				    // Skips the seven characters of "failed/" so currentInfo starts at the failure
				    // text that follows.
				    String currentInfo = ipe81bl.a(getDispositionsFailure,found + 7);
					if(ipe81bl.c(currentInfo, "Failure: unsupported format")) {
						throw new ipe81dd(600,"MDN Error: Unsupported signing protocol");
					}
					if(ipe81bl.c(currentInfo, "Failure: unsupported MIC-algorithms")) {
						throw new ipe81dd(601,"MDN Error: Unsupported MIC algorithms");
					}
					throw new ipe81dd(602,"MDN Error: " + currentInfo);
			}
			int foundError;
			foundError = tempString.IndexOf("processed/error");
			if (foundError != -1) {
				    String errorInfo = ipe81bl.a(getDispositionsFailure,foundError + 10);
					if(ipe81bl.c(errorInfo, "Error: decryption-failed")) {
						throw new ipe81dd(611,"MDN Error: Decryption failed.");
					}
					if(ipe81bl.c(errorInfo, "Error: authentication-failed")) {
						throw new ipe81dd(612,"MDN Error: Authentication failed.");
					}
					if(ipe81bl.c(errorInfo, "Error: integrity-check-failed")) {
						throw new ipe81dd(613,"MDN Error: Could not verify content integrity.");
					}
					if(ipe81bl.c(errorInfo, "Error: unexpected-processing-error")) {
						throw new ipe81dd(614,"MDN Error: Unexpected processing error.");
					}
					throw new ipe81dd(615,"MDN Error: " + errorInfo);
			}
			int foundFail;
			foundFail = tempString.IndexOf("processed/failure");
			if (foundFail != -1) {
				    String failureInfo = ipe81bl.a(getDispositionsFailure,foundFail + 10);
					throw new ipe81dd(602,"MDN Error: " + failureInfo);
			}
			int foundWarning;
			foundWarning = tempString.IndexOf("processed/warning");
			if (foundWarning != -1) {
				    String warningInfo = ipe81bl.a(getDispositionsFailure,foundWarning + 10);
					if(ipe81bl.c(warningInfo, "Warning: authentication-failed, processing continued")) {
						 String errorMessage = "MDN Warning: Authentication failed, processing continued by receiver.";
						 throw new ipe81dd(621,errorMessage);
					}
					throw new ipe81dd(622,"MDN Warning: " + warningInfo);
			}
			int foundSuccess;
			foundSuccess = tempString.IndexOf("processed");
			if (foundSuccess == -1) {
				throw new ipe81dd(611,"Unable to parse MDN. Disposition: " + getDispositionsFailure);
			}
			// MIC check: Received-Content-MIC is split at its first comma into the value and the
			// algorithm. The algorithm must be sha1 or md5 with a matching stored MIC, and the
			// encoded stored MIC must equal the received value exactly, otherwise 522.
			if (A_0) {
				var receivedMIC = a(n.d(),"Received-Content-MIC");
				if (receivedMIC.Equals("")) {
					String errorMessage = "A Message Integrity Check was requested, but not provided in the MDN.";
					throw new ipe81dd(521,errorMessage);
				}
				int comma = receivedMIC.IndexOf(',');
				if (comma == -1) {
					throw new ipe81dd(523,"Unable to parse Message Integrity Check.");
				}
				string digest = ipe81bl.a(receivedMIC,comma + 1).Trim();
				digest = digest.ToLower();
				string serverHash = ipe81bl.a(receivedMIC,0,comma).Trim();
				string yourCalculatedHash = "<not calculated for this algorithm>";
				if (ipe81bl.c(digest, "sha1")) {
					if (sha1Mic == null) {
						String errorMessage = "Unexpected SHA1 hashing algorithm used. (Check MDNOptions.)";
						throw new ipe81dd(524,errorMessage);
					}
					yourCalculatedHash = ipe81bl.b(sha1Mic);
				} else if (ipe81bl.c(digest, "md5")) {
					if (md5Mic == null) {
						String errorMessage = "Unexpected MD5 hashing algorithm used. (Check MDNOptions.)";
						throw new ipe81dd(524,errorMessage);
					}
					yourCalculatedHash = ipe81bl.b(md5Mic);
				} else {
					String errorMessage = "Unsupported " + digest + " hashing algorithm used.";
					throw new ipe81dd(524,errorMessage);
				}
				if (!yourCalculatedHash.Equals(serverHash)) {
					String errorMessage = "The Message Integrity Check returned by the server is incorrect. Expected: " + yourCalculatedHash + "; Received : " + serverHash;
					throw new ipe81dd(522,errorMessage);
				}
			}
			// Message-ID check: angle brackets are removed from Original-Message-ID and the rest
			// must equal aqg exactly.
			if (A_1) {
				var originalMessageId = a(n.d(),"Original-Message-ID");
				if (originalMessageId.StartsWith("<"))
				{
					originalMessageId = originalMessageId.Substring(1);
				}
				if (originalMessageId.EndsWith(">"))
				{
					originalMessageId = originalMessageId.Substring(0,originalMessageId.Length - 1);

				}
				if (!(originalMessageId).Equals(aqg)) {
					String errorMessage = "The Message ID returned by the server does not match. Expected: " + aqg + "; Received: " + originalMessageId;
					throw new ipe81dd(522,errorMessage);
				}
			}
			return;
		}
		private void verifyReceipt(bool A_0){
			this.verifyReceipt(A_0,false);
			return;
		}
		/// <summary>
		/// Verifies a receipt. A_0 is true for an explicitly verified receipt (a8) and false for
		/// the reply to a send. Errors are collected into errorToThrow instead of thrown at once,
		/// so InSitu files are still written and verifyingReceipt is reset before throwing.
		/// </summary>
		private void verifyReceipt(bool A_0, bool A_1){
			ipe81dd errorToThrow = null;
			verifyingReceipt = A_0;
			if (ah(LogMdn)) {
				apx.a(".log",d());
				apx.a(".mdn",n.c() + "\r\n");
				apx.a(".mdn",n.h());
			}
			// A receipt is expected when verifying explicitly, or when a synchronous receipt was
			// requested; it must be signed only if apu also names signed-receipt-protocol.
			var needSignedMDN = A_0 || (!apt.Equals("") && l.Equals(""));
			var receiptMustBeSigned = needSignedMDN && !(apu.ToLower().IndexOf("signed-receipt-protocol") == -1);
			// The MIC is checked only when the receipt is actually signed, a signed receipt was
			// required, apu names signed-receipt-micalg, and A_1 is false.
			var receiptSigningAlgMustBeSpecified = !A_1 && n.f() && receiptMustBeSigned != false && !(apu.ToLower().IndexOf("signed-receipt-micalg") == -1);
			if (n.f()) {
				var contentType = n.g();
				if (!ipe81bl.c(contentType,"application/pkcs7-signature") && !ipe81bl.c(contentType,"application/x-pkcs7-signature")) {
					var errorMessage = "The receipt is signed with an unsupported signature format: " + n.g();
					throw new ipe81dd(502,errorMessage);
				}
				// smime verifies the receipt's headers and body against aqd if set. Even a valid
				// signature is rejected with 532 when there is no aqd, no recipient certificate
				// and acceptAnySignerCert is off.
				try {
					smime.i(n.c());
					smime.h(n.h());
					if(aqd!=null) {
						((ipe81g8)smime).a(aqd);
					}
					smime.f();
					if (aqd == null && a5() == null && !acceptAnySignerCert) {
						var errorMessage = "Signature could be verified using the certificate included in the response, but authenticity could not be established.";
						errorToThrow = new ipe81dd(532,errorMessage);
					}
					aqd = smime.ab();
				} catch (ipe81dd error) {
					var errorMessage = "The receipt signature could not be verified: " + error.b();
					errorToThrow = new ipe81dd((System.Exception)error,532,errorMessage);
				}
			} else if (receiptMustBeSigned) {
				var errorMessage = "The receipt was unsigned, and a signed receipt was expected.";
				errorToThrow = new ipe81dd(531,errorMessage);
			}
			// The disposition is checked only if the signature step passed, the MDN text is
			// non-empty, and either a receipt was requested or this is an explicit verification.
			if (errorToThrow == null) {
				if (n.d().Length > 0) {
					if (!apt.Equals("") || A_0) {
						try {
							checkDisposition(receiptSigningAlgMustBeSpecified, true);
						} catch (ipe81dd error) {
							errorToThrow = error;
						}
					}
				} else if (needSignedMDN) {
					var errorMessage = "An MDN was expected in the HTTP reply, but was not returned.";
					errorToThrow = new ipe81dd(533,errorMessage);
				}
			}
			aqm += "[AS2Sender] Doing InSitu? " + (ark == null) + "\r\n";
			var moveMessage = (errorToThrow == null) ? "" : errorToThrow.b();
			// In an InSitu test, status files are written with the outcome message, which is empty
			// on success.
			if (ark != null && needSignedMDN) {
				this.a(moveMessage,ark.ab.a,true);
				this.a(moveMessage,(ipe81ks)ark.ab.c,true);
				if (ark.ab.e != null) {
					this.a(moveMessage,ark.ab.e,false);
				}
			}
			if (ark != null && (A_0 || l.Equals("") || apu.Equals(""))) {
				this.a(moveMessage,ark.ac,false);
				aqm += "[AS2Sender, InSitu] Results of moving file: " + arl.a(ark);
			}
			verifyingReceipt = false;
			if (errorToThrow != null) {
				throw errorToThrow;
			}
			return;
		}
		/// <summary>
		/// Feeds the payload stream A_0 through smime into output A_1 with the chosen algorithms.
		/// The finally block detaches both streams and stores the MICs even when encoding throws.
		/// </summary>
		private void encodeData(nsoftware.core.j2cs.ipe81c A_0, nsoftware.core.j2cs.ipe81c A_1, bool A_2, bool A_3, bool A_4){
			if (binarySignature) {
				smime.e(true);
			}
			// Without an m override, the inner headers are apm's content type plus an attachment
			// disposition with its file name; with m, only the content type and a blank line are
			// used.
			if (m.Equals("")) {
				smime.i("Content-Type: " + apm.b() + ipe81cg.g + "Content-Disposition: Attachment; filename=\"" + apm.d() + "\"" + ipe81cg.g);
			} else {
				smime.i("Content-Type: " + m + ipe81cg.g + ipe81cg.g);
			}
			try {
				smime.a(A_0);
				smime.b(A_1);
				smime.h(micMd5);
				smime.j(micSha1);
				smime.i(aqq);
				smime.l(apw);
				if (A_2 && !app) {
					smime.f(false);
				}
				if (A_3 && aqe != null) {
					smime.z().a((System.Object)aqe);
				}
				smime.a(A_4,A_2,A_3,micMd5,micSha1);
			} finally {
				smime.a((nsoftware.core.j2cs.ipe81c)null);
				smime.b((nsoftware.core.j2cs.ipe81c)null);
				storeMics();
			}
			return;
		}
		/// <summary>
		/// Adds a custom header, or replaces the value of one already present under the same name
		/// found by headerNames.IndexOf.
		/// </summary>
		public void c(string A_0, string A_1){
			int pos = headerNames.IndexOf((System.Object)A_0);
			if (pos == -1) {
				headerNames.Add((System.Object)A_0);
				headerValues.Add((System.Object)A_1);
			} else {
				headerValues.b((System.Object)A_1,pos);
			}
			return;
		}
		
		/// <summary>
		/// Verifies a receipt loaded earlier by a(ipe81at); it throws 533 when none was loaded.
		/// When aqa is set, the MIC and MDN options saved by sendData under the original message id
		/// are reloaded into x() and t() first.
		/// </summary>
		public void a8(){
			if (n == null) {
				throw new ipe81dd(533,"No MDN was specified.");
			}
			if (!(aqa).Equals("")) {
				try {
					nsoftware.core.j2cs.ipe81p Mdn;
					Mdn = new nsoftware.core.j2cs.ipe81p(aqa,n.b());
					// The file must resolve inside aqa and exist, so a message id with path
					// segments such as ".." can't make it read elsewhere.
					if (isWithinFolder(aqa,Mdn.e()) && Mdn.j()) {
						ipe81bv sSetInMessage = new ipe81bv(null,this);
						sSetInMessage.g(true);
						sSetInMessage.ap(Mdn.e());
						sSetInMessage.al("/AsyncMDNVerificationData/OriginalContentMIC");
						var micData = sSetInMessage.au();
						if (micData != null) {
							x(micData);
						}
						sSetInMessage.al("/AsyncMDNVerificationData/OriginalMDNOptions");
						var mdnStuff = sSetInMessage.au();
						if (mdnStuff !=null) {
							t(mdnStuff);
						}
					} else {
						String errorMessage = "The AysncMDNInfoDir was set, but the file corresponding to the incoming message could not be found. Please set " +
							"the OriginalContentMIC and OriginalMDNOptions and try again.";
						throw new ipe81dd(615,errorMessage);
					}
				} catch (System.Exception e) {
					throw new ipe81dd(614,ipe81dd.c(e));
				}
			}
			aqm += "[AS2Sender] VerifyReceipt called.\r\n";
			aqm += "[AS2Sender] AS2From: " + apq + "\r\n";
			aqm += "[AS2Sender] AS2To: " + apr + "\r\n";
			if (ark != null) {
				aqm += "[AS2Sender, InSitu] There is a current InSitu test. \r\n";
			} else {
				aqm += "[AS2Sender] There is not a current InSitu test.\r\n";
			}
			if (!(apy.Equals("")) && !apx.d()) {
				apx.b((ipe81ai)this);
			}
			if (ah(LogStatus)) {
				apx.a(".log","MDN verification requested.\r\n");
				apx.a(".log","Original message Id: " + n.b() + "\r\n");
				if (ay() != null && !ay().Equals("")) {
					apx.a(".log","Original message MIC: " + ay() + "\r\n");
				}
				apx.a(".log","MDN Options: " + apu + "\r\n");
			}
			try {
				this.verifyReceipt(true);
				if (ah(LogStatus)) {
					apx.a(".log","The receipt was successfully verified.");
				}
			} catch (System.Exception error) {
				if (ah(LogErrors)) {
					apx.a(".err","FAILURE: " + ipe81dd.c(error));
				}
				if (ah(LogStatus)) {
					apx.a(".log","FAILURE: " + ipe81dd.c(error));
				}
				// ipe81dd errors are rethrown as they are; other exceptions are wrapped.
				throw error is ipe81dd ? (ipe81dd)error : new ipe81dd(error);
			}
			return;
		}
		/// <summary>
		/// Appending a separator first keeps "/mdn2/file" from passing as inside "/mdn". For A_0
		/// "/mdn" and A_1 "/mdn/../x", the full path "/x" fails the prefix test.
		/// </summary>
		private static bool isWithinFolder(string A_0, string A_1) {
			string folder = Path.GetFullPath(A_0);
			if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !folder.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
				folder += Path.DirectorySeparatorChar;
			}
			return Path.GetFullPath(A_1).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
		}
		protected internal virtual ipe81gf a0() {
			return this.d(apr,apq);
		}
		/// <summary>
		/// Looks up the InSitu test for the pair of ids through ipe81db.a, which also appends its
		/// own notes to aqm.
		/// </summary>
		internal ipe81gf d(string A_0, string A_1) {
			return ipe81db.a(A_0,A_1,false,arl,ref aqm);
		}
		
		/// <summary>
		/// Builds an InSitu from the stored directories and looks up the test for this id pair;
		/// when the test names a certificate file in q, it is loaded from the request directory as
		/// aqd.
		/// </summary>
		private void prepareInSitu(){
			arl = new InSitu();
			arl.q(are);
			arl.n(arf);
			arl.c(arj);
			arl.i(arh);
			arl.j(ari);
			arl.s(arg);
			
			arl.f(ard);
			
			ark = a0();
			if (ark != null) {
				aqm += "[AS2Sender, InSitu] Found an InSitu test request.\r\n";
			
				if (ark.q != null && ark.q != "") {
					aqd = new ipe81i(Path.Combine(arf,ark.q));
				}
			}
			return;
		}
		/// <summary>
		/// Builds an MDN from ipe81gy's d() and c() and loads it through a(ipe81at), with the same
		/// checks.
		/// </summary>
		public virtual void ap() {
			ipe81gy localCertificate = new ipe81gy();
			this.a(new ipe81at(localCertificate.d(),localCertificate.c()));
			return;
		}
		
		public static string a(string A_0, string A_1, string A_2){
			return A_0.Replace(A_1, A_2);
		}
		/// <summary>
		/// Unfolds continuation lines: CRLF followed by a space or tab is reduced to the space or
		/// tab. For example, "Content-Type: a;\r\n b" becomes "Content-Type: a; b".
		/// </summary>
		public static string i(string A_0){
			var tempString = a(A_0,"\r\n "," ");
			tempString = a(tempString,"\r\n\t","\t");
			return tempString;
		}
		/// <summary>
		/// Produces a quoted-string when a space, backslash or double quote occurs; for example,
		/// a"b becomes "a\"b" and my id becomes "my id".
		/// </summary>
		public static string e(string value){
			if (value==(null) || value.Length==0) return value;
			int pos1 = value.IndexOf(" ");
			int pos2 = value.IndexOf("\\");
			int pos3 = value.IndexOf("\"");
			// No quoting needed.
			if (pos1==-1 && pos2==-1 && pos3==-1) {
				return value;
			}
			// Some escaping needed.
			var strTemp = a(value,"\\","\\\\");
				strTemp = a(strTemp,"\"","\\\"");
			return "\"" + strTemp + "\"";
		}
		/// <summary>
		/// Reverses e() for values starting with a double quote: it drops the surrounding quotes,
		/// then turns \" into " and \\ into \. For example, "a\"b" becomes a"b.
		/// </summary>
		public static string c(string value){
			if (value==(null) || value.Length==0) return value;
			// Not a quoted-string
			if (value[0]!='"') return value;
			string returnString;
			bool hasTrailingQuote = value[value.Length - 1]=='"';
			returnString = value.Trim();
			if (hasTrailingQuote) {
				returnString = ipe81bl.a(returnString,1,returnString.Length - 1);
			} else {
				returnString = ipe81bl.a(returnString,1,returnString.Length);
			}
			returnString = a(returnString,"\\\"","\"");
			returnString = a(returnString,"\\\\","\\");
			return returnString;
		}
		
		/// <summary>
		/// Virtual so a subclass can change the originator and recipient shown in the outgoing log.
		/// </summary>
		protected internal virtual string ar(){
			return apq;
		}
		protected internal virtual string @as(){
			return apr;
		}
		private void logOutgoing(bool A_0, bool A_1, bool A_2){
			if (ah(LogStatus)) {
				if (!(b6()).Equals("")) {
					apx.a(".log","OUTGOING TRANSMISSION TO " + b6() + "\r\n");
				}
				apx.a(".log","Originator: " + ar() + "\r\n");
				apx.a(".log","Recipient: " + @as() + "\r\n");
				apx.a(".log","Signature: " + (A_0 ? "on" : "off") + "\r\n");
				apx.a(".log","Encryption: " + (A_1 ? "on" : "off") + "\r\n");
				apx.a(".log","Compression: " + (A_2 ? "on" : "off") + "\r\n");
				apx.a(".log","File Name: " + apm.d() + "\r\n");
				apx.a(".log","MDN Requested: ");
				// Synchronous means a receipt is requested with no delivery URL; asynchronous
				// means both are set.
				if (!apt.Equals("") && (l).Equals("")) {
					apx.a(".log","Synchronous\r\n");
				} else {
					if (!(apt.Equals(""))) {
						apx.a(".log","Asynchronous: " + l + "\r\n");
					} else {
						apx.a(".log","None\r\n");
					}
				}
				if (!(apt.Equals(""))) {
					apx.a(".log","MDN Signature: " + (apu.ToLower().IndexOf("signed-receipt-protocol") != -1 ? "on" : "off"));
				}
			}
			return;
		}
		private void logVerified(){
			if (ah(LogStatus)) {
				if (!(apt.Equals("")) && (l).Equals("")) {
					if (apu.ToLower().IndexOf("signed-receipt-protocol") != -1) {
						apx.a(".log","The MDN was signed and was successfully verified.");
					} else {
						apx.a(".log","The MDN was successfully verified.");
					}
				} else {
					if (!(l).Equals("")) {
						apx.a(".log","Verification of receipt is pending an asynchronous MDN.");
					}
				}
			}
		}
		/// <summary>
		/// Dispatches named settings. requested.c() true is a read and returns the value; otherwise
		/// the value is stored and "" is returned. Unknown names go to the base class.
		/// </summary>
		protected internal override string ez(ipe81dn requested) {
			if (requested.a("AS2Version")) {
				if (requested.c()) {
					return aw();
				} else {
					aa(requested.g());
				}
			} else
			if (requested.a("AuthScheme")) {
				if (requested.c()) {
					return "" + bs();
				} else {
					g(requested.b());
				}
			} else
			if (requested.a("BinarySignature")) {
				if (requested.c()) {
					return "" + binarySignature;
				} else {
					binarySignature = requested.e();
				}
			} else if (requested.a("Data-Dir")) {
				are = requested.g();
			}
			else
			if (requested.a("DebugInfo")) {
				return aqm;
			} else
			if (requested.a("AcceptAnySignerCert")) {
				if (requested.c()) {
					return "" + aq();
				} else {
					b(requested.e());
				}
			} else
			if (requested.a("FollowRedirects")) {
				if (requested.c()) {
					return "" + bt();
				} else {
					h(requested.b());
				}
			} else
			if (requested.a("From")) {
				if (requested.c()) {
					return bc();
				} else {
					al(requested.a());
				}
			} else
			if (requested.a("GetSSLUrl")) {
				if (requested.c()) {
					return "";
				} else {
					av(requested.a());
				}
			} else
			if (requested.a("InSitu-Archive-Dir")) {
				ari = requested.g();
			} else
			if (requested.a("InSitu-File")) {
				// Builds a fresh InSitu from the directories stored so far, so those must be set
				// before InSitu-File.
				arl = new InSitu();
				arl.f(ard);
				arl.q(are);
				arl.n(arf);
				arl.c(arj);
				arl.i(arh);
				arl.j(ari);
				arl.s(arg);
				arl.d(requested.g());
				aqm += "[AS2Sender, InSitu] -- InSitu log info from parsing test: \r\n" + arl.ben;
			} else
			if (requested.a("InSitu-Log-Dir")) {
				arg = requested.g();
			} else
			if (requested.a("InSitu-MyId")) {
				ard = requested.g();
			} else
			if (requested.a("InSitu-Originator")) {
				return arl.f();
			} else
			if (requested.a("InSitu-Payload-Dir")) {
				arj = requested.g();
			} else
			if (requested.a("InSitu-Recipient")) {
				return arl.a();
			} else
			if (requested.a("InSitu-Request-Dir")) {
				arf = requested.g();
			} else
			if (requested.a("InSitu-Start")) {
				aqm += "[AS2Sender, InSitu] Starting InSitu test.";
				if (arl == null) {
					throw new ipe81dd(0,"InSituInfo is null.");
				}
				return arl.a(this);
			} else
			if (requested.a("InSitu-Status-Dir")) {
				arh = requested.g();
			} else
			if (requested.a("LogOptions")) {
				if (requested.c()) {
					return ax();
				} else {
					ak(requested.g().ToLower());
				}
			} else
			if (requested.a("Password")) {
				if (requested.c()) {
					return base.am();
				} else {
					r(requested.a());
				}
			} else
			if (requested.a("PostToFile")) {
				if (requested.c()) {
					return "";
				} else {
					this.postToFile(requested.g());
				}
			} else
			if (requested.a("SignatureAlgorithm")) {
				if (requested.c()) {
					return apw;
				} else {
					ag(requested.a());
				}
			} else
			if (requested.a("Subject")) {
				if (requested.c()) {
					return ak();
				} else {
					ae(requested.a());
				}
			} else
			if (requested.a("UseCryptoAPI")) {
				return smime.a(requested);
			} else
			if (requested.a("User")) {
				if (requested.c()) {
					return base.an();
				} else {
					s(requested.a());
				}
			}
			else
			if (requested.a("UserAgent")) {
				if (requested.c()) {
					return cf();
				} else {
					ax(requested.a());
				}
			} else
			if (requested.a("EncodeToTempDir")) {
				if (requested.c()) {
					return aqw;
				} else {
					aqw = requested.a();
				}
			}
			else return base.ez(requested);
			return "";
		}
		/// <summary>
		/// Wraps the payload and each attachment in a multipart/related body. The payload is the
		/// first part, with an attachment disposition and apm's content type, or
		/// application/octet-stream when none is set. Each part gets Content-ID
		/// "&lt;mime-part-i&gt;", and m records the boundary, start part and type for later
		/// headers. The payload stream is closed in the finally block even on failure.
		/// </summary>
		private nsoftware.core.j2cs.ipe81c buildMultipart(nsoftware.core.j2cs.ipe81c A_0) {
			if (A_0 == null) {
				throw new ipe81dd(613,"EDI Data not specified.");
			}
			byte[] newSignature = null;
			try {
				var contentPart = new ipe81c0(A_0);
				contentPart.m("attachment; name=\"" + apm.d() + "\"; filename=\"" + apm.d()  + "\"");
				if (apm.b() != null && !apm.b().Equals("")) {
					contentPart.p(apm.b());
				} else {
					contentPart.p("application/octet-stream");
				}
				var mimePart = mimeBuilder.h();
				mimePart.Clear();
				mimePart.a((System.Object)contentPart);
				for (int i = 0; i < attachments.a(); i++) {
					ipe81im temp = (ipe81im)attachments.b(i);
					var pPart = new ipe81c0();
					pPart.k(temp.d());
					pPart.o(temp.c());
					var tempString = temp.a();
					if (tempString != null && tempString.Length > 0) {
						pPart.p(temp.a());
					}
					mimePart.a((System.Object)pPart);
				}
				// Every part, payload included, gets the same numbering and encoding, with index 0
				// always the payload.
				for (int i = 0; i < mimePart.a(); i++) {
					var pPart = (ipe81c0)mimePart.b(i);
					pPart.j("");
					pPart.g("<mime-part-" + i + ">");
					if (aqq) {
						pPart.a(2);
					} else {
						pPart.a(4);
					}
				}
				mimeBuilder.s();
				m = "multipart/related;  boundary=\"" + mimeBuilder.w() + "\";  start=\"" + contentPart.k() + "\";  type=\"" + contentPart.j() + "\"";
				newSignature = mimeBuilder.a();
			} finally {
				try {
					A_0.d3();
				} catch (System.IO.IOException) {
				}
				mimeBuilder.f();
			}
			// A leading CRLF in the built body is skipped, so a body starting "\r\n--boundary" is
			// returned from "--boundary".
			int bodyStart = 0;
			if (newSignature[0] == '\r' && newSignature[1] == '\n') {
				bodyStart = 2;
			}
			return new nsoftware.core.j2cs.ipe81f(newSignature,bodyStart,(newSignature.Length - bodyStart));
		}
		/// <summary>
		/// Resolves template tokens: "AS2To" gives apr, and "MessageId" gives aqg in braces without
		/// angle brackets, so "&lt;abc@x&gt;" becomes "{abc@x}". It returns false for any other
		/// token.
		/// </summary>
		public virtual bool cg(nsoftware.core.j2cs.ipe81j A_0, string A_1){
			if (ipe81bl.c(A_1,"AS2To")){
				A_0.a(apr);
			}
			else if(ipe81bl.c(A_1,"MessageId")){
				String before = aqg;
				int temp1 = 0;
				if(before.Length > 0 && before[0] == '<') {
					temp1 = temp1 + 1;
				}
				int temp2 = before.Length;
				if(temp2 > temp1 && before[temp2-1] == '>') {
					temp2 = temp2 - 1;
				}
				A_0.a("{" + ipe81bl.a(before,temp1,temp2) + "}");
			}
			else return false;
			return true;
		}
		/// <summary>
		/// Encodes the outgoing request body into A_0 and leaves the final headers in aqs. Sending
		/// is left to the caller: ai() and postToFile both call this first.
		/// </summary>
		public void d(nsoftware.core.j2cs.ipe81c A_0){
			a7(null);
			aqm += "[ --- CAS2Sender --- ]\r\n";
			aqm += " AS2From = " + apq + "\r\n";
			aqm += " AS2To = " + apr + "\r\n";
			aqm += " URL: " + b6() + "\r\n";
			if (!(apy.Equals(""))) {
				apx.b((ipe81ai)this);
			} else {
				apx.c();
			}
			if (!am.Equals("")) {
				if (apq.Equals("")) {
					throw new ipe81dd(651,"You must set AS2From before posting.");
				}
			}
			if (!an.Equals("")) {
				if (apr.Equals("")) {
					throw new ipe81dd(651,"You must set AS2To before posting.");
				}
			}
			// In an InSitu test, an upload file is written for each listed entry before encoding.
			if (ark != null) {
				if (ark.y.b != null) {
					for (int i = 0; i < ark.y.b.Count; i++) {
						ipe81i2 temp = (ipe81i2)ark.y.b[i];
						this.a("",temp,false);
					}
				}
			}
			// Payload priority is apm's stream, then its bytes, then its file; an unopenable file
			// throws 303.
			nsoftware.core.j2cs.ipe81c postData = apm.e();
			if (postData == null) {
				if (apm.a() != null && apm.a().Length > 0) {
					postData = new nsoftware.core.j2cs.ipe81f(apm.a());
				} else if (apm.c()!=null && apm.c().Length>0) {
					try {
						postData = new nsoftware.core.j2cs.ipe81b(apm.c());
					} catch(System.IO.IOException e) {
						 String message = "Could not open EDI data file: " + ipe81dd.c(e);
						 throw new ipe81dd(e,303,message);
					}
				}
			}
			try {
				if (attachments.a() > 0) {
					postData = buildMultipart(postData);
				}
				// Both choices must precede encoding, because encodeData passes apw and the MIC
				// flags to smime.
				chooseSignatureAlgorithm();
				chooseMicAlgorithms();
				base.b((byte[])null);
				base.a(0L);
				// Keeps a repeated send with unchanged settings from reusing the previous
				// Message-Id.
				if (lastMessageId.Equals(aqg)) {
					refreshMessageId();
				}
				lastMessageId = aqg;
				// Must run before az so the four routed headers reach the base setters instead of
				// the header block.
				applyCustomHeaders();
				aqs = az();
				bool encryptData = a5() != null && !au().Equals("");
				bool signData = al() != null;
				bool compressData = a7() == 1;
				aqm += "[AS2Sender] Sign: " + signData + " Encrypt: " + encryptData + " Compress: " + compressData + "\r\n";
				if (apx.d()) {
					this.logOutgoing(signData,encryptData,compressData);
				}
				// Payload logging tees the data read from the payload into the log's .dat file.
				if (ah(LogPayload)) {
					nsoftware.core.j2cs.ipe81p temp1 = new nsoftware.core.j2cs.ipe81p(apx.e() + ".dat");
					try {
						nsoftware.core.j2cs.ipe81k temp2 = new nsoftware.core.j2cs.ipe81k(temp1,false);
						postData = new ipe81ku(postData,temp2);
					} catch(System.IO.IOException e) {
						 String message = "Unable to write log file " + temp1.k() + ": " + ipe81dd.c(e);
						 throw new ipe81dd(701,message);
					}
				}
				// Request logging tees the output into .req.temp, and the headers are written
				// afterwards, because aqs is only complete once encoding is done.
				if (ah(LogRequest)) {
					nsoftware.core.j2cs.ipe81p temp1 = new nsoftware.core.j2cs.ipe81p(apx.e() + ".req.temp");
					try {
						nsoftware.core.j2cs.ipe81k temp2 = new nsoftware.core.j2cs.ipe81k(temp1,false);
						A_0 = new TeeOutputStream(A_0,temp2);
					} catch(System.IO.IOException e) {
						String message = "Unable to write log file " + temp1.k() + ": " + ipe81dd.c(e);
						throw new ipe81dd(701,message);
					}
				}
				// With no signing, encryption or compression, the payload is copied as is through
				// a HashingInputStream. Its digest becomes sha1Mic and md5Mic is cleared, so only
				// a sha1 MIC in the receipt can match.
				if (!signData && !encryptData && !compressData) {
					HashingInputStream temp = new HashingInputStream(new ipe81j7(),postData);
					if (aqq) {
						ipe81fi temp1 = new ipe81fi(null,((ipe81cg)this).x);
						ipe81c0 temp2 = new ipe81c0();
						temp2.a(2);
						temp2.p(apm.b());
						temp2.a((nsoftware.core.j2cs.ipe81c)temp);
						temp1.h().a((System.Object)temp2);
						temp1.c(A_0);
						aqs += temp1.c();
					}
					else {
						byte[] buffer = new byte[4096];
						int ret = 0;
						try {
							while ((ret = temp.fj(buffer,0,buffer.Length))>0) {
								A_0.d1(buffer,0,ret);
							}
						} catch(System.IO.IOException) {
							 throw new ipe81dd(703,"Error processing EDI data.");
						}
						if (!(apm.d().Equals(""))) {
							aqs = aqs + "Content-Disposition: Attachment; filename=\"" + apm.d() + "\"" + ipe81cg.g;
						}
						if (m.Equals("")) {
							a7(apm.b());
						} else {
							a7(m);
						}
					}
					md5Mic = null;
					sha1Mic = ipe81bl.f(temp.b());
				} else {
					// The S/MIME headers returned by smime are unfolded and appended to the AS2
					// headers.
					this.encodeData(postData,A_0,signData,encryptData,compressData);
					aqs += i(smime.u());
				}
				// Writes .req as the headers, a separator and then the teed body, and deletes
				// .req.temp only after a full copy.
				if(ah(LogRequest)) {
					A_0 = ((TeeOutputStream)A_0).a();
					nsoftware.core.j2cs.ipe81k tempLog = null;
					nsoftware.core.j2cs.ipe81b logToFile = null;
					nsoftware.core.j2cs.ipe81p temp1 = new nsoftware.core.j2cs.ipe81p(apx.e() + ".req");
					nsoftware.core.j2cs.ipe81p temp2 = new nsoftware.core.j2cs.ipe81p(apx.e() + ".req.temp");
					bool okayToFile = false;
					try {
						tempLog = new nsoftware.core.j2cs.ipe81k(temp1,false);
						tempLog.d0(ipe81bl.e(aqs)); //header done
						tempLog.d0(ipe81cg.l);
						logToFile = new nsoftware.core.j2cs.ipe81b(temp2);
						byte[] buffer = new byte[4096];
						int ret = 0;
						while((ret = logToFile.fj(buffer,0,buffer.Length)) > 0) {
							tempLog.d1(buffer,0,ret);
						}
						okayToFile=true;
					} catch(System.IO.IOException e) {
						String message = "Unable to write log file " + temp1.k() + ": " + ipe81dd.c(e);
						throw new ipe81dd(701,message);
					} finally {
						if (tempLog != null) {
							try {
								tempLog.d3();
							} catch(System.IO.IOException) {
							}
						}
						if (logToFile != null) {
							try {
								logToFile.d3();
							} catch(System.IO.IOException) {
							}
						}
					}
					if (okayToFile) {
						temp2.l();
					}
				}
				try {
					A_0.d2();
				} catch(System.IO.IOException) {
					throw new ipe81dd(703,"Error processing EDI data.");
				}
			} finally {
				// Unwraps the payload-log tee so the original stream is the one closed.
				if(ah(LogPayload) && postData != null && postData is ipe81ku) {
					postData = ((ipe81ku)postData).a();
				}
				if (base.aa && postData != null) {
					try {
						postData.d3();
					} catch(System.IO.IOException) {
					}
				}
			}
			aqm += "[AS2Sender] Data was successfully processed with S/MIME.\r\n";
		}
		/// <summary>
		/// Returns the sink for the encoded request: a new temp file in aqw, recorded in aqx, or an
		/// in-memory ipe81d when aqw is empty.
		/// </summary>
		protected nsoftware.core.j2cs.ipe81c a4() {
			aqx = null;
			if (!(aqw == null || aqw.Length == 0)) {
				try {
					aqx = nsoftware.core.j2cs.ipe81p.a(aqw);
					return new nsoftware.core.j2cs.ipe81k(aqx,false);
				} catch (System.IO.IOException e) {
					String message = "Cannot create temporary file in \"" + aqw + "\"";
					throw new ipe81dd(e,751,message);
				}
			} else return new nsoftware.core.j2cs.ipe81d();
		}
		/// <summary>
		/// Flushes the finished sink and reopens it for reading: memory output as its bytes, or
		/// file output closed and reopened from aqx.
		/// </summary>
		public nsoftware.core.j2cs.ipe81c c(nsoftware.core.j2cs.ipe81c A_0){
			try {
				A_0.d2();
				if (A_0 is nsoftware.core.j2cs.ipe81d) {
					return new nsoftware.core.j2cs.ipe81f(((nsoftware.core.j2cs.ipe81d)A_0).c());
				} else {
					A_0.d3();
					return new nsoftware.core.j2cs.ipe81b(aqx);
				}
			} catch(System.IO.IOException e) {
				String message = "Cannot read data from temporary file \"" + aqx.i() + "\".";
				throw new ipe81dd(e,751,message);
			}
		}
		/// <summary>
		/// Writes the complete HTTP request, with Content-Length and headers from bb("POST")
		/// followed by the body, to a file instead of sending it. The temp file is removed in the
		/// finally block.
		/// </summary>
		private void postToFile(string A_0){
			var fileStream = a4();
			nsoftware.core.j2cs.ipe81c sendStream = null;
			try {
				d(fileStream);
				sendStream = this.c(fileStream);
				// Cleared so the outer finally doesn't close the sink again once c() has taken it
				// over.
				fileStream = null;
				nsoftware.core.j2cs.ipe81k vOutputStream = null;
				try {
					a0("Content-Length: " + sendStream.fh() + ipe81cg.g + aqs);
					var fileToWrite = new nsoftware.core.j2cs.ipe81p(A_0);
					vOutputStream = new nsoftware.core.j2cs.ipe81k(fileToWrite);
					vOutputStream.d0(bb("POST"));
					byte[] buffer = new byte[4096];
					int ret = 0;
					while ((ret = sendStream.fj(buffer,0,buffer.Length)) > 0) {
						vOutputStream.d1(buffer,0,ret);
					}
				} catch (System.Exception e) {
					throw new ipe81dd(614,ipe81dd.c(e));
				} finally {
					try {
						sendStream.d3();
					} catch(System.IO.IOException) {
					}
					if (vOutputStream != null) {
						try {
							vOutputStream.d3();
						} catch(System.IO.IOException) {
						}
					}
				}
			} finally {
				if (fileStream != null) {
					try {
						fileStream.d3();
					} catch(System.IO.IOException) {
					}
				}
				if (aqx != null) {
					aqx.l();
					aqx = null;
				}
			}
			return;
		}
		/// <summary>
		/// Encodes the message through d(), then posts it with sendData; the temp file in aqx is
		/// always deleted afterwards.
		/// </summary>
		public void ai(){
			var fileStream = a4();
			nsoftware.core.j2cs.ipe81c sendStream = null;
			try {
				d(fileStream);
				sendStream = this.c(fileStream);
				fileStream = null;
				try {
					this.sendData(sendStream);
				} finally {
					try {
						sendStream.d3();
					} catch(System.IO.IOException) {
					}
				}
			} finally {
				if (fileStream != null) {
					try {
						fileStream.d3();
					} catch(System.IO.IOException) {
					}
				}
				if (aqx != null) {
					aqx.l();
					aqx = null;
				}
			}
			return;
		}
		/// <summary>
		/// Posts the encoded request and verifies the reply. Errors are passed to ee rather than
		/// thrown; the finally block then logs any error recorded in u, writes InSitu failure files
		/// if nothing was transmitted, and always calls d8().
		/// </summary>
		private void sendData(nsoftware.core.j2cs.ipe81c A_0){
			bool transmitted = false;
			if (ark != null) {
				arb = new ipe81eq();
			}
			arc = new ipe81eq();
			try {
				f(A_0);
				a0(aqs);
				// With both an info directory and an asynchronous receipt URL, the MIC and options
				// are saved in a small XML file named after the message id, which a8 reads when
				// the receipt arrives.
				if (!(af()).Equals("") && !(a3()).Equals("")) {
					nsoftware.core.j2cs.ipe81j temp1 = new nsoftware.core.j2cs.ipe81j();
					temp1.a("<AsyncMDNVerificationData>\n");
					temp1.a("<OriginalContentMIC>" + ay() + "</OriginalContentMIC>\n");
					temp1.a("<OriginalMDNOptions>" + a6() + "</OriginalMDNOptions>\n");
					temp1.a("</AsyncMDNVerificationData>\n");
					nsoftware.core.j2cs.ipe81p temp2 = new nsoftware.core.j2cs.ipe81p(af(),at());
					byte[] temp3 = ipe81bl.e(temp1.a());
					nsoftware.core.j2cs.ipe81k temp4 = null;
					try {
						temp4 = new nsoftware.core.j2cs.ipe81k(temp2);
						temp4.d1(temp3,0,temp3.Length);
					} catch(System.IO.IOException e) {
						throw new ipe81dd(e,614,ipe81dd.c(e));
					} finally {
						try {
							if (temp4 != null) {
								temp4.d3();
							}
						} catch(System.IO.IOException) {
						}
					}
				}
				az(b6());
				if (ah(LogStatus)) {
					apx.a(".log","\r\nTransmission was successful.\r\n");
				}
				if (ark != null) {
					transmitted = true;
					this.a("",ark.y.a,false);
					if (ark.y.c != null) {
						this.a("",(ipe81ks)ark.y.c,false);
					}
				}
				// Builds the receipt from the reply data and verifies it as a synchronous reply
				// (A_0 false).
				n = new ipe81at(cb(),ch());
				this.verifyReceipt(false);
				if (apx.d()) {
					this.logVerified();
				}
			} catch (System.Exception error) {
				ee(new ipe81dd(error));
			} finally {
				if (((ipe81cg)this).u != null) {
					var errorString = ((ipe81cg)this).u.b();
					aqm += "[AS2Sender] ERROR: " + errorString + "\r\n";
					if (apx.d()) {
						if (ah(LogStatus)) {
							apx.a(".log","\r\n\r\nFAILURE: " + errorString);
						}
						if (ah(LogErrors)) {
							apx.a(".err","FAILURE: " + errorString);
						}
					}
					if (ark != null && !transmitted) {
						if (ark.y.b != null) {
							for (int i = 0; i < ark.y.b.Count; i++) {
								ipe81i2 temp = (ipe81i2)ark.y.b[i];
								this.a(errorString,temp,false);
							}
						}
						if (ark.y.c != null) {
							this.a(errorString,(ipe81ks)ark.y.c,false);
						}
						this.a(errorString,ark.ac,false);
						aqm += "[AS2Sender, InSitu] Results of moving file: " + arl.a(ark);
					}
				}
				d8();
			}
			return;
		}
		
		/// <summary>
		/// Lets a caller set the InSitu test entry and context directly, without a lookup by ids.
		/// </summary>
		public void a(ipe81gf A_0){
			 ark = A_0;
		}
		
		public void a(InSitu A_0){
			arl = A_0;
		}
		
		/// <summary>
		/// Writes one InSitu status or upload file. The name is arl.b() + A_1.b, plus "_send" when
		/// both ids are equal and non-empty, then ".uld" for ipe81i2 entries, ".sts" when A_2 is
		/// true, or "_P.sts"/"_N.sts" for an empty or non-empty message. For example, prefix
		/// "out/", b "T1", a non-ipe81i2 entry, A_2 false and an empty message give "out/T1_P.sts".
		/// </summary>
		protected void a(string A_0, ipe81ks A_1, bool A_2){
			var tempString = arl.b();
			byte[] data;
			// Entries of kind ipe81cn.b are written only when there is a message to record.
			if (A_1.a == ipe81cn.b) {
				if (A_0.Equals("")) {
					return;
				}
			}
			tempString += A_1.b;
			if (apq.Equals(apr) && !apq.Equals("")) {
				tempString += "_send";
			}
			if (A_1 is ipe81i2) {
				tempString = tempString + ".uld";
			} else if (A_2) {
				tempString = tempString + ".sts";
			} else {
				tempString = tempString + ((A_0).Equals("")?"_P.sts":"_N.sts");
			}
			// Upload files hold arb's captured bytes for kind ipe81cn.d. Otherwise they hold the
			// payload file at position b-1 of ark.v when several are listed, or apm's bytes or
			// file.
			if (A_1 is ipe81i2 && !A_2) {
				if (((ipe81i2)A_1).a == ipe81cn.d) {
					data = arb.e();
				} else if (ark.v.Count > 1) {
					try {
						ipe81i2 edi = (ipe81i2)A_1;
						int index = edi.b - 1;
						var file = (string)ark.v[index];
						
						var fileOut = new FileStream(Path.Combine(arj,file),FileMode.Open,FileAccess.Read);
						
						data = new byte[fileOut.Length];
						fileOut.Read(data,0,(int)fileOut.Length);
						fileOut.Close();
					} catch {
						data = null;
					}
				} else if (apm.a() != null && apm.a().Length > 0) {
					data = apm.a();
				} else if (apm.c() != null) {
					var fileOut = new FileStream(apm.c(),FileMode.Open,FileAccess.Read);
					
					data = new byte[fileOut.Length];
					fileOut.Read(data,0,(int)fileOut.Length);
					fileOut.Close();
				} else {
					data = null;
				}
			} else if (A_1 is ipe81i2 && A_2 && !verifyingReceipt) {
				if (((ipe81i2)A_1).a == ipe81cn.d) {
					data = arc.e();  
				} else {
					data = ipe81bl.e(n.d());
				}
			} else if (A_1 is ipe81i2 && A_2 && verifyingReceipt) {
				var temp7 = new ipe81eq();
				if (((ipe81i2)A_1).a == ipe81cn.d) {
					temp7.d(ipe81bl.e(n.c() + "\r\n"));
				}
				temp7.d(n.h());
				data = temp7.e();
			} else {
			   data = ipe81bl.e(A_0);
			}
			
			// Null data means no file is created; an existing file is overwritten.
			if (data != null) {
				var fileOut = new FileStream(tempString,FileMode.Create,FileAccess.Write,FileShare.None);
				fileOut.Write(data,0,data.Length);
				fileOut.Close();
			}
			return;
		}
		/// <summary>
		/// Tokens that ah() looks for as substrings of logOptions; "all" enables every category.
		/// </summary>
		private static string LogAll = "all";
		private static string LogStatus = "status";
		private static string LogErrors = "errors";
		private static string LogRequest = "request";
		private static string LogPayload = "payload";
		private static string LogMdn = "mdn";
		/// <summary>
		/// Value sent in the EDIINT-Features header by az.
		/// </summary>
		private static string EdiintFeatures = "multiple-attachments";
	}
}
