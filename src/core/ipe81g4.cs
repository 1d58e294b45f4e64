using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Utilities.Collections;

namespace nsoftware.core
{
    // The S/MIME engine. Encoding wraps the data (with its MIME headers) in the layers asked for,
    // in this order: compressed-data, signed (multipart/signed, or opaque signed-data when
    // detached signing is off), enveloped-data. Decoding takes off every layer the headers name.
    // The MICs are those of the signed content, or else of the innermost content. Signing,
    // verification and encryption use the MIME handling of ipe81g8; the CMS work is done here with
    // BouncyCastle, or by CryptoAPI through ipe81g8 when Config "UseCryptoAPI" is set.
    // Compression is always done here.
    internal class ipe81g4 : ipe81g8
    {
        /// <summary>
        /// Off by default, so the CMS work is done with BouncyCastle.
        /// </summary>
        private bool useCryptoApi = false;

        private const string EnvelopedData = "enveloped-data";
        private const string SignedData = "signed-data";
        private const string CompressedData = "compressed-data";

        public ipe81g4(object A_0, object A_1) : base(A_0, A_1)
        {
        }

        protected internal override string ez(ipe81dn setting)
        {
            if (setting.a("UseCryptoAPI"))
            {
                // A query returns the bool as text, "True" or "False"; setting it returns "".
                if (setting.c())
                    return "" + useCryptoApi;
                useCryptoApi = setting.e();
                return "";
            }
            if (setting.a("IncludeHeaders"))
            {
                if (setting.c())
                    return "" + includeHeaders;
                includeHeaders = setting.e();
                return "";
            }
            return base.ez(setting);
        }

        // A configuration request passed on by the owner.
        public string a(ipe81dn setting)
        {
            string result = ez(setting);
            // A null from the base is reported as "".
            return result == null ? "" : result;
        }

        // The stream the data is read from; null takes the data given with h(byte[]).
        public void a(j2cs.ipe81c A_0)
        {
            this.afg = A_0;
        }

        // The stream the result is written to; null leaves it in s().
        public void b(j2cs.ipe81c A_0)
        {
            this.afh = A_0;
        }

        // Back to the defaults, with no MICs.
        public void m()
        {
            w();
            this.afe = this.aff = la;
        }

        // Encodes: compresses, signs and encrypts as asked; md5 and sha1 select the MICs.
        public void a(bool A_0, bool A_1, bool A_2, bool A_3, bool A_4)
        {
            this.aer = A_3;
            this.aes = A_4;
            // A MIC not asked for stays null, so af()/y() report it as absent.
            this.afe = null;
            this.aff = null;
            co();
            bool micTaken = false;
            if (A_0)
            {
                Compress();
                micTaken = true;
            }
            if (A_1)
            {
                cj();
                micTaken = true;
            }
            // ci() computes its own MICs, so the MICs from compression or signing are restored.
            // Encryption's MIC stays only when it is the only layer.
            byte[] md5Mic = afe, sha1Mic = aff;
            if (A_2)
            {
                ci();
                if (micTaken)
                {
                    afe = md5Mic;
                    aff = sha1Mic;
                }
            }
            cp();
        }

        // Decodes every layer: decrypts, decompresses and verifies. With assumeEncrypted or
        // assumeSigned the outer layer is taken as that kind when the headers do not name it.
        public void a(bool A_0, bool A_1)
        {
            // The layers replace the headers: the caller's list (the request headers) stays as it is.
            j2cs.ipe81g headers = new j2cs.ipe81g();
            headers.AddRange(p);
            this.p = headers;
            co();
            this.t = "";
            this.aex = "";
            this.aew = "";
            this.afe = la;
            this.aff = la;
            bool signatureFound = false;
            // There are at most 16 layers, so content whose headers keep naming a layer cannot
            // loop forever.
            for (int layer = 0; layer < 16; layer++)
            {
                string contentType = ipe81fu.a(p, "Content-Type");
                string kind = LayerKind(contentType);
                // The assume flags apply only to the outer layer, and encrypted wins when both are
                // set.
                if (kind.Length == 0 && layer == 0 && A_0)
                    kind = EnvelopedData;
                else if (kind.Length == 0 && layer == 0 && A_1)
                    kind = SignedData;
                if (kind.Length == 0)
                    break;
                // Once a signature has been verified, the inner layers overwrite the MICs, and the
                // saved values are put back at the end of this pass.
                byte[] md5Mic = afe, sha1Mic = aff;
                if (kind == EnvelopedData)
                {
                    this.t = contentType.Length > 0 ? contentType : "application/pkcs7-mime; smime-type=enveloped-data";
                    // The headers are cleared before the layer is taken off, so the next pass sees
                    // only the headers the inner content brings. With none, the loop ends.
                    p.Clear();
                    try
                    {
                        cl();
                    }
                    catch (ipe81h3)
                    {
                        throw;
                    }
                    catch (ipe81dd ex)
                    {
                        // The error code and message are kept, and only the exception type
                        // changes; other failures get 711.
                        throw new ipe81h3(ex, ex.a(), ex.b());
                    }
                    catch (Exception ex)
                    {
                        throw new ipe81h3(ex, 711, "Invalid encrypted data: " + ex.Message);
                    }
                }
                else if (kind == CompressedData)
                {
                    this.aew = "zlib";
                    p.Clear();
                    Decompress();
                }
                else
                {
                    this.aex = "Content-Type: " + contentType;
                    try
                    {
                        cm();
                    }
                    catch (ipe81kx)
                    {
                        throw;
                    }
                    catch (ipe81dd ex)
                    {
                        throw new ipe81kx(ex, ex.a(), ex.b());
                    }
                    catch (Exception ex)
                    {
                        throw new ipe81kx(ex, 202, "Invalid signed data: " + ex.Message);
                    }
                    signatureFound = true;
                    // This skips the restore below, so the MICs cm() took stay.
                    continue;
                }
                if (signatureFound)
                {
                    afe = md5Mic;
                    aff = sha1Mic;
                }
            }
            cp();
        }

