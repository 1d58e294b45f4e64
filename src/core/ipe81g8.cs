/*
 * Builds and reads S/MIME messages through Windows CryptoAPI. ci encrypts, cj signs (detached
 * multipart/signed when aem is set, opaque signed-data otherwise), ck signs and then encrypts, cl
 * decrypts, cm verifies, and cn decrypts then verifies. Every operation works in place on shared
 * state: it reads its input from afd and p and replaces both with its output, so certificates,
 * algorithms and flags must be set before the call. Signing and decryption use the certificate in
 * aj, encryption uses the recipient list q, and verification checks against afl or fills afl from
 * the message. When aer or aes is set, ComputeMics passes the inner entity to ipe81ke and keeps
 * the results for af and y.
 */
namespace nsoftware.core
{
    using System.Runtime.CompilerServices;
    using System;
    using nsoftware.Sys.Internal.Private;
    using Microsoft.Win32.SafeHandles;

    using System.Text;
    using System.Collections;
    using nsoftware.core.j2cs;
    /// <summary>
    /// Holds the body in afd and the header list in p. co can load afd from afg before an
    /// operation, and cp can write afd to afh afterwards.
    /// </summary>
    internal class ipe81g8 : ipe81cg
    {

        protected internal int aej;
        /// <summary>
        /// Content-cipher key length in bits, set by k. At 0, Encrypt leaves the auxiliary-info
        /// pointer null and passes no length to CryptEncryptMessage.
        /// </summary>
        protected internal int aek;
        protected internal bool ael;
        /// <summary>
        /// True makes cj sign detached and wrap the result as multipart/signed; false gives opaque
        /// signed-data. The value is also passed as the detached flag to CryptSignMessage, so the
        /// signature bytes match the chosen layout.
        /// </summary>
        protected internal bool aem;
        /// <summary>
        /// When true, ci and the opaque branch of cj base64-wrap their pkcs7-mime output and add a
        /// base64 Content-Transfer-Encoding header; when false the binary bytes are stored in afd
        /// as they are.
        /// </summary>
        protected internal bool aen = true;
        /// <summary>
        /// In detached signing, true writes the signature part as raw bytes with part encoding 4;
        /// false writes WrappedBase64 text with encoding 2.
        /// </summary>
        protected internal bool aeo = false;
        protected internal bool aep = false;
        protected internal bool aeq = false;
        /// <summary>
        /// aer and aes each enable one ComputeMics result: aer fills afe through ipe81ke.b, and aes
        /// fills aff through ipe81ke.a.
        /// </summary>
        protected internal bool aer = false;
        protected internal bool aes = false;
        protected internal bool aet = true;
        protected internal bool aeu = false;
        protected internal bool aev = false;
        /// <summary>
        /// Two-part ipe81fi that cj fills and serializes for multipart/signed, and that cm loads
        /// from afd and parses when it verifies.
        /// </summary>
        protected internal ipe81fi afi;
        protected internal bool n = false;
        protected internal bool o = true;
        /// <summary>
        /// Header list of the current entity, holding ipe81jy entries created with a name and a
        /// value. ai and u render it, and i appends parsed header text to it.
        /// </summary>
        protected internal j2cs.ipe81g p = new j2cs.ipe81g();
        /// <summary>
        /// Recipient certificates (ipe81i) for Encrypt. CheckEncryptionCertificates looks only at
        /// the first entry.
        /// </summary>
        protected internal j2cs.ipe81g q = new j2cs.ipe81g();
        protected internal j2cs.ipe81g r = new j2cs.ipe81g();
        protected internal string aew = ipe81cg.d;
        protected internal string t = ipe81cg.d;
        protected internal string aex = ipe81cg.d;
        protected internal string v = "";
        protected internal string aey = "";
        /// <summary>
        /// Header text of the inner entity as it stood before the last operation wrapped it. w()
        /// sets a plain-text default.
        /// </summary>
        protected internal string aez = ipe81cg.d;
        /// <summary>
        /// Handed to the ipe81er that Encrypt creates for the duration of the encryption.
        /// </summary>
        protected internal string afa = ipe81cg.d;
        protected internal string afb = ipe81cg.d;
        protected internal string afc = ipe81cg.d;
        /// <summary>
        /// The working body. Every operation reads its input here and leaves its output here.
        /// </summary>
        protected internal byte[] afd = la;
        protected internal byte[] afe = la;
        protected internal byte[] aff = la;
        /// <summary>
        /// afg is drained into afd by co, and afh receives afd in cp. Either may stay null, and the
        /// matching step is then skipped.
        /// </summary>
        protected internal j2cs.ipe81c afg = null;
        protected internal j2cs.ipe81c afh = null;
        protected internal ipe81dm afj = null;
        protected internal ipe81ke afk = null;
        protected internal ipe81i aj = null;
        protected internal ipe81i afl = null;
        /// <summary>
        /// Maps attribute OIDs to short names such as CN and O. It is filled in the constructor.
        /// </summary>
        protected internal System.Collections.Hashtable al = new Hashtable();
        protected internal object am = null;
        protected internal object an = null;
        // False signs, encrypts and reads the data alone, without MIME headers.
        protected internal bool includeHeaders = true;

