/*
 * Assembles and takes apart RosettaNet multipart/related business messages made of a preamble, a
 * delivery header, a service header, service content and attachments; httpBody holds both the
 * outgoing result and the incoming input. c() nests the parts in up to three levels: a business
 * message inside the HTTP body and, when encryptionType is not 0, an encrypted payload container
 * inside the business message. c() also signs the business message when j() returns a certificate.
 * Reading is split in two: b(bool) parses httpBody, unwraps a multipart/signed layer and loads
 * receivedMessage, and a7() must follow to verify, decrypt and fill the service content, service
 * header and attachments. The shared security object carries certificates, content types and
 * streams between these steps, and many other members are one-line pass-throughs to the header
 * objects, security or httpBody.
 */
using System;
using System.IO;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81h6 : ipe81y
    {
        private ipe81h2 preamble = null;
        private ipe81jo deliveryHeader = null;
        private ipe81by serviceHeader = null;
        private ipe81g4 security = null;
        /// <summary>
        /// Carries the outgoing message after c() and the incoming one read by b(bool). b(bool) may
        /// replace its content with the inner part of a signed message.
        /// </summary>
        private ipe81fi httpBody = null;
        /// <summary>
        /// The business message taken from httpBody's first part in b(bool). a7 reads its parts by
        /// index, starting after the preamble and delivery header.
        /// </summary>
        private ipe81b6 receivedMessage = null;
        /// <summary>
        /// Points at receivedMessage, or at the decrypted payload when a7 decrypts a pkcs7-mime
        /// part; the decrypted payload's parts start at index 0.
        /// </summary>
        private ipe81b6 receivedPayload = null;
        /// <summary>
        /// securityDataA and securityDataB hold security.af() and security.y() after signing in c()
        /// or after a7. Their getters return ipe81cg.la in place of null.
        /// </summary>
        private byte[] securityDataA = ipe81cg.la;
        private byte[] securityDataB = ipe81cg.la;
        /// <summary>
        /// Accepted values are 0, 1 and 2 (see b(int)); the 2 here is replaced by 0 when the
        /// constructor runs a2(). In c(), 0 sends everything in clear, 1 encrypts the service
        /// content and attachments, and 2 also encrypts the service header.
        /// </summary>
        private int encryptionType = 2;
        private String serviceContent = ipe81cg.d;
        private String attachmentSubdirectory = ipe81cg.d;
        /// <summary>
        /// a7 joins this root with attachmentSubdirectory through Path.Combine to get the directory
        /// handed to the service header.
        /// </summary>
        private String attachmentRootDirectory = "";
        /// <summary>
        /// When set, content ids from MakeContentId and the attachment ids applied in c() are
        /// wrapped in angle brackets.
        /// </summary>
        private bool useAngleBrackets = false;
        /// <summary>
        /// Read and written through the PrependMessageWithCRLF setting in ez, and applied to
        /// httpBody just before c() finishes.
        /// </summary>
        private bool prependCrlf = false;
        private static String preambleName = "preamble";
        private static String deliveryHeaderName = "delivery-header";
        private static String serviceHeaderName = "service-headers";
        private static String serviceContentName = "service-content";
        /// <summary>
        /// Each nesting level has its own boundary: this one for the business message, the next for
        /// the encrypted payload container, and the last for the HTTP body.
        /// </summary>
        private static String messageBoundary = "boundary-IPWRNIF-Msg";
        private static String payloadBoundary = "boundary-IPWRNIF-Payload";
        private static String httpBodyBoundary = "boundary-IPWRNIF-HTTP-Body";
        private static String preambleHeaders = "Content-Type: application/XML\r\nContent-Location: RN-Preamble\r\nContent-Description: RosettaNet-Preamble-Header\r\nContent-ID: ";
        private static String serviceHeaderHeaders = "Content-Type: application/XML\r\nContent-Location: RN-Service-Header\r\nContent-Description: RosettaNet-Service-Header\r\nContent-ID: ";
        private static String serviceContentHeaders = "Content-Type: application/XML\r\nContent-Location: RN-Service-Content\r\nContent-Description: RosettaNet-Service-Content\r\nContent-ID: ";
        private static String deliveryHeaderHeaders = "Content-Type: application/XML\r\nContent-Location: RN-Delivery-Header\r\nContent-Description: RosettaNet-Delivery-Header\r\nContent-ID: ";
        /// <summary>
        /// Ends with start= so that c() can append the quoted content id of the payload's start
        /// part.
        /// </summary>
        private static String payloadContainerHeaders = "Mime-Version: 1.0\r\nContent-Type: multipart/related;\r\n\ttype=\"application/XML\";\r\n\tboundary=\"" + payloadBoundary + "\";\r\n\tstart=";
        private static String messageHeaders = "Mime-Version: 1.0\r\nContent-Type: multipart/related;\r\n\ttype=\"application/xml\";\r\n\tboundary=\"" + messageBoundary + "\"\r\n";
        /// <summary>
        /// Ends with type= so that c() can append the quoted inner type, multipart/signed or
        /// multipart/related.
        /// </summary>
        private static String httpBodyHeaders = "Mime-Version: 1.0\r\nContent-Type: multipart/related; boundary=\"" + httpBodyBoundary + "\"; type=";
        private static String businessMessageDescription = "Content-Description: This is the RosettaNet Business Message.\r\n";
        private static String signedMessageDescription = "Content-Description: This is a Signed RosettaNet Business Message.\r\n";
        private static String payloadDescription = "Content-Description: This is the payload.\r\n";
        private static String payloadContainerDescription = "Content-Description: This is the payload container.\r\n";
        private static String signatureDescription = "Content-Description: This is the signature for the Business Message.\r\n";
        /// <summary>
        /// Creates the header objects, security and the two MIME entities, then runs a2() to reset
        /// them. Any exception from a2() is dropped, so construction still completes.
        /// </summary>
        public ipe81h6(Object owner) : base(owner)
        {
            serviceHeader = new ipe81by(owner);
            deliveryHeader = new ipe81jo(owner);
            preamble = new ipe81h2(owner);
            security = new ipe81g4(null, owner);
            security.d(true);
            httpBody = new ipe81fi(null, owner);
            httpBody.a(true);
            receivedMessage = new ipe81b6(owner);
            receivedMessage.a(true);
            try
            {
                a2();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The attachment list lives in the service header, and c() sends whatever this same list
        /// holds.
        /// </summary>
        public ipe81g d()
        {
            return serviceHeader.b();
        }
        public string e()
        {
            return serviceContent;
        }
        public int w()
        {
            return encryptionType;
        }
        public bool z()
        {
            return useAngleBrackets;
        }
        public void d(bool value)
        {
            useAngleBrackets = value;
        }
        public bool bi()
        {
            return preamble.d();
        }
        /// <summary>
        /// Passes one flag to the preamble, delivery header and service header together.
        /// </summary>
        public void a(bool value)
        {
            preamble.a(value);
            serviceHeader.a(value);
            deliveryHeader.a(value);
        }
        public string ao()
        {
            return security.aa();
        }
        /// <summary>
        /// Returns the first certificate in security's list, or null when the list is empty.
        /// c(ipe81i) leaves at most one entry there.
        /// </summary>
        public ipe81i aq()
        {
            if (security.z().a() == 0)
            {
                return null;
            }
            return (ipe81i)security.z().b(0);
        }
        public ipe81i j()
        {
            return security.x();
        }
        public ipe81i a4()
        {
            return security.ab();
        }
        public string ay()
        {
            return security.ad();
        }
        public byte[] az()
        {
            return securityDataA != null ? securityDataA : ipe81cg.la;
        }
        public byte[] bg()
        {
            return securityDataB != null ? securityDataB : ipe81cg.la;
        }
        public string u()
        {
            return preamble.am();
        }
        public string au()
        {
            return preamble.b();
        }
        public string i()
        {
            return preamble.a();
        }
        public string be()
        {
            return deliveryHeader.am();
        }
        public string a1()
        {
            return deliveryHeader.f();
        }
        public string af()
        {
            return deliveryHeader.d();
        }
        public string bc()
        {
            return deliveryHeader.g();
        }
        public string y()
        {
            return deliveryHeader.c();
        }
        public string am()
        {
            return deliveryHeader.e();
        }
        public string m()
        {
            return deliveryHeader.b();
        }
        public bool b()
        {
            return deliveryHeader.a();
        }
        public string l()
        {
            return serviceHeader.am();
        }
        public bool a9()
        {
            return serviceHeader.ag();
        }
        public string ag()
        {
            return serviceHeader.m();
        }
        public string bb()
        {
            return serviceHeader.k();
        }
        public string ak()
        {
            return serviceHeader.u();
        }
        public string ac()
        {
            return serviceHeader.j();
        }
        public bool bh()
        {
            return serviceHeader.ak();
        }
        public string a5()
        {
            return serviceHeader.ad();
        }
        public string a8()
        {
            return serviceHeader.af();
        }
        public string aw()
        {
            return serviceHeader.z();
        }
        public string a6()
        {
            return serviceHeader.ae();
        }
        public bool f()
        {
            return serviceHeader.d();
        }
        public string ap()
        {
            return serviceHeader.g();
        }
        public string ae()
        {
            return serviceHeader.ai();
        }
        public string a3()
        {
            return serviceHeader.l();
        }
        public string h()
        {
            return serviceHeader.f();
        }
        public string aa()
        {
            return serviceHeader.c();
        }
        public string ah()
        {
            return serviceHeader.s();
        }
        public int ba()
        {
            return serviceHeader.ah();
        }
        public string al()
        {
            return serviceHeader.w();
        }
        public string g()
        {
            return serviceHeader.e();
        }
        public string ai()
        {
            return serviceHeader.i();
        }
        public string s()
        {
            return serviceHeader.ab();
        }
        public ipe81g a()
        {
            return serviceHeader.a();
        }
        public bool ax()
        {
            return serviceHeader.aa();
        }
        public string bf()
        {
            return serviceHeader.x();
        }
        public string an()
        {
            return serviceHeader.al();
        }
        public string x()
        {
            return serviceHeader.h();
        }
        public void ar(String value)
        {
            serviceContent = value;
        }
        /// <summary>
        /// Only 0, 1 and 2 pass. Anything else, such as 3 or -1, throws error 3004 and leaves the
        /// type unchanged.
        /// </summary>
        public void b(int value)
        {
            if (!(value >= 0 && value < 3))
            {
                throw new ipe81dd(3004, "Invalid encryption type value.");
            }
            encryptionType = value;
        }
        public void ah(String value)
        {
            security.k(value);
        }
        /// <summary>
        /// Replaces rather than adds: the list is cleared first, so null leaves it empty.
        /// </summary>
        public void c(ipe81i certificate)
        {
            security.z().Clear();
            if (certificate != null)
            {
                security.z().a(certificate);
            }
        }
        /// <summary>
        /// Null is stored so that the certificate can be cleared. A non-null certificate must
        /// report i() true; otherwise error 223 is thrown and nothing is stored.
        /// </summary>
        public void b(ipe81i certificate)
        {
            if (certificate == null || certificate.i())
            {
                security.b(certificate);
                return;
            }
            throw new ipe81dd(223, "Certificate must have a private key.");
        }
        public void a(ipe81i certificate)
        {
            ((ipe81g8)security).a(certificate);
        }
        public void ae(String value)
        {
            security.l(value);
        }
        /// <summary>
        /// Passes true to the preamble, whereas b(bool) passes false when it loads a received
        /// preamble.
        /// </summary>
        public void c(String value)
        {
            preamble.b(value, true);
        }
        public void ao(String value)
        {
            preamble.a(value);
        }
        public void aa(String value)
        {
            preamble.c(value);
        }
        public void ad(String value)
        {
            deliveryHeader.b(value, true);
        }
        public byte[] ad()
        {
            return httpBody.a();
        }
        public void a(byte[] value)
        {
            httpBody.a(value);
        }
        public string k()
        {
            return httpBody.b();
        }
        public void w(String value)
        {
            httpBody.e(value);
        }
        public void o(String value)
        {
            deliveryHeader.e(value);
        }
        public void af(String value)
        {
            deliveryHeader.n(value);
        }
        public void p(String value)
        {
            deliveryHeader.j(value);
        }
        public void m(String value)
        {
            deliveryHeader.l(value);
        }
        public void q(String value)
        {
            deliveryHeader.a(value);
        }
        public void ab(String value)
        {
            deliveryHeader.m(value);
        }
        public void g(bool value)
        {
            deliveryHeader.b(value);
        }
        public void ai(String value)
        {
            serviceHeader.b(value, true);
        }
        public void c(bool value)
        {
            serviceHeader.b(value);
        }
        public void aq(String value)
        {
            serviceHeader.aa(value);
        }

        public void ac(String value)

        {
            serviceHeader.p(value);
        }
        public void t(String value)
        {
            serviceHeader.r(value);
        }
        public void n(String value)
        {
            serviceHeader.k(value);
        }
        public void e(bool value)
        {
            serviceHeader.c(value);
        }
        public void l(String value)
        {
            serviceHeader.j(value);
        }
        public void r(String value)
        {
            serviceHeader.t(value);
        }
        public void i(String value)
        {
            serviceHeader.c(value);
        }
        public void al(String value)
        {
            serviceHeader.x(value);
        }
        public void h(bool value)
        {
            serviceHeader.e(value);
        }
        public void j(String value)
        {
            serviceHeader.e(value);
        }
        public void aj(String value)
        {
            serviceHeader.v(value);
        }
        public void z(String value)
        {
            serviceHeader.l(value);
        }
        public void v(String value)
        {
            serviceHeader.m(value);
        }
        public void ak(String value)
        {
            serviceHeader.w(value);
        }
        public void k(String value)
        {
            serviceHeader.i(value);
        }
        public void a(int value)
        {
            serviceHeader.a(value);
        }
        public void am(String value)
        {
            serviceHeader.y(value);
        }
        public void y(String value)
        {
            serviceHeader.o(value);
        }
        public void at(String value)
        {
            serviceHeader.ac(value);
        }
        public void ag(String value)
        {
            serviceHeader.s(value);
        }
        public void f(bool value)
        {
            serviceHeader.d(value);
        }
        public void an(String value)
        {
            serviceHeader.z(value);
        }
        public void @as(String value)
        {
            serviceHeader.ab(value);
        }
        public void ap(String value)
        {
            serviceHeader.n(value);
        }
        public String ab()
        {
            return serviceHeader.y();
        }
        /// <summary>
        /// Writes the same value to both the delivery header and the service header.
        /// </summary>
        public void e(String value)
        {
            deliveryHeader.k(value);
            serviceHeader.a(value);
        }
        /// <summary>
        /// The suffix is ipe81o.a() modulo 100000 as text, so a value of 1234567 gives 34567. The
        /// id is partName, a fixed marker, that suffix and .cid, wrapped in angle brackets when
        /// useAngleBrackets is on.
        /// </summary>
        private String MakeContentId(String partName)
        {
            String suffix = ipe81bl.b((int)(j2cs.ipe81o.a() % 100000));
            if (useAngleBrackets)
            {
                return "<" + partName + ".IPWorksRNIF." + suffix + ".cid>";
            }
            else
            {
                return partName + ".IPWorksRNIF." + suffix + ".cid";
            }
        }
        /// <summary>
        /// Only PrependMessageWithCRLF is handled here. When setting.c() is true, the current flag
        /// is returned as "True" or "False"; otherwise the flag takes setting.e() and an empty
        /// string is returned. Other names go to the base class.
        /// </summary>
        protected internal override string ez(ipe81dn setting)
        {
            if (setting.a("PrependMessageWithCRLF"))
            {
                if (setting.c())
                {
                    return "" + prependCrlf;
                }
                else
                {
                    prependCrlf = setting.e();
                }
            }
            else
            {
                return base.ez(setting);
            }
            return "";
        }
        public void c()
        {
            // The business message is the outer multipart/related entity and always holds the
            // preamble and delivery header.
            ipe81fi businessMessage = new ipe81fi(null, ((ipe81cg)this).x);
            // The service header and service content ids are kept because one of them becomes the
            // start parameter of the payload container.
            String serviceHeaderId = MakeContentId(serviceHeaderName);
            String serviceContentId = MakeContentId(serviceContentName);
            ipe81c0 preamblePart = new ipe81c0(preambleHeaders + MakeContentId(preambleName), 3, preamble.an());
            ipe81c0 deliveryHeaderPart = new ipe81c0(deliveryHeaderHeaders + MakeContentId(deliveryHeaderName), 3, deliveryHeader.an());
            ipe81c0 serviceHeaderPart = new ipe81c0(serviceHeaderHeaders + serviceHeaderId, 3, serviceHeader.an());
            // ipe81bl.e turns the service content string into bytes. Each part gets its fixed
            // header block followed by a fresh content id.
            ipe81c0 serviceContentPart = new ipe81c0(serviceContentHeaders + serviceContentId, 3, ipe81bl.e(serviceContent));
            businessMessage.h().a(preamblePart);
            businessMessage.h().a(deliveryHeaderPart);
            String startId = "";
            String description = "";
            // With encryptionType 0 the payload is the business message itself, so content and
            // attachments go straight into it. Otherwise they collect in a separate entity that is
            // encrypted below.
            ipe81fi payload = businessMessage;
            if (encryptionType != 0)
            {
                payload = new ipe81fi(null, ((ipe81cg)this).x);
            }
            // Type 2 puts the service header inside the encrypted payload and makes it the start
            // part; types 0 and 1 keep the header in clear, with the service content as the start
            // part. Resulting business message parts: type 0 holds preamble, delivery header,
            // service header, content and attachments; type 1 holds preamble, delivery header,
            // service header and encrypted payload; type 2 holds preamble, delivery header and
            // encrypted payload.
            if (encryptionType == 2)
            {
                startId = serviceHeaderId;
                description = payloadContainerDescription;
                payload.h().a(serviceHeaderPart);
            }
            else
            {
                startId = serviceContentId;
                description = payloadDescription;
                businessMessage.h().a(serviceHeaderPart);
            }
            payload.h().a(serviceContentPart);
            ipe81g attachments = serviceHeader.b();
            // Each attachment's id is passed to g, in angle brackets when useAngleBrackets is on.
            // An attachment with no bytes but a non-empty path from e() is given that path through
            // the inherited a(String, bool) before it is added.
            for (int i = 0; i < attachments.a(); i++)
            {
                ipe81i4 attachment = (ipe81i4)attachments.b(i);
                if (useAngleBrackets)
                {
                    attachment.g("<" + attachment.b() + ">");
                }
                else
                {
                    attachment.g(attachment.b());
                }
                if (attachment.d().Length == 0 && attachment.e().Length > 0)
                {
                    attachment.a(attachment.e(), true);
                }
                payload.h().a(attachment);
            }

            // The payload is finished with its own boundary, and its bytes are streamed through
            // security with the container headers as the content type. The result becomes one part
            // whose headers are security.u() plus the description chosen above.
            if (encryptionType != 0)
            {
                payload.c(payloadBoundary);
                payload.s();
                String contentType = payloadContainerHeaders + "\"" + startId + "\"";
                ipe81f input = new ipe81f(payload.a());
                j2cs.ipe81d output = new j2cs.ipe81d();
                security.i(contentType);
                security.a((j2cs.ipe81c)input);
                security.b((j2cs.ipe81c)output);
                security.a(false, false, true, false, false);
                ipe81c0 encryptedPart = new ipe81c0(security.u() + description, 3, output.c());
                businessMessage.h().a(encryptedPart);
            }
            // The business message is finished before httpBody is reset and set up, because both
            // branches below read businessMessage.a().
            businessMessage.c(messageBoundary);
            businessMessage.s();
            httpBody.u();
            httpBody.c(httpBodyBoundary);
            httpBody.k("multipart/related");
            // Signing runs only when j() returns a certificate. It stores both security result
            // buffers and marks the HTTP body multipart/signed; without it, the business message
            // is embedded as is under messageHeaders.
            if (j() != null)
            {
                security.f(true);
                ipe81f input = new ipe81f(businessMessage.a());
                j2cs.ipe81d output = new j2cs.ipe81d();
                security.i(messageHeaders);
                security.a((j2cs.ipe81c)input);
                security.b((j2cs.ipe81c)output);
                security.a(false, true, false, false, true);
                securityDataA = security.af();
                securityDataB = security.y();
                httpBody.h().a(new ipe81c0(security.u() + signedMessageDescription, 3, output.c()));
                httpBody.e(httpBodyHeaders + "\"multipart/signed\"");
            }
            else
            {
                httpBody.h().a(new ipe81c0(messageHeaders + businessMessageDescription, 3, businessMessage.a()));
                httpBody.e(httpBodyHeaders + "\"multipart/related\"");
            }
            // The CRLF flag must be set before the final s() call that finishes httpBody.
            httpBody.b(prependCrlf);
            httpBody.s();
        }
        /// <summary>
        /// Parses httpBody. Passing validate adds the multipart/related checks and loads the
        /// preamble and delivery header. a7 must follow to verify, decrypt and read the remaining
        /// parts.
        /// </summary>
        public void b(bool validate)
        {
            httpBody.e();
            String contentType = httpBody.k();
            if (validate && !ipe81bl.c(contentType, "multipart/related"))
            {
                throw new ipe81dd(3005, "Invalid MIME content type header.");
            }
            String contentTypeHeader = httpBody.j();
            // More than one top-level part throws 3005, even when validate is false.
            if (httpBody.h().a() > 1)
            {
                throw new ipe81dd(3005, "Too many parts in MIME entity.");
            }
            String partType = httpBody.f(0).j();
            // A signed part must also be named multipart/signed in the outer header. security is
            // given that part as input, but verification waits for a7. httpBody is then replaced
            // by that part and reparsed, so f(0) below is the signed business message, and
            // httpBody.k() reports multipart/signed to a7.
            if (ipe81bl.c(partType, "multipart/signed"))
            {
                if (contentTypeHeader.IndexOf("multipart/signed") < 0)
                {
                    throw new ipe81dd(3005, "Invalid MIME content type header.");
                }
                security.i(httpBody.f(0).g());
                ipe81f input = new ipe81f(httpBody.f(0).t());
                j2cs.ipe81d output = new j2cs.ipe81d();
                security.a((j2cs.ipe81c)input);
                security.b((j2cs.ipe81c)output);
                httpBody.e(httpBody.f(0).g());
                httpBody.a(httpBody.f(0).t());
                httpBody.e();
            }
            // receivedMessage is parsed from the first part. With validate on, its parts 0 and 1
            // are read as the preamble and delivery header, which is why a7 starts at index 2.
            receivedMessage.e(httpBody.f(0).g());
            receivedMessage.a(httpBody.f(0).t());
            receivedMessage.e();
            contentType = receivedMessage.k();
            if (validate)
            {
                if (!ipe81bl.c(contentType, "multipart/related"))
                {
                    throw new ipe81dd(3005, "Invalid MIME content type header.");
                }
                preamble.b(ipe81bl.b(receivedMessage.f(0).t()), false);
                deliveryHeader.b(ipe81bl.b(receivedMessage.f(1).t()), false);
            }
        }
        /// <summary>
        /// Must run after b(bool), since it reads httpBody's content type and receivedMessage's
        /// parts. In a type 0 message the service header is at index 2, the content at 3 and
        /// attachments from 4. In a type 2 message the encrypted payload is at 2, and after
        /// decryption the header is at 0, the content at 1 and attachments from 2.
        /// </summary>
        public void a7()
        {
            String contentType = httpBody.k();
            // Only a multipart/signed body left by b(bool) is verified, using the input security
            // received there.
            if (ipe81bl.c(contentType, "multipart/signed"))
            {
                // Both digests of the signed content are taken while verifying.
                security.h(true);
                security.j(true);
                security.a(false, true);
            }
            // Copied whether or not verification ran, so for an unsigned message these take
            // whatever the security object currently holds.
            securityDataA = security.af();
            securityDataB = security.y();
            int index = 2;
            receivedPayload = receivedMessage;
            String serviceHeaderXml = "";
            String partType = receivedPayload.f(index).j();
            bool headerFound = false;
            // An application/XML part at index 2 is a service header sent in clear, as in types 0
            // and 1.
            if (ipe81bl.c(partType, "application/XML"))
            {
                serviceHeaderXml = ipe81bl.b(receivedPayload.f(index++).t());
                partType = receivedPayload.f(index).j();
                headerFound = true;
            }
            // A pkcs7-mime part is decrypted into a new ipe81b6 built from the security.ae()
            // headers and the decrypted bytes, and indexing restarts at 0 inside it. If no clear
            // header was found, the first decrypted part must be the service header, or error 3003
            // is thrown.
            if (ipe81bl.c(partType, "application/pkcs7-mime"))
            {
                security.i(receivedMessage.f(index).g());
                ipe81f input = new ipe81f(receivedMessage.f(index).t());
                j2cs.ipe81d output = new j2cs.ipe81d();
                security.a((j2cs.ipe81c)input);
                security.b((j2cs.ipe81c)output);
                security.a(true, false);
                receivedPayload = new ipe81b6(((ipe81cg)this).x);
                receivedPayload.a(security.ae());
                receivedPayload.a(output.c());
                receivedPayload.e();
                index = 0;
                if (!headerFound)
                {
                    partType = receivedPayload.f(index).j();
                    if (!ipe81bl.c(partType, "application/XML"))
                    {
                        throw new ipe81dd(3003, "Cannot find service header.");
                    }
                    serviceHeaderXml = ipe81bl.b(receivedPayload.f(index++).t());
                }
                partType = receivedPayload.f(index).j();
            }
            // The current part must be application/XML service content, otherwise error 3005 is
            // thrown.
            if (!ipe81bl.c(partType, "application/XML"))
            {
                throw new ipe81dd(3005, "Invalid MIME content type header.");
            }
            ar(ipe81bl.b(receivedPayload.f(index++).t()));
            // The parts after the service content go to the service header together with the
            // attachment directory. The finally block detaches receivedPayload even if parsing
            // throws.
            try
            {
                serviceHeader.a(receivedPayload, index, Path.Combine(attachmentRootDirectory, attachmentSubdirectory));
                serviceHeader.b(serviceHeaderXml, false);
            }
            finally
            {
                serviceHeader.a((ipe81b6)null, 0, "");
            }
        }
        /// <summary>
        /// Adds a trailing directory separator unless the value already ends in a slash or
        /// backslash; null becomes the separator alone.
        /// </summary>
        public void s(String value)
        {
            if (value != null && (value.EndsWith("/") || value.EndsWith("\\")))
            {
                attachmentSubdirectory = value;
            }
            else
            {
                attachmentSubdirectory = value + Path.DirectorySeparatorChar;
            }
        }
        public string av()
        {
            return attachmentSubdirectory;
        }
        /// <summary>
        /// Same trailing-separator rule as s, applied to the root that a7 combines with
        /// attachmentSubdirectory. Path.Combine drops this root if the subdirectory is itself
        /// rooted.
        /// </summary>
        public void x(String value)
        {
            if (value != null && (value.EndsWith("/") || value.EndsWith("\\")))
            {
                attachmentRootDirectory = value;
            }
            else
            {
                attachmentRootDirectory = value + Path.DirectorySeparatorChar;
            }
        }
        /// <summary>
        /// Resets to defaults: encryption type 0, cleared bodies and security, and all three
        /// certificate slots set to null, which b(ipe81i) accepts. The service content returns to
        /// ipe81cg.d and each header object is reset.
        /// </summary>
        public void a2()
        {
            b(0);
            httpBody.f();
            receivedMessage.f();
            security.m();
            security.h(ipe81cg.la);
            b((ipe81i)null);
            a((ipe81i)null);
            c((ipe81i)null);
            serviceContent = ipe81cg.d;
            preamble.c();
            deliveryHeader.h();
            serviceHeader.ac();
        }
    }
}
