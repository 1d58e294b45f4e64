/*
 * Posts EDI data as a multipart/form-data request and checks the reply. k() first runs i(), which
 * validates the inputs, loads the payload from a file if needed, and builds the form body into am.
 * k() then hands am and b6() to base members, stores cb() in v and ch() in avg, and calls z(). z()
 * unwraps an optional PGP-signed reply and reads request-status and trans-id from it. Callbacks
 * forward to eventSink when the owner implements ipe81d3, and they copy traffic into the avk log
 * when avk.d() is true. ez() exposes the extra configuration names and passes any others to the
 * base.
 */
using System;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core {
    class ipe81e7 : ipe81jg, ipe81ai {
        /// <summary>
        /// Default for avd, which ag() restores. BuildFormBody sends it as
        /// receipt-security-selection, and z() treats a non-empty avd together with a non-empty avb
        /// as a demand for a signed reply.
        /// </summary>
        public static String aut = "signed-receipt-protocol=optional, pgp-signature; signed-receipt-micalg=optional, sha1, md5";
        /// <summary>
        /// Default for avc, which ag() restores. It is sent as receipt-report-type only on the
        /// version 1.6 path when avb is set.
        /// </summary>
        public static String auu = "gisb-acknowledgement-receipt";
        /// <summary>
        /// Set only when the owner passed to the constructor is an ipe81d3; otherwise it stays
        /// null, and the forwarding callbacks do nothing.
        /// </summary>
        private ipe81d3 eventSink;

        /// <summary>
        /// EDI payload. If it is empty when i() runs and auw names a file, ah() fills it from that
        /// file.
        /// </summary>
        public byte[] auv = ipe81cg.la;
        public String auw = "";
        /// <summary>
        /// Sent as input-format. The value "X12" also selects the application/edi-x12 media type,
        /// unless contentType is set.
        /// </summary>
        public String aux = "X12";
        public String auy = "";
        public String auz = "";
        /// <summary>
        /// Only the exact value "1.6" adds the version field and the receipt fields to the form.
        /// </summary>
        public String ava = "1.4";
        public String avb = "";
        public String avc = auu;
        public String avd = aut;
        public String ave = "";
        public String avf = "";
        /// <summary>
        /// After a post, this holds the reply body. z() first replaces it with the unwrapped
        /// content when the reply is signed, then with the header bytes followed by that body.
        /// </summary>
        public byte[] avg = ipe81cg.la;
        public bool avh = false;
        public bool avi = false;
        public String avj = "";
        /// <summary>
        /// request-status read from the reply by z(); any value other than "ok", compared without
        /// case, makes z() throw 662.
        /// </summary>
        public String r = "";
        protected internal ipe81ap avk = new ipe81ap("-sent");
        /// <summary>
        /// When this is non-empty, i() calls avk.b(this); otherwise it calls avk.c().
        /// </summary>
        public String t = "";
        public String avl = "";
        public String v = "";
        private bool dontQuoteBoundary = false;
        private bool dontFoldHeaders = false;
        private bool nestedMime = true;

        /// <summary>
        /// Extra ipe81fz entries, handed out live by af(). BuildFormBody sends them as form fields
        /// after the built-in ones and before the EDI part.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g formFields = new nsoftware.core.j2cs.ipe81g();
        /// <summary>
        /// Kept in step with headerValues by index: o() finds a name here, and ApplyCustomHeaders
        /// reads the value at the same index.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g headerNames = new nsoftware.core.j2cs.ipe81g();
        private nsoftware.core.j2cs.ipe81g headerValues = new nsoftware.core.j2cs.ipe81g();
        public String avs = "";

        /// <summary>
        /// Gathers one "[GISBSender] ERROR:" line for each ipe81dd caught in k(); nothing in this
        /// class clears it.
        /// </summary>
        protected internal String avt = "";

        private ipe81el mimeProcessor = null;
        private String contentType = "";
        private String fileName = "edi.dat";


        private ipe81eq incomingCopy = null;
        private ipe81eq outgoingCopy = null;

        /// <summary>
        /// Rebuilt by each BuildFormBody call as parallel lists, so form fields from an earlier
        /// post are not carried over.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g fieldNames = null;
        private nsoftware.core.j2cs.ipe81g fieldValues = null;

        /// <summary>
        /// Request body built by BuildFormBody and passed on by k().
        /// </summary>
        protected internal byte[] am = null;

        public ipe81e7(Object owner, Object context) : base(owner, context) {
            mimeProcessor = new ipe81el(context);
            if (owner is ipe81d3) {
                eventSink = (ipe81d3)(owner);
            }

            ((ipe81g6)this).av = true;
            a8("1.1");
            ax("IP*Works! GISB Component - www.gisb-component.example");
        }

        /// <summary>
        /// Resets the inputs and the read-only results. Configuration kept in dontQuoteBoundary,
        /// dontFoldHeaders, nestedMime, contentType and fileName keeps its value. formFields and
        /// both header lists are emptied.
        /// </summary>
        public void ag() {
            ca();

            // Properties
            auv = new byte[0];
            auw = "";
            aux = "X12";
            auy = "";
            auz = "";
            ava = "1.4";
            avb = "";
            avd = aut;
            avc = auu;
            ave = "";
            avg = new byte[0];
            avf = "";
            v = "";

            // Read-Only Props
            avh = false;
            avi = false;
            avj = "";
            avs = "";

            formFields.Clear();
            headerNames.Clear();
            headerValues.Clear();

        }

        /// <summary>
        /// For each recognised name, when setting.c() is true, the branch returns the current value
        /// as text. Otherwise it stores the new value, and the method ends by returning an empty
        /// string. Any name not listed here goes to base.ez.
        /// </summary>
        protected internal override String ez(ipe81dn setting) {
            if (setting.a("DontQuoteBoundary")) {
                if (setting.c()) {
                    return "" + dontQuoteBoundary;
                } else {
                    dontQuoteBoundary = setting.e();
                    // The flag is stored here for BuildFormBody and also pushed into
                    // mimeProcessor, so both see the same value.
                    mimeProcessor.e(dontQuoteBoundary);
                }
            } else

            if (setting.a("DontFoldHeaders")) {
                if (setting.c()) {
                    return "" + dontFoldHeaders;
                } else {
                    dontFoldHeaders = setting.e();
                }
            } else

            if (setting.a("ContentType")) {
                if (setting.c()) {
                    return contentType;
                } else {
                    contentType = setting.g();
                }
            } else

            if (setting.a("EncryptHeaders")) {
                if (setting.c()) {
                    // EncryptHeaders and SignHeaders have no field of their own; they are read
                    // from and written to mimeProcessor.
                    return "" + mimeProcessor.e();
                } else {
                    mimeProcessor.c(setting.e());
                }
            } else

            if (setting.a("SignHeaders")) {
                if (setting.c()) {
                    return "" + mimeProcessor.h();
                } else {
                    mimeProcessor.f(setting.e());
                }
            } else

            if (setting.a("Filename")) {
                if (setting.c()) {
                    return fileName;
                } else {
                    fileName = setting.g();
                }
            } else

            if (setting.a("NestedMIME")) {
                if (setting.c()) {
                    return "" + nestedMime;
                } else {
                    nestedMime = setting.e();
                }
            } else

            {
                return base.ez(setting);
            }
            return "";
        }

        /* Begin All Property Methods */

        public String g() {
            return auy;
        }

        public void i(String value) {
            auy = value;
        }

        public String al() {
            return auz;
        }

        public void a(String value) {
            auz = value;
        }

        /// <summary>
        /// Unlike the other accessors, this pair reads and writes through mimeProcessor instead of
        /// a field.
        /// </summary>
        public String ab() {
            return mimeProcessor.j();
        }

        public void n(String value) {
            mimeProcessor.a(value);
        }

        public String ak() {
            return ava;
        }

        public void q(String value) {
            ava = value;
        }

        public String aa() {
            return auw;
        }

        public void l(String value) {
            auw = value;
        }

        public byte[] ae() {
            return auv;
        }

        public void a(byte[] value) {
            auv = value;
        }

        public String h() {
            return aux;
        }

        public void c(String value) {
            aux = value;
        }

        public bool l() {
            return avi;
        }

        public void a(bool value) {
            avi = value;
        }

        public bool w() {
            return avh;
        }

        public void b(bool value) {
            avh = value;
        }

        public String ai() {
            return avk.e();
        }

        public String ce() {
            return t;
        }

        public void j(String value) {
            t = value;
        }

        public void cf(String value) {
            avl = value;
        }

        public String ad() {
            return avd;
        }

        public void k(String value) {
            avd = value;
        }

        public String m() {
            return avb;
        }

        public void p(String value) {
            avb = value;
        }

        public String s() {
            return avc;
        }

        public void m(String value) {
            avc = value;
        }

        public String ac() {
            return avj;
        }

        public String x() {
            return avf;
        }

        public byte[] u() {
            return avg;
        }

        public String f() {
            return v;
        }

        public String j() {
            return r;
        }

        public String y() {
            return avs;
        }

        public void e(String value) {
            avs = value;
        }

        /* End All Property Methods */

        /* Begin Config Settings */

        public nsoftware.core.j2cs.ipe81g af() {
            return formFields;
        }

        public void c(String name, String value) {
            mimeProcessor.a(name, value);
        }

        /* End Config Settings */

        /* Begin Callback Dispatchers */

        public override void e2(int code, String text) {
            if (eventSink != null) {
                eventSink.a(code, text);
            }
        }

        public override void e3(int code, String text) {
            if (eventSink != null) {
                eventSink.b(code, text);
            }
        }

        public override void e8(int code, String text) {
            if (eventSink != null) {
                eventSink.c(code, text);
            }
        }

        public override void bc(String field, String value) {
            if (eventSink != null) {
                eventSink.a(field, value);
            }
        }

        /// <summary>
        /// The base handler always runs first. Only state 0 with logging on writes the
        /// begin-request marker and ua to the log. Exceptions from logging are caught and
        /// discarded, so they never reach the caller.
        /// </summary>
        public override void e5(int state) {
            base.e5(state);

            if (avk.d()) {
                if (state == 0) {
                    try {
                        avk.a(".log", "---BEGIN REQUEST---" + "\r\n");
                        avk.a(".log", this.ua);
                        if (incomingCopy != null) {
                            incomingCopy.d(ua);
                        }
                    } catch (Exception) {
                    }
                }
            }

        }

        public override void e7(int state) {
            if (avk.d()) {
                try {
                    if (state == 0) {
                        avk.a(".log", "\r\n" + "---END REQUEST---" + "\r\n" + "---BEGIN RESPONSE---" + "\r\n");
                    }
                } catch (Exception) {
                }
            }
        }

        public override void bd(int direction, long bytesTransferred, int percentDone, byte[] text) {
            if (eventSink != null) {
                eventSink.a(direction, bytesTransferred, percentDone, text);
            }
        }

        public override void ad(string name, string value, string expires, string domain, string path, bool secure) {
            if (eventSink != null) {
                eventSink.a(name, value, expires, domain, path, secure);
            }
        }

        /// <summary>
        /// Each outgoing chunk goes to outgoingCopy and the log, followed by dd() when endOfLine is
        /// true, before the base handler gets the data.
        /// </summary>
        public override void e4(byte[] data, bool endOfLine) {
            if (outgoingCopy != null) {
                outgoingCopy.d(data);

                if (endOfLine) {
                    outgoingCopy.d(dd());
                }
            }

            if (avk.d()) {
                try {
                    avk.a(".log", data);
                    if (endOfLine) {
                        avk.a(".log", dd());
                    }
                } catch (Exception) {
                }
            }

            base.e4(data, endOfLine);
        }

        /// <summary>
        /// Incoming data is copied to incomingCopy and the log before the base handler runs;
        /// logging errors are swallowed.
        /// </summary>
        public override void ek(int state, byte[] data) {
            if (incomingCopy != null) {
                incomingCopy.d(data);
            }

            if (avk.d()) {
                try {
                    avk.a(".log", data);
                } catch (Exception) {
                }
            }

            base.ek(state, data);
        }

        /* End Callback Dispatchers */

        /* Begin Common Methods */

        public int o(String name) {
            for (int index = 0; index < headerNames.a(); index++) {
                if (ipe81bl.c(name, (String)(headerNames.b(index)))) {
                    return index;
                }
            }
            return -1;
        }

        private void ApplyCustomHeaders() {

            int index;
            if ((index = o("Accept")) != -1) {
                a6((String)(headerValues.b(index)));
            }
            if ((index = o("From")) != -1) {
                al((String)(headerValues.b(index)));
            }
            if ((index = o("Referer")) != -1) {
                a5((String)(headerValues.b(index)));
            }
            if ((index = o("Pragma")) != -1) {
                a3((String)(headerValues.b(index)));
            }
        }

        /// <summary>
        /// Only the name "TransactionId", checked with ipe81bl.c, is handled: it puts avj into
        /// result and returns true. Every other name returns false and leaves result untouched.
        /// </summary>
        public virtual bool cg(nsoftware.core.j2cs.ipe81j result, String name) {
            if (ipe81bl.c(name, "TransactionId")) {
                result.a(avj);
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A payload of up to 1,000,000 bytes is logged whole. A larger one is cut to its first
        /// 10,000 bytes plus a note: for 2,500,000 bytes, the note reads "EDI data truncated at
        /// 10000 bytes. Full length was 2500000 bytes."
        /// </summary>
        private void LogRequestDetails() {
            byte[] head;
            if (!b6().Equals("")) {
                avk.a(".log", "OUTGOING TRANSMISSION TO " + b6() + "\r\n");
            }

            avk.a(".log", "Originator: " + g() + "\r\n");
            avk.a(".log", "Recipient: " + al() + "\r\n");
            avk.a(".log", "Signature: " + (avh ? "on" : "off") + "\r\n");
            avk.a(".log", "Encryption: " + (avi ? "on" : "off") + "\r\n");

            if (!avb.Equals("")) {
                avk.a(".log", "Receipt Requested to " + avb);
            }

            avk.a(".log", "\r\n---BEGIN EDI DATA---\r\n");
            if (auv.Length <= 1000000) {
                avk.a(".log", auv);
            } else {
                head = new byte[10000];
                nsoftware.core.j2cs.ipe81o.a(auv, 0, head, 0, head.Length);
                avk.a(".log", head);
                avk.a(".log", "\r\n" + "\r\n" + "EDI data truncated at " + head.Length + " bytes. Full length was " + auv.Length + " bytes.");
            }
            avk.a(".log", "\r\n---END EDI DATA---\r\n\r\n");
        }

        private void LogSuccess() {
            avk.a(".log", "\r\nTransmission was successful.\r\n");
        }

        /// <summary>
        /// Sizes auv from ipe81p for the path in auw, then reads that many bytes through ipe81b.
        /// Any IOException becomes ipe81dd 751.
        /// </summary>
        public void ah() {
            try {
                auv = new byte[(int)new nsoftware.core.j2cs.ipe81p(auw).c()];
                nsoftware.core.j2cs.ipe81b reader = new nsoftware.core.j2cs.ipe81b(auw);
                reader.fj(auv, 0, auv.Length);
                reader.d3();
            } catch (System.IO.IOException ex) {
                throw new ipe81dd(751, ipe81dd.c(ex));
            }
        }

        /// <summary>
        /// Adds to both lists together, so a name and its value share an index.
        /// </summary>
        private void AddFormField(String name, String value) {
            fieldNames.Add(name);
            fieldValues.Add(value);
        }

        /// <summary>
        /// The media type is picked in this order: contentType if set, then application/edi-x12
        /// when aux is "X12", otherwise application/octet-stream. For example, aux "EDIFACT" with
        /// no contentType gives application/octet-stream. The payload is then given to
        /// mimeProcessor, and when the flags are set, it is signed before it is encrypted, both
        /// using nestedMime.
        /// </summary>
        private void PrepareEdiPart() {
            String mediaType = "application/octet-stream";

            if (contentType.Length > 0) {
                mediaType = contentType;
            } else if (aux.Equals("X12")) {
                mediaType = "application/edi-x12";
            }

            mimeProcessor.a(auv);
            mimeProcessor.c("Content-Type: " + mediaType + "\r\n");

            if (avh) {
                mimeProcessor.b(nestedMime);
            }

            if (avi) {
                mimeProcessor.d(nestedMime);
            }
        }

        /// <summary>
        /// The form parts come in a fixed order: from, to, version (1.6 only), input-format,
        /// receipt fields (1.6 only), custom formFields, and last input-data. With ava "1.4", this
        /// gives from, to, input-format, any custom fields, then input-data.
        /// </summary>
        private void BuildFormBody() {
            ipe81fi body = new ipe81fi(null, new Object());
            body.b(false);
            body.c(dontQuoteBoundary);
            body.a(dontFoldHeaders);

            fieldNames = new nsoftware.core.j2cs.ipe81g();
            fieldValues = new nsoftware.core.j2cs.ipe81g();

            AddFormField("from", auy);
            AddFormField("to", auz);

            if (ava.Equals("1.6")) {
                AddFormField("version", ava);
            }

            AddFormField("input-format", aux);

            if (ava.Equals("1.6")) {
                // The receipt fields need both version 1.6 and a non-empty avb.
                // receipt-security-selection is also skipped when avd is empty.
                if (!avb.Equals("")) {

                    AddFormField("receipt-disposition-to", avb);
                    AddFormField("receipt-report-type", avc);
                    if (avd.Length > 0) {
                        AddFormField("receipt-security-selection", avd);
                    }
                }
            }

            for (int index = 0; index < formFields.a(); index++) {
                ipe81fz field = (ipe81fz)(formFields.b(index));
                AddFormField(field.b(), field.a());
            }

            int count = fieldNames.a();

            for (int index = 0; index < count; index++) {

                String partHeader = "Content-Disposition: form-data; name=\"" + (String)(fieldNames.d(index)) + "\"\r\n";
                byte[] partData = ipe81bl.e((String)(fieldValues.d(index)));

                ipe81c0 part = new ipe81c0(partHeader, 0, partData);
                body.h().a(part);
            }

            PrepareEdiPart();
            // The EDI part header joins its form-data disposition with the header text
            // mimeProcessor holds after PrepareEdiPart, so the content type and any sign or
            // encrypt headers travel with the part.
            String ediHeader = "Content-Disposition: form-data; name=\"input-data\"; filename=\"" + fileName + "\"\r\n" + mimeProcessor.c();
            byte[] ediData = mimeProcessor.a();

            ipe81c0 ediPart = new ipe81c0(ediHeader, 0, ediData);
            body.h().a(ediPart);

            body.s();
            am = body.a();
            // The boundary in the request Content-Type is left unquoted only when
            // DontQuoteBoundary is set, to match how the body itself was written.
            if (dontQuoteBoundary) {
                a0("Content-Type: multipart/form-data; boundary=" + body.w());
            } else {
                a0("Content-Type: multipart/form-data; boundary=\"" + body.w() + "\"");
            }
        }

        /// <summary>
        /// The checks run in this order: log setup, DataFrom, DataTo, then the payload; each
        /// failure throws 651 before any body is built. The file is read only when auv is empty and
        /// auw is set. base.b(null) and base.a(0L) run before the custom headers and the body are
        /// built.
        /// </summary>
        public void i() {

            if (!t.Equals("")) {
                avk.b(this);
            } else {
                avk.c();
            }

            if (auy.Equals("")) {
                throw new ipe81dd(651, "You must set DataFrom before posting.");
            }

            if (auz.Equals("")) {
                throw new ipe81dd(651, "You must set DataTo before posting.");
            }
            if ((auv == null || auv.Length == 0) && !auw.Equals("")) {
                this.ah();
            }
            if (auv.Length == 0) {
                throw new ipe81dd(651, "You must set EDIData or EDIFile before posting.");
            } else {
                base.b((byte[])null);
                base.a(0L);

                ApplyCustomHeaders();
                BuildFormBody();

                if (avk.d()) {
                    LogRequestDetails();
                }
            }
            return;
        }


        /// <summary>
        /// Searches without case for key plus "=", then for the first "*" after it. The bounds
        /// passed on are the index just past "key=" and that "*". For
        /// "Request-Status=ok*Trans-Id=42*" with key "trans-id", the bounds are 27 and 29. With no
        /// match or no closing "*", the result is empty.
        /// </summary>
        private String GetResponseValue(String response, String key) {
            String lowerResponse = response.ToLower();

            int start = lowerResponse.IndexOf(key.ToLower() + "=");
            if (start == -1) {
                return "";
            }

            int end = lowerResponse.IndexOf("*", start);
            if (end == -1) {
                return "";
            }
            return ipe81bl.a(response, start + 1 + key.ToLower().Length, end);
        }

        /// <summary>
        /// A signed reply must name pgp-signature or it fails with 733. It is then checked through
        /// mimeProcessor, failing with 732, and avg and headers take the unwrapped content. An
        /// unsigned reply fails with code 0 only when both avb and avd are non-empty.
        /// </summary>
        public void z() {
            String headers = v;
            String lowerHeaders = v.ToLower();

            int signedIndex = lowerHeaders.IndexOf("multipart/signed");
            if (signedIndex != -1) {

                if (lowerHeaders.IndexOf("pgp-signature") == -1) {
                    String message = "The receipt was signed with a protocol other than PGP.";
                    throw new ipe81dd(733, message);
                }

                avf = "application/pgp-signature";
                mimeProcessor.a(avg);
                mimeProcessor.c(v);

                if (!mimeProcessor.g()) {
                    throw new ipe81dd(732, "The signature could not be validated.");
                }

                avg = mimeProcessor.a();
                headers = mimeProcessor.c();
            } else {
                if (!avb.Equals("") && !avd.Equals("")) {
                    throw new ipe81dd(0, "A signed receipt was requested, but not provided.");
                }
            }

            // Extract EDI response from mime body..
            String responseText = ipe81bl.b(avg);

            // Prepend the headers to the response
            byte[] response = new ipe81eq().d(ipe81bl.e(headers)).d(avg).e();
            avg = response;

            // Set additional response properties..
            r = GetResponseValue(responseText, "request-status");
            avj = GetResponseValue(responseText, "trans-id");

            if (!r.ToLower().Equals("ok")) {
                throw new ipe81dd(662, "Bad request status reported by server: " + r);
            }
        }

        /// <summary>
        /// Errors thrown by i() happen outside the try and skip the avt and log handling. Within
        /// the try, each ipe81dd is added to avt, written to the .log and .err logs when logging is
        /// on, and rethrown.
        /// </summary>
        public void k() {
            i();

            try {
                b(am);

                az(b6());
                avk.a(".log", "\r\n---END RESPONSE---\r\n");

                v = cb();
                avg = ch();
                z();
                if (avk.d()) {
                    LogSuccess();
                }
            } catch (ipe81dd ex) {
                avt = avt + "[GISBSender] ERROR: " + ex.b() + "\r\n";
                if (avk.d()) {
                    avk.a(".log", "\r\n\r\nFAILURE: " + ex.b());
                    avk.a(".err", "FAILURE: " + ex.b());
                }
                throw ex;
            }
        }

        /* end Post */


    }

}
