/*
 * Receives an HTTP post of multipart form fields, pulls out the sender, recipient, input format
 * and input data, and runs the input data through the security object to check signatures and
 * decrypt. It then builds an acknowledgement receipt and writes it to the current HTTP response.
 * af drives the work: m reads, splits and parses the request, logs it and unwraps the security
 * layers, and ah then builds the receipt. al sends the receipt and is called separately. The
 * request fields are shared state: aup holds the request headers, auq the body, aua the request
 * status and o/p the outgoing receipt, and headersPending records whether aup and auq still need
 * splitting and checking.
 */
namespace nsoftware.core {
	using System;
	using j2cs;
	using System.Drawing.Printing;
	using System.Web;
	using System.Security.Cryptography.X509Certificates;
	internal class ipe81g2 : ipe81y, ipe81ai {
		public String atr = "";
		public String ats = "";
		public String att = "";
		public String atu = "";
		public String atv = "";
		public String atw = "";
		public String atx = "";
		public String aty = "";
		public String atz = "";
		public String aua = "";
		/// <summary>
		/// Progress messages from x and ai are appended here; nothing in this class clears it.
		/// </summary>
		private String traceLog = "";
		public String auc = "";
		private j2cs.ipe81g formFields = new j2cs.ipe81g();
		private byte[] inputData = ipe81cg.la;
		public byte[] o = ipe81cg.la;
		public String p = "";
		/// <summary>
		/// True while aup/auq have not yet been split and checked; setting either through c or a
		/// makes it true again, so the next ai call redoes the split.
		/// </summary>
		private Boolean headersPending = true;
		private Boolean parseForm = true;
		public String aue = "";
		public String t = "";
		public String auf = "";
		private Boolean logPost = false;
		protected internal ipe81ap aug = new ipe81ap();
		private String encryptionType = "";
		private String signatureType = "";
		private byte[] rawData = ipe81cg.la;
		private String inputDataInfo = "";
		private String inputDataHeaders = "";
		private String receiptSecuritySelection = "";
		private byte[] ediData = ipe81cg.la;
		private String contentType = "";
		/// <summary>
		/// Raw request headers (aup) and body (auq); when aup is empty, SplitHeaders fills it from
		/// the start of auq.
		/// </summary>
		protected internal String aup = "";
		protected internal byte[] auq = ipe81cg.la;
		private ipe81w owner = null;
		private ipe81el security = null;
		/// <summary>
		/// ownerObject is kept only when it is an ipe81w; otherwise owner stays null.
		/// </summary>
		public ipe81g2(Object ownerObject, Object parent) : base( parent) {
			if (ownerObject is ipe81w) {
				owner = (ipe81w)ownerObject;
			}
			security=new ipe81el(parent);
		}
		public String au() {
			return atr;
		}
		public String ak() {
			return ats;
		}
		public String z() {
			return att;
		}
		public String aq() {
			return atv;
		}
		public String ab() {
			return encryptionType;
		}
		public byte[] an() {
			// Returns an empty array rather than null so callers can read the EDI data without a
			// null check.
			return ((ediData == null) ? ipe81cg.la : ediData);
		}
		public String am() {
			return atw;
		}
		public String aa() {
			return aug.e();
		}
		public String ce() {
			return t;
		}
		public void m(String value) {
			t = value;
		}
		public void cf(String value) {
			auf = value;
		}
		public byte[] y() {
			return o;
		}
		public String az() {
			return p;
		}
		public String ay() {
			return aty;
		}
		public void i( String value) {
			aty = value;
		}
		public String u() {
			return atu;
		}
		public void e( String value) {
			atu = value;
		}
		public String s() {
			return security.j();
		}
		public void l(String value) {
			security.a(value);
		}
		public byte[] ac() {
			return ((auq == null) ? ipe81cg.la : auq);
		}
		public void a(byte[] value) {
			headersPending = true;
			auq = value;
		}
		public String ae() {
			return aup;
		}
		public void c(String value) {
			headersPending = true;
			aup = value;
		}
		public String ag() {
			return atz;
		}
		public String ad() {
			return aua;
		}
		public void j( String value) {
			aua = value;
		}
		public String ap() {
			return signatureType;
		}
		public String aw() {
			return auc;
		}
		public void k( String value) {
			auc = value;
		}
		public j2cs.ipe81g ax() {
			return formFields;
		}
		public void b( String name,  String value) {
			security.a(name, value);
		}
		/// <summary>
		/// Answers only the "TransactionId" name, as matched by ipe81bl.c, with auc; any other name
		/// returns false so the caller can try elsewhere.
		/// </summary>
		public virtual bool cg(j2cs.ipe81j result, String name) {
			if (ipe81bl.c(name, "TransactionId")) {
				result.a(auc);
			} else {
				return false;
			}
			return true;
		}
		/// <summary>
		/// An empty t calls aug.c and skips logging. Otherwise aug.b(this) runs first, then the
		/// headers and body go to ".log" between markers, and to ".post" as well when logPost is
		/// set.
		/// </summary>
		private void LogRequest() {
			if (t.Equals("")) {
				aug.c();
				return;
			}
			aug.b(this);
			aug.a(".log", "\r\n---BEGIN REQUEST---\r\n");
			aug.a(".log", aup + "\r\n");
			aug.a(".log", auq);
			if (logPost) {
				aug.a(".post", aup + "\r\n");
				aug.a(".post", auq);
			}
			aug.a(".log", "\r\n---END REQUEST---\r\n");
		}
		/// <summary>
		/// Runs only when aug.d() is true. Data up to 1,000,000 bytes is logged whole. For example,
		/// 2,500,000 bytes logs only the first 10,000 plus a note giving both lengths. The full
		/// data always goes to ".dat".
		/// </summary>
		private void LogEdiData() {
			byte[] truncated;
			if (!aug.d()) {
				return;
			}
			if (!((signatureType == null) || signatureType.Equals(""))) {
				aug.a(".log", "\r\nSignature: " + signatureType + "\r\n");
			}
			if (!((encryptionType == null) || encryptionType.Equals(""))) {
				aug.a(".log", "\r\nEncryption: " + encryptionType + "\r\n");
			}
			aug.a(".log", "\r\n---BEGIN EDI DATA---\r\n");
			if (ediData.Length <= 1000000) {
				aug.a(".log", ediData);
			} else {
				truncated = new byte[10000];
				j2cs.ipe81o.a(ediData, 0, truncated, 0, truncated.Length);
				aug.a(".log", truncated);
				aug.a(".log", "\r\n\r\nEDI data truncated at " + truncated.Length + " bytes. Full length was " + ediData.Length + " bytes. Please see the .dat file for the full data.");
			}
			aug.a(".dat", ediData);
			aug.a(".log", "\r\n---END EDI DATA---\r\n");
		}
		private void LogError( String message) {
			if (!aug.d()) {
				return;
			}
			aug.a(".err", "\r\nERROR: " + message + "\r\n");
			aug.a(".log", "\r\nERROR: " + message + "\r\n");
		}
		private void LogResponse() {
			if (!aug.d()) {
				return;
			}
			aug.a(".log", "\r\n---BEGIN RESPONSE---\r\n");
			aug.a(".log", p + "\r\n");
			aug.a(".log", o);
			aug.a(".log", "\r\n---END RESPONSE---\r\n");
		}
		/// <summary>
		/// The reader hands back the body and headers separately, so headersPending is cleared and
		/// ai will not try to split them again.
		/// </summary>
		public void x() {
			ipe81gy reader = new ipe81gy();
			traceLog += "[GISBReceiver] Reading request.\r\n";
			headersPending = false;
			auq = reader.c();
			aup = reader.d();
			traceLog += "[GISBReceiver] Finished reading request.\r\n";
		}
		private String GetHeader( String name,  Boolean unused) {
			return ipe81ew.a(aup, name);
		}
		private void CheckContentType(Boolean unused) {
			contentType = GetHeader("Content-Type", unused);
			if (contentType.ToLower().Equals("multipart/form-data")) {
				throw new ipe81dd(703, "Post does not appear to be a valid GISB post.");
			}
		}
		/// <summary>
		/// The response is logged before the null check, so a missing receipt is still logged.
		/// Headers come from parsing p with ipe81fu, and Content-Length is taken from o. Every
		/// failure is logged. ipe81dd errors are rethrown unchanged, and any other exception
		/// becomes error 771.
		/// </summary>
		public void al() {
			try {
				HttpContext context = HttpContext.Current;
				if (context==null) {
					throw new ipe81dd(721, "There is no HTTP environment in which to send a response.");
				}
				HttpResponse response = context.Response;
				LogResponse();
				if (o == null) {
					throw new ipe81dd(705, "There is no response to send.");
				}
				ipe81fu headers = new ipe81fu();
				headers.c(p);
				headers.c();
				for (int i = 0; i < headers.b();i++ ) {
					response.AddHeader(headers.a(i), headers.b(i));
				}
				response.AddHeader("Content-Length", "" + o.Length);
				response.BinaryWrite(o);
				response.Flush();
				response.Close();
			} catch (Exception ex) {
				LogError(ipe81dd.c(ex));
				if (ex is ipe81dd) {
					throw (ipe81dd)ex;
				} else {
					String message = "Exception: " + ipe81dd.c(ex);
					throw new ipe81dd(771, message);
				}
			}
		}
		/// <summary>
		/// Does nothing when headers already exist. Otherwise auq is parsed as a whole message: its
		/// header block moves into aup and the rest stays in auq. Any parse failure is reported as
		/// 702.
		/// </summary>
		private void SplitHeaders() {
			ipe81kn parsed;
			if (!aup.Equals("")) {
				return;
			}
			if (auq == null) {
				throw new ipe81dd(704, "No message to process.");
			}
			try {
				parsed = new ipe81kn(auq);
				aup = parsed.asf;
				auq = parsed.b;
			} catch (Exception) {
				throw new ipe81dd(702, "Request does not contain headers, or the headers could not be parsed.");
			}
		}
		public void ai() {
			EnsureRequest();
			if (headersPending) {
				SplitHeaders();
				CheckContentType(false);
				headersPending = false;
			}
			traceLog += "[GISBReceiver] Finished parsing headers.\r\n";
		}
		/// <summary>
		/// The request is read from the live HTTP request only when no body was supplied; a body
		/// that is still empty after that raises 704.
		/// </summary>
		private void EnsureRequest() {
			if (auq == null || auq.Length == 0) x();
			if (auq == null || auq.Length == 0) throw new ipe81dd(704, "No request specified.");
		}
		/// <summary>
		/// Example: name "name" in text `form-data; name="from"` finds `name="` at index 11, so
		/// start = 11 + 4 + 2 = 17. The closing quote is at 21, and the result is ipe81bl.a(text,
		/// 17, 21). A missing name or closing quote gives "".
		/// </summary>
		private String GetQuotedAttribute( String name,  String text) {
			Int32 nameIndex = text.IndexOf(name+"=\"");
			if (nameIndex == -1) return "";
			Int32 start = nameIndex+name.Length+2;
			Int32 end = text.IndexOf("\"", start);
			if (end == -1) return "";
			return ipe81bl.a(text, start, end);
		}
		/// <summary>
		/// Clears the results of any earlier parse, sets the version in att back to "1.4", and
		/// makes a new transaction id on every call.
		/// </summary>
		private void Reset() {
			o = null;
			p = "";
			atv = "";
			encryptionType = "";
			signatureType = "";
			atr = "";
			ats = "";
			atv = "";
			inputData = null;
			atw = "";
			aty = "";
			atx = "";
			atz = "";
			receiptSecuritySelection = "";
			formFields.Clear();
			att = "1.4";
			auc = GenerateTransactionId();
		}
		/// <summary>
		/// An empty selection is accepted. A non-empty one must contain "pgp-signature" in any
		/// case, or the status becomes GisbRequestStatus.c and error 663 is raised. On success aty
		/// marks the receipt for signing in ao.
		/// </summary>
		private void CheckReceiptSecurity() {
			if (receiptSecuritySelection.Equals("")) return;
			String selection = receiptSecuritySelection.ToLower();
			if (selection.IndexOf("pgp-signature") == -1) {
				aua = GisbRequestStatus.c;
				String message = "Did not understand receipt-security-selection in request: " + receiptSecuritySelection;
				throw new ipe81dd(663, message);
			}
			aty = "pgp-signature";
		}
		/// <summary>
		/// Fields are checked in the order from, to, input-format, input-data. The first missing
		/// one sets its own status value and raises 651.
		/// </summary>
		private void ValidateFields() {
			if (atr.Equals("")) {
				aua = GisbRequestStatus.d;
				throw new ipe81dd(651, "From field not specified in message.");
			}
			if (ats.Equals("")) {
				aua = GisbRequestStatus.e;
				throw new ipe81dd(651, "To field not specified in message.");
			}
			if (atw.Equals("")) {
				aua = GisbRequestStatus.f;
				throw new ipe81dd(651, "Input format field not specified in message.");
			}
			if (inputData == null || inputData.Length == 0) {
				aua = GisbRequestStatus.g;
				throw new ipe81dd(651, "Input data field not specified in message.");
			}
		}
		/// <summary>
		/// Each MIME part is keyed by its lowercased name attribute. Every field except input-data
		/// is also stored as text in formFields. receipt-disposition-to or receipt-report-type
		/// raises att to "1.6", which ah later uses to choose the receipt format. Any
		/// receipt-delivery-option part raises 771.
		/// </summary>
		public void av() {
			ai();
			Reset();
			ipe81fi mime = new ipe81fi(null, new Object());
			mime.e(aup);
			mime.a(auq);
			mime.e();
			for (int index = 0; index < mime.h().a();index++ ) {
				String partHeaders = mime.f(index).i();
				String fieldName = GetQuotedAttribute("name", partHeaders);
				fieldName = fieldName.ToLower();
				byte[] fieldValue = mime.f(index).t();
				if (fieldName.Equals("input-data") == false) {
					formFields.Add(new ipe81fz(fieldName, ipe81bl.b(fieldValue)));
				}
				if (fieldName.Equals("from") == true) {
					atr = ipe81bl.b(fieldValue);
				}
				if (fieldName.Equals("to") == true) {
					ats = ipe81bl.b(fieldValue);
				}
				if (fieldName.Equals("input-format") == true) {
					atw = ipe81bl.b(fieldValue);
				}
				if (fieldName.Equals("input-data") == true) {
					inputData = fieldValue;
					// The input-data part's headers are kept so that ProcessSecurity can tell the
					// security object what the data is.
					inputDataInfo = mime.f(index).j();
					inputDataHeaders = mime.f(index).g();
				}
				if (fieldName.Equals("receipt-disposition-to") == true) {
					att = "1.6";
					atx = ipe81bl.b(fieldValue);
				}
				if (fieldName.Equals("receipt-report-type") == true) {
					att = "1.6";
					atz = ipe81bl.b(fieldValue);
				}
				if (fieldName.Equals("receipt-security-selection") == true) {
					receiptSecuritySelection = ipe81bl.b(fieldValue);
				}
				// Runs after every part, so a bad selection fails as soon as its part is read,
				// before any later parts.
				CheckReceiptSecurity();
				if (fieldName.Equals("receipt-delivery-option") == true) {
					aua = GisbRequestStatus.c;
					String message = "An asynchronous receipt was requested. This software only supports the sending of synchronous receipts";
					throw new ipe81dd(771, message);
				}
			}
			ValidateFields();
		}
		/// <summary>
		/// Each pass reads the content type that security.c() reports. A signed type is verified
		/// with g(), an encrypted type is decrypted with b(), and any other type ends the loop. A
		/// failed check or decryption sets its status and ends the loop with the error saved.
		/// </summary>
		private void ProcessSecurity() {
			ipe81dd error = null;
			security.i();
			security.c(inputDataHeaders);
			security.a(inputData);
			Boolean secured = false;
			while (true) {
				String partType = security.c().ToLower();
				if (partType.IndexOf("multipart/signed") != -1) {
					secured = true;
					signatureType = "application/pgp-signature";
					if (security.g() == false) {
						aua = GisbRequestStatus.b;
						error = new ipe81dd(732, "The signature could not be validated.");
						break;
					}
				} else if (partType.IndexOf("multipart/encrypted") != -1) {
					secured = true;
					encryptionType = "application/pgp-encrypted";
					try {
						security.b();
					} catch ( ipe81dd decryptError) {
						aua = GisbRequestStatus.a;
						error = decryptError;
						break;
					}
				} else {
					// Data that had no signed or encrypted layer is still passed through b() once;
					// its ipe81dd errors are ignored and the result is taken anyway.
					if (!secured) try {
						security.b();
					} catch ( ipe81dd) {
					}
					break;
				}
			}
			// The result is stored even when an error is about to be thrown. An input format of
			// "error" (any case) puts the text into atv instead of ediData.
			inputData = security.a();
			if (atw.ToLower().Equals("error")) {
				atv = ipe81bl.b(inputData);
			} else {
				ediData = inputData;
			}
			if (error == null) {
				aua = "ok";
			} else {
				throw error;
			}
		}
		/// <summary>
		/// The steps must run in this order: the body must exist before headers are split, the
		/// headers before the form is parsed, and the form before ProcessSecurity can use inputData
		/// and its headers. Each error is logged and then rethrown.
		/// </summary>
		public void m() {
			ipe81dd error = null;
			try {
				EnsureRequest();
				if (headersPending) ai();
				if (parseForm) av();
				LogRequest();
				ProcessSecurity();
				LogEdiData();
			} catch ( ipe81dd ex) {
				LogError(ipe81dd.c(ex));
				error = ex;
			}
			if (error != null) {
				throw error;
			}
		}
		/// <summary>
		/// The new GUID string goes through ipe81bl.e, ipe81ke.a, ipe81bl.f and ipe81bl.b in turn,
		/// and ipe81bl.a(encoded, 0, 15) takes its first 15 characters as the id.
		/// </summary>
		private String GenerateTransactionId() {
			String uidStr = Guid.NewGuid().ToString();
			byte[] hash = ipe81ke.a(ipe81bl.e(uidStr));
			byte[] b64 = ipe81bl.f(hash);
			String encoded = ipe81bl.b(b64);
			return ipe81bl.a(encoded, 0, 15);
		}
		private void SetDefaultServerId() {
			atu = "Default Server";
		}
		/// <summary>
		/// Gives four lines that each end in "*\r\n", for example "request-status=ok*". An empty
		/// server id is replaced with "Default Server" first.
		/// </summary>
		private String BuildReceiptBody() {
			if (atu.Equals("")) this.SetDefaultServerId();
			//Assemble the receipt/acknowledgment
			String str = "";
			str += "time-c=" + ipe81ap.a() + "*\r\n";
			str += "request-status=" + aua + "*\r\n";
			str += "server-id=" + u() + "*\r\n";
			str += "trans-id=" + aw() + "*\r\n";
			return str;
		}
		/// <summary>
		/// Leaves p as it is, so the simple receipt goes out with whatever headers p already holds.
		/// </summary>
		public void w() {
			String ra = "<html>\r\n";
			ra += this.BuildReceiptBody();
			ra += "</html>\r\n";
			o = ipe81bl.e(ra);
		}
		/// <summary>
		/// Builds a multipart/report with an HTML part and a plain-text part carrying the same
		/// body. The title depends on the first character of aua: 'E' gives Error, 'W' gives
		/// Warning, anything else gives Success. An empty aua makes aua[0] throw
		/// IndexOutOfRangeException.
		/// </summary>
		public void ao() {

			ipe81fi mime = new ipe81fi(null, this);

			ipe81c0 r1 = new ipe81c0();
			r1.p("text/html");
			String ra = "<HTML><HEAD><TITLE>Acknowledgement Receipt ";
			switch (aua[0]) {
				case 'E':
					ra += "Error";
					break;
				case 'W':
					ra += "Warning";
					break;
				default:
					ra += "Success";
					break;
			}
			ra += "</TITLE></HEAD> <BODY><P>\r\n\r\n";
			ra += this.BuildReceiptBody();
			ra += "\r\n</P> </BODY></HTML>\r\n";
			r1.b(ipe81bl.e(ra));

			mime.h().Clear();
			mime.h().a(r1);

			ipe81c0 r2 = new ipe81c0();
			r2.p("text/plain");
			r2.b(ipe81bl.e(this.BuildReceiptBody()));

			mime.h().a(r2);

			mime.k("multipart/report");
			mime.i("report-type=" + ipe81e7.auu);
			mime.s();

			// When signing was chosen, the security object is reset, loaded with the MIME body and
			// headers, and the receipt and headers are taken from its output instead.
			if (aty.Equals("pgp-signature")) {
				security.i();
				security.a(mime.a());
				security.c(mime.b());
				security.b(true);

				o = security.a();
				p = security.c();
			} else {
				o = mime.a();
				p = mime.b();
			}

		}
		/// <summary>
		/// The simple receipt is used for version "1.4", when receipt-disposition-to was absent, or
		/// when the report type is not ipe81e7.auu. Only a "1.6" request with both fields and that
		/// report type gets the multipart receipt.
		/// </summary>
		public void ah() {
			if (att.Equals("1.4")) {
				w();
			} else if (atx.Equals("")) {
				w();
			} else if (!atz.Equals(ipe81e7.auu)) {
				w();
			} else {
				ao();
			}
		}
		
		/// <summary>
		/// A receipt is built even when processing failed, so aua carries the failure status into
		/// it. The first error wins: an error from m is kept over a receipt error, and a receipt
		/// failure that is not an ipe81dd becomes 801. Sending is left to al.
		/// </summary>
		public void af() {
			ipe81dd error = null;
			try {
				m();
			} catch ( ipe81dd ex) {
				error = ex;
			} finally {
				try {
					ah();
				} catch (Exception ex) {
					if (error == null) {
						if (ex is ipe81dd) {
							error = (ipe81dd)ex;
						} else {
							error = new ipe81dd(801, ipe81dd.c(ex));
						}
					}
				}
			}
			if (error != null) {
				throw error;
			}
		}
		/// <summary>
		/// Handles only "VerifyHeaders": when request.c() is true it returns security.f() as a
		/// string, and otherwise it passes request.e() to security.a. Every other name goes to the
		/// base class.
		/// </summary>
		protected internal override String ez(ipe81dn request) {
			if (request.a("VerifyHeaders")) {
				if (request.c()) {
					return ""+security.f();
				} else {
					security.a(request.e());
				}
			} else {
				return base.ez(request);
			}
			return "";
		}
	}

}