        /// <summary>
        /// VerifyParameters turns this delegate into a native function pointer for CryptoAPI.
        /// Holding it in a field keeps the delegate reachable, so the pointer stays valid while
        /// verification runs.
        /// </summary>
        private ipe81hq.fy ao;

        /// <summary>
        /// Both accessors are synchronized on the instance, so concurrent add and remove calls
        /// don't lose updates to ao.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddCallback(ipe81hq.fy A_0) { ao += A_0; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RemoveCallback(ipe81hq.fy A_0) { ao -= A_0; }

        public unsafe ipe81g8(object A_0, object A_1) : base(A_1)
        {
            this.ao = new ipe81hq.fy(this.GetCertificateCallback);
            this.am = A_0;
            this.an = A_1;
            this.afi = new ipe81fi(null, A_1);
            // Sets the defaults before anything else runs: empty body and headers, detached
            // signing, 3DES content cipher and SHA1 hash.
            w();
            this.afj = new ipe81dm(null, A_1);

            // Entries go into al through ipe81id.a with the OID as key and the short name as
            // value.
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"1.2.840.113549.1.9.1", (System.Object)"E");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.3", (System.Object)"CN");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.6", (System.Object)"C");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.7", (System.Object)"L");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.8", (System.Object)"S");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.9", (System.Object)"STREET");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.10", (System.Object)"O");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.11", (System.Object)"OU");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.12", (System.Object)"T");
            ipe81id.a((System.Collections.IDictionary)al, (System.Object)"2.5.4.17", (System.Object)"PostalCode");
        }

        /// <summary>
        /// Resets body, header and recipient lists and the algorithm choices. Other fields, such as
        /// the certificates in aj and afl, keep their values.
        /// </summary>
        public void w()
        {
            this.aej = 0;
            this.ael = true;
            this.aem = true;
            this.afd = la;
            this.p.Clear();
            this.q.Clear();
            k("3DES");
            l("SHA1");
            this.aez = "Content-Type: text/plain\r\n";
        }

        public void h(bool A_0)
        {
            this.aer = A_0;
        }

        public void j(bool A_0)
        {
            this.aes = A_0;
        }

        public void b(ipe81i A_0)
        {
            this.aj = A_0;
        }

        public ipe81i x()
        {
            return this.aj;
        }

        public void a(ipe81i A_0)
        {
            this.afl = A_0;
        }

        public ipe81i ab()
        {
            return this.afl;
        }

        public void e(bool A_0)
        {
            this.aeo = A_0;
        }

        public void f(bool A_0)
        {
            this.aem = A_0;
        }

        /// <summary>
        /// Takes a cipher name in any case and stores both its OID in v and its key length in aek.
        /// </summary>
        public void k(string A_0)
        {
            A_0 = A_0.ToUpper();

            // The normalized name picks the key length. For example, a name that ipe81bl.g turns
            // into "AESCBC192" sets aek to 192, and one that matches none of the listed names sets
            // 0.
            this.v = ipe81bl.g(A_0);
            if (this.v.Equals("RC2CBC40"))
            {
                this.aek = 40;
            }
            else if (this.v.Equals("RC2CBC64"))
            {
                this.aek = 64;
            }
            else if (this.v.Equals("RC2CBC128"))
            {
                this.aek = 128;
            }
            else if (this.v.Equals("AESCBC128"))
            {
                this.aek = 128;
            }
            else if (this.v.Equals("AESCBC192"))
            {
                this.aek = 192;
            }
            else if (this.v.Equals("AESCBC256"))
            {
                this.aek = 256;
            }
            else
            {
                this.aek = 0;
            }

            // From here on v is an OID string, which Encrypt passes to CryptoAPI as a
            // null-terminated string.
            this.v = AlgorithmOids.a(this.v);
            // For the two OIDs AlgorithmOids.j and q, a name that matched no length above still
            // gets 128 bits.
            if ((this.v.Equals(AlgorithmOids.j) || this.v.Equals(AlgorithmOids.q)) && aek == 0)
            {
                this.aek = 128;
            }
        }

        public string aa()
        {
            return this.v;
        }

        public void g(bool A_0)
        {
            this.ael = A_0;
        }

        public byte[] s()
        {
            return this.afd;
        }

        /// <summary>
        /// The body passes through ipe81bl.h on the way in.
        /// </summary>
        public void h(byte[] A_0)
        {
            this.afd = ipe81bl.h(A_0);
        }

        public j2cs.ipe81g ae()
        {
            return this.p;
        }

        /// <summary>
        /// Unlike ai, puts the space before the value. With name "A" and value "b" both give "A:
        /// b", but an empty name gives " b" here and "b" in ai.
        /// </summary>
        public string u()
        {
            string lastp = "";
            for (int i = 0; i < p.a(); i++)
            {
                if (((ipe81jy)this.p.b(i)).b().Length > 0)
                {
                    lastp = lastp + ((ipe81jy)this.p.b(i)).b() + ":";
                }
                lastp = lastp + " " + ((ipe81jy)this.p.b(i)).a() + "\r\n";
            }
            return lastp;
        }

        public void a(j2cs.ipe81g A_0)
        {
            this.p = A_0;
        }

        public void i(string A_0)
        {
            ipe81fu.d(this.p, A_0);
        }

        public j2cs.ipe81g z()
        {
            return this.q;
        }

        public string ad()
        {
            return this.aey;
        }

        /// <summary>
        /// Stores the hash as an OID. cj compares that OID with ipe81cb.aj and ipe81cb.ad to choose
        /// the micalg parameter.
        /// </summary>
        public void l(string A_0)
        {
            A_0 = A_0.ToUpper();
            this.aey = ipe81bl.g(A_0);
            this.aey = AlgorithmOids.a(this.aey);
        }

        public string ah()
        {
            return this.aew;
        }

        public void m(string A_0)
        {
            this.aew = A_0;
        }

        public string ac()
        {
            return this.t;
        }

        public string ag()
        {
            return this.aex;
        }

        /// <summary>
        /// Any exception from ipe81bl.f makes this return null rather than throw; y does the same
        /// for aff.
        /// </summary>
        public byte[] af()
        {
            try
            {
                return ipe81bl.f(this.afe);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public byte[] y()
        {
            try
            {
                return ipe81bl.f(this.aff);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public void i(bool A_0)
        {
            this.aen = A_0;
        }

        /// <summary>
        /// Forwards the flag to afi, which cj and cm use for the multipart work.
        /// </summary>
        public void d(bool A_0)
        {
            this.afi.a(A_0);
        }

        protected internal string ak()
        {
            return this.afa;
        }

        protected internal void j(string A_0)
        {
            this.afa = A_0;
        }

        /// <summary>
        /// Renders p as header lines, each ending in CRLF. An entry with an empty name yields its
        /// value alone, so a raw folded line passes through as it is.
        /// </summary>
        public string ai()
        {
            string lastp = ipe81cg.d;
            for (int i = 0; i < p.a(); i++)
            {
                ipe81jy lastj2 = (ipe81jy)this.p.b(i);
                if (lastj2.b().Length > 0)
                {
                    lastp = lastp + lastj2.b() + ": ";
                }
                lastp = lastp + lastj2.a() + "\r\n";
            }

            return lastp;
        }

        /// <summary>
        /// Called with the inner entity after each operation, so afe and aff always describe the
        /// plaintext or signed content, not the wrapped output.
        /// </summary>
        protected internal void ComputeMics(byte[] A_0)
        {
            if (this.aer)
            {
                this.afe = ipe81ke.b(A_0);
            }
            if (this.aes)
            {
                this.aff = ipe81ke.a(A_0);
            }
        }

        /// <summary>
        /// Reads afg in 64 KiB chunks until dx returns zero or less, then replaces afd with the
        /// collected bytes.
        /// </summary>
        protected internal virtual void co()
        {
            if (this.afg != null)
            {
                int len;
                byte[] buf = new byte[65536];
                ipe81eq pushbackStream = new ipe81eq();
                while ((len = this.afg.dx(buf)) > 0)
                {
                    pushbackStream.b(buf, 0, len);
                }
                this.afd = ipe81bl.h(pushbackStream.e());
            }
        }

        /// <summary>
        /// After writing to afh, afd is emptied only when the input came from afg.
        /// </summary>
        protected internal virtual void cp()
        {
            if (this.afh != null)
            {
                this.afh.d0(this.afd);
            }
            if (this.afg != null)
            {
                this.afd = ipe81cg.la;
            }
        }

        public virtual void ci()
        {
            // The check reads only the first entry of q.
            this.CheckEncryptionCertificates();

            // An entity without headers is given plain-text, 8bit headers so the decrypted result
            // is a complete MIME entity.
            if (p.a() == 0)
            {
                p.Add(new ipe81jy("Content-Type", "text/plain; charset=\"iso-8859-1\""));
                p.Add(new ipe81jy("Content-Transfer-Encoding", "8bit"));
            }
            // The plaintext is the rendered headers, the ipe81cg.l separator and the body. That
            // whole entity is encrypted and then passed to ComputeMics.
            byte[] encodedMsg = new ipe81eq().d(ipe81bl.d(ai())).d(ipe81cg.l).d(afd).e();
            byte[] lastret = Encrypt(encodedMsg);

            ComputeMics(encodedMsg);
            encodedMsg = null;

            // aez keeps the inner headers before p is replaced by the enveloped-data headers.
            aez = ai();
            p.Clear();
            p.Add(new ipe81jy("Mime-Version", "1.0"));
            p.Add(new ipe81jy("Content-Type", "application/pkcs7-mime; smime-type=enveloped-data; name=\"smime.p7m\""));
            if (aen)
                p.Add(new ipe81jy("Content-Transfer-Encoding", "base64"));
            p.Add(new ipe81jy("Content-Disposition", "attachment; filename=\"smime.p7m\""));

            if (aen)
                afd = ipe81fn.WrappedBase64(lastret);
            else
                afd = lastret;

        }

        /// <summary>
        /// Signs afd as the first part of afi. Detached output is the complete multipart body, with
        /// its top-level headers merged into p. Opaque output replaces p with signed-data headers.
        /// </summary>
        public virtual void cj()
        {
            this.CheckSigningCertificate();
            afi.b(5);
            afi.c("");
            afi.h().Clear();
            afi.h().Add(new ipe81c0());
            afi.h().Add(new ipe81c0());
            // Without headers, the first part is marked text/plain. Otherwise its headers are
            // taken as the text from ai().
            if (p.a() == 0)
            {
                afi.f(0).a(0);
                afi.f(0).p("text/plain");
                afi.f(0).j("charset=\"iso-8859-1\"");
            }
            else
            {
                afi.f(0).a(3);
                afi.f(0).k(ai());
            }
            aez = afi.f(0).g();


            byte[] signedMessage;
            if (aem)
            {
                afi.a("boundary");
                string micalg = "";
                // The micalg parameter is written only for the two hash OIDs ipe81cb.aj and
                // ipe81cb.ad. Any other hash leaves it out.
                if (aey.Equals(ipe81cb.aj))
                    micalg = "; micalg=sha1";
                else if (aey.Equals(ipe81cb.ad))
                    micalg = "; micalg=md5";
                afi.k("multipart/signed; protocol=\"application/pkcs7-signature\"" + micalg);
                afi.f(0).b(afd);
                afi.f(1).b(la);
                if (aeo)
                    afi.f(1).a(4);
                else
                    afi.f(1).a(2);
                afi.f(1).p("application/pkcs7-signature");
                afi.f(1).j("name=\"smime.p7s\"");
                afi.f(1).m("attachment; filename=\"smime.p7s\"");
                afi.b(4);

                // Serializes the multipart and cuts out the first part's exact bytes, because the
                // detached signature must cover those bytes as they will be sent.
                ipe81eq msg = new ipe81eq();
                msg.a(afi.a());
                byte[] msgW = ipe81bl.d(afi.w());
                // indsig skips the first boundary string plus two bytes, and indst stops four
                // bytes before the next boundary. For example, a boundary of length 20 at offset
                // 100 and the next at 500 give the range 122 to 496.
                int indsig = msg.b(msgW) + afi.w().Length + 2;
                int indst = msg.b(msgW, indsig) - 2 - 2;

                signedMessage = msg.b(indsig, indst);

            }
            else
            {
                // Opaque signing covers the first part's header text, the ipe81cg.l separator and
                // the body, all in one entity.
                signedMessage = new ipe81eq().d(ipe81bl.d(afi.f(0).g())).d(ipe81cg.l).d(afd).e();
            }

            ComputeMics(signedMessage);

            // Picks the ComputeMics result that matches the hash in use. It is handed to a(byte[],
            // byte[]) together with the content.
            byte[] sigBuffer = null;
            if (aes && aey.Equals(ipe81cb.aj))
                sigBuffer = aff;
            else if (aer && aey.Equals(ipe81cb.ad))
                sigBuffer = afe;

            byte[] final = this.a(signedMessage, sigBuffer);
            if (aem)
            {
                ipe81eq msg = new ipe81eq();
                msg.a(afi.a());
                // Cuts w().Length + 8 bytes from the end of the serialized multipart, the same
                // size as the closing delimiter written below. The signature can then be placed in
                // the second part before the multipart is closed again.
                msg.c(afi.a().Length - afi.w().Length - 8);
                if (aeo)
                    msg.d(final);
                else
                    msg.d(ipe81fn.WrappedBase64(final));
                msg.d(ipe81bl.d("\r\n--" + afi.w() + "--\r\n"));
                afd = msg.e();
                // afi.b() is parsed into p by i, so p now carries the multipart/signed headers.
                i(afi.b());
            }
            else
            {
                p.Clear();
                p.Add(new ipe81jy("Mime-Version", "1.0"));
                p.Add(new ipe81jy("Content-Type", "application/pkcs7-mime; smime-type=signed-data; name=\"smime.p7m\""));
                if (aen)
                    p.Add(new ipe81jy("Content-Transfer-Encoding", "base64"));
                p.Add(new ipe81jy("Content-Disposition", "attachment; filename=\"smime.p7m\""));

                if (aen)
                    afd = ipe81fn.WrappedBase64(final);
                else
                    afd = final;
            }
        }

        /// <summary>
        /// Signs opaquely first by clearing aem for the duration of cj, then restores the flag and
        /// encrypts. The signed-data entity becomes the encrypted payload.
        /// </summary>
        public virtual void ck()
        {
            bool temp = aem;
            this.aem = false;
            cj();
            this.aem = temp;
            this.aez = "Content-Type: application/pkcs7-mime; smime-type=signed-data; name=\"smime.p7m\"\r\n";
            if (aen)
                aez += "Content-Transfer-Encoding: base64\r\n";
            aez += "Content-Disposition: attachment; filename=\"smime.p7m\"\r\n";
            ci();
        }

        /// <summary>
        /// Decryption needs the private key of aj, so the same certificate check as for signing
        /// runs first. afd is decoded by the one-argument a, decrypted, and then split into headers
        /// and body.
        /// </summary>
        public virtual void cl()
        {
            this.CheckSigningCertificate();
            Decrypt(a(afd));
            ComputeMics(afd);
            this.SplitHeaders();
        }


        /// <summary>
        /// Verification in cm works on the afd and p that cl leaves behind.
        /// </summary>
        public virtual void cn()
        {
            cl();
            cm();
        }

        // Verifies the signed message in afd (multipart/signed by the headers, otherwise opaque
        // signed-data); afd becomes the signed content and the signer's certificate ab() when none
        // was given.
        public virtual void cm()
        {
            // Only the top-level Content-Type decides between the two layouts, matched as a
            // case-insensitive substring.
            string contentType = ipe81fu.a(p, "Content-Type");
            byte[] content;
            if (contentType.ToLower().IndexOf("multipart/signed") != -1)
            {
                // afi is reset and loaded with the current headers and body before parsing. Parse
                // errors surface as code 447.
                afi.u();
                afi.e(ai());
                afi.a(afd);
                try
                {
                    afi.e();
                }
                catch (ipe81dd ex)
                {
                    throw new ipe81kx(ex, 447, "Missing data: " + ex.b());
                }
                if (afi.h().a() < 2)
                {
                    throw new ipe81kx(447, "Missing data: the signature part was not found.");
                }
                // The raw bytes of the first part are verified against the decoded second part,
                // which avoids re-serializing the content.
                content = afi.RawPart(0);
                VerifyDetached(content, a(afi.f(1).t()));
            }
            else
            {
                content = VerifyOpaque(a(afd));
            }
            ComputeMics(content);
            afd = content;
            // p is cleared, and with includeHeaders the headers in the recovered content are split
            // back into p.
            p.Clear();
            if (includeHeaders)
            {
                SplitHeaders();
            }
        }

        // CryptoAPI: signs the data with the signing certificate aj, detached when aem is set.
        protected internal virtual byte[] a(byte[] A_0, byte[] A_1)
        {
            // Signs with CryptSignMessage and returns the encoded message: a detached signature
            // when aem is set, signed-data that holds the content otherwise. A_1 is not read.
            unsafe
            {
                IntPtr context = aj.l();
                // An empty aey falls back to ipe81cb.aj. The trailing NUL is needed because the
                // native side reads the OID as a C string.
                byte[] hashOid = ipe81bl.d((aey.Length > 0 ? aey : ipe81cb.aj) + "\0");
                fixed (byte* oid = hashOid, data = A_0)
                {
                    SignMessagePara para = default(SignMessagePara);
                    void* certificates = (void*)context;
                    para.Size = sizeof(SignMessagePara);
                    para.EncodingType = 65537;
                    para.SigningCert = (void*)context;
                    para.HashAlgorithm.a = oid;
                    // The signer's own certificate is the single certificate placed in the
                    // message.
                    para.CertCount = 1;
                    para.Certs = &certificates;
                    byte* dataPtr = data;
                    int length = A_0.Length;
                    int size = 0;
                    // The first call has no output buffer and only reports the needed size. The
                    // second call fills the buffer and may report a smaller size, so the result is
                    // cut to that size.
                    if (!ipe81iq.CryptSignMessage(&para, aem, 1, &dataPtr, &length, null, &size))
                        throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                    byte[] signature = new byte[size];
                    fixed (byte* output = signature)
                    {
                        if (!ipe81iq.CryptSignMessage(&para, aem, 1, &dataPtr, &length, output, &size))
                            throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                    }
                    return ipe81bl.h(signature, 0, size);
                }
            }
        }

        // CryptoAPI: verifies a detached signature of the content, against the signer certificate
        // afl when one was given.
        protected internal virtual void VerifyDetached(byte[] content, byte[] signature)
        {
            unsafe
            {
                // The expected-signer context is freed in finally, so it is released even when
                // verification throws.
                ipe81in* expected = ExpectedSigner();
                try
                {
                    VerifyMessagePara para = VerifyParameters(expected);
                    ipe81in* signer = null;
                    fixed (byte* signatureData = signature, data = content)
                    {
                        byte* dataPtr = data;
                        int length = content.Length;
                        // On success, CryptoAPI returns the signer's certificate context through
                        // signer, and TakeSigner takes ownership of it.
                        if (!ipe81iq.CryptVerifyDetachedMessageSignature(&para, 0, signatureData, signature.Length, 1, &dataPtr, &length, &signer))
                            throw SignatureError();
                    }
                    TakeSigner(signer);
                }
                finally
                {
                    if (expected != null) ipe81iq.CertFreeCertificateContext(expected);
                }
            }
        }

        // CryptoAPI: verifies opaque signed-data and returns its content.
        protected internal virtual byte[] VerifyOpaque(byte[] signedData)
        {
            unsafe
            {
                ipe81in* expected = ExpectedSigner();
                try
                {
                    VerifyMessagePara para = VerifyParameters(expected);
                    ipe81in* signer = null;
                    fixed (byte* data = signedData)
                    {
                        int size = 0;
                        // The size query asks for no signer, so only the second call returns a
                        // context, and exactly one is freed in TakeSigner.
                        if (!ipe81iq.CryptVerifyMessageSignature(&para, 0, data, signedData.Length, null, &size, null))
                            throw SignatureError();
                        byte[] content = new byte[size];
                        fixed (byte* output = content)
                        {
                            if (!ipe81iq.CryptVerifyMessageSignature(&para, 0, data, signedData.Length, output, &size, &signer))
                                throw SignatureError();
                        }
                        TakeSigner(signer);
                        return ipe81bl.h(content, 0, size);
                    }
                }
                finally
                {
                    if (expected != null) ipe81iq.CertFreeCertificateContext(expected);
                }
            }
        }

        /// <summary>
        /// Returns null when no expected signer is set. Otherwise it builds a native context from
        /// afl's encoded bytes, which the caller must free.
        /// </summary>
        private unsafe ipe81in* ExpectedSigner()
        {
            if (afl == null) return null;
            byte[] encoded = afl.c();
            return (ipe81in*)ipe81iq.CertCreateCertificateContext(65537, encoded, encoded.Length);
        }

        // The callback GetCertificateCallback returns the expected signer's context; without one
        // the signer's certificate is taken from the message.
        private unsafe VerifyMessagePara VerifyParameters(ipe81in* expected)
        {
            VerifyMessagePara para = default(VerifyMessagePara);
            para.Size = sizeof(VerifyMessagePara);
            para.EncodingType = 65537;
            // With an expected signer, the callback returns that context as the certificate to
            // check against. Without one, no callback is set and the signer's certificate is taken
            // from the message.
            para.GetSignerCertificate = expected == null ? IntPtr.Zero : System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(ao);
            para.GetArgument = expected;
            return para;
        }

        /// <summary>
        /// Copies the signer's encoded certificate into afl only when afl was empty, so a
        /// certificate the caller supplied is never replaced. The native context is freed in either
        /// case.
        /// </summary>
        private unsafe void TakeSigner(ipe81in* signer)
        {
            if (signer == null) return;
            if (afl == null)
            {
                byte[] encoded = new byte[signer->c];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)signer->b, encoded, 0, encoded.Length);
                afl = new ipe81i(encoded);
            }
            ipe81iq.CertFreeCertificateContext(signer);
        }

        /// <summary>
        /// Two specific CryptoAPI error codes become component errors 201 and 447. Any other code
        /// is passed through with the system error text.
        /// </summary>
        private ipe81kx SignatureError()
        {
            int code = nsoftware.Sys.Internal.Private.ipe81c.b();
            string text = nsoftware.Sys.Internal.Private.ipe81c.a();
            if (code == unchecked((int)0x8009100E))
                return new ipe81kx(201, text);
            if (code == unchecked((int)0x80093102))
                return new ipe81kx(447, text);
            return new ipe81kx(code, text);
        }

        /// <summary>
        /// Always throws in this CryptoAPI implementation.
        /// </summary>
        public virtual void ch(string A_0, string A_1)
        {
            string lastret = "This functionality is not supported with the CAPI configuration option.";
            throw new System.SystemException(lastret);
        }

        /// <summary>
        /// Encrypts A_0 for every certificate in q with CryptEncryptMessage and returns the
        /// enveloped bytes.
        /// </summary>
        protected internal virtual byte[] Encrypt(byte[] A_0)
        {
            unsafe
            {
                ipe81er lastret = new ipe81er(this.afa);

                // The array has one slot per entry in q. Entries without certificate bytes stay
                // null and are not counted in lastCount.
                ipe81in*[] lastpvPara = new ipe81in*[q.a()];
                int lastCount = 0;
                for (int i = 0; i < q.a(); i++)
                {
                    if (((ipe81i)this.q.b(i)).c() != null && ((ipe81i)this.q.b(i)).c().Length > 0)
                    {
                        byte[] lastb = ((ipe81i)this.q.b(i)).c();
                        ipe81eq msg = new ipe81eq();
                        msg.a(lastb);
                        // With both PEM markers present, only the text between them is kept.
                        byte[] lastb1 = ipe81bl.d("-----BEGIN CERTIFICATE-----");
                        int indfrom = msg.b(lastb1);
                        if (indfrom != -1)
                        {
                            byte[] lastb2 = ipe81bl.d("-----END CERTIFICATE-----");
                            int indto = msg.b(lastb2);
                            if (indto != -1)
                            {
                                lastb = msg.b(indfrom + lastb1.Length, indto);
                            }
                        }
                        // Bytes that are all 127 or below are treated as encoded text and run
                        // through b. Bytes with the high bit set are used as they are.
                        if (!d(lastb))
                        {
                            lastb = b(lastb);
                        }
                        // A certificate that CryptoAPI can't parse aborts the whole encryption
                        // with code 10280 and the system error in hex.
                        lastpvPara[i] = (ipe81in*)(void*)(IntPtr)ipe81iq.CertCreateCertificateContext(65537, lastb, lastb.Length);
                        if (lastpvPara[i] == null)
                        {
                            throw new ipe81dd(10280, " Error " + nsoftware.Sys.Internal.Private.ipe81c.b().ToString("x") + ".");
                        }
                        lastCount++;
                    }
                    else
                    {
                        lastpvPara[i] = null;
                    }
                }

                try
                {
                    // The algorithm OID in v is given as a null-terminated string and kept pinned
                    // for the native call.
                    byte[] temp_byte = ipe81bl.d(v + "\0");
                    fixed (byte* temp_byteArray = temp_byte)
                    {
                        fixed (byte* temp_message = A_0)
                        {
                            fixed (ipe81in** tempvPara = lastpvPara)
                            {
                                ipe81au lastz1;
                                ipe81f1 lastz2;
                                lastz1.a = sizeof(ipe81au);
                                lastz1.b = 65537;
                                lastz1.c = IntPtr.Zero;
                                ipe81en argsSecurity = default(ipe81en);
                                argsSecurity.b.a = 0;
                                argsSecurity.b.b = IntPtr.Zero;
                                argsSecurity.a = temp_byteArray;
                                lastz1.d = argsSecurity;
                                // The key-length structure is passed only when aek is non-zero,
                                // and it lives on the stack only inside this fixed block.
                                if (aek != 0)
                                {
                                    lastz2.a = sizeof(ipe81f1);
                                    lastz2.b = this.aek;
                                    void* tempz_Algorithm = &lastz2;
                                    lastz1.e = tempz_Algorithm;
                                }
                                else
                                    lastz1.e = null;
                                lastz1.f = 0;
                                lastz1.g = 0;
                                int lastpcbEncryptedBlob = 0;
                                // Same two-call pattern as in signing: a size query first, then
                                // the real encryption.
                                if (!(ipe81iq.CryptEncryptMessage(&lastz1, lastCount, tempvPara, temp_message, A_0.Length, null, &lastpcbEncryptedBlob)))
                                    throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                                byte[] lastpbEncryptedBlob = new byte[lastpcbEncryptedBlob];
                                fixed (byte* temp_byteArray2 = lastpbEncryptedBlob)
                                {
                                    if (!(ipe81iq.CryptEncryptMessage(&lastz1, lastCount, tempvPara, temp_message, A_0.Length, temp_byteArray2, &lastpcbEncryptedBlob)))
                                        throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                                }

                                // Copies out exactly the length reported by the second call, which
                                // can be smaller than the buffer.
                                byte[] temp = new byte[lastpcbEncryptedBlob];
                                Array.Copy(lastpbEncryptedBlob, 0, temp, 0, lastpcbEncryptedBlob);
                                return temp;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on success and on failure: ends the ipe81er and frees each certificate
                    // context that was created.
                    lastret.b();
                    for (int i = 0; i < lastpvPara.Length; i++)
                    {
                        if (lastpvPara[i] != null)
                        {
                            ipe81iq.CertFreeCertificateContext(lastpvPara[i]);
                            lastpvPara[i] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts A_0 with the keys reachable through aj's certificate store and puts the
        /// plaintext in afd. afd is left untouched when any step throws.
        /// </summary>
        protected internal virtual void Decrypt(byte[] A_0)
        {
            unsafe
            {
                // The store is opened from aj's properties and base.x, and closed by lastret.h()
                // in finally.
                ipe81c6 lastret = new ipe81c6(aj.au(), aj.ao(), aj.aa(), base.x);

                IntPtr lastpaszKeyStore = lastret.j();
                if (lastpaszKeyStore == (IntPtr)0)
                {
                    throw new ipe81dd(271, "Error opening certificate store.");
                }
                if (lastpaszKeyStore == (IntPtr)0)
                    throw new ipe81dd(271, "Error opening certificate store.");
                ipe81es lastz = new ipe81es();
                try
                {
                    fixed (byte* temp_byteArray = A_0)
                    {
                        lastz.a = sizeof(ipe81es);
                        lastz.b = 65537;
                        lastz.c = 1;
                        // The one opened store is the only place CryptoAPI searches for a matching
                        // recipient key.
                        lastz.d = (void**)&lastpaszKeyStore;
                        int lastpcbDecryptedBlob = 0;
                        if (!(ipe81iq.CryptDecryptMessage(&lastz, temp_byteArray, A_0.Length, null, &lastpcbDecryptedBlob, null)))
                            throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                        byte[] lastpbDecryptedBlob = new byte[lastpcbDecryptedBlob];
                        fixed (byte* temp_byteArray2 = lastpbDecryptedBlob)
                        {
                            if (!(ipe81iq.CryptDecryptMessage(&lastz, temp_byteArray, A_0.Length, temp_byteArray2, &lastpcbDecryptedBlob, null)))
                                throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
                        }
                        byte[] temp = new byte[lastpcbDecryptedBlob];
                        Array.Copy(lastpbDecryptedBlob, 0, temp, 0, lastpcbDecryptedBlob);
                        afd = temp;
                    }
                }
                finally
                {
                    lastret.h();
                }
            }
        }

        /// <summary>
        /// Hands back the argument pointer, which VerifyParameters sets to the expected signer's
        /// context.
        /// </summary>
        private unsafe ipe81in* GetCertificateCallback(void* A_0, uint A_1, ipe81ba* A_2, IntPtr A_3)
        {
            return (ipe81in*)A_0;
        }

        /// <summary>
        /// True when any byte is above 127. An empty array gives false.
        /// </summary>
        internal static bool d(byte[] A_0)
        {
            for (int i = 0; i < A_0.Length; i++)
                if (A_0[i] > 127)
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Scans at most the first 5000 bytes. A byte below 43 other than space, CR, LF or tab, or
        /// any byte above 'z', marks the input as binary, and it is then returned unchanged.
        /// Otherwise the data goes through b. For example, '+' (43) passes the scan and '"' (34)
        /// ends it.
        /// </summary>
        internal static byte[] c(byte[] A_0)
        {
            int toCheck = 5000;
            if (A_0.Length < 5000)
            {
                toCheck = A_0.Length;
            }
            for (int i = 0; i < toCheck; i++)
            {
                if ((A_0[i] < 43 && A_0[i] != ' ' && A_0[i] != '\r' && A_0[i] != '\n' && A_0[i] != '\t') || A_0[i] > 'z')
                {
                    return A_0;
                }
            }
            return b(A_0);
        }

        /// <summary>
        /// Feeds the bytes to a new ipe81fn with settings e(1) and c(1) and returns what ai()
        /// yields.
        /// </summary>
        internal static byte[] b(byte[] A_0)
        {
            ipe81fn pushbackStream = new ipe81fn(null, new object());
            pushbackStream.a(A_0);
            pushbackStream.e(1);
            pushbackStream.c(1);
            return pushbackStream.ai();
        }

        protected internal virtual unsafe void CheckSigningCertificate()
        {
            // A zero context from aj.l() means no usable signing certificate, and the call fails
            // with code 222.
            if ((void*)aj.l() == (void*)IntPtr.Zero)
            {
                throw new ipe81dd(222, "The digital id could not be found.");
            }
        }

        private void CheckEncryptionCertificates()
        {
            // Fails with code 199 when the first recipient has no certificate bytes.
            if (((ipe81i)q.b(0)).c() == null)
            {
                throw new ipe81dd(199, "The encryption certificate(s) could not be found.");
            }
        }

        /// <summary>
        /// Moves leading header text from afd into p. For example, a separator ipe81cg.m found at
        /// offset 10 gives ind 14, so bytes 0 to 11 go to i and the body starts at byte 14. Without
        /// a separator, ind stays 0 and afd is kept whole.
        /// </summary>
        protected internal void SplitHeaders()
        {
            ipe81eq pushbackStream = new ipe81eq();
            pushbackStream.a(afd);
            int ind = pushbackStream.b(ipe81cg.m);
            ind = (ind == -1) ? 0 : ind + 4;

            if (ind >= 2)
                i(ipe81bl.a(pushbackStream.b(0, ind - 2)));
            this.afd = pushbackStream.d(ind);
        }

        /// <summary>
        /// Uses the same 5000-byte scan as c. Input judged binary goes through ipe81bl.h, and text
        /// goes through ipe81bl.g.
        /// </summary>
        internal static byte[] a(byte[] A_0)
        {
            int toCheck = 5000;
            if (A_0.Length < 5000)
            {
                toCheck = A_0.Length;
            }
            for (int i = 0; i < toCheck; i++)
            {
                if ((A_0[i] < 43 && A_0[i] != ' ' && A_0[i] != '\r' && A_0[i] != '\n' && A_0[i] != '\t') || A_0[i] > 'z')
                {
                    return ipe81bl.h(A_0);
                }
            }
            return ipe81bl.g(A_0);
        }

    }
}
