using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class RnifreceiverTests
    {
        /// <summary>
        /// Later tests break these fixtures with string.Replace. If a searched substring ever stops
        /// matching these texts exactly, Replace changes nothing and the test posts an intact
        /// message.
        /// </summary>
        const string Preamble =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<!DOCTYPE Preamble SYSTEM \"Preamble_MS_V02_00.dtd\">\r\n" +
            "<Preamble><standardName><GlobalAdministeringAuthorityCode>RosettaNet</GlobalAdministeringAuthorityCode></standardName>" +
            "<standardVersion><VersionIdentifier>V02.00</VersionIdentifier></standardVersion></Preamble>";

        /// <summary>
        /// The sender has no locationID and the receiver has "Berlin"; the parse test expects ""
        /// and "Berlin".
        /// </summary>
        const string Delivery =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<!DOCTYPE DeliveryHeader SYSTEM \"DeliveryHeader_MS_V02_00.dtd\">\r\n" +
            "<DeliveryHeader>\r\n <isSecureTransportRequired><AffirmationIndicator>Yes</AffirmationIndicator></isSecureTransportRequired>\r\n" +
            " <messageDateTime><DateTimeStamp>20240501T101500.000Z</DateTimeStamp></messageDateTime>\r\n" +
            " <messageReceiverIdentification><PartnerIdentification><GlobalBusinessIdentifier>987654321</GlobalBusinessIdentifier>" +
            "<locationID><Value>Berlin</Value></locationID></PartnerIdentification></messageReceiverIdentification>\r\n" +
            " <messageSenderIdentification><PartnerIdentification><domain><FreeFormText>DUNS</FreeFormText></domain>" +
            "<GlobalBusinessIdentifier>123456789</GlobalBusinessIdentifier></PartnerIdentification></messageSenderIdentification>\r\n" +
            " <messageTrackingID><InstanceIdentifier>TRK-0001</InstanceIdentifier></messageTrackingID>\r\n</DeliveryHeader>";

        /// <summary>
        /// The Manifest lists one attachment, and its cid must match the Content-ID of the terms
        /// part in Message. numberOfAttachments must stay 1 to agree with it.
        /// </summary>
        const string Service =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<ServiceHeader><ProcessControl><ActivityControl>" +
            "<BusinessActivityIdentifier>Request Purchase Order</BusinessActivityIdentifier><MessageControl>" +
            "<fromRole><GlobalPartnerRoleClassificationCode>Buyer</GlobalPartnerRoleClassificationCode></fromRole>" +
            "<fromService><GlobalBusinessServiceCode>Buyer Service</GlobalBusinessServiceCode></fromService>" +
            "<Manifest><Attachment><description><FreeFormText>Terms</FreeFormText></description>" +
            "<GlobalMimeTypeQualifierCode>text/plain</GlobalMimeTypeQualifierCode>" +
            "<UniversalResourceIdentifier>cid:terms@buyer</UniversalResourceIdentifier></Attachment>" +
            "<numberOfAttachments><CountableAmount>1</CountableAmount></numberOfAttachments>" +
            "<ServiceContentControl><ActionIdentity><GlobalBusinessActionCode>Purchase Order Request Action</GlobalBusinessActionCode>" +
            "<messageStandard><FreeFormText>RosettaNet</FreeFormText></messageStandard>" +
            "<standardVersion><VersionIdentifier>V02.00</VersionIdentifier></standardVersion></ActionIdentity></ServiceContentControl></Manifest>" +
            "<toRole><GlobalPartnerRoleClassificationCode>Seller</GlobalPartnerRoleClassificationCode></toRole>" +
            "<toService><GlobalBusinessServiceCode>Seller Service</GlobalBusinessServiceCode></toService>" +
            "</MessageControl></ActivityControl><GlobalUsageCode>Test</GlobalUsageCode>" +
            "<pipCode><GlobalProcessIndicatorCode>3A4</GlobalProcessIndicatorCode></pipCode>" +
            "<pipInstanceId><InstanceIdentifier>PIP-42</InstanceIdentifier></pipInstanceId>" +
            "<pipVersion><VersionIdentifier>V02.02</VersionIdentifier></pipVersion>" +
            "<QualityOfServiceSpecification><QualityOfServiceElement><QualityOfServiceClassificationCode>TimeToPerform</QualityOfServiceClassificationCode>" +
            "<Value>P2D</Value></QualityOfServiceElement></QualityOfServiceSpecification>" +
            "<KnownInitiatingPartner><PartnerIdentification><GlobalBusinessIdentifier>123456789</GlobalBusinessIdentifier>" +
            "</PartnerIdentification></KnownInitiatingPartner></ProcessControl></ServiceHeader>";

        const string Content = "<Pip3A4PurchaseOrderRequest><PurchaseOrder>PO-7</PurchaseOrder></Pip3A4PurchaseOrderRequest>";

        /// <summary>
        /// Headers, a blank line, the body, then CRLF so the next boundary line starts on its own
        /// line.
        /// </summary>
        static string Part(string headers, string body) { return headers + "\r\n\r\n" + body + "\r\n"; }

        // A plain RNIF 2.0 message as the receiver takes it: an HTTP body (multipart/related) with one
        // part, the business message: preamble, delivery header, service header, content, attachment.
        static string Message(string delivery = Delivery, string service = Service)
        {
            string xml = "Content-Type: application/XML";
            string inner =
                "--msg\r\n" + Part(xml + "\r\nContent-ID: <preamble@buyer>", Preamble) +
                "--msg\r\n" + Part(xml + "\r\nContent-ID: <delivery@buyer>", delivery) +
                "--msg\r\n" + Part(xml + "\r\nContent-ID: <service@buyer>", service) +
                "--msg\r\n" + Part(xml + "\r\nContent-ID: <content@buyer>", Content) +
                "--msg\r\n" + Part("Content-Type: text/plain\r\nContent-ID: <terms@buyer>\r\nContent-Disposition: attachment; filename=\"terms.txt\"", "Pay in 30 days.") +
                "--msg--\r\n";
            // The outer boundary "body" must match BodyType, which every Post of a Message sends
            // as the Content-Type.
            return "--body\r\n" + Part("Content-Type: multipart/related; boundary=\"msg\"; type=\"application/xml\"", inner) + "--body--\r\n";
        }

        const string BodyType = "multipart/related; boundary=\"body\"; type=\"multipart/related\"";


        // Posts the body with the RNIF headers to a test host that hands the request to a new
        // Rnifreceiver; returns it, the HTTP status and reply, and the component error the handler met.
        sealed class Exchange
        {
            public Rnifreceiver Rnif;
            public SynoVelException Error;
            public int Status;
            public string Reply, ReplyType;
            public byte[] ReplyB;
        }

        /// <summary>
        /// A new Rnifreceiver is made for each request unless one is passed in, so values carry
        /// over between posts only in that case. A null version or responseType leaves that header
        /// out.
        /// </summary>
        static Exchange Post(byte[] body, string contentType, Action<Rnifreceiver> handler, string version = "RosettaNet/V02.00", string responseType = "sync", Rnifreceiver component = null)
        {
            var result = new Exchange();
            var done = new System.Threading.ManualResetEvent(false);
            using (var host = new AspNetHost(ctx =>
            {
                result.Rnif = component ?? Licensed.Pass(new Rnifreceiver());
                // Only SynoVelException is caught and recorded. done is set in every case so the
                // wait below does not run out.
                try { handler(result.Rnif); } catch (SynoVelException ex) { result.Error = ex; } finally { done.Set(); }
            }))
            {
                var request = (HttpWebRequest)WebRequest.Create(host.Url + "rnif");
                request.Method = "POST";
                request.ContentType = contentType;
                if (version != null) request.Headers["x-RN-Version"] = version;
                if (responseType != null) request.Headers["x-RN-Response-Type"] = responseType;
                using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                HttpWebResponse response;
                // Error statuses still return the body and status, which the asserts need.
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
                using (response)
                using (var ms = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(ms);
                    result.Status = (int)response.StatusCode;
                    result.ReplyType = response.ContentType;
                    result.ReplyB = ms.ToArray();
                    // ReplyB keeps the exact bytes so a signed or encrypted reply can be posted
                    // again unchanged. Reply is for text checks only.
                    result.Reply = As2Message.Text(result.ReplyB);
                }
                // This waits up to 10 s for the handler to finish before the host is disposed and
                // Rnif or Error are read.
                done.WaitOne(10000);
            }
            return result;
        }

        static Exchange Post(string message, Action<Rnifreceiver> handler) { return Post(Encoding.ASCII.GetBytes(message), BodyType, handler); }

        // A message built by a component's SendResponse from the properties the setup gives it.
        static Exchange Build(Action<Rnifreceiver> setup)
        {
            // The empty text/plain request is never read; only the message SendResponse writes out
            // is used.
            return Post(new byte[0], "text/plain", rnif => { setup(rnif); rnif.SendResponse(); });
        }

        static void Fill(Rnifreceiver rnif)
        {
            rnif.StandardName = "RosettaNet";
            rnif.StandardVersion = "V02.00";
            rnif.MessageSenderId = "123456789";
            rnif.MessageReceiverId = "987654321";
            rnif.MessageTrackingId = "TRK-0002";
            rnif.MessageDateTime = "20240501T101500.000Z";
            rnif.PIPCode = "3A4";
            rnif.PIPVersion = "V02.02";
            rnif.PIPInstanceId = "PIP-43";
            rnif.FromRole = "Buyer";
            rnif.ToRole = "Seller";
            rnif.BusinessActivity = "Request Purchase Order";
            rnif.ActionMessage = true;
            rnif.ActionCode = "Purchase Order Request Action";
            rnif.PartnerId = "123456789";
            rnif.ServiceContent = Content;
            // The Id matches the cid in the fixture Manifest, so parsing the built message finds
            // the attachment.
            rnif.Attachments.Add(new RNIFAttachment { Data = "Pay in 30 days.", Id = "terms@buyer", MIMEType = "text/plain" });
        }

        [Fact]
        public void ReadRequestParsesPreambleAndDeliveryHeader()
        {
            var x = Post(Message(), rnif => rnif.ReadRequest());
            // The reply and error are the failure message, so a failed status shows its cause.
            Assert.True(x.Status == 200 && x.Error == null, x.Reply + x.Error);
            var seen = x.Rnif;
            Assert.Equal("RosettaNet", seen.StandardName);
            Assert.Equal("V02.00", seen.StandardVersion);
            Assert.True(seen.SecureTransportRequired);
            Assert.Equal("20240501T101500.000Z", seen.MessageDateTime);
            Assert.Equal("123456789", seen.MessageSenderId);
            Assert.Equal("", seen.MessageSenderLocation);
            Assert.Equal("987654321", seen.MessageReceiverId);
            Assert.Equal("Berlin", seen.MessageReceiverLocation);
            Assert.Equal("TRK-0001", seen.MessageTrackingId);
            Assert.Equal(RnifreceiverRNIFVersions.v2, seen.RNIFVersion);
            Assert.Equal(RnifreceiverResponseTypes.rtSync, seen.ResponseType);
            Assert.Equal("sync", seen.RequestHeader("X-RN-Response-Type"));
            Assert.Contains("<InstanceIdentifier>TRK-0001</InstanceIdentifier>", seen.DeliveryHeaderXML);
        }

        [Fact]
        public void ParseRequestReadsServiceHeaderContentAndAttachments()
        {
            using (var dir = new TempDir())
            {
                string data = null, file = null;
                var x = Post(Message(), rnif =>
                {
                    rnif.ReadRequest();
                    // AttachmentOutputPath goes between ReadRequest and ParseRequest. The
                    // attachment is then written under its Content-Disposition name, terms.txt.
                    rnif.Config("AttachmentOutputPath=" + dir.Path);
                    rnif.ParseRequest();
                    data = rnif.Attachments[0].Data;
                    file = rnif.Attachments[0].FileName;
                });
                Assert.True(x.Status == 200 && x.Error == null, x.Reply + x.Error);
                var seen = x.Rnif;
                Assert.Equal("3A4", seen.PIPCode);
                Assert.Equal("V02.02", seen.PIPVersion);
                Assert.Equal("PIP-42", seen.PIPInstanceId);
                Assert.Equal("Buyer|Buyer Service|Seller|Seller Service", seen.FromRole + "|" + seen.FromService + "|" + seen.ToRole + "|" + seen.ToService);
                Assert.Equal("Request Purchase Order", seen.BusinessActivity);
                Assert.True(seen.ActionMessage);
                Assert.False(seen.SignalMessage);
                Assert.False(seen.ReplyMessage);
                Assert.Equal("Purchase Order Request Action", seen.ActionCode);
                Assert.Equal("RosettaNet", seen.ActionMessageStandardName);
                Assert.Equal("V02.00", seen.ActionMessageStandardVersion);
                Assert.Equal(RnifreceiverGlobalUsageCodes.gucTest, seen.GlobalUsageCode);
                Assert.True(seen.PartnerKnown);
                Assert.Equal("123456789", seen.PartnerId);
                Assert.Equal(Content, seen.ServiceContent);
                var qos = Assert.Single(seen.QOSSpecifications);
                Assert.Equal("TimeToPerform=P2D", qos.Code + "=" + qos.Value);
                var attachment = Assert.Single(seen.Attachments);
                var copy = (RNIFAttachmentList)seen.Attachments.Clone();
                Assert.True(copy.Remove(copy[0]));
                Assert.Equal("text/plain|terms@buyer|Terms", attachment.MIMEType + "|" + attachment.Id + "|" + attachment.Description);
                Assert.Equal("Pay in 30 days.", data);
                Assert.Equal(dir.File("terms.txt"), file);
                Assert.Equal("Pay in 30 days.", File.ReadAllText(file));
            }
        }

        /// <summary>
        /// The third argument defaults to 1. The case with 0 removes the only attachment before the
        /// service content is encrypted.
        /// </summary>
        [Theory]
        [InlineData(RnifreceiverEncryptionTypes.etNoEncryption, false)]
        [InlineData(RnifreceiverEncryptionTypes.etNoEncryption, true)]
        [InlineData(RnifreceiverEncryptionTypes.etEncryptServiceContent, false)]
        [InlineData(RnifreceiverEncryptionTypes.etEncryptServiceContent, false, 0)]
        [InlineData(RnifreceiverEncryptionTypes.etEncryptPayloadContainer, true)]
        public void SignedAndEncryptedMessagesAreCheckedAndOpened(RnifreceiverEncryptionTypes encryption, bool signed, int attachments = 1)
        {
            var built = Build(rnif =>
            {
                Fill(rnif);
                if (attachments == 0) rnif.Attachments.Clear();
                if (signed) rnif.Certificate = TestFiles.Pfx("alice.pfx");
                rnif.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
                rnif.EncryptionType = encryption;
            });
            Assert.True(built.Status == 200 && built.Error == null, built.Reply + built.Error);
            Assert.Equal(signed, built.ReplyType.Contains("multipart/signed"));
            Assert.Equal(encryption != RnifreceiverEncryptionTypes.etNoEncryption, built.Reply.Contains("application/pkcs7-mime"));
            Assert.DoesNotContain("Pay in 30 days.", encryption == RnifreceiverEncryptionTypes.etNoEncryption ? "" : built.Reply);
            // Only the payload container's encryption takes the service header out of the clear.
            Assert.Equal(encryption != RnifreceiverEncryptionTypes.etEncryptPayloadContainer, built.Reply.Contains("<ServiceHeader>"));

            var x = Post(built.ReplyB, built.ReplyType, rnif =>
            {
                rnif.ReadRequest();
                rnif.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
                rnif.Certificate = TestFiles.Pfx("bob.pfx");
                rnif.ParseRequest();
            });
            Assert.True(x.Status == 200 && x.Error == null, x.Reply + x.Error);
            Assert.Equal("3A4|PIP-43|TRK-0002", x.Rnif.PIPCode + "|" + x.Rnif.PIPInstanceId + "|" + x.Rnif.MessageTrackingId);
            Assert.Equal(Content, x.Rnif.ServiceContent);
            Assert.Equal(attachments, x.Rnif.Attachments.Count);
            if (attachments > 0) Assert.Equal("Pay in 30 days.", x.Rnif.Attachments[0].Data);
            // Both digests are set only for a signed message: SHA-1 gives 20 bytes and MD5 16. An
            // unsigned one yields "", which decodes to 0 bytes.
            Assert.Equal(signed ? 20 : 0, Convert.FromBase64String(x.Rnif.Config("MessageDigestSHA1")).Length);
            Assert.Equal(signed ? 16 : 0, Convert.FromBase64String(x.Rnif.Config("MessageDigestMD5")).Length);
        }

        // A request starts from the defaults, as Reset leaves them: the second message read by the
        // same component keeps none of the values only the first one had.
        [Fact]
        public void ANewRequestAndResetLeaveNothingOfTheLastMessage()
        {
            var first = Build(rnif =>
            {
                Fill(rnif);
                rnif.Certificate = TestFiles.Pfx("alice.pfx");
                rnif.PartnerPIPBindingId = "B-1";
                rnif.ActionMessageStandardName = "RosettaNet";
                rnif.ActionMessageStandardVersion = "V02.00";
                rnif.QOSSpecifications.Add(new QOSSpecification("TimeToPerform", "P2D"));
            });
            var second = Build(Fill);
            var same = Licensed.Pass(new Rnifreceiver());
            Func<string> seen = () => same.PartnerPIPBindingId + "|" + same.ActionMessageStandardName + "|" + same.ActionMessageStandardVersion + "|" +
                same.QOSSpecifications.Count + "|" + same.Config("MessageDigestSHA1").Length;
            string afterFirst = null;
            Action<Rnifreceiver> read = rnif => { rnif.ReadRequest(); rnif.SignerCert = new Certificate(TestFiles.Cert("alice.cer")); rnif.ParseRequest(); };
            Assert.Null(Post(first.ReplyB, first.ReplyType, rnif => { read(rnif); afterFirst = seen(); }, component: same).Error);
            // 28 is the base64 length of the 20-byte SHA-1 digest: 20 bytes make 7 groups of 3,
            // each written as 4 chars.
            Assert.Equal("B-1|RosettaNet|V02.00|1|28", afterFirst);
            Assert.Null(Post(second.ReplyB, second.ReplyType, read, component: same).Error);
            // The second message comes from Fill alone, so all of these must be cleared, not kept
            // from the first.
            Assert.Equal("|||0|0", seen());
            Assert.Equal("TRK-0002|" + Content, same.MessageTrackingId + "|" + same.ServiceContent);

            same.Reset();
            // After Reset even the values the second message set read empty, and seen() gives
            // "|||0|0".
            Assert.Equal("|||||||0|0|", same.PIPCode + "|" + same.MessageTrackingId + "|" + same.StandardName + "|" + same.ActionCode + "|" + seen() + "|" + same.ServiceContent);
        }

        [Fact]
        public void SendResponseRepliesWithASignalAndResetClears()
        {
            int attachmentsAfterReset = -1;
            Certificate certificateAfterReset = null;
            var x = Post(Message(), rnif =>
            {
                rnif.ReadRequest();
                rnif.ParseRequest();
                rnif.SignalMessage = true;
                rnif.SignalCode = "Receipt Acknowledgment";
                rnif.SignalVersion = "V02.00";
                rnif.ReplyMessage = true;
                rnif.OriginalActionCode = rnif.ActionCode;
                rnif.OriginalMessageTrackingId = rnif.MessageTrackingId;
                rnif.MessageTrackingId = "TRK-REPLY";
                string sender = rnif.MessageSenderId;
                rnif.MessageSenderId = rnif.MessageReceiverId;
                rnif.MessageReceiverId = sender;
                rnif.ServiceContent = "<ReceiptAcknowledgment/>";
                rnif.Attachments.Clear();
                // The HTTPStatusCode config sets the status the client receives, checked as 202
                // below.
                rnif.Config("HTTPStatusCode=202");
                rnif.SendResponse();
                // These are set after SendResponse only to show that Reset clears the attachment
                // list and the certificate.
                rnif.Certificate = TestFiles.Pfx("alice.pfx");
                rnif.Attachments.Add(new RNIFAttachment());
                rnif.Reset();
                attachmentsAfterReset = rnif.Attachments.Count;
                certificateAfterReset = rnif.Certificate;
            });
            Assert.True(x.Status == 202 && x.Error == null, x.Reply + x.Error);
            Assert.StartsWith("multipart/related", x.ReplyType);
            Assert.Equal(0, attachmentsAfterReset);
            Assert.Null(certificateAfterReset);
            Assert.Equal(RnifreceiverEncryptionTypes.etNoEncryption, x.Rnif.EncryptionType);

            // The reply is posted back to a fresh receiver to check the signal fields it carries.
            var reply = Post(x.ReplyB, x.ReplyType, rnif => { rnif.ReadRequest(); rnif.ParseRequest(); });
            Assert.True(reply.Error == null, reply.Reply + reply.Error);
            var seen = reply.Rnif;
            Assert.True(seen.SignalMessage && !seen.ActionMessage && seen.ReplyMessage);
            Assert.Equal("Receipt Acknowledgment|V02.00", seen.SignalCode + "|" + seen.SignalVersion);
            Assert.Equal("Purchase Order Request Action|TRK-0001", seen.OriginalActionCode + "|" + seen.OriginalMessageTrackingId);
            Assert.Equal("987654321|123456789|TRK-REPLY", seen.MessageSenderId + "|" + seen.MessageReceiverId + "|" + seen.MessageTrackingId);
            Assert.Equal("3A4", seen.PIPCode);
            Assert.Equal("<ReceiptAcknowledgment/>", seen.ServiceContent);
            Assert.Empty(seen.Attachments);
        }

        [Theory]
        [InlineData(null, "sync", null, 3003)]
        [InlineData("RosettaNet/V03.00", "sync", null, 3004)]
        [InlineData("RosettaNet/V01.01", "sync", null, 702)]
        [InlineData("RosettaNet/V02.00", null, null, 3003)]
        [InlineData("RosettaNet/V02.00", "later", null, 3004)]
        [InlineData("RosettaNet/V02.00", "async", "</DeliveryHeader>", 3007)]
        [InlineData("RosettaNet/V02.00", "async", "<messageTrackingID><InstanceIdentifier>TRK-0001</InstanceIdentifier></messageTrackingID>", 3003)]
        public void ReadRequestRejectsBrokenRnifHeaders(string version, string responseType, string cut, int code)
        {
            // cut removes one substring from the delivery header. Removing "</DeliveryHeader>"
            // leaves the header unclosed.
            var x = Post(Encoding.ASCII.GetBytes(Message(cut == null ? Delivery : Delivery.Replace(cut, ""))), BodyType, rnif => rnif.ReadRequest(), version, responseType);
            Assert.Equal(code, x.Error?.Code);
            Assert.IsType<SynoVelRnifreceiverException>(x.Error);
            // RNIFVersion is taken from the version header even when ReadRequest fails, so V01.01
            // still reads as v1.
            Assert.Equal(version == "RosettaNet/V01.01" ? RnifreceiverRNIFVersions.v1 : RnifreceiverRNIFVersions.v2, x.Rnif.RNIFVersion);
        }

        /// <summary>
        /// Each row swaps one substring of the service header; the "from" text must occur in
        /// Service or the row tests an intact header.
        /// </summary>
        [Theory]
        [InlineData("<CountableAmount>1</CountableAmount>", "<CountableAmount>2</CountableAmount>", 3008)]
        [InlineData("</ActionIdentity>", "</ActionIdentity><SignalIdentity><GlobalBusinessSignalCode>Receipt Acknowledgment</GlobalBusinessSignalCode><VersionIdentifier>V02.00</VersionIdentifier></SignalIdentity>", 3008)]
        [InlineData("<GlobalUsageCode>Test</GlobalUsageCode>", "<GlobalUsageCode>Beta</GlobalUsageCode>", 3008)]
        [InlineData("cid:terms@buyer", "cid:other@buyer", 3006)]
        [InlineData("<pipCode><GlobalProcessIndicatorCode>3A4</GlobalProcessIndicatorCode></pipCode>", "", 3003)]
        [InlineData("<KnownInitiatingPartner>", "<UnknownInitiatingPartner><PartnerIdentification/></UnknownInitiatingPartner><KnownInitiatingPartner>", 3008)]
        public void ParseRequestRejectsBrokenServiceHeaders(string from, string to, int code)
        {
            var x = Post(Message(service: Service.Replace(from, to)), rnif => { rnif.ReadRequest(); rnif.ParseRequest(); });
            Assert.Equal(code, x.Error?.Code);
        }

        [Fact]
        public void ServiceHeaderRulesForSignalsRepliesAndUnknownPartners()
        {
            // Each Replace must match the fixture text exactly. Together they turn the message
            // into a signal reply to TRK-0000 from an unknown partner, with a binding id and no
            // QOS element.
            string service = Service
                .Replace("<ActionIdentity><GlobalBusinessActionCode>Purchase Order Request Action</GlobalBusinessActionCode>", "<SignalIdentity><GlobalBusinessSignalCode>Receipt Acknowledgment</GlobalBusinessSignalCode>")
                .Replace("<messageStandard><FreeFormText>RosettaNet</FreeFormText></messageStandard><standardVersion><VersionIdentifier>V02.00</VersionIdentifier></standardVersion></ActionIdentity>", "<VersionIdentifier>V02.00</VersionIdentifier></SignalIdentity>")
                .Replace("<Manifest>", "<inReplyTo><ActionControl><ActionIdentity><GlobalBusinessActionCode>Purchase Order Request Action</GlobalBusinessActionCode></ActionIdentity>" +
                    "<messageTrackingID><InstanceIdentifier>TRK-0000</InstanceIdentifier></messageTrackingID></ActionControl></inReplyTo><Manifest>")
                .Replace("<GlobalUsageCode>Test</GlobalUsageCode>", "<GlobalUsageCode>production</GlobalUsageCode><partnerDefinedPIPPayloadBindingId><ProprietaryReferenceIdentifier>B-1</ProprietaryReferenceIdentifier></partnerDefinedPIPPayloadBindingId>")
                .Replace("<QualityOfServiceSpecification><QualityOfServiceElement><QualityOfServiceClassificationCode>TimeToPerform</QualityOfServiceClassificationCode><Value>P2D</Value></QualityOfServiceElement></QualityOfServiceSpecification>", "")
                .Replace("<KnownInitiatingPartner><PartnerIdentification><GlobalBusinessIdentifier>123456789</GlobalBusinessIdentifier></PartnerIdentification></KnownInitiatingPartner>",
                    "<UnknownInitiatingPartner><PartnerIdentification><UniformResourceLocator>http://buyer.test/rnif</UniformResourceLocator></PartnerIdentification></UnknownInitiatingPartner>");
            var x = Post(Message(service: service), rnif => { rnif.ReadRequest(); rnif.ParseRequest(); });
            Assert.True(x.Error == null, x.Reply + x.Error);
            var seen = x.Rnif;
            Assert.True(seen.SignalMessage && !seen.ActionMessage && seen.ReplyMessage);
            Assert.Equal("Receipt Acknowledgment|V02.00", seen.SignalCode + "|" + seen.SignalVersion);
            // The inReplyTo block has no messageStandard, so OriginalMessageStandardName stays "".
            Assert.Equal("Purchase Order Request Action|TRK-0000|", seen.OriginalActionCode + "|" + seen.OriginalMessageTrackingId + "|" + seen.OriginalMessageStandardName);
            Assert.Equal(RnifreceiverGlobalUsageCodes.gucProduction, seen.GlobalUsageCode);
            Assert.Equal("B-1", seen.PartnerPIPBindingId);
            Assert.False(seen.PartnerKnown);
            Assert.Equal("http://buyer.test/rnif", seen.PartnerURL);
            Assert.Empty(seen.QOSSpecifications);
        }

        [Fact]
        public void BadSignaturesAndWrongKeysAreReported()
        {
            var built = Build(rnif => { Fill(rnif); rnif.Certificate = TestFiles.Pfx("alice.pfx"); rnif.RecipientCert = new Certificate(TestFiles.Cert("bob.cer")); rnif.EncryptionType = RnifreceiverEncryptionTypes.etEncryptPayloadContainer; });
            Func<byte[], string, string, SynoVelException> parse = (message, signer, key) => Post(message, built.ReplyType, rnif =>
            {
                rnif.ReadRequest();
                rnif.SignerCert = new Certificate(TestFiles.Cert(signer));
                rnif.Certificate = TestFiles.Pfx(key);
                rnif.ParseRequest();
            }).Error;
            // The cases in turn: content changed after signing, the wrong signer certificate, and
            // a key that cannot open the payload.
            byte[] tampered = As2Message.Bytes(built.Reply.Replace("TRK-0002", "TRK-0003"));
            Assert.Equal(202, parse(tampered, "alice.cer", "bob.pfx")?.Code);
            Assert.Equal(201, parse(built.ReplyB, "bob.cer", "bob.pfx")?.Code);
            Assert.Equal(711, parse(built.ReplyB, "alice.cer", "alice.pfx")?.Code);
        }

        [Fact]
        public void CallsOutsideAnAspNetRequestOrBeforeOneIsReadFail()
        {
            var rnif = Licensed.Pass(new Rnifreceiver());
            // ParseRequest before any ReadRequest, ReadRequest outside an ASP.NET request, and
            // SendResponse with no request each fail with their own code.
            Assert.Equal(3001, Assert.Throws<SynoVelRnifreceiverException>(() => rnif.ParseRequest()).Code);
            Assert.Equal(4002, Assert.Throws<SynoVelRnifreceiverException>(() => rnif.ReadRequest()).Code);
            Assert.Equal(721, Assert.Throws<SynoVelRnifreceiverException>(() => rnif.SendResponse()).Code);
        }
    }
}
