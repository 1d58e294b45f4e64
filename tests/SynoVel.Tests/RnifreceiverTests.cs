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
        const string Preamble =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<!DOCTYPE Preamble SYSTEM \"Preamble_MS_V02_00.dtd\">\r\n" +
            "<Preamble><standardName><GlobalAdministeringAuthorityCode>RosettaNet</GlobalAdministeringAuthorityCode></standardName>" +
            "<standardVersion><VersionIdentifier>V02.00</VersionIdentifier></standardVersion></Preamble>";

        const string Delivery =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<!DOCTYPE DeliveryHeader SYSTEM \"DeliveryHeader_MS_V02_00.dtd\">\r\n" +
            "<DeliveryHeader>\r\n <isSecureTransportRequired><AffirmationIndicator>Yes</AffirmationIndicator></isSecureTransportRequired>\r\n" +
            " <messageDateTime><DateTimeStamp>20240501T101500.000Z</DateTimeStamp></messageDateTime>\r\n" +
            " <messageReceiverIdentification><PartnerIdentification><GlobalBusinessIdentifier>987654321</GlobalBusinessIdentifier>" +
            "<locationID><Value>Berlin</Value></locationID></PartnerIdentification></messageReceiverIdentification>\r\n" +
            " <messageSenderIdentification><PartnerIdentification><domain><FreeFormText>DUNS</FreeFormText></domain>" +
            "<GlobalBusinessIdentifier>123456789</GlobalBusinessIdentifier></PartnerIdentification></messageSenderIdentification>\r\n" +
            " <messageTrackingID><InstanceIdentifier>TRK-0001</InstanceIdentifier></messageTrackingID>\r\n</DeliveryHeader>";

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
            return "--body\r\n" + Part("Content-Type: multipart/related; boundary=\"msg\"; type=\"application/xml\"", inner) + "--body--\r\n";
        }

        const string BodyType = "multipart/related; boundary=\"body\"; type=\"multipart/related\"";

        static Certificate Alice() { return new Certificate(CertStoreTypes.cstPFXFile, TestFiles.Cert("alice.pfx"), "test", "*"); }
        static Certificate Bob() { return new Certificate(CertStoreTypes.cstPFXFile, TestFiles.Cert("bob.pfx"), "test", "*"); }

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

        static Exchange Post(byte[] body, string contentType, Action<Rnifreceiver> handler, string version = "RosettaNet/V02.00", string responseType = "sync")
        {
            var result = new Exchange();
            using (var host = new AspNetHost(ctx =>
            {
                result.Rnif = Licensed.Pass(new Rnifreceiver());
                try { handler(result.Rnif); } catch (SynoVelException ex) { result.Error = ex; }
            }))
            {
                var request = (HttpWebRequest)WebRequest.Create(host.Url + "rnif");
                request.Method = "POST";
                request.ContentType = contentType;
                if (version != null) request.Headers["x-RN-Version"] = version;
                if (responseType != null) request.Headers["x-RN-Response-Type"] = responseType;
                using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
                using (response)
                using (var ms = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(ms);
                    result.Status = (int)response.StatusCode;
                    result.ReplyType = response.ContentType;
                    result.ReplyB = ms.ToArray();
                    result.Reply = Encoding.GetEncoding("iso-8859-1").GetString(result.ReplyB);
                }
            }
            return result;
        }

        static Exchange Post(string message, Action<Rnifreceiver> handler) { return Post(Encoding.ASCII.GetBytes(message), BodyType, handler); }

        // A message built by a component's SendResponse from the properties the setup gives it.
        static Exchange Build(Action<Rnifreceiver> setup)
        {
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
            rnif.Attachments.Add(new RNIFAttachment { Data = "Pay in 30 days.", Id = "terms@buyer", MIMEType = "text/plain" });
        }

        [Fact]
        public void ReadRequestParsesPreambleAndDeliveryHeader()
        {
            var x = Post(Message(), rnif => rnif.ReadRequest());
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
                Assert.Equal("text/plain|terms@buyer|Terms", attachment.MIMEType + "|" + attachment.Id + "|" + attachment.Description);
                Assert.Equal("Pay in 30 days.", data);
                Assert.Equal(dir.File("terms.txt"), file);
                Assert.Equal("Pay in 30 days.", File.ReadAllText(file));
            }
        }

        [Theory]
        [InlineData(RnifreceiverEncryptionTypes.etNoEncryption, false)]
        [InlineData(RnifreceiverEncryptionTypes.etNoEncryption, true)]
        [InlineData(RnifreceiverEncryptionTypes.etEncryptServiceContent, false)]
        [InlineData(RnifreceiverEncryptionTypes.etEncryptPayloadContainer, true)]
        public void SignedAndEncryptedMessagesAreCheckedAndOpened(RnifreceiverEncryptionTypes encryption, bool signed)
        {
            var built = Build(rnif =>
            {
                Fill(rnif);
                if (signed) rnif.Certificate = Alice();
                rnif.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
                rnif.EncryptionType = encryption;
            });
            Assert.True(built.Status == 200 && built.Error == null, built.Reply + built.Error);
            Assert.Equal(signed, built.ReplyType.Contains("multipart/signed"));
            Assert.Equal(encryption != RnifreceiverEncryptionTypes.etNoEncryption, built.Reply.Contains("application/pkcs7-mime"));
            Assert.DoesNotContain("Pay in 30 days.", encryption == RnifreceiverEncryptionTypes.etNoEncryption ? "" : built.Reply);

            var x = Post(built.ReplyB, built.ReplyType, rnif =>
            {
                rnif.ReadRequest();
                rnif.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
                rnif.Certificate = Bob();
                rnif.ParseRequest();
            });
            Assert.True(x.Status == 200 && x.Error == null, x.Reply + x.Error);
            Assert.Equal("3A4|PIP-43|TRK-0002", x.Rnif.PIPCode + "|" + x.Rnif.PIPInstanceId + "|" + x.Rnif.MessageTrackingId);
            Assert.Equal(Content, x.Rnif.ServiceContent);
            Assert.Equal("Pay in 30 days.", Assert.Single(x.Rnif.Attachments).Data);
            Assert.Equal(signed ? 20 : 0, Convert.FromBase64String(x.Rnif.Config("MessageDigestSHA1")).Length);
            Assert.Equal(signed ? 16 : 0, Convert.FromBase64String(x.Rnif.Config("MessageDigestMD5")).Length);
        }
    }
}