        // Signs the data given with h(byte[]) or the input stream.
        public void b()
        {
            co();
            cj();
            cp();
        }

        // Encrypts the data given with h(byte[]) or the input stream.
        public void i()
        {
            co();
            ci();
            cp();
        }

        // Decrypts the data given with h(byte[]) or the input stream.
        public void h()
        {
            co();
            cl();
            cp();
        }

        // Verifies the signed data given with h(byte[]) or the input stream, with the headers
        // given with i(string) when the signature is detached.
        public void f()
        {
            co();
            cm();
            cp();
        }

        // Decrypts one file into another.
        public override void ch(string A_0, string A_1)
        {
            if (useCryptoApi)
            {
                base.ch(A_0, A_1);
            }
            try
            {
                // The whole file is read into memory. Only I/O errors are wrapped with 751;
                // decryption errors pass through.
                this.afd = File.ReadAllBytes(A_0);
                p.Clear();
                cl();
                File.WriteAllBytes(A_1, this.afd);
            }
            catch (IOException ex)
            {
                throw new ipe81dd(ex, 751, "Cannot decrypt " + A_0 + ": " + ex.Message);
            }
        }

        public override void cj()
        {
            // Without includeHeaders, the data is replaced by the bare signature and the headers
            // are cleared.
            if (includeHeaders)
            {
                base.cj();
                return;
            }
            CheckSigningCertificate();
            // The MICs are of the data before signing.
            ComputeMics(afd);
            byte[] signature = this.a(afd, null);
            p.Clear();
            // This is base64 in a single run, unlike the 76-character lines Compress writes.
            afd = aen ? ipe81bl.f(signature) : signature;
        }

        public override void ci()
        {
            if (includeHeaders)
            {
                base.ci();
                return;
            }
            // Only the first recipient's certificate is checked here.
            if (q.a() == 0 || ((ipe81i)q.b(0)).c() == null)
            {
                throw new ipe81dd(199, "The encryption certificate(s) could not be found.");
            }
            ComputeMics(afd);
            byte[] encrypted = Encrypt(afd);
            p.Clear();
            afd = aen ? ipe81bl.f(encrypted) : encrypted;
        }

        protected internal override void CheckSigningCertificate()
        {
            if (useCryptoApi)
            {
                base.CheckSigningCertificate();
            }
            else if (aj == null || !aj.i())
            {
                throw new ipe81dd(222, "The digital id could not be found.");
            }
        }

        protected internal override byte[] a(byte[] A_0, byte[] A_1)
        {
            if (useCryptoApi)
            {
                return base.a(A_0, A_1);
            }
            try
            {
                CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
                // An empty aey falls back to ipe81cb.aj.
                generator.AddSigner(aj.BcPrivateKey(), aj.BcCertificate(), aey.Length > 0 ? aey : ipe81cb.aj);
                // Only the signer's own certificate is carried in the message.
                generator.AddCertificates(CollectionUtilities.CreateStore(new List<Org.BouncyCastle.X509.X509Certificate> { aj.BcCertificate() }));
                // With aem set, the content is not embedded and the signature is detached.
                return generator.Generate(new CmsProcessableByteArray(A_0), !aem).GetEncoded();
            }
            catch (ipe81dd)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ipe81dd(ex, 223, "Unable to sign data: " + ex.Message);
            }
        }

