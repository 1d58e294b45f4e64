/*
 * Turns the raw headers and body of a received receipt into a read-only object. The two-argument
 * constructor parses the message. When the headers mention multipart/signed, it records the
 * protocol parameter and reloads the parser from the signed part, so later searches look at the
 * inner content. It then keeps the first text part and the first disposition-notification part as
 * text, and reads the MIC and original message ID fields from the notification. The five-argument
 * constructor only stores the values it is given.
 */
using System;
using nsoftware.core.j2cs;
using nsoftware.core;

namespace nsoftware.core {
    class ipe81at : ipe81a {
        private String dispositionNotification = "";
        private String humanReadableText = "";
        private String receivedMic = "";
        private String originalMessageId = "";
        private String headers = "";
        private byte[] body = ipe81fq.jw;
        private bool isSigned = false;
        private String signatureProtocol = "";

        public ipe81at() {
        }

        public ipe81at(String receiptHeaders, byte[] receiptBody) {
            headers = receiptHeaders;
            body = receiptBody;

            ipe81fi message = new ipe81fi(null, new Object());
            message.e(headers);
            message.a(body);
            message.e();

            // headers is replaced by message.b(), so the signed check below and c() see that
            // value, not receiptHeaders as passed.
            headers = message.b();

            // Check to see if this is a signed receipt
            isSigned = !(headers.ToLower().IndexOf("multipart/signed") == -1);

            // Parse out the signature protocol and unwrap the signed content
            if (isSigned) {
                int start;
                // The protocol value starts 10 characters after the match, which is the length of
                // protocol=", and runs to the next double quote. A missing closing quote gives end
                // = -1, which is below start and raises error 501.
                start = headers.ToLower().IndexOf("protocol=\"");
                if (start == -1) {
                    signatureProtocol = "";
                }
                else {
                    int end;
                    end = headers.IndexOf("\"", start + 10);

                    if (end < start) {
                        throw new ipe81dd(501, "Unable to parse MIME headers.");
                    }

                    signatureProtocol = ipe81bl.a(headers, start + 10, end);
                }

                // The headers and content of signedPart are loaded back into message, so the part
                // searches below run inside the signed wrapper.
                ipe81c0 signedPart = message.f(0);
                message.e(signedPart.g());
                message.a(signedPart.t());
                message.e();
            }

            int index;
            // Because of the break, only the first matching part is kept; with no match,
            // humanReadableText stays empty.
            for (index = 0; index < message.h().a(); index++){
                if (message.f(index).j().ToLower().StartsWith("text/")) {
                    humanReadableText = ipe81bl.b(message.f(index).t());
                    break;
                }
            }

            for (index = 0; index < message.h().a(); index++){
                if (message.f(index).j().ToLower().Equals("message/disposition-notification")) {
                    dispositionNotification = ipe81bl.b(message.f(index).t());
                    break;
                }
            }

            nsoftware.core.j2cs.ipe81g fields;

            fields = new nsoftware.core.j2cs.ipe81g();
            // The MIC and original message ID come only from the notification text; if no such
            // part was found, they are looked up in fields parsed from an empty string.
            ipe81fu.d(fields, dispositionNotification);

            receivedMic = ipe81fu.a(fields, "Received-Content-MIC");

            String messageId = ipe81fu.a(fields, "Original-Message-ID");

            int first = 0;
            int last = messageId.Length;

            if (messageId.StartsWith("<")) {
                first++;
            }

            if (messageId.StartsWith("<")) {
                last--;
            }
            originalMessageId = ipe81bl.a(messageId, first, last);
        }

        /// <summary>
        /// Nothing is parsed here: isSigned stays false, and signatureProtocol and
        /// originalMessageId stay empty.
        /// </summary>
        public ipe81at(String receiptHeaders, byte[] receiptBody, String notification, String text, String mic) {
            headers = receiptHeaders;
            body = receiptBody;
            dispositionNotification = notification;
            humanReadableText = text;
            receivedMic = mic;
        }

        public String c() {
            return headers;
        }

        public byte[] h() {
            return body;
        }

        public String d() {
            return dispositionNotification;
        }

        public String a() {
            return humanReadableText;
        }

        public String b() {
            return originalMessageId;
        }

        public String e() {
            return receivedMic;
        }

        public bool f() {
            return isSigned;
        }

        public String g() {
            return signatureProtocol;
        }
    }

}
