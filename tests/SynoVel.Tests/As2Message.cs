using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using nsoftware.SynoVel;
using Org.BouncyCastle.Cms;

namespace SynoVel.Tests
{
    // AS2 messages as a trading partner sends them, made without the library: signed and
    // encrypted by OpenSSL (cms), compressed by BouncyCastle (Debian's OpenSSL has no zlib).
    static class As2Message
    {
        /// <summary>
        /// The CRLF line ends are part of the signed bytes, because signing uses -binary.
        /// </summary>
        public const string Payload = "ISA*00*          *00*          *ZZ*ALICE          *ZZ*BOB            *261213*1200*U*00401*000000001*0*P*>~\r\nIEA*1*000000001~\r\n";

        /// <summary>
        /// Code page 28591 (ISO-8859-1) maps each byte 0-255 to one char and back. Binary MIME
        /// bodies therefore survive the trip through strings.
        /// </summary>
        public static byte[] Bytes(string text) { return Encoding.GetEncoding(28591).GetBytes(text); }

        public static string Text(byte[] data) { return Encoding.GetEncoding(28591).GetString(data); }

        // The AS2 receiver of the tests: bob, whose partner alice signs.
        public static As2receiver Receiver()
        {
            var receiver = Licensed.Pass(new As2receiver());
            receiver.Certificate = TestFiles.Pfx("bob.pfx");
            receiver.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
            return receiver;
        }

        public static byte[] Entity(string data = Payload)
        {
            // A MIME entity: its headers, a blank line, then the data.
            return Bytes("Content-Type: application/edi-x12\r\nContent-Disposition: attachment; filename=\"order.x12\"\r\n\r\n" + data);
        }

        public static byte[] Sign(byte[] entity)
        {
            // -binary leaves the CRLFs untouched, so the signature covers the exact bytes. -md
            // sha1 matches the sha1 micalg that Request asks for.
            return OpenSsl("cms -sign -binary -crlfeol -md sha1 -signer " + TestFiles.Cert("alice.pem") + " -inkey " + TestFiles.Cert("alice.key"), entity);
        }

        public static byte[] Encrypt(byte[] entity, string recipient = "bob.pem")
        {
            // The recipient can be changed so a test can encrypt for a certificate other than
            // bob's.
            return OpenSsl("cms -encrypt -binary -crlfeol -des3 -recip " + TestFiles.Cert(recipient), entity);
        }

        public static byte[] Compress(byte[] entity)
        {
            byte[] der = new CmsCompressedDataGenerator().Generate(new CmsProcessableByteArray(entity), CmsCompressedDataGenerator.ZLib).GetEncoded();
            // InsertLineBreaks splits the base64 into lines of 76 chars.
            return Bytes("Content-Type: application/pkcs7-mime; smime-type=compressed-data; name=\"smime.p7z\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks));
        }

        public static byte[] OpenSsl(string arguments, byte[] input)
        {
            // Both temp files are created here. The finally block deletes them even when openssl
            // fails.
            string inFile = Path.GetTempFileName(), outFile = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(inFile, input);
                var start = new ProcessStartInfo("openssl", arguments + " -in " + inFile + " -out " + outFile) { UseShellExecute = false, RedirectStandardError = true };
                using (Process process = Process.Start(start))
                {
                    // Stderr is read to the end before WaitForExit. Otherwise a full stderr pipe
                    // would block openssl and the wait would never return.
                    string errors = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0) throw new InvalidOperationException("openssl " + arguments + ": " + errors);
                }
                return File.ReadAllBytes(outFile);
            }
            finally { File.Delete(inFile); File.Delete(outFile); }
        }

        public static string Sha1(byte[] data)
        {
            // Base64 of the SHA-1 digest, the form of a MIC value.
            using (var sha = System.Security.Cryptography.SHA1.Create()) return Convert.ToBase64String(sha.ComputeHash(data));
        }

        // Splits a MIME message at its first empty line.
        public static void Split(byte[] message, out string headers, out byte[] body)
        {
            string text = Text(message);
            int end = text.IndexOf("\r\n\r\n");
            // The headers keep the CRLF that ends their last line, and the body starts after the
            // blank line. For example, "A: b\r\n\r\nX" gives end 4, headers "A: b\r\n" and a body
            // of 9-4-4 = 1 byte, "X".
            headers = text.Substring(0, end + 2);
            body = new byte[message.Length - end - 4];
            Array.Copy(message, end + 4, body, 0, body.Length);
        }

        // The HTTP request of an AS2 message: the AS2 headers, then the message's own headers.
        public static void Request(byte[] message, out string headers, out byte[] body,
            string options = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1")
        {
            string own;
            Split(message, out own, out body);
            // A null options value leaves out Disposition-Notification-Options. Content-Length
            // comes last and counts the split body.
            headers = "AS2-From: alice\r\nAS2-To: bob\r\nAS2-Version: 1.2\r\nMessage-Id: <order-20261213.1@alice.test>\r\n" +
                "Disposition-Notification-To: edi@alice.test\r\n" +
                (options == null ? "" : "Disposition-Notification-Options: " + options + "\r\n") +
                own + "Content-Length: " + body.Length + "\r\n";
        }

        // Posts the request to the URL and returns the reply's headers and body.
        public static string Post(string url, string headers, byte[] body, out byte[] reply)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = line.Substring(0, line.IndexOf(':')), value = line.Substring(line.IndexOf(':') + 1).Trim();
                // HttpWebRequest refuses Content-Type and Content-Length in Headers.Add. The type
                // goes through its property, and the length follows from the written body.
                if (name == "Content-Type") request.ContentType = value;
                else if (name != "Content-Length") request.Headers.Add(name, value);
            }
            using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            // A status other than success surfaces as a WebException from GetResponse.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var content = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(content);
                reply = content.ToArray();
                var text = new StringBuilder();
                foreach (string name in response.Headers.AllKeys) text.Append(name + ": " + response.Headers[name] + "\r\n");
                return text.ToString();
            }
        }
    }
}