        protected internal override byte[] Encrypt(byte[] A_0)
        {
            if (useCryptoApi)
            {
                return base.Encrypt(A_0);
            }
            try
            {
                CmsEnvelopedDataGenerator generator = new CmsEnvelopedDataGenerator();
                for (int i = 0; i < q.a(); i++)
                {
                    generator.AddKeyTransRecipient(((ipe81i)q.b(i)).BcCertificate());
                }
                CmsProcessableByteArray content = new CmsProcessableByteArray(A_0);
                DerObjectIdentifier algorithm = new DerObjectIdentifier(v);
                // aek is passed only for AlgorithmOids.j and when it is nonzero; otherwise the
                // generator's default key size is used.
                if (v.Equals(AlgorithmOids.j) && aek != 0)
                    return generator.Generate(content, algorithm, aek).GetEncoded();
                return generator.Generate(content, algorithm).GetEncoded();
            }
            catch (ipe81dd)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ipe81dd(ex, 10280, "Unable to encrypt data: " + ex.Message);
            }
        }

        protected internal override void Decrypt(byte[] A_0)
        {
            if (useCryptoApi)
            {
                try
                {
                    base.Decrypt(A_0);
                }
                catch (ipe81dd ex)
                {
                    // This CryptoAPI code is reported as 447, the code the BouncyCastle path gives
                    // truncated data.
                    throw new ipe81h3(ex, ex.a() == unchecked((int)0x80093102) ? 447 : ex.a(), ex.b());
                }
                return;
            }
            CmsEnvelopedData message;
            try
            {
                message = new CmsEnvelopedData(A_0);
            }
            catch (Exception ex)
            {
                throw new ipe81h3(ex, Truncated(ex) ? 447 : 711, "Invalid encrypted data: " + ex.Message);
            }
            Org.BouncyCastle.X509.X509Certificate certificate = aj.BcCertificate();
            foreach (RecipientInformation recipient in message.GetRecipientInfos().GetRecipients())
            {
                // The first recipient matching the certificate is used.
                if (!recipient.RecipientID.Match(certificate))
                    continue;
                try
                {
                    this.afd = recipient.GetContent(aj.BcPrivateKey());
                }
                catch (Exception ex)
                {
                    throw new ipe81h3(ex, Truncated(ex) ? 447 : 711, "Unable to decrypt data: " + ex.Message);
                }
                // The message's algorithm is written back to v.
                this.v = message.EncryptionAlgOid;
                return;
            }
            throw new ipe81h3(711, "The data was not encrypted for the certificate " + aj.SubjectName() + ".");
        }

        protected internal override void VerifyDetached(byte[] content, byte[] signature)
        {
            if (useCryptoApi)
            {
                base.VerifyDetached(content, signature);
                return;
            }
            CmsSignedData message;
            try
            {
                message = new CmsSignedData(new CmsProcessableByteArray(content), signature);
            }
            catch (Exception ex)
            {
                throw new ipe81kx(ex, Truncated(ex) ? 447 : 202, "Invalid signature: " + ex.Message);
            }
            Check(message);
        }

        protected internal override byte[] VerifyOpaque(byte[] signedData)
        {
            if (useCryptoApi)
            {
                return base.VerifyOpaque(signedData);
            }
            CmsSignedData message;
            MemoryStream content = new MemoryStream();
            try
            {
                message = new CmsSignedData(signedData);
                // A detached signature given for opaque verification is reported as missing data
                // (447).
                if (message.SignedContent == null)
                    throw new ipe81kx(447, "Missing data: the signed content is not in the message.");
                message.SignedContent.Write(content);
            }
            catch (ipe81kx)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ipe81kx(ex, Truncated(ex) ? 447 : 202, "Invalid signed data: " + ex.Message);
            }
            Check(message);
            return content.ToArray();
        }

        // Verifies the signer against the signer certificate afl, or against the signer's
        // certificate in the message, which then becomes afl.
        private void Check(CmsSignedData message)
        {
            SignerInformation signer = null;
            foreach (SignerInformation item in message.GetSignerInfos().GetSigners())
            {
                // Only the first signer is verified; the others are ignored.
                signer = item;
                break;
            }
            if (signer == null)
                throw new ipe81kx(201, "The message has no signer.");
            Org.BouncyCastle.X509.X509Certificate certificate = null;
            if (afl != null)
            {
                certificate = afl.BcCertificate();
                // With afl set, the certificates carried in the message are not used.
                if (!signer.SignerID.Match(certificate))
                    throw new ipe81kx(201, "The message was not signed with the certificate " + afl.SubjectName() + ".");
            }
            else
            {
                foreach (Org.BouncyCastle.X509.X509Certificate item in message.GetCertificates().EnumerateMatches(signer.SignerID))
                {
                    certificate = item;
                    break;
                }
                if (certificate == null)
                    throw new ipe81kx(201, "The signer's certificate is not in the message.");
            }
            bool verified;
            try
            {
                verified = signer.Verify(certificate);
            }
            catch (Exception ex)
            {
                throw new ipe81kx(ex, 202, "The content does not match the signature: " + ex.Message);
            }
            if (!verified)
                throw new ipe81kx(202, "The signature does not match the content.");
            // afl is set only after a successful verification. Later verifications on this object
            // then require the same signer.
            if (afl == null)
                afl = new ipe81i(certificate.GetEncoded());
        }

        private void Compress()
        {
            byte[] entity = afd;
            if (includeHeaders)
            {
                // Default headers are used when none are given, so the compressed entity always
                // starts with a MIME header.
                if (p.a() == 0)
                {
                    p.Add(new ipe81jy("Content-Type", "text/plain; charset=\"iso-8859-1\""));
                    p.Add(new ipe81jy("Content-Transfer-Encoding", "8bit"));
                }
                // The entity is the headers, then ipe81cg.l, then the data.
                entity = new ipe81eq().d(ipe81bl.d(ai())).d(ipe81cg.l).d(afd).e();
            }
            // The MICs cover the uncompressed entity, headers included.
            ComputeMics(entity);
            byte[] compressed;
            try
            {
                compressed = new CmsCompressedDataGenerator().Generate(new CmsProcessableByteArray(entity), CmsCompressedDataGenerator.ZLib).GetEncoded();
            }
            catch (Exception ex)
            {
                throw new ipe81dd(ex, 220, "Unable to compress data: " + ex.Message);
            }
            this.aew = "zlib";
            p.Clear();
            if (includeHeaders)
            {
                p.Add(new ipe81jy("Content-Type", "application/pkcs7-mime; smime-type=compressed-data; name=\"smime.p7z\""));
                if (aen)
                    p.Add(new ipe81jy("Content-Transfer-Encoding", "base64"));
                p.Add(new ipe81jy("Content-Disposition", "attachment; filename=\"smime.p7z\""));
            }
            afd = aen ? ipe81fn.WrappedBase64(compressed) : compressed;
        }

        private void Decompress()
        {
            try
            {
                this.afd = new CmsCompressedData(a(afd)).GetContent();
            }
            catch (Exception ex)
            {
                // A decompression failure is raised as ipe81e5 with code 220.
                throw new ipe81e5(ex, 220, "Unable to decompress data: " + ex.Message);
            }
            // The MICs are of the decompressed content, taken before its headers are split off.
            ComputeMics(afd);
            if (includeHeaders)
            {
                SplitHeaders();
            }
        }

        // The S/MIME layer the content type names: enveloped, compressed or signed data, or "".
        private string LayerKind(string contentType)
        {
            string lower = contentType.ToLower();
            // multipart/signed is checked before pkcs7-mime.
            if (lower.IndexOf("multipart/signed") != -1)
                return SignedData;
            if (lower.IndexOf("pkcs7-mime") == -1)
                return "";
            if (lower.IndexOf(EnvelopedData) != -1)
                return EnvelopedData;
            if (lower.IndexOf(CompressedData) != -1)
                return CompressedData;
            if (lower.IndexOf(SignedData) != -1)
                return SignedData;
            // Without an smime-type, the ContentInfo type decides. A parse failure or any other
            // type counts as enveloped.
            try
            {
                DerObjectIdentifier type = ContentInfo.GetInstance(Asn1Object.FromByteArray(a(afd))).ContentType;
                if (type.Equals(CmsObjectIdentifiers.SignedData))
                    return SignedData;
                if (type.Equals(CmsObjectIdentifiers.CompressedData))
                    return CompressedData;
            }
            catch (Exception)
            {
            }
            return EnvelopedData;
        }

        private static bool Truncated(Exception error)
        {
            // This goes by the exception type and message text along the inner exceptions; any
            // message containing "end of" counts as truncated.
            for (Exception e = error; e != null; e = e.InnerException)
            {
                if (e is EndOfStreamException || (e.Message != null && (e.Message.IndexOf("truncated", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    e.Message.IndexOf("end of", StringComparison.OrdinalIgnoreCase) >= 0)))
                    return true;
            }
            return false;
        }
    }
}
