/*
 * Receives one AS2 message over HTTP, removes its S/MIME layers, stores the payload and
 * attachments, and builds and delivers the MDN receipt for it. n(), a(byte[]) or the header
 * setters fill amk and bv, and a6() derives the AS2 request fields from those headers. ak() then
 * parses the body, sets bits in processingStatus and fills payload and attachments. The receipt
 * builder a(headers, reportFields, text) turns processingStatus, the MIC digests and the request
 * fields into the receipt held in anr, and o() returns it on the HTTP response or posts or mails
 * it when delivery is asynchronous. ak() must run before the receipt is built and the receipt
 * before o(); d7() runs parsing and building in that order, and a configured InSitu request
 * directory adds correlation-driven status files after parsing and after delivery.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  /// <summary>
  /// Holds one message's state at a time: ak() clears the per-message type fields and mdnMessageId,
  /// and a new body or header text resets processingStatus, while certificates, flags and
  /// directories carry over from one message to the next. Only fileLock is shared across instances.
  /// </summary>
  class ipe81db : ipe81y, ipe81gj, ipe81ai, ipe81kv
  {
    /// <summary>
    /// Static, so every receiver in the process takes the same lock. It is held while
    /// UniqueFileName picks a name and the file is created, so two receivers saving at once cannot
    /// both pick the same free "-duplicate-N" name.
    /// </summary>
    private static readonly Object fileLock = new Object();
    /// <summary>
    /// Log categories tested by z() with substring matching against logOptions, and "all" anywhere
    /// in the string enables every category. For logOptions "errors,mdn", z("mdn") and z("errors")
    /// are true and z("status") is false.
    /// </summary>
    private const  String LogAll =  "all";
    private const  String LogStatus =  "status";
    private const  String LogErrors =  "errors";
    private const  String LogRequest =  "request";
    private const  String LogPayload =  "payload";
    private const  String LogMdn =  "mdn";
    /// <summary>
    /// Sent as the EDIINT-Features header value of each receipt by As2Headers.
    /// </summary>
    private const  String ediintFeatures = "multiple-attachments";

    /// <summary>
    /// Bit flags OR'd into processingStatus. The same bits in errorProcessingFlags let some
    /// failures continue without an exception, and the same bits in errorReportingFlags are masked
    /// out before MdnText and Disposition read the status. StatusNoProcessing is a separate high
    /// bit meaning no parse has run since the last reset.
    /// </summary>
    private const int StatusSuccess = 0;
    private const int StatusDecryptionFailed = 1;
    private const int StatusDecompressionFailed = 2;
    private const int StatusIntegrityCheckFailed = 4;
    private const int StatusAuthenticationFailed = 8;
    private const int StatusUnsupportedSignatureProtocol = 16;
    private const int StatusUnsupportedMicAlgorithm = 32;
    private const int StatusInsufficientMessageSecurity = 64;
    private const int StatusUnexpectedProcessingError = 128;
    private const int StatusNoProcessing = 32768;

    /// <summary>
    /// Values of ane (the MDNMICAlgorithm setting) read by MicAlgorithm. MicRequestedSha1 and
    /// MicRequestedMd5 are a separate scale for what the partner asked for in
    /// signed-receipt-micalg; MicSha1Default and MicRequestedSha1 share the value 1 but are never
    /// compared with each other.
    /// </summary>
    private const int MicSha1Default = 1;
    private const int MicSha1 = 2;
    private const int MicMd5 = 3;
    private const int MicNone = 4;
    private const int MicRequestedSha1 = 1;
    private const int MicRequestedMd5 = 5;

    /// <summary>
    /// Values of anf (the ReceiptSigningProtocol setting); any other value, such as the default 0,
    /// lets the partner's signed-receipt-protocol parameter decide.
    /// </summary>
    private const int ReceiptSigningPkcs7 = 1;
    private const int ReceiptSigningNone = 2;

    /// <summary>
    /// Values of ang (the MDNSendingMode setting) mapped by Disposition to the action-mode prefix;
    /// any other value gives no prefix at all.
    /// </summary>
    private const int MdnSentAutomatically = 0;
    private const int MdnManualActionSentAutomatically = 1;
    private const int MdnSentManually = 2;
  
    private bool requireSign = false;
    private bool requireEncrypt = false;
    private bool useStatusCodeOnly = false;
    private bool decodeQuotedPrintable = true; // If false, provides original functionality and returns undecoded body part.
    private String requiredAs2To = "";
    private String incomingDirectory = "";
    private String encryptionAlgorithm = "";
    private String statusNotes = "";
    /// <summary>
    /// Stored without angle brackets, which bp() adds. Null makes As2Headers generate a new id from
    /// the sender's AS2 identifier, and ak() resets it to null for every message.
    /// </summary>
    private String mdnMessageId = null;

    /// <summary>
    /// Request body stream. StartRequestLog and StartInSituRequestLog wrap it in an ipe81ku so the
    /// body is copied as it is read, and LogResponse and ReportInSituResult unwrap it again. Null
    /// makes bf() read the request from the current HTTP context.
    /// </summary>
    protected internal nsoftware.core.j2cs.ipe81c amk = null;
    protected internal nsoftware.core.j2cs.ipe81c aml = null;

    /// <summary>
    /// When true, a body outside multipart/related that arrives with Content-Transfer-Encoding
    /// base64 is base64-decoded while the MIC is computed, and ComputeMic reports this so ak() does
    /// not decode the payload a second time.
    /// </summary>
    protected internal bool amm = false;

    private bool asyncMdnClientAuth = false;
  
    private String user = "";
    private String password = "";
    private int authScheme = 0;
    protected internal bool amr = true;
    /// <summary>
    /// Passed together to smime.a(ams, amt) in ProcessSecureMessage; set through the
    /// AssumeEncrypted and AssumeSigned settings.
    /// </summary>
    protected internal bool ams = false;
    protected internal bool amt = false;
  
    private String requestFile = "";
  
    private String logOptions = LogAll;
  
    /// <summary>
    /// ane selects the MIC algorithm, anf the receipt signing protocol and ang the MDN sending
    /// mode; af becomes 1 when the message was compressed and is cleared by ak() for each message.
    /// </summary>
    public int ane = 0;
    public int anf = 0;
    public int ang = 0;
    public int af = 0;
  
    /// <summary>
    /// MIC digests of the received content. ComputeMic sets only sha1Mic and clears md5Mic, while
    /// ProcessSecureMessage takes both from the S/MIME layer. a7() and the stored receipt prefer
    /// sha1Mic whenever it is non-empty.
    /// </summary>
    private byte [] sha1Mic = null;
    private byte [] md5Mic = null;

    private bool isMultipartRelated = false;
    /// <summary>
    /// Outgoing AS2-Version written by As2Headers; set by t() and by the AS2Version and
    /// AS2VersionOutgoing settings.
    /// </summary>
    public String aj = "1.2";
    /// <summary>
    /// Request fields refreshed by a6() whenever the headers change: anh from AS2-From, ani from
    /// AS2-To, anj from AS2-Version, ank Message-Id, anl Disposition-Notification-To, anm
    /// Receipt-delivery-option and ann Subject.
    /// </summary>
    public String anh = "";
    public String ani = "";
    public String anj = "";
    public String ank = "";
    public String anl = "";
    public String anm = "";
    public String ann = "";
    /// <summary>
    /// Parameters cut by a6() from Disposition-Notification-Options: ar holds the
    /// signed-receipt-protocol value and _as the signed-receipt-micalg value, each empty when
    /// absent.
    /// </summary>
    public String ar = "";
    public String _as = "";
    /// <summary>
    /// Sender signing algorithm setting; ak() clears it for each message unless useCryptoApi is
    /// set.
    /// </summary>
    public String at = "";
    /// <summary>
    /// Log directory candidates: ce() returns anp or ano according to anq.d(), and StartLog only
    /// runs when ano is non-empty. ApplyProfile sets ano to the partner profile's "Received"
    /// subdirectory.
    /// </summary>
    public String ano = "";
    public String anp = "";
  
    /// <summary>
    /// Takes every log write in this class; z() and ce() consult anq.d(), and log file names are
    /// built from anq.e() plus an extension such as ".req", ".dat" or ".mdn".
    /// </summary>
    protected internal ipe81ap anq = new ipe81ap();
    /// <summary>
    /// Receipt built by the a(headers, reportFields, text) method. o() sends its c() text as
    /// response headers and its h() bytes as the body, and WriteMdnLog and the InSitu files write
    /// the same two parts.
    /// </summary>
    protected internal ipe81at anr = null;
    /// <summary>
    /// Parallel lists: the value at index i belongs to the name at index i, and AddCustomField and
    /// ReportFields rely on that pairing.
    /// </summary>
    private nsoftware.core.j2cs.ipe81g customFieldNames = new nsoftware.core.j2cs.ipe81g();
    private nsoftware.core.j2cs.ipe81g customFieldValues = new nsoftware.core.j2cs.ipe81g();
  
    private String mdnWarning = "";
    private String reportingUA = "";
  
    /// <summary>
    /// A bit set in errorProcessingFlags turns the matching parse failure into a status bit only,
    /// with no exception; this holds for authentication, integrity, missing-data decryption,
    /// unsupported protocol and unsupported MIC failures. A bit set in errorReportingFlags hides
    /// that failure from the receipt text and disposition.
    /// </summary>
    private int errorProcessingFlags = 0, errorReportingFlags = 0;
    /// <summary>
    /// Starts as StatusNoProcessing and returns there whenever a new body or header text is set;
    /// ak() sets it to StatusSuccess before any check, so later failures OR their bits onto zero.
    /// </summary>
    private int processingStatus = StatusNoProcessing;
  
    /// <summary>
    /// When true and no signerCert is set, ProcessSecureMessage takes the signer certificate from
    /// the message itself instead of failing authentication.
    /// </summary>
    private bool acceptAnySignerCert = false;
    /// <summary>
    /// Passed to the S/MIME layer for every received message and used to sign receipts unless
    /// signWithSecondary is set; d(ipe81i) and the "self" profile set it.
    /// </summary>
    private ipe81i signingCert = null;
    // a private key in this certificate is required for receiving

    private ipe81i secondarySigningCert = null;
    /// <summary>
    /// Certificate the sender's signature is checked against. The partner profile, the InSitu
    /// correlation record or the message itself (with acceptAnySignerCert) can supply it.
    /// </summary>
    private ipe81i signerCert = null;
    /// <summary>
    /// Client certificate presented when an asynchronous receipt is posted over HTTP; the setter
    /// b(ipe81i) rejects one that fails the private-key check.
    /// </summary>
    private ipe81i sslCert = null;
    /// <summary>
    /// Server certificate that ed() accepts when its encoding matches the one presented during the
    /// asynchronous post.
    /// </summary>
    private ipe81i sslAcceptServerCert = null;
    
  /// <summary>
  /// Wraps decoded bytes kept in memory so ReadDecoded can return the array directly instead of
  /// reading a temporary file; RewindDecoded creates it when decoding went to memory.
  /// </summary>
  class BufferedData : nsoftware.core.j2cs.ipe81f {
    public byte[] data = null;
    public BufferedData(byte[] bytes) : base(bytes) {
      data = bytes;
    }
  };
    
    /// <summary>
    /// Lets the asynchronous HTTP post accept any server certificate; ApplyProfile forces it on for
    /// a partner profile while an InSitu request directory is set.
    /// </summary>
    private bool acceptAnyServerCert = false;
    private bool signWithSecondary = false;
    /// <summary>
    /// When false, a multipart/related body is not split and the whole body becomes the payload.
    /// </summary>
    private bool processMimeHeaders = true;
    private String encryptionType = "";
    private String signatureType = "";
    private String payloadFileName = "";
    private String originalFileName = "";
    private ipe81j payload = null;
    private String dataDir = null;

    private String contentType = "";
    private String smtpServer = "";
    /// <summary>
    /// Used both as the mail subject setting and as the Subject header of every receipt built by
    /// As2Headers.
    /// </summary>
    private String smtpSubject = "Message Disposition Notification";
    private String smtpFrom = "";
    /// <summary>
    /// Trace text accumulated across calls; it is readable through the "debuginfo" setting and
    /// written to the ".debug" log when an asynchronous receipt fails.
    /// </summary>
    private String debugInfo = "";
    /// <summary>
    /// InSitu directories and identity, passed to aow at the start of each ak(). A non-empty
    /// inSituMyId also stops ak() from calling SaveIncomingData.
    /// </summary>
    private String inSituMyId = "";
    private String inSituRequestDir = "";
    private String inSituLogDir = "";
    private String inSituStatusDir = "";
    private String inSituArchiveDir = "";
  
    private String inSituPayloadDir = "";
  
    protected internal nsoftware.core.j2cs.ipe81g bv = new nsoftware.core.j2cs.ipe81g(); /* the HTTP request headers from the HTTP client (AS2) */
    protected internal byte [] bw = ipe81cg.la; /* the HTTP request body from the HTTP client (AS2) */
    /// <summary>
    /// Set by ap() in its finally block, so it is true after any attempt to send the 200 OK; o()
    /// reads it to avoid sending the acknowledgement twice.
    /// </summary>
    private bool acknowledged = false;
    private bool useCryptoApi = false;
  
    /// <summary>
    /// Header names for the AS2 identity fields. An empty bz makes a6() skip AS2-From, AS2-To and
    /// AS2-Version and makes As2Headers emit none of the AS2 headers and no Message-ID.
    /// </summary>
    protected internal String bz = "AS2-From";
    protected internal String b0 = "AS2-To";
    protected internal String b1 = "AS2-Version";
    protected internal String b2 = "EDIINT-Features";
    private ipe81bj firewall = null;
    /// <summary>
    /// Filled by ak() from the MIME parts of a multipart/related message. SaveIncomingData expects
    /// its count plus one saved files, and the InSitu reports map correlation entries after the
    /// first onto it.
    /// </summary>
    private nsoftware.core.j2cs.ipe81g attachments = new nsoftware.core.j2cs.ipe81g();
  
    private ipe81jg httpClient = null;
    private ipe81fi mimeParser = null;
    /// <summary>
    /// Created anew by ProcessSecureMessage for each secure message; ak() afterwards reads the
    /// inner entity's headers from it.
    /// </summary>
    private ipe81g4 smime = null;
    private ipe81gi eventSink = null; /* proxy for AS2 event */
    /// <summary>
    /// When non-empty, the decoded body goes to a temporary file in this directory instead of
    /// memory.
    /// </summary>
    private String decodeTempDir = "";
    /// <summary>
    /// Created by OpenDecodeStream. The finally block of ak() deletes it unless it was handed to
    /// payload, which nulls this field.
    /// </summary>
    private nsoftware.core.j2cs.ipe81p tempFile = null;
    /// <summary>
    /// With a temporary file present, false makes the payload refer to the temporary file path
    /// instead of a byte array read into memory.
    /// </summary>
    private bool bufferData = true;
    /// <summary>
    /// Correlation record picked by r() inside ak() while InSitu is active; non-null makes ak() and
    /// o() write InSitu status files. aow only exists after the InSitu-Request-Dir setting.
    /// </summary>
    protected ipe81gf cd = null;
    protected InSitu aow = null;
    /// <summary>
    /// Error and mismatch text collected for the overall InSitu status file written by b(ipe81dd).
    /// </summary>
    private String inSituErrors = "";
    
    /// <summary>
    /// Only a listener implementing ipe81gi becomes the event sink; any other listener is ignored
    /// and e8, eh and ed then forward nothing.
    /// </summary>
    public ipe81db(Object listener, Object owner) : base (owner) {
      mimeParser = new ipe81fi(this, owner);
      httpClient = new ipe81jg(this, owner);
      httpClient.l(true);
    
      if (listener is ipe81gi) {
        eventSink = (ipe81gi)listener;
      }
    }
  
    /// <summary>
    /// Cuts away the disposition type when a ';' follows it, parses the rest as header parameters
    /// and returns the "filename" one. For 'attachment; filename="po.edi"' the text after the
    /// semicolon is what HeaderParameter.a parses; a ';' at index 0 is not cut.
    /// </summary>
    private String FileNameFromDisposition(String disposition) 
    {
      int offset = disposition.IndexOf(";");
      if (offset > 0) {
        disposition = ipe81bl.a(disposition, (offset + 1));
      }
      
      nsoftware.core.j2cs.ipe81g params_ = HeaderParameter.a(disposition);
      return HeaderParameter.a(params_, "filename");
    }
  
    public virtual void d5(String value)
    {
      httpClient.u(value);
    }
  
    public virtual String d6()
    {
      return httpClient.v();
    }
  
    /// <summary>
    /// Message-ID value with angle brackets; while mdnMessageId is null, string concatenation
    /// yields just "&lt;&gt;".
    /// </summary>
    public String bp()
    {
      return "<" + mdnMessageId + ">";
    }
  
    /// <summary>
    /// Sets mdnMessageId. Null or empty leaves the previous value. A value starting with '@' asks
    /// for a generated id: the text is sanitized and joined to a fresh GUID with '@'; any other
    /// value is stored as given after the bracket checks.
    /// </summary>
    public void ac(String id)
    {
      
      if (id == null || "".Equals(id))
        return;
      
      if (id.StartsWith("<"))
        id = ipe81bl.a(id, 1);
      if (id.EndsWith(">"))
        id = ipe81bl.a(id, 0, (id.Length - 1));
      
      if (id.StartsWith("@")) 
      {
        // Every listed character, including the leading '@' itself, becomes '_', so '@Partner A.'
        // turns into '_Partner_A_' before the GUID is prepended.
        char[] bad = new char[]{ '"', '(', ')', '<', '>', '\x005B', ']', ':', ';', '@', ',', '.', ' ', '\t', '\r', '\n' };
        
        for (int i = 0; i < bad.Length; i++)
          id = id.Replace(bad[i], '_');
        
        try
        {
          String uuid = System.Guid.NewGuid().ToString();
          
          mdnMessageId = uuid + "@" + ipe81bl.a(id, 1);
        }
        catch (System.Exception) // cannot use uuid
        {
          // On failure mdnMessageId stays null, so As2Headers asks for a generated id again on the
          // next receipt.
          mdnMessageId = null;
        }
      }
      else
        mdnMessageId = id;
    }
  
    public String ax()
    {
      return anh;
    }
  
    public String bb()
    {
      return ani;
    }
  
    public String bn()
    {
      return anj;
    }
  
    public String bc()
    {
      return aj;
    }
  
    public  void t(String value)
    {
      aj = value;
    }
  
    public int ao()
    {
      return errorProcessingFlags;
    }
  
    public void g(int value)
    {
      errorProcessingFlags = value;
    }
  
    public int a3()
    {
      return errorReportingFlags;
    }
  
    public void d(int value)
    {
      errorReportingFlags = value;
    }
  
    public ipe81i aw()
    {
      return signingCert;
    }
  
    /// <summary>
    /// Null clears the signing certificate; a non-null certificate must pass cert.i(), otherwise
    /// error 223 is thrown and the previous value is kept.
    /// </summary>
    public void d(ipe81i cert)
    {
      if (!(cert == null || cert.i()))
      {
        throw new ipe81dd((int)223, "Certificate must have a private key.");
      }
      signingCert = cert;
    }
  
    public ipe81i a9()
    {
      return sslCert;
    }
  
    public void b(ipe81i cert)
    {
      if (!(cert == null || cert.i()))
      {
        throw new ipe81dd((int)223, "SSLCert must have a private key.");
      }
      sslCert = cert;
    }
    
    public int aq()
    {
      return af;
    }
  
    public ipe81j bl()
    {
      return payload;
    }
  
    public String a4()
    {
      return encryptionType;
    }
  
    public String bj()
    {
      return encryptionAlgorithm;
    }
  
    public String a2()
    {
      return anq.e();
    }
  
    /// <summary>
    /// Chooses between anp and ano according to anq.d().
    /// </summary>
    public String ce()
    {
      if (anq.d())
        return anp;
      else
        return ano;
    }
  
    
    public void ae(String value)
    {
      ano = value;
    }
  
    public void cf(String value)
    {
      anp = value;
    }
  
    public String bi()
    {
      return logOptions;
    }
  
    public void ab(String value)
    {
      logOptions = value;
    }
  
    /// <summary>
    /// Returns false whenever anq.d() is false, whatever logOptions holds; otherwise it is a
    /// substring test, so "all" or the option name anywhere in logOptions enables the category.
    /// </summary>
    protected internal bool z(String option)
    {
      if (!anq.d())
        return false;
      return (logOptions.IndexOf(LogAll) != -1 || (logOptions.IndexOf(option) != -1));
    }
  
    public String a1()
    {
      return incomingDirectory;
    }
  
    public void y(String value)
    {
      incomingDirectory = value;
    }
  
    public int bm()
    {
      return ane;
    }
  
    public void f(int value)
    {
      ane = value;
    }
  
    /// <summary>
    /// Builds the Received-Content-MIC value: the encoded SHA-1 digest with ", sha1" when present,
    /// else the MD5 digest with ", md5", each ending in CRLF; empty when neither digest exists.
    /// </summary>
    public String a7()
    {
      String micAlg = "";
  
      if (sha1Mic != null && sha1Mic.Length > 0)
      {
        /* use mic */
        micAlg = ipe81bl.b(sha1Mic) + ", sha1\r\n";
      }
      else if (md5Mic != null && md5Mic.Length > 0)
      {
        /* use mic */
        micAlg = ipe81bl.b(md5Mic) + ", md5\r\n";
      }
      
      return micAlg;
    }
  
    public ipe81at br()
    {
      return anr;
    }
  
    public void a(ipe81at receipt)
    {
      anr = receipt;
    }
  
    public String az()
    {
      return reportingUA;
    }
  
    public void w(String value)
    {
      reportingUA = value;
    }
  
    public int au()
    {
      return ang;
    }
  
    public void c(int value)
    {
      ang = value;
    }
  
    public String av()
    {
      return anl;
    }
  
    public String bo()
    {
      return mdnWarning;
    }
  
    public void x(String value)
    {
      mdnWarning = value;
    }
  
    public String bg()
    {
      return ank;
    }
  
    public String bs()
    {
      return anm;
    }
  
    public void aa(String value)
    {
      at = value;
    }

    public String ay()
    {
      return at;
    }

    public ipe81i bh()
    {
      return signerCert;
    }
  
    public void c(ipe81i cert)
    {
      signerCert = cert;
    }
  
    public bool al()
    {
      return acceptAnySignerCert;
    }
    
    public void c(bool value)
    {
      acceptAnySignerCert = value;
    }
  
    public int a8()
    {
      return anf;
    }
  
    public void e(int value)
    {
      anf = value;
    }
  
    public byte[] a5()
    {
      return bw;
    }
  
    /// <summary>
    /// Null becomes the empty array. A stream is only created for a non-empty body, so an empty
    /// body leaves amk null and bf() later reads the request from the HTTP context.
    /// processingStatus goes back to StatusNoProcessing.
    /// </summary>
    public void a(byte[] body)
    {
      processingStatus = StatusNoProcessing;
      amk = null;
      bw = (body != null)? body: ipe81cg.la;
  
      if (bw.Length > 0)
        amk = new nsoftware.core.j2cs.ipe81f(body);
    }
  
    public nsoftware.core.j2cs.ipe81g bq()
    {
      return bv;
    }
  
    /// <summary>
    /// Replaces the header list and re-derives the AS2 fields, so the request fields match the last
    /// headers set.
    /// </summary>
    public void a(nsoftware.core.j2cs.ipe81g headers)
    {
      bv = headers;
      a6();
    }
  
    public String bk()
    {
      return ipe81fu.a(bv);
    }
  
    /// <summary>
    /// The header text is parsed into bv by ipe81fu.d, then the status is reset and the AS2 fields
    /// re-derived; bf() uses this after reading a header block from the body.
    /// </summary>
    public void ad(String headers)
    {
      ipe81fu.d(bv, headers);
      processingStatus = StatusNoProcessing;
      a6();
    }
  
    public String am()
    {
      return _as;
    }
  
    public String bt()
    {
      return ar;
    }
  
  
    public int ba()
    {
      return processingStatus;
    }
  
    public String be()
    {
      return signatureType;
    }
  
    public nsoftware.core.j2cs.ipe81g an()
    {
      return attachments;
    }
  
    public void a(ipe81bj value)
    {
      firewall = value;
    }
  
    public ipe81bj y()
    {
      return firewall;
    }
  
    protected internal virtual bool d4()
    {
      return false; /* used to determine if we need to do transport layer logging in subclasses */
    }
  
    /// <summary>
    /// Resolves two names for the caller and returns true; any other name returns false. MessageId
    /// is stripped of surrounding angle brackets and wrapped in braces.
    /// </summary>
    public virtual bool cg(nsoftware.core.j2cs.ipe81j result, String name)
    {
      if (ipe81bl.c(name, "AS2From"))
        result.a(anh);
      else if (ipe81bl.c(name, "MessageId"))
      {
        String messageId = ank;
        int fromIndex = 0, toIndex = messageId.Length;
        // For "<123@host>" (length 10), fromIndex becomes 1 and toIndex 9, skipping both brackets;
        // an empty id leaves both at 0.
        if (messageId.Length > 0 && messageId[0] == '<')
          fromIndex++;
        if (toIndex > 0 && messageId[toIndex - 1] == '>')
          toIndex--;
        result.a("{" + ipe81bl.a(messageId, fromIndex, toIndex) + "}");
      }
      else
      {
        return false;
      }
      
      return true;
    }
  
    /* Log HTTP MDNs */
  
    private void StartLog()
    {
      // Logging starts only when a log directory is set. Subclasses that return true from d4()
      // take the anq.c() path instead of passing this object to anq.b.
      if (ano != null && ano.Length > 0)
      {
        if (d4())
          anq.c();
        else
          anq.b((ipe81ai)this);
  
        if (z(LogStatus))
          anq.a(".log", ipe81ew.d()); /* date logged first */
      }
    }
  
  
    /* Log HTTP MDN Responses */
  
    private void LogResponse()
    {
      // If request logging wrapped amk, this unwraps it so the stream is no longer copied; it then
      // appends a status summary of signature, encryption, compression, file name, attachment
      // count and statusNotes.
      if (z(LogRequest) && amk is ipe81ku)
        /* request */
        amk = ((ipe81ku)amk).a();
  
      if (z(LogStatus))
      {
        /* status */
        if (signatureType != null && signatureType.Length > 0)
          anq.a(".log", "\r\nSignature: " + signatureType + "\r\n");
        if (encryptionType != null && encryptionType.Length > 0)
          anq.a(".log", "\r\nEncryption: " + encryptionType + "\r\n");
        if (af == 1)
          anq.a(".log", "\r\nCompression: Zlib\r\n");
        if (payloadFileName != null && payloadFileName.Length > 0)
          anq.a(".log", "\r\nFile Name: " + payloadFileName + "\r\n");
        if (attachments.a() > 0)
          anq.a(".log", "\r\n\tWith " + attachments.a() + " attachments.\r\n");
        anq.a(".log", statusNotes);
      }
    }
  
    /// <summary>
    /// Errors go to ".err" and ".log" independently, each gated by its own log option.
    /// </summary>
    private void LogError(String message)
    {
      if (z(LogErrors))
        /* errors */
        anq.a(".err", "\r\nERROR: " + message + "\r\n");
      if (z(LogStatus))
        /* status */
        anq.a(".log", "\r\nERROR: " + message + "\r\n");
    }
  
    /// <summary>
    /// Writes the receipt headers, a two-byte separator and the receipt body to the ".mdn" file. An
    /// IO failure while writing becomes error 701, while a failure on close is ignored.
    /// </summary>
    private void WriteMdnLog()
    {
      if (z(LogMdn))
      {
        nsoftware.core.j2cs.ipe81p of = new nsoftware.core.j2cs.ipe81p(anq.e() + ".mdn");
        nsoftware.core.j2cs.ipe81k os = null;
  
        try
        {
          os = new nsoftware.core.j2cs.ipe81k(of, false);
          byte[] osData = ipe81bl.e(anr.c());
          os.d1(osData, 0, osData.Length);
          os.d1(ipe81cg.l, 0, 2);
          os.d1(anr.h(), 0, anr.h().Length);
        }
        catch (IOException osx)
        {
          String errmsg = "Unable to write log file " + of.k() + ": " + ipe81dd.c(osx);
          throw new ipe81dd((int)701, (String)(errmsg));
        }
        finally
        {
          if (os != null)
          {
            try
            {
              os.d3();
            }
            catch (IOException)
            { }
  
          }
        }
      }
    }
  
    public void g(nsoftware.core.j2cs.ipe81c request)
    {
      amk = request;
    }
  
    /// <summary>
    /// Reads the request from the current ASP.NET HTTP context: the body stream into amk and every
    /// header into bv, then derives the AS2 fields. A missing context or request gives error 704,
    /// and any read failure is wrapped as error 703.
    /// </summary>
    public virtual void n()
    {
      System.Web.HttpContext hc = null;
      hc = System.Web.HttpContext.Current;
      
      if (hc == null)
        throw new ipe81dd((int)704, "There is not a current HTTP Context.");
      
      System.Web.HttpRequest req = hc.Request;
      
      if (req == null)
        throw new ipe81dd((int)704, "There is no valid HTTP session from which to read a request.");
      
      debugInfo += "[AS2Receiver] Reading request.\r\n";
      
      try
      {
        amk = nsoftware.core.j2cs.ipe81c.a(req.InputStream);
        
        // bv is cleared first so headers from an earlier request do not remain.
        bv.Clear();
        // Unvalidated: Mono validates request headers, which AS2 Message-Ids ("<abc@host>") fail.
        System.Collections.Specialized.NameValueCollection headers = req.Unvalidated.Headers;
        String[] names = headers.AllKeys;
        for (int i = 0; i < names.Length; i++)
        {
          String name = names[i];
          String value = headers.Get(name);
          bv.Add(new ipe81jy(name, value));
        }
      }
      catch (System.Exception exc)
      {
        throw new ipe81dd(exc, (int)703, ipe81dd.c(exc));
      }
      
      a6();

      debugInfo += "[AS2Receiver] Finished reading request.\r\n";
    }
  
    private String Header(String name)
    {
      return ipe81fu.a(bv, name);
    }
  
    /// <summary>
    /// Derives the request fields from bv; the AS2 identity headers are read only while bz is
    /// non-empty. For the options 'signed-receipt-protocol=optional, pkcs7-signature;
    /// signed-receipt-micalg=optional, sha1', ar becomes 'optional, pkcs7-signature' and _as
    /// becomes 'optional, sha1'.
    /// </summary>
    protected internal void a6()
    {
      if (!"".Equals(bz))
      {
        anh = ipe81ew.c(this.Header(bz));
        ani = ipe81ew.c(this.Header(b0));
        anj = this.Header(b1);
      }

      ank = this.Header("Message-Id");
      anl = this.Header("Disposition-Notification-To");
      anm = this.Header("Receipt-delivery-option");
      ann = this.Header("Subject");
      contentType = this.Header("Content-Type");

      String options = this.Header("Disposition-Notification-Options");

      ar = ExtractParameter(options, 0, "signed-receipt-protocol=", ";\r");
      _as = ExtractParameter(options, 0, "signed-receipt-micalg=", ";\r");
      
    }
  
    /// <summary>
    /// Handles configuration settings by name. Most branches either return the current value or
    /// store a new one depending on setting.c(), and stores return "" at the end. Branches that
    /// test a name together with setting.c(), such as EncryptionType, let a store for that name
    /// fall through the chain to base.ez.
    /// </summary>
    protected internal override String ez(ipe81dn setting)
    {
      if (setting.a("AcceptAnySignerCert"))
      {
        if (setting.c())
          return "" + al();
        else
          c(setting.e());
      }
      else if ((setting.a("AcceptAnySSLServerCert")) || (setting.a("AcceptAnyServerCert")))
      {
        if (setting.c())
          return "" + acceptAnyServerCert;
        else
          acceptAnyServerCert = setting.e();
      }
      else if (setting.a("AssumeEncrypted"))
      {
        if (setting.c())
          return "" + ams;
        else
          ams = setting.e();
      }
      else if (setting.a("AssumeSigned"))
      {
        if (setting.c())
          return "" + amt;
        else
          amt = setting.e();
      }
      else if (setting.a("AsyncMDNClientAuth"))
      {
        if (setting.c())
          return "" + asyncMdnClientAuth;
        else
          asyncMdnClientAuth = setting.e();
      }
      else if (setting.a("User"))
      {
        if (setting.c())
          return user;
        else
          user = setting.g();
      }
      else if (setting.a("Password"))
      {
        if (setting.c())
          return password;
        else
          password = setting.g();
      }
      else if (setting.a("AuthScheme"))
      {
        if (setting.c())
          return "" + authScheme;
        else
          authScheme = setting.b();
      }
      else if ((setting.a("AS2Version")) || (setting.a("AS2VersionOutgoing")))
      {
        if (setting.c())
          return bc();
        else
          t(setting.g());
      }
      else if ((setting.a("AS2VersionIncoming")) && (setting.c()))
      {
        return bn();
      }
      else if (setting.a("data-dir"))
      {
        dataDir = setting.g();
      }
      else if (setting.a("debuginfo"))
      {
        return debugInfo;
      }
      else if (setting.a("DecodeQuotedPrintable"))
      {
        if (setting.c())
          return "" + decodeQuotedPrintable;
        else
          decodeQuotedPrintable = setting.e();
      }
      else if (setting.a("EncryptionAlgorithm") && setting.c())
      {
        return bj();
      }
      else if (setting.a("EncryptionType") && setting.c())
      {
        return a4();
      }
      else if (setting.a("ErrorProcessingFlags"))
      {
        if (setting.c())
          return "" + ao();
        else
          g(setting.b());
      }
      else if (setting.a("ErrorReportingFlags"))
      {
        if (setting.c())
          return "" + a3();
        else
          d(setting.b());
      }
      else if (setting.a("FileName") && setting.c())
      {
        return payloadFileName;
      }
      else if (setting.a("InSitu-Archive-Dir"))
      {
        inSituArchiveDir = setting.g();
      }
      else if (setting.a("InSitu-Log-Dir"))
      {
        inSituLogDir = setting.g();
      }
      else if (setting.a("InSitu-MyId"))
      {
        inSituMyId = setting.g();
      }
      else if (setting.a("InSitu-Payload-Dir"))
      {
        inSituPayloadDir = setting.g();
      }
      else if (setting.a("InSitu-Request-Dir"))
      {
        inSituRequestDir = setting.g();
        // Setting the request directory is what switches InSitu on, since ak() only looks for a
        // correlation file while aow exists; each set replaces aow with a new InSitu.
        aow = new InSitu();
      }
      else if (setting.a("InSitu-Status-Dir"))
      {
        inSituStatusDir = setting.g();
      }
      else if (setting.a("LogOptions"))
      {
        // Stored lower-cased because z() matches the lower-case constants: "Status,Errors" is kept
        // as "status,errors".
        if (setting.c())
          return bi();
        else
          ab(setting.g().ToLower());
      }
      else if (setting.a("MDNMessageId"))
      {
        if (setting.c())
          return bp();
        else
          ac(setting.a());
      }
      else if (setting.a("MDNMICAlgorithm"))
      {
        if (setting.c())
          return "" + bm();
        else
          f(setting.b());
      }
      else if (setting.a("MDNReportingUA"))
      {
        if (setting.c())
          return az();
        else
          w(setting.a());
      }
      else if (setting.a("MDNSendingMode"))
      {
        if (setting.c())
          return "" + au();
        else
          c(setting.b());
      }
      else if (setting.a("MDNWarning"))
      {
        if (setting.c())
          return bo();
        else
          x(setting.a());
      }
      else if (setting.a("ProcessingError"))
      {
        // Reading reports true for any status other than success, including StatusNoProcessing
        // before parsing. Setting true adds the unexpected-error bit; setting false resets the
        // whole status to success, clearing earlier failure bits.
        if (setting.c())
          return "" + (processingStatus != StatusSuccess);
        else if (setting.e())
          processingStatus |= StatusUnexpectedProcessingError;
        else
          processingStatus = StatusSuccess;
      }
      else if (setting.a("ProcessMIMEHeaders"))
      {
        if (setting.c())
          return "" + processMimeHeaders;
        else
          processMimeHeaders = setting.e();
      }
      else if (setting.a("ProxyAuthorization"))
      {
        // Proxy settings are passed through to the HTTP client used for asynchronous receipts.
        httpClient.ez(setting);
      }
      else if (setting.a("ProxyPassword"))
      {
        httpClient.ez(setting);
      }
      else if (setting.a("ProxyPort"))
      {
        httpClient.ez(setting);
      }
      else if (setting.a("ProxyServer"))
      {
        httpClient.ez(setting);
      }
      else if (setting.a("ProxySSL"))
      {
        httpClient.ez(setting);
      }
      else if (setting.a("ProxyUser"))
      {
        httpClient.ez(setting);
      }
      else if (setting.a("AsyncMDNTimeout"))
      {
        if (setting.c())
          return "" + httpClient.ds();
        else
          httpClient.dv(setting.b());
      }
      else if (setting.a("UseIPv6"))
      {
        return httpClient.ez(setting);
      }
      else if (setting.a("RequireAS2To"))
      {
        if (setting.c())
          return requiredAs2To;
        else
          requiredAs2To = setting.g();
      }
      else if (setting.a("ReceiptSigningProtocol"))
      {
        if (setting.c())
          return "" + a8();
        else
          e(setting.b());
      }
      else if (setting.a("RequestFile"))
      {
        if (setting.c())
          return "" +  requestFile;
        else
          requestFile = setting.g();
      }
      else if ((setting.a("RequestedMICAlgorithms")) && setting.c())
      {
        return am();
      }
      else if ((setting.a("RequestedSigningProtocol")) && setting.c())
      {
        return bt();
      }
      else if (setting.a("RequireEncrypt"))
      {
        if (setting.c())
          return "" + requireEncrypt;
        else
          requireEncrypt = setting.e();
      }
      else if (setting.a("RequireSign"))
      {
        if (setting.c())
          return "" + requireSign;
        else
          requireSign = setting.e();
      }
      else if (setting.a("SenderSigningAlgorithm"))
      {
        if (setting.c())
          return ay();
        else
          aa(setting.g());
      }
      else if ((setting.a("SignatureType")) && setting.c())
      {
        return be();
      }
      else if (setting.a("SignWithSecondary"))
      {
        if (setting.c())
          return "" + signWithSecondary;
        else
          signWithSecondary = setting.e();
      }
      else if (setting.a("SMTPFrom"))
      {
        if (setting.c())
          return smtpFrom;
        else
          smtpFrom = setting.g();
      }
      else if (setting.a("SMTPServer"))
      {
        if (setting.c())
          return smtpServer;
        else
          smtpServer = setting.g();
      }
      else if (setting.a("SMTPSubject"))
      {
        if (setting.c())
          return smtpSubject;
        else
          smtpSubject = setting.g();
      }
      else if (setting.a("UseCryptoAPI"))
      {
        if (setting.c())
          return "" + useCryptoApi;
        else
          useCryptoApi = setting.e();
      }
      else if (setting.a("UseStatusCodeOnly"))
      {
        if (setting.c())
          return "" + useStatusCodeOnly;
        else
          useStatusCodeOnly = setting.e();
      }
      else if (setting.a("DecodeToTempDir"))
      {
        if (setting.c())
          return decodeTempDir;
        else
          decodeTempDir = setting.g();
      }
      else if (setting.a("bufferdata"))
      {
        if (setting.c())
          return "" + bufferData;
        else
          bufferData = setting.e();
      }
      else
      {
        // Names not handled here go to the base class.
        return base.ez(setting);
      }
      return "";
    }
  
    public void a(ipe81i cert)
    {
      sslAcceptServerCert = cert;
    }
  
    public ipe81i x()
    {
      return sslAcceptServerCert;
    }
  
    /// <summary>
    /// Loads a partner or "self" profile through ipe81q and copies its certificates, directories
    /// and requirements into this receiver.
    /// </summary>
    public void v(String profile)
    {
      ipe81q mc = new ipe81q(null, this);
      mc.n(profile);
      this.ApplyProfile(mc);
    }
  
    /// <summary>
    /// Event callbacks required by the implemented interfaces; only e8, eh and ed forward anything
    /// to the event sink, and the rest do nothing.
    /// </summary>
    public void am(int code, String message)
    {
    }

    public void d8(String name, int code, String message)
    {
    }
    
    public void an(int code, String message)
    {
    }
  
    public void e7(int value)
    {
    }
  
    public override void e8(int code, String message)
    {
      if (eventSink != null) {
        eventSink.a(code, message);
      }
    }
  
    public void cq(String name, String value)
    {
    }
  
    public void au(String name, String value)
    {
    }

    public void ao(String value, bool[] flags)
    {
    }
  
    public void ap(String value1, String value2, String value3, String value4, String value5, bool flag)
    {
    }
  
    public void e5(int value)
    {
    }
  
    public void aq(String name, int code, String message)
    {
    }
  
    public void ec(int direction, long bytesTransferred, int percentDone, byte[] text)
    {
    }
  
    public void eh(String message)
    {
      if (eventSink != null) {
        eventSink.a(message);
      }
    }
  
    /// <summary>
    /// The accept flag is set first when the presented certificate's encoding matches
    /// sslAcceptServerCert, and the event sink may then change it through the same array element.
    /// </summary>
    public void ed(byte[] certEncoded, String certSubject, String certIssuer, String status, bool[] accept)
    {
      if (sslAcceptServerCert != null && ipe81bl.b(certEncoded, sslAcceptServerCert.c()))
        accept[0] = true;
      
      if (eventSink != null) {
        eventSink.a(certEncoded, certSubject, certIssuer, status, accept);
      }
    }
  
    /// <summary>
    /// Delivers an asynchronous receipt by URL scheme: an http or https URL is posted with the HTTP
    /// client, a "mailto:" URL is sent through SMTP, and anything else is error 702. URL, receipt
    /// and headers must all be present, otherwise error 772.
    /// </summary>
    public void a(String url, byte[] receipt, String receiptHeaders)
    {
      if (url == null)
      {
        String excMsg = "Could not send Async MDN: you must specify the URL.";
        throw new ipe81dd((int)772, (String)excMsg);
      }
  
      if (receipt == null || receipt.Length == 0)
      {
        String excMsg = "Could not send Async MDN: you must specify the receipt to be sent.";
        throw new ipe81dd((int)772, (String)excMsg);
      }
  
      if (receiptHeaders == null || receiptHeaders.Length == 0)
      {
        String excMsg = "Could not send Async MDN: you must specify the receipt headers to be sent.";
        throw new ipe81dd((int)772, (String)excMsg);
      }
  
      if (url.ToLower().StartsWith("http"))
      {
        /* HTTP url */
        try
        {
          ((ipe81g6)httpClient).av = true;
  
          // Credentials and the auth scheme are applied only when a user is set.
          if (!(ipe81bl.c(user, "")))
          {
            httpClient.g(authScheme);
            httpClient.s(user);
            httpClient.r(password);
          }
          
          httpClient.p(acceptAnyServerCert);                    /* accept any cert */
          ((ipe81g6)httpClient).c(sslAcceptServerCert);         /* accepted server cert */
          httpClient.cv(sslCert);                               /* ssl cert */
          ((ipe81g6)httpClient).a(firewall);                    /* proxy */
  
          // A Date header is appended, so receiptHeaders must already end with CRLF; any failure
          // in this block becomes error 762.
          receiptHeaders = receiptHeaders + "Date: " + ipe81ew.c() + "\r\n";
          httpClient.a0(receiptHeaders);
          httpClient.b(receipt);
          httpClient.az(url);
        }
        catch (Exception exc)
        {
          String excMsg = "Could not post asynchronous receipt: " + ipe81dd.c(exc);
          throw new ipe81dd((int)762, (String)excMsg);
        }
      }
      else if (url.StartsWith("mailto:"))
      {
        /* ensure that a mail host has been configured */
        if (smtpServer.Equals(""))
        {
          String excMsg = "Could not mail asynchronous receipt: you must specify a mail server.";
          throw new ipe81dd((int)761, (String)excMsg);
        }
  
        if (smtpFrom.Equals(""))
        {
          String excMsg = "Could not mail asynchronous receipt: you must specify smtpFrom.";
          throw new ipe81dd((int)761, (String)excMsg);
        }
  
        try
        {
          // Everything after the 7-character "mailto:" prefix is the recipient.
          String to = ipe81bl.a(url, (int)7); /* "mailto:".Length */
          ipe81gs sm = new ipe81gs(null, this);
          sm.an(smtpServer);
          sm.v(smtpFrom);
          sm.q(receiptHeaders);
          sm.a(receipt);
          sm.n(to);
          sm.j();
        }
        catch (ipe81dd ee)
        {
          // Only ipe81dd failures are rewrapped as error 761; other exceptions pass through
          // unchanged.
          String excMsg = "Could not mail asynchronous receipt: " + ee.b();
          throw new ipe81dd((int)761, (String)excMsg);
        }
      }
      else
      {
        // The message names the stored Receipt-delivery-option anm, which o() passes as the URL.
        String errMsg = "Unrecognized value for ReceiptDeliveryOption: " + anm;
        throw new ipe81dd((int)702, (String)errMsg);
      }
    }
  
    /// <summary>
    /// Sends the response for the parsed message. Without Disposition-Notification-To, or with an
    /// asynchronous request, ap() first sends a bare 200 OK unless one was already sent. A
    /// synchronous request writes the receipt as the HTTP response, and an asynchronous one then
    /// posts or mails it to anm. InSitu status files are written before any delivery error is
    /// rethrown.
    /// </summary>
    public virtual void o()
    {
      ipe81dd excIgx = null;
      bool sendReceipt = false;
      
      if (anl == null || anl.Equals(""))
      {
        if (z(LogStatus))
        {
          if (acknowledged)
            anq.a(".log", "Request was already acknowledged. No response to send.\r\n");
          else
            anq.a(".log", "200 OK returned to client (no receipt requested).\r\n");
        }
        
        sendReceipt = !acknowledged;
      }
  
      if (!(anm.Equals("")))
      {
        if (z(LogStatus))
        {
          if (acknowledged)
            anq.a(".log", "200 OK already returned to client.\r\nAsynchronous receipt to " + anm + " requested.\r\n");
          else
            anq.a(".log", "200 OK returned to client.\r\nAsynchronous receipt to " + anm + " requested.\r\n");
        }
  
        sendReceipt = !acknowledged;
      }
      
      if (sendReceipt)
        ap();
  
      // The MDN log is written before delivery, so it exists even if sending fails.
      WriteMdnLog();
  
      // Synchronous case: a receipt was requested and no delivery option was given, so the receipt
      // itself is the HTTP response body.
      if (!(((anl == null || anl.Equals("")))) && anm.Equals(""))
      {
        System.Web.HttpContext hc = System.Web.HttpContext.Current;
        
        if (hc == null)
          throw new ipe81dd((int)721, "There is no HTTP environment in which to send a response.");
        
        System.Web.HttpResponse resp = hc.Response;
        
        if (resp == null)
          throw new ipe81dd((int)721, "There is no HTTP session in which to send a response.");
        
        if (anr == null)
          throw new ipe81dd((int)705, "There is no receipt to send.");
        try
        {
          // The receipt's header text is parsed so each header can be added to the response one by
          // one; Content-Length comes from the receipt body.
          ipe81fu headers = new ipe81fu();
          headers.c(anr.c());
          headers.c();
          for (int i = 0; i < headers.b(); i++)
          {
            resp.AddHeader(headers.a(i), headers.b(i));
          }
          resp.AddHeader("Content-Length", "" + anr.h().Length);
          resp.BinaryWrite(anr.h());
          resp.Flush();
          try
          {
            hc.ApplicationInstance.CompleteRequest();
          }
          catch (System.Exception exc)
          {
            LogError("Error in closing response: " + exc.Message);
          }
        }
        catch (System.Exception exc)
        {
          LogError(ipe81dd.c(exc));
          
          // Library errors keep their own code, and other exceptions become error 771; the error
          // is held until InSitu reporting has run.
          if (exc is ipe81dd)
            excIgx = (ipe81dd)exc;
          else
          {
            String errMsg = "Cannot send response: " + ipe81dd.c(exc);
            excIgx = new ipe81dd(exc, (int)771, errMsg);
          }
        }
      }
      else if (!(((anl == null || anl.Equals("")))) && !(anm.Equals("")))
      {
        /* async MDN */
        try
        {
          this.a(anm, anr.h(), anr.c());
          if (z(LogStatus))
            anq.a(".log", "Asynchronous receipt delivered successfully.\r\n");
        }
        catch (System.Exception exc)
        {
          // On failure the debug trace and stack trace go to ".debug", and the message to the
          // status and error logs as enabled.
          if (anq.d())
          {
            String errMsg = "FAILURE delivering asynchronous receipt: " + ipe81dd.c(exc);
            anq.a(".debug", debugInfo);
            anq.a(".debug", exc.StackTrace);
            
            if (z(LogStatus))
              anq.a(".log", errMsg);
            if (z(LogErrors))
              anq.a(".err", errMsg);
          }
          
          if (exc is ipe81dd)
            excIgx = (ipe81dd)exc;
          else
          {
            String igxMsg = "Exception: " + ipe81dd.c(exc);
            excIgx = new ipe81dd(exc, (int)771, igxMsg);
          }
        }
      }
  
      /* InSitu */
      if (cd != null)
        /* message has been handled, update the file status accordingly. */
        b(excIgx);
      else
        debugInfo += "[AS2Receiver] Not doing InSitu currently.\r\n";
      
  
      // Thrown last, after logging and the InSitu status files.
      if (excIgx != null)
      {
        throw excIgx;
      }
    }
  
    /// <summary>
    /// Returns the text after name up to the nearest terminator character, or to the end of text,
    /// searching name case-insensitively from fromIndex. For 'signed-receipt-micalg=optional, sha1;
    /// x' with terminators ";\r" the result is 'optional, sha1'; a missing name returns "".
    /// </summary>
    private static String ExtractParameter(String text, int fromIndex, String name, String terminators)
    {
      int start = text.ToLower().IndexOf(name.ToLower(), fromIndex);
      
      if (start == -1)
        return "";
      
      start = start + name.Length;
      
      int end = text.Length;
      // Each terminator is searched separately and the smallest position wins, so the value stops
      // at whichever terminator comes first.
      for (int i = 0; i < terminators.Length; i++)
      {
        int newEnd = text.IndexOf(terminators[i], start);
        if (newEnd != -1 && end > newEnd)
          end = newEnd;
      }
      
      return ipe81bl.a(text, start, end);
    }
  
    private bool HasSigningCert()
    {
      return signingCert != null;
    }
  
    
    /// <summary>
    /// Sends a bare 200 OK acknowledgement and marks the request acknowledged. It returns at once
    /// for a synchronous receipt request, because then the receipt itself is the response.
    /// </summary>
    public void ap()
    {
      if (((anl != null) && anl.Length > 0) && anm.Equals(""))
      {
        return;
      }
  
      System.Web.HttpContext hc = System.Web.HttpContext.Current;
      
      if (hc == null)
        throw new ipe81dd((int)721, "There is no HTTP environment in which to send a response.");
      
      System.Web.HttpResponse resp = hc.Response;
      
      if (resp == null)
        throw new ipe81dd((int)721, "There is no HTTP session in which to send a response.");
      
      if (z(LogStatus))
      {
        if (anl == null || anl.Equals(""))
          anq.a(".log", "200 OK returned to client (no receipt requested).\r\n");
        else if (!(anm.Equals("")))
          anq.a(".log", "200 OK returned to client.\r\nAsynchronous receipt to " + anm + " requested.");
      }
      
      try
      {
        resp.StatusCode = 200;
        // The body is "200 OK" with Content-Length 6, or empty with Content-Length 0 when only the
        // status code is wanted.
        if (!useStatusCodeOnly)
        {
          resp.AddHeader("Content-Length", "6");
          resp.Write("200 OK");
        }
        else
          resp.AddHeader("Content-Length", "0");
        resp.Flush();
        try
        {
          hc.ApplicationInstance.CompleteRequest();
        }
        catch (System.Exception exc)
        {
          LogError("Error in closing response: " + exc.Message);
        }
      }
      catch (System.Exception exc)
      {
        throw new ipe81dd((int)771, ipe81dd.c(exc));
      }
      finally
      {
        // Marked in finally, so a failed write still counts as acknowledged and o() will not send
        // it again.
        acknowledged = true;
      }
    }
  
    /// <summary>
    /// Runs the S/MIME layer over the request body, writing the unwrapped content to output.
    /// Failures are sorted by exception type and code into status bits; the resulting exception is
    /// held until the encryption, compression and signature facts are recorded, then thrown. MIC
    /// digests and the inner content checks follow only when nothing was thrown.
    /// </summary>
    private void ProcessSecureMessage(nsoftware.core.j2cs.ipe81c output)
    {
      smime = new ipe81g4(this, new Object());
      
      if (useCryptoApi)
      {
        smime.bi("UseCryptoAPI=true");
      }
      
      // A MIC is only computed when MicAlgorithm() selects one, so with MicNone the receipt
      // carries no Received-Content-MIC.
      String micAlgorithm = MicAlgorithm();
      bool computeMic = !micAlgorithm.Equals("");
      
      smime.h(false);
      smime.j(computeMic);
  
      ((ipe81g8)smime).a(bv);
      smime.a(this.amk);
      smime.b(output);
      smime.b(this.signingCert);
      ((ipe81g8)smime).a(this.signerCert);

      ipe81dd excIcd = null;
      
      try
      {
        smime.a(ams, amt);
      }
      catch (ipe81dd exc)
      {
        String excMsg = exc.b();
        int excCode = exc.a();
        
        
        if (exc is ipe81h3)
        {
          // Code 447 is reported as missing data, and only that decryption case respects
          // errorProcessingFlags; any other decryption failure and every decompression failure
          // always raise an exception.
          if (excCode == 447)
          {
            /* incomplete data */
            processingStatus |= StatusDecryptionFailed;
            if ((errorProcessingFlags & StatusDecryptionFailed) == 0)
            {
              excIcd = new ipe81dd(exc, (int)712, "Unable to decrypt data: Missing data (check content-length).");
            }
          }
          else
          {
            processingStatus |= StatusDecryptionFailed;
            excIcd = new ipe81dd(exc, (int)712, excMsg);
          }
        }
        else if (exc is ipe81e5)
        {
          processingStatus |= StatusDecompressionFailed;
          excIcd = new ipe81dd(exc, (int)712, excMsg);
        }
        else if (exc is ipe81kx)
        {
          // Signature failures: code 201 counts as an authentication failure, 447 and any other
          // code as an integrity failure, and each is raised only when its bit is absent from
          // errorProcessingFlags.
          if (excCode == 201)
          {
            processingStatus |= StatusAuthenticationFailed;
            if ((errorProcessingFlags & StatusAuthenticationFailed) == 0)
            {
              excIcd = new ipe81dd(exc, (int)731, "Unable to authenticate signature: " + excMsg);
            }
          }
          else if (excCode == 447)
          {
            processingStatus |= StatusIntegrityCheckFailed;
            if ((errorProcessingFlags & StatusIntegrityCheckFailed) == 0)
            {
              excIcd = new ipe81dd(exc, (int)732, "Unable to verify content integrity: Missing data (check content-length).");
            }
          }
          else
          {
            processingStatus |= StatusIntegrityCheckFailed;
            if ((errorProcessingFlags & StatusIntegrityCheckFailed) == 0)
            {
              excIcd = new ipe81dd(exc, (int)732, "Unable to verify content integrity: " + excMsg);
            }
          }
        }
        else
        {
          processingStatus |= StatusUnexpectedProcessingError;
          excIcd = new ipe81dd(exc);
        }
      }
      
      // A non-empty value from smime.ac() marks the message as encrypted; the algorithm and
      // "application/pkcs7-mime" are recorded for logging, the InSitu checks and
      // SaveIncomingData's encryption requirement.
      String ct = smime.ac();
      
      if (ct.Length > 0)
      {
        encryptionAlgorithm = smime.aa();
        encryptionType = "application/pkcs7-mime";
      }
      
      // Any non-empty compression value sets af to 1, which the status log reports as Zlib.
      String compression = smime.ah();
      
      if (compression.Length > 0)
      {
        af = 1;
      }
      
      // For a signed message the protocol parameter becomes signatureType. With 'Content-Type:
      // multipart/signed; protocol="application/pkcs7-signature"' the match is at index 14, and
      // the search from there returns 'application/pkcs7-signature', ending at the next quote.
      String signedContentType = smime.ag();
      if (signedContentType.Length > 0)
      {
        int signedIndex = signedContentType.ToLower().IndexOf("multipart/signed");
        
        if (signedIndex > 0)
        {
          signatureType = ExtractParameter(signedContentType, signedIndex, "protocol=\"", "\"");
          
          // Without a configured signer certificate, the message passes only with
          // acceptAnySignerCert; otherwise the unexpected-error bit is set and error 731 is raised
          // unless an earlier error is pending.
          if (signerCert == null && acceptAnySignerCert)
            /* Any signer is accepted, so take the certificate from the message. */
            signerCert = smime.ab();
          else if (signerCert == null && !acceptAnySignerCert)
          {
            /* The message is signed, but no signer certificate was given. */
            processingStatus |= StatusUnexpectedProcessingError;
            if (excIcd == null)
            {
              String excMsg = "Unable to authenticate signature: a signature was found in the request and SignerCert was not specified.";
              excIcd = new ipe81dd((int)731, excMsg);
            }
          }
        }
      }

      // Thrown only after the encryption, compression and signature fields are filled, so logs and
      // InSitu reports still show what was found.
      if (excIcd != null)
      {
        throw excIcd;
      }

      md5Mic = smime.af();
      sha1Mic = smime.y();
  
      // The inner entity's Content-Type decides the multipart/related handling later in ak(), and
      // a disposition-notification type adds a warning to statusNotes.
      String innerContentType = ipe81ew.a(smime.u(), "Content-Type");
  
      if (innerContentType.ToLower().IndexOf("multipart/related") != -1)
      {
        isMultipartRelated = true;
      }
  
      if (innerContentType.ToLower().IndexOf("disposition-notification") != -1)
      {
        statusNotes += "WARNING!!! This looks like an AsyncMDN, please ensure your partner is posting to the correct URL.";
      }
    }
  
    /// <summary>
    /// Makes sure a request body exists, reading it from the HTTP context if needed, with error 704
    /// if it is still absent. When no headers are set, the header block is read from the start of
    /// the body itself, up to the first empty line, and parsed.
    /// </summary>
    protected internal void bf()
    {
      if (amk == null)
      {
        n();
      }
      
      if (amk == null)
        throw new ipe81dd((int)704, "No request present.");
      
      if (this.bv.a() == 0)
      {
        ipe81eq sb = new ipe81eq();
        
        try
        {
          bool lastCharsEOL = false;
          while (true)
          {
            int ch = amk.fi();
            // About 5000 characters are allowed before the empty line; end of stream or a longer
            // block gives error 702.
            if (ch == -1 || sb.a() > 5000)
              throw new ipe81dd((int)702, "Invalid HTTP headers: no Request Headers.");
            
            sb.e(ch);
            
            // CR LF sets lastCharsEOL, and a second CR LF right after ends the block: for "A:
            // b\r\n\r\n" the first pair sets the flag and the second breaks. A CR not followed by
            // LF clears the flag, and the character after it is already consumed.
            if (ch == '\r')
            {
              ch = amk.fi();
              sb.e(ch);
              if (ch == '\n')
              {
                if (lastCharsEOL)
                  break;
                lastCharsEOL = true;
                continue;
              }
            }
            
            lastCharsEOL = false;
          }
        }
        catch (System.IO.IOException exc)
        {
          String errMsg = "Cannot read request stream: " + ipe81dd.c(exc);
          throw new ipe81dd((int)703, (String)errMsg);
        }
  
        // The collected header text is parsed into bv, which also resets the status and re-derives
        // the AS2 fields.
        ad(sb.f());
      }
    }
  
    /// <summary>
    /// Returns prefix plus extension if no such file exists, otherwise tries "-duplicate-1",
    /// "-duplicate-2" and so on: for "in/order" and ".edi", "in/order.edi" then
    /// "in/order-duplicate-1.edi". After 1000 tries the last name is returned whether or not it
    /// exists. Callers hold fileLock.
    /// </summary>
    private String UniqueFileName(String prefix, String extension)
    {
      String s = prefix + extension;
      nsoftware.core.j2cs.ipe81p f = new nsoftware.core.j2cs.ipe81p(s);
      
      for (int i = 1; f.j() && i <= 1000; i++)
      {
        s = prefix + "-duplicate-" + i + extension;
        f = new nsoftware.core.j2cs.ipe81p(s);
      }
      
      return s;
    }
  
    /// <summary>
    /// Enforces the partner requirements (required AS2-To, signature, encryption), then, if an
    /// incoming directory is set, writes the payload and each attachment there under unique names.
    /// Any write failure becomes error 774, as does a saved-file count other than attachments plus
    /// one.
    /// </summary>
    private void SaveIncomingData()
    {
      // With RequireAS2To set, a message addressed to any other AS2-To is rejected with error 773
      // before anything is written.
      if (! requiredAs2To.Equals("") && ! ani.Equals(requiredAs2To))
      {
        String errMsg = "Post to unkown trading partner " + ani + ". Post was from " + anh + ".";
        throw new ipe81dd((int)773, (String)errMsg);
      }
      
      // The requirements read the fields set by ProcessSecureMessage: an empty signatureType or
      // encryptionType means that layer was absent.
      if (requireSign && be().Equals(""))
      {
        processingStatus |= StatusInsufficientMessageSecurity;
        
        String errMsg = "A signature was expected and not provided.";
        throw new ipe81dd((int)773, (String)errMsg);
      }
      
      if (requireEncrypt && a4().Equals(""))
      {
        processingStatus |= StatusInsufficientMessageSecurity;
        
        String errMsg = "Encryption was expected, and an unencrypted message was received.";
        throw new ipe81dd((int)773, (String)errMsg);
      }
      
      if (!incomingDirectory.Equals(""))
      {
        /* write incoming data to disk */
        nsoftware.core.j2cs.ipe81k output = null;
        int saved = 0;
  
        nsoftware.core.j2cs.ipe81p dir = new nsoftware.core.j2cs.ipe81p(incomingDirectory);
        dir.d();
  
        try
        {
          /* Write EDI payload */
          String ext = "";
          String prefix = "";
          String ct = payload.b().ToLower();
  
          // The extension comes from the payload content type when the message carries no file
          // name; the checks run in order, so "application/EDI-X12" gives ".x12" and a type naming
          // none of the three gives ".edi".
          if (ct.IndexOf("x12") > -1)
            ext = ".x12";
          else if (ct.IndexOf("edifact") > -1)
            ext = ".edifact";
          else if (ct.IndexOf("xml") > -1)
            ext = ".xml";
          else
            ext = ".edi";
          
          // LocalFileName drops any directory part: "../x/order.edi" gives the prefix
          // incomingDirectory/order and the extension ".edi", split at the last dot.
          String localName = LocalFileName(payloadFileName);
          if (!"".Equals(localName))
          {
            int dot = 0;
            if ((dot = localName.LastIndexOf(".")) != -1)
            {
              prefix = System.IO.Path.Combine(incomingDirectory, ipe81bl.a(localName, (int)0, dot));
              ext = ipe81bl.a(localName, dot);
            }
            else
            {
              prefix = System.IO.Path.Combine(incomingDirectory, localName);
              ext = "";
            }
          }
          else
          {
            // Without a usable file name, the prefix comes from ipe81c5.b("") inside the incoming
            // directory and the content-type extension is kept.
            prefix = System.IO.Path.Combine(incomingDirectory, ipe81c5.b(""));
          }

          // The lock covers choosing the name and creating the file, so no other receiver can
          // claim the same name in between.
          Object lockobj = fileLock;
          System.Threading.Monitor.Enter(lockobj);
          try
          {
            String target = UniqueFileName(prefix, ext);
            
            nsoftware.core.j2cs.ipe81p source = new nsoftware.core.j2cs.ipe81p(payload.c());
            // A payload already on disk at payload.c() is handed to source.a with the target;
            // otherwise the in-memory bytes are written and the stream closed.
            if (source.j())
            {
              source.a(new nsoftware.core.j2cs.ipe81p(target));
            }
            else
            {
              output = new nsoftware.core.j2cs.ipe81k(target);
              
              byte[] complist = payload.a();
              
              if (complist != null)
                output.d1(complist, (int)0, complist.Length);
              
              output.d3();
            }
            // From here the payload points at its saved location.
            payload.a(target, false);
          }
          finally
          {
            System.Threading.Monitor.Exit(lockobj);
          }
          saved++;

          /* Write attachment(s) */

          nsoftware.core.j2cs.ipe81g mimearray = mimeParser.h();
          // Attachments come from mimeParser.h() and are named like the payload but split at the
          // first dot: "inv.part.xml" gives "inv" and ".part.xml". An unnamed part gets the
          // payload prefix plus "_attachment" and ".dat".
          for (int j = 0; j < mimearray.a(); j++)
          {
            ipe81c0 mimepart = (ipe81c0)mimearray.b(j);
    
            String partFile = mimepart.r();
            String partName = LocalFileName(mimepart.x());
    
            String id = "";
            String partExt = "";
    
            if (partName == null || partName == "")
            {
              id = prefix + "_attachment";
              partExt = ".dat";
            }
            else
            {
              int extPos = partName.IndexOf(".");
              if (extPos > -1)
              {
                id = System.IO.Path.Combine(incomingDirectory, ipe81bl.a(partName, (int)0, extPos));
                partExt = ipe81bl.a(partName, extPos);
              }
              else
              {
                id = System.IO.Path.Combine(incomingDirectory, partName);
                partExt = "";
              }
            }
            
            // A failing attachment is skipped here; the shortfall is caught by the count check
            // after the loop.
            try
            {
              lockobj = fileLock;
              System.Threading.Monitor.Enter(lockobj);
              try
              {
                String partTarget = UniqueFileName(id, partExt);
                nsoftware.core.j2cs.ipe81p partSource = new nsoftware.core.j2cs.ipe81p(partFile);
                nsoftware.core.j2cs.ipe81p partDestination = new nsoftware.core.j2cs.ipe81p(partTarget);
                partSource.a(partDestination);
              }
              finally
              {
                System.Threading.Monitor.Exit(lockobj);
              }
              saved++;
            }
            catch (System.Exception)
            {
            }
          }
        }
        catch (System.Exception exc)
        {
          String errMsg = "Unable to write the incoming data to the directory specified in partner profile:" + ipe81dd.c(exc);
          throw new ipe81dd(exc, (int)774, errMsg);
        }
        finally
        {
          if (output != null)
          {
            try
            {
              output.d3();
            }
            catch (System.IO.IOException)
            { }
          }
        }
        // One file for the payload plus one per attachment must have been saved, otherwise error
        // 774.
        if (saved != attachments.a() + 1)
        {
          String errMsg = "Unable to write incoming data.";
          throw new ipe81dd((int)774, (String)errMsg);
        }
      }
    }
  
    /// <summary>
    /// Reduces a sender-supplied name to its last path component. "C:\in\a.edi" gives "a.edi";
    /// null, ".", "..", or a name ending in a separator gives "".
    /// </summary>
    private static String LocalFileName(String name)
    {
      if (name == null)
        return "";
      int sep = name.LastIndexOfAny(new char[] { '/', '\\', ':' });
      if (sep != -1)
        name = name.Substring(sep + 1);
      if (name == "." || name == "..")
        return "";
      return name;
    }
  
    /// <summary>
    /// A profile named "self" sets this receiver's signing certificate and required AS2-To. Any
    /// other profile is a partner, supplying the signer and server certificates (unless InSitu is
    /// active), the log directory, security requirements and incoming directory. Requirements are
    /// only switched on here, never off.
    /// </summary>
    private void ApplyProfile(ipe81q profile)
    {
      if ("self".Equals(profile.e()))
      {
        if (profile.ad() != null)
        {
          d(profile.ad()); // our cert
        }
        
        if (profile.j() != null)
        {
          requiredAs2To = profile.j();
        }
      }
      else
      {
        if (inSituRequestDir != null && inSituRequestDir != "")
        {
          acceptAnyServerCert = true;
        }
        else
        {
          // The signer certificate comes from profile.am(), falling back to profile.ad(); the
          // accepted server certificate comes from profile.y() with the same fallback.
          if (profile.am() != null)
          {
            c(profile.am());
          }
          else if (profile.ad() != null)
          {
            c(profile.ad());
          }
  
          if (profile.y() != null)
          {
            this.a(profile.y());
          }
          else if (profile.ad() != null)
          {
            this.a(profile.ad());
          }
        }
        
        // Logs go to a "Received" subdirectory of the profile's directory, created if absent; ano
        // is set only if it then exists and passes idir.n().
        if (profile.z() != null)
        {
          try 
          {
            
            nsoftware.core.j2cs.ipe81p idir = new nsoftware.core.j2cs.ipe81p(profile.z(), "Received");
            
            if (! idir.j())
              idir.d();
            
            if (idir.j() && idir.n())
            {
              ae(idir.e());
            }
          }
          catch (IOException)
          {
            String excMsg = "Uanble to access the log directory " + profile.z() + nsoftware.core.j2cs.ipe81p.b() + "Received.";
            throw new ipe81dd((int)701, (String)excMsg);
          }
        }
        
        if (profile.g())
        {
          requireEncrypt = true;
        }
        
        if (profile.ab())
        {
          requireSign = true;
        }
        
        if (profile.l() != null)
        {
          incomingDirectory = profile.l();
        }
      }
    }
  
    /// <summary>
    /// Parses the current request. It resets the per-message fields, loads the request, runs the
    /// InSitu lookup, checks the requested receipt protocol and MIC algorithms, unwraps or hashes
    /// the body, splits multipart/related content and builds payload and attachments. Library
    /// errors are logged, reported to InSitu and rethrown after cleanup; on success the data is
    /// saved unless an InSitu id is set.
    /// </summary>
    public void ak()
    {
      ipe81dd excAas = null;
      nsoftware.core.j2cs.ipe81c tempstream = null;
  
      IOException excIox;
      try
      {
        signWithSecondary = false;
        encryptionType = "";
        signatureType = "";
        af = 0;
        mdnMessageId = null;
        if (!useCryptoApi)
          at = "";
        // A RequestFile replaces any request body with the file's content; an IO failure is error
        // 751.
        if (requestFile != "")
        {
          try
          {
            amk = new nsoftware.core.j2cs.ipe81b(requestFile);
          }
          catch (IOException exc) {
            excIox = (IOException)exc;
            throw new ipe81dd((int)751, (String)(ipe81dd.c(excIox)));
          }
        }
        bf();
        // Success is set only after the request is loaded, so every later failure ORs a bit onto
        // zero.
        processingStatus = StatusSuccess;
        StartLog();

        // With InSitu active, a correlation record is looked up by AS2-From and AS2-To; when one
        // is found, the request is copied to a ".uld" file and a signer certificate named by the
        // record is loaded from the request directory.
        if (aow != null) {
          aow.n(inSituRequestDir);
          aow.c(inSituPayloadDir);
          aow.i(inSituStatusDir);
          aow.j(inSituArchiveDir);
          aow.s(inSituLogDir);
          aow.f(inSituMyId);
          
          cd = r();
  
          if (cd != null) {
           this.StartInSituRequestLog();
            
           if (cd.p != null && cd.p != "")
             signerCert = new ipe81i(System.IO.Path.Combine(inSituRequestDir, cd.p));
          }
        }

        // Any named protocol without "pkcs7-signature" is unsupported, such as "required,
        // pgp-signature", while an empty ar passes. Error 733 follows unless the bit is in
        // errorProcessingFlags.
        if ((!ar.Equals("")) && (ar.ToLower().IndexOf("pkcs7-signature") == -1))
        {
          processingStatus |= StatusUnsupportedSignatureProtocol;
          if ((errorProcessingFlags & StatusUnsupportedSignatureProtocol) == 0) 
          {
            String errMsg = "Unsupported signature protocol " + ar + " requested.";
            throw new ipe81dd((int)733, (String)errMsg);
          }
        }

        // The test is true exactly when _as is non-empty and names neither sha1 nor md5:
        // "optional, sha256" fails, while "optional, md5" and an empty value pass. Error 734
        // follows unless errorProcessingFlags allows it.
        if ((!(!_as.Equals("") && _as.ToLower().IndexOf("sha1") == -1) || (_as.ToLower().IndexOf("md5") != -1)) == false)
        {
          processingStatus |= StatusUnsupportedMicAlgorithm;
          if ((errorProcessingFlags & StatusUnsupportedMicAlgorithm) == 0)
          {
            String errMsg = "Unsupported MIC algorithm(s) requested.";
            throw new ipe81dd((int)734, (String)errMsg);
          }
        }
        
        byte[] data = ipe81cg.la;
        String bodyHeaders = bk();
        // Set when the MIC computation already took the base64 off the body (AS1).
        bool decoded = false;
        String partContentType = "";
        String ctype = contentType.ToLower();
        // Decoding target: a memory stream, or a temporary file when DecodeToTempDir is set.
        nsoftware.core.j2cs.ipe81c istream = OpenDecodeStream();
  
        try
        {
          // Request logging wraps amk, so the body read below is also copied into the ".req" file.
          if (z(LogRequest))
            /* log request */
            StartRequestLog();
  
          // Payload logging tees the decoded output into the ".dat" file.
          if (z(LogPayload))
            /* log payload */
            istream = LogPayloadStream(istream);
  
          if (ctype.StartsWith("multipart/encrypted"))
          {
            String errMsg = "The AS2 message was encrypted with an unknown protocol.";
            throw new ipe81dd((int)711, (String)errMsg);
          }
          else if (ctype.StartsWith("multipart/signed") || ctype.StartsWith("application/pkcs7-mime"))
          {
            // After unwrapping, the inner entity's headers replace the request headers for the
            // MIME split and the file-name lookup.
            ProcessSecureMessage(istream);
            bodyHeaders = smime.u();
          }
          else
          {
            if (ctype.IndexOf("multipart/related") != -1)
            {
              isMultipartRelated = true;
            }

            if (ctype.IndexOf("disposition-notification") != -1)
            {
              statusNotes += "WARNING!!! This looks like an AsyncMDN, please ensure your partner is posting to the correct URL.";
            }

            // Plain messages are copied through the SHA-1 hasher, and decoded records whether
            // base64 was already removed.
            decoded = ComputeMic(istream);
          }
  
          // The tee is unwrapped first because RewindDecoded recognises the memory stream by its
          // type.
          if (z(LogPayload))
            istream = ((TeeOutputStream)istream).a();
  
          tempstream = RewindDecoded(istream);
        }
        finally
        {
          // The decode stream is closed whether or not parsing failed, and close errors are
          // ignored.
          try
          {
            istream.d3();
          }
          catch (System.Exception)
          {
          }
        }
        bw = ipe81cg.la;
        String partName = ipe81cg.d;
        
        // For multipart/related with MIME header processing on, the first part supplies the
        // payload data, content type and names, and the parts are recorded in attachments; a part
        // already written to a file is read back into memory.
        if (processMimeHeaders && isMultipartRelated)
        {
          /* Multi-part message */
          mimeParser.u();
          mimeParser.e(bodyHeaders);
          mimeParser.b(tempstream);
  
          nsoftware.core.j2cs.ipe81g parts = mimeParser.h();
          
          if (parts.a() > 0)
          {
            ipe81c0 part0 = (ipe81c0)parts.b(0);
            parts.c((int)0);
            partContentType = part0.j();
            bodyHeaders = part0.g();
            payloadFileName = part0.r();
            partName = part0.o();
            originalFileName = part0.x();
  
            if (payloadFileName.Length > 0 && new nsoftware.core.j2cs.ipe81p(payloadFileName).j())
            {
              try
              {
                // The whole file is read at once, with the buffer sized from the file length.
                data = new byte[(int)new nsoftware.core.j2cs.ipe81p(payloadFileName).c()];
                nsoftware.core.j2cs.ipe81b if_ = new nsoftware.core.j2cs.ipe81b(payloadFileName);
                if_.fj(data, (int)0, data.Length);
                if_.d3();
              }
              catch (IOException exc)
              {
                excIox = (IOException)exc;
                throw new ipe81dd((int)751, (String)(ipe81dd.c(excIox)));
              }
            }
            else
              data = part0.t();
          }
          
          
          // Each entry of parts at this point is recorded in attachments with its content type,
          // file and headers.
          for (int i = 0; i < parts.a(); i++)
          {
            ipe81c0 part = (ipe81c0)parts.b(i);
            
            ipe81im attachment = new ipe81im();
            attachment.b(part.j());
            attachment.c(part.r());
            attachment.a(part.x());
            attachment.d(part.g());
            attachments.Add(attachment);
          }
  
          /*
	    At this point we have the Payload and any name and
	    content-type information that we've been given. Let's make sure they are there:
	    */
          payload = new ipe81j(data, partContentType, partName);
          payload.a(payloadFileName, false);
          payload.a(originalFileName);
        }
        else
        {
          // Single-part body: content type and file name come from the entity headers, and the
          // body is decoded by its Content-Transfer-Encoding.
          partContentType = ipe81ew.a(bodyHeaders, "Content-Type");
          payloadFileName = FileNameFromDisposition(ipe81ew.a(bodyHeaders, "Content-Disposition"));
          originalFileName = payloadFileName;
          // With bufferData off and a temporary file in use, the payload refers to the file, and
          // tempFile is nulled so the cleanup below keeps it.
          if (bufferData || tempFile == null)
          {
            String cte = ipe81ew.a(bodyHeaders, "Content-Transfer-Encoding").ToLower();
            ipe81fn decoder = new ipe81fn(null, ((ipe81cg)this).x);
            decoder.a(tempstream);
            
            // Base64 is decoded here only if ComputeMic has not done it already, quoted-printable
            // only while DecodeQuotedPrintable is on; any other encoding keeps the bytes
            // unchanged.
            if (cte.Equals("base64") && !decoded)
            {
              decoder.e((int)1);
              decoder.c((int)1);
              data = decoder.ai();
            } else if (decodeQuotedPrintable && cte.Equals("quoted-printable"))
            {
              decoder.e((int)2);
              decoder.c((int)1);
              data = decoder.ai();
            }
            else
            {
              data = ReadDecoded(tempstream);
            }
  
            payload = new ipe81j(data, partContentType, payloadFileName);
          }
          else
          {
            payload = new ipe81j(tempFile.i(), partContentType, payloadFileName);
            tempFile = null;
          }
          payload.a(originalFileName);
        }
      }
      catch (ipe81dd exc)
      {
        // Only library errors are captured for the InSitu report and rethrown after cleanup; other
        // exceptions propagate directly once the finally block has run.
        LogError(ipe81dd.c(exc));
        excAas = exc;
      }
      finally
      {
        if (tempstream != null)
        {
          try
          {
            tempstream.d3();
          }
          catch (IOException)
          {
          }
          tempstream = null;
        }
  
        // A leftover temporary file is deleted, and a failed delete is logged, not thrown.
        if (tempFile != null)
        {
          if (!tempFile.l())
            LogError("Could not delete temporary decoding file: " + tempFile.i());
          tempFile = null;
        }
  
        // InSitu results are reported for both success and failure, before the status summary is
        // logged.
        if (cd != null)
        {
          this.ReportInSituResult(excAas);
        }
        else
        {
          debugInfo += "[AS2Receiver] Finished with ParseRequest. ";
        }
        
        /* log http response */
        LogResponse();
      }
      if (excAas != null)
      {
        throw excAas;
      }
  
      // With an InSitu identity set, incoming data is not saved to the incoming directory.
      if (inSituMyId.Equals(""))
      {
        SaveIncomingData();
      }
    }
  
    /// <summary>
    /// Writes the request headers and a two-byte separator to the ".req" file, then wraps amk so
    /// the body is copied there as it is read; LogResponse unwraps it.
    /// </summary>
    private void StartRequestLog()
    {
      
      nsoftware.core.j2cs.ipe81p of = new nsoftware.core.j2cs.ipe81p(anq.e() + ".req");
      
      try
      {
        nsoftware.core.j2cs.ipe81k os = new nsoftware.core.j2cs.ipe81k(of, false);
        byte[] osData = ipe81bl.e(bk());
        
        os.d1(osData, 0, osData.Length);
        os.d1(ipe81cg.l, 0, 2);
        amk = new ipe81ku(amk, os);
      }
      catch (IOException osx)
      {
        String errMsg = "Unable to write log file " + of.k() + ": " + ipe81dd.c(osx);
        throw new ipe81dd((int)701, (String)(errMsg));
      }
    }
  
    /// <summary>
    /// Returns a tee that writes decoded data both to stream and to the ".dat" file.
    /// </summary>
    private nsoftware.core.j2cs.ipe81c LogPayloadStream(nsoftware.core.j2cs.ipe81c stream)
    {
      nsoftware.core.j2cs.ipe81p of = new nsoftware.core.j2cs.ipe81p(anq.e() + ".dat");
  
      try
      {
        nsoftware.core.j2cs.ipe81k os = new nsoftware.core.j2cs.ipe81k(of, false);
        return new TeeOutputStream(stream, os);
      }
      catch (IOException osx)
      {
        String errMsg = "Unable to write log file " + of.k() + ": " + ipe81dd.c(osx);
        throw new ipe81dd((int)701, (String)(errMsg));
      }
    }
  
    /// <summary>
    /// Copies Content-Length bytes of the body to output in chunks of at most 4096: for 10000 bytes
    /// the reads are 4096, 4096 and 1808. A missing or non-numeric Content-Length is error 702, and
    /// a read failure is error 703.
    /// </summary>
    private void CopyBody(nsoftware.core.j2cs.ipe81c output)
    {
      int tLen = 0;
      int iLen = 0;
  
      String cLength = this.Header("Content-Length");
  
      if (cLength.Equals(""))
        throw new ipe81dd((int)702, "Invalid HTTP headers: no Content-Length.");
  
      iLen = 0;
      try
      {
        iLen = System.Int32.Parse(cLength);
      }
      catch (System.Exception)
      {
        throw new ipe81dd((int)702, "Invalid HTTP headers: Invalid Content-Length.");
      }
  
      tLen = 0;
      byte[] d = new byte[4096];
  
      try
      {
        while ((tLen = amk.fj(d, (int)0, System.Math.Min(iLen, d.Length))) > 0)
        {
          output.d1(d, (int)0, tLen);
          iLen -= tLen;
          // Stops at the declared length even if more data follows; a shorter stream ends the loop
          // when a read returns nothing.
          if (iLen == 0)
            break;
        }
      }
      catch (System.IO.IOException)
      {
        throw new ipe81dd((int)703, "Error reading HTTP message body.");
      }
    }
  
    /* Compute MIC */
  
    private bool ComputeMic(nsoftware.core.j2cs.ipe81c output)
    {
      // Passes the body through a HashingOutputStream created with "SHA1" around output and stores
      // micStream.b() as sha1Mic. With amm set and a base64 body outside multipart/related, the
      // bytes are base64-decoded on the way through and true is returned so ak() does not decode
      // again. The MD5 digest is cleared.
      String ib = this.Header("Content-Transfer-Encoding");
      
      HashingOutputStream micStream = null;
      try
      {
        micStream = new HashingOutputStream("SHA1", output);
      }
      catch (System.Security.Cryptography.CryptographicException exc)
      {
        String errMsg = "Cannot calculate MIC: " + ipe81dd.c(exc);
        throw new ipe81dd(exc, (int)751, (String)errMsg);
      }
      
      if (! isMultipartRelated && amm && ib.ToLower().Equals("base64"))
      {
        ipe81fn decoder = new ipe81fn(null, ((ipe81cg)this).x);
        decoder.a(amk);
        decoder.b((nsoftware.core.j2cs.ipe81c)micStream);
        decoder.e((int)1);
        decoder.c((int)1);
      }
      else
      {
        CopyBody((nsoftware.core.j2cs.ipe81c)micStream);
      }
  
      md5Mic = null;
      sha1Mic = ipe81bl.f(micStream.b());
      return ! isMultipartRelated && amm && ib.ToLower().Equals("base64");
    }
  
    /// <summary>
    /// Creates the decode target: an in-memory stream when no temp directory is set, otherwise a
    /// new temporary file there, kept in tempFile for later reading and deletion. Failure is error
    /// 751.
    /// </summary>
    private nsoftware.core.j2cs.ipe81c OpenDecodeStream()
    {
      tempFile = null;
      if (decodeTempDir == null || decodeTempDir.Length == 0)
        return new nsoftware.core.j2cs.ipe81d();
      else
      {
        try
        {
          tempFile = nsoftware.core.j2cs.ipe81p.a(decodeTempDir);
          return new nsoftware.core.j2cs.ipe81k(tempFile, false);
        }
        catch (IOException exc)
        {
          String errMsg = "Cannot create temporary file in \"" + decodeTempDir + "\"";
          throw new ipe81dd(exc, (int)751, (String)errMsg);
        }
      }
    }
  
    /// <summary>
    /// In-memory data is returned directly; otherwise the whole temporary file is read, sized from
    /// its length.
    /// </summary>
    private byte[] ReadDecoded(nsoftware.core.j2cs.ipe81c stream)
    {
      try
      {
        if (stream is BufferedData)
          return ((BufferedData)stream).data;
        byte[] ba = new byte[(int)tempFile.c()];
        stream.fj(ba, (int)0, ba.Length);
        return ba;
      }
      catch (IOException exc)
      {
        String errMsg = "Cannot read data from temporary file \"" + tempFile.i() + "\".";
        throw new ipe81dd(exc, (int)751, (String)errMsg);
      }
    }
  
    /// <summary>
    /// Prepares decoded data for reading: a memory stream becomes BufferedData over its bytes,
    /// while a file stream is closed and the temporary file reopened for reading.
    /// </summary>
    private nsoftware.core.j2cs.ipe81c RewindDecoded(nsoftware.core.j2cs.ipe81c stream)
    {
      try
      {
        stream.d2();
        if (stream is nsoftware.core.j2cs.ipe81d)
          return new BufferedData(((nsoftware.core.j2cs.ipe81d)stream).c());
        stream.d3();
        return new nsoftware.core.j2cs.ipe81b(tempFile);
      }
      catch (IOException exc)
      {
        String errMsg = "Cannot read data from temporary file \"" + tempFile.i() + "\".";
        throw new ipe81dd(exc, (int)751, (String)errMsg);
      }
    }
  
    /// <summary>
    /// Appends "name: value" and CRLF when a custom field with that name exists, marking it found
    /// so ReportFields does not append it again at the end; returns whether it did.
    /// </summary>
    private bool AddCustomField(String name, nsoftware.core.j2cs.ipe81j fields, bool[] found)
    {
      int i = customFieldNames.IndexOf(name);
  
      if (i != -1) 
      {
        fields.a(name + ": " + (String)(customFieldValues.b(i)) + "\r\n");
        found[i] = true;
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Chooses the receipt MIC algorithm. Explicit settings win: MicMd5, MicSha1 or MicNone.
    /// Otherwise the partner's request decides, and with no request MicSha1Default gives sha1. For
    /// _as "optional, md5, sha1", md5 is at 10 and sha1 at 15, so md5 is requested; with ane at its
    /// default 0 the result is "md5".
    /// </summary>
    private String MicAlgorithm()
    {
      int requested = 0;
      
      if (!_as.Equals(""))
      {
        int sha1 = _as.ToLower().IndexOf("sha1");
        int md5 = _as.ToLower().IndexOf("md5");
        if (sha1 != -1 && md5 == -1)
          requested = MicRequestedSha1;
        else if (sha1 == -1 && md5 != -1)
          requested = MicRequestedMd5;
        else if (sha1 == -1 && md5 == -1)
          requested = 0;
        else
          requested = (sha1 < md5) ? MicRequestedSha1 : MicRequestedMd5;
      }

      if (ane == MicMd5)
        return "md5";
      else if (ane == MicSha1)
        return "sha1";
      else if (ane == MicNone)
        return "";
      else if (requested == MicRequestedSha1)
        return "sha1";
      else if (requested == MicRequestedMd5)
        return "md5";
      else if (ane == MicSha1Default)
        return "sha1";
      else
        return "";
    }
  
    /// <summary>
    /// An explicit anf wins; otherwise "pkcs7-signature" is used only if the partner's
    /// signed-receipt-protocol named it.
    /// </summary>
    private String ReceiptSigningProtocol()
    {
      int requested = 0;

      if (ar.ToLower().IndexOf("pkcs7-signature") != -1)
        requested = ReceiptSigningPkcs7;

      if (anf == ReceiptSigningPkcs7)
        return "pkcs7-signature";
      else if (anf == ReceiptSigningNone)
        return "";
      else if (requested == ReceiptSigningPkcs7)
        return "pkcs7-signature";
      else
        return "";
    }
  
    /// <summary>
    /// Builds the human-readable receipt text. Failure bits hidden by errorReportingFlags are
    /// removed first: with processingStatus 12 (authentication and integrity) and
    /// errorReportingFlags 8, status is 4 and only the integrity line appears. Zero gives the
    /// success text plus any warning, and StatusNoProcessing alone gives the no-data text.
    /// </summary>
    private String MdnText()
    {
      long status = processingStatus & (~errorReportingFlags);
      String mdn;
      
      if (status == StatusSuccess)
      {
        // The success text names p() and q(), which subclasses can override, while the failure
        // text uses anh and ani directly.
        mdn = "The incoming message from " + p() + " to " + q() + " with Id " + ank +
          " was received successfully. This is not a guarantee that the message has been processed by the receiving translator.\r\n";
        
        if (!(mdnWarning.Equals("")))
        {
          mdn = mdn + "\r\nA warning has occurred: " + mdnWarning;
        }
        
        return mdn;
      }
      else if (status == StatusNoProcessing)
      {
        return "No EDI data has been processed.";
      }
      else
      {
        mdn = "The incoming message from " + anh + " to " + ani + " with Id " +
          ank + " was NOT processed successfully. The following error(s) have occurred:\r\n";
        
        if ((status & StatusUnsupportedSignatureProtocol) != 0)
        {
          mdn += "\r\nAn unsupported signature protocol was requested.";
        }
        
        if ((status & StatusUnsupportedMicAlgorithm) != 0)
        {
          mdn += "\r\nUnsupported MIC algorithms were requested.";
        }
        
        if ((status & StatusDecryptionFailed) != 0)
        {
          mdn += "\r\nThe message could not be decrypted.";
        }
        
        if ((status & StatusAuthenticationFailed) != 0)
        {
          mdn += "\r\nThe sender could not be authenticated.";
        }
        
        if ((status & StatusIntegrityCheckFailed) != 0)
        {
          mdn += "\r\nThe message integrity check failed.";
        }
        
        if ((status & StatusDecompressionFailed) != 0)
        {
          mdn += "\r\nThe message could not be decompressed.";
        }
        
        if ((status & StatusUnexpectedProcessingError) != 0)
        {
          mdn += "\r\nUnexpected processing error.";
        }
        
        mdn += "\r\n";

        return mdn;
      }
    }
  
    /// <summary>
    /// Builds the Disposition value: an action prefix from ang, then one outcome. Failure bits are
    /// checked in a fixed order and only the first one found is reported; status 6 (decompression
    /// and integrity) gives "processed/Error: integrity-check-failed". StatusNoProcessing alone
    /// ends in the last branch.
    /// </summary>
    private String Disposition()
    {
      String action;
      
      if (ang == MdnSentAutomatically)
        action = "automatic-action/MDN-sent-automatically; ";
      else if (ang == MdnManualActionSentAutomatically)
        action = "manual-action/MDN-sent-automatically; ";
      else if (ang == MdnSentManually)
        action = "manual-action/MDN-sent-manually; ";
      else 
        action = "";
      
      long status = processingStatus & (~errorReportingFlags);
      
      if (status == StatusSuccess && mdnWarning.Equals(""))
      {
        return action + "processed";
      }
      else if (status == StatusSuccess)
      {
        return action + "processed/Warning: " + mdnWarning;
      }
      else if ((status & StatusUnsupportedSignatureProtocol) != 0)
      {
        return action + "failed/Failure: unsupported format";
      }
      else if ((status & StatusUnsupportedMicAlgorithm) != 0)
      {
        return action + "failed/Failure: unsupported MIC-algorithms";
      }
      else if ((status & StatusDecryptionFailed) != 0)
      {
        return action + "processed/Error: decryption-failed";
      }
      else if ((status & StatusAuthenticationFailed) != 0)
      {
        return action + "processed/Error: authentication-failed";
      }
      else if ((status & StatusIntegrityCheckFailed) != 0)
      {
        return action + "processed/Error: integrity-check-failed";
      }
      else if ((status & StatusDecompressionFailed) != 0)
      {
        return action + "processed/Error: decompression-failed";
      }
      else if ((status & StatusInsufficientMessageSecurity) != 0)
      {
        return action + "processed/Error: insufficient-message-security";
      }
      else if ((status & StatusUnexpectedProcessingError) != 0)
      {
        return action + "processed/Error: unexpected-processing-error";
      }
      else
      {
        return action + "processed/Error: unexpected-processing-error";
      }
    }
  
    /// <summary>
    /// Empty when no MIC algorithm is selected or no digest exists; otherwise
    /// "Received-Content-MIC: " plus a7(), which already ends in CRLF.
    /// </summary>
    private String MicField()
    {
      String md = MicAlgorithm();
  
      if (md.Equals(""))
      {
        return "";
      }
  
      if (a7().Equals(""))
      {
        return "";
      }
  
      return "Received-Content-MIC: " + a7();
    }
  
    /// <summary>
    /// Overridable sender and recipient names used in the success text and the recipient fields.
    /// </summary>
    protected internal virtual String p()
    {
      return anh;
    }
  
    protected internal virtual String q()
    {
      return ani;
    }
  
    /// <summary>
    /// Builds the machine-readable disposition fields. Each standard field can be replaced by a
    /// custom field of the same name, and custom fields not used that way are appended after the
    /// standard ones.
    /// </summary>
    private String ReportFields()
    {
      nsoftware.core.j2cs.ipe81j fields = new nsoftware.core.j2cs.ipe81j();
      
      bool[] found = new bool[customFieldNames.a()];
      for (int i = 0; i < found.Length; i++)
        found[i] = false;
  
      // Reporting-UA is only emitted when a custom field or the MDNReportingUA setting supplies
      // it.
      if (!AddCustomField("Reporting-UA", fields, found))
      {
        if (reportingUA != null && ! "".Equals(reportingUA))
          fields.a("Reporting-UA: " + reportingUA + "\r\n");
      }
  
      AddCustomField("Reporting-UA", fields, found);
      AddCustomField("MDN-Gateway", fields, found);
  
      // Both recipient fields name q(), the request's AS2-To by default, with the rfc822 address
      // type.
      if (!AddCustomField("Original-Recipient", fields, found))
      {
        fields.a("Original-Recipient: rfc822;" + ipe81ew.e(q()) + "\r\n");
      }

      if (!AddCustomField("Final-Recipient", fields, found))
      {
        fields.a("Final-Recipient: rfc822;" + ipe81ew.e(q()) + "\r\n");
      }
  
      if (!AddCustomField("Original-Message-ID", fields, found))
      {
        fields.a("Original-Message-ID: " + ank + "\r\n");
      }
  
      if (!AddCustomField("Disposition", fields, found))
      {
        fields.a("Disposition: " + Disposition() + "\r\n");
      }
  
      if (!AddCustomField("Received-Content-MIC", fields, found))
      {
        fields.a(MicField());
      }
      
      for (int i = 0; i < found.Length; i++) 
      {
        if (! found[i])
        {
          fields.a(customFieldNames.b(i) + ": " + customFieldValues.b(i) + "\r\n");
        }
      }
  
      return fields.a();
    }
  
    /// <summary>
    /// Builds the AS2 headers of the receipt, reversing the request: AS2-From carries the request's
    /// AS2-To (ani) and AS2-To the request's AS2-From (anh). A Message-ID is generated from "@"
    /// plus the sender's AS2 id when none is set; a stored id passes through ac() unchanged since
    /// it does not start with '@'.
    /// </summary>
    private String As2Headers()
    {
      String mh = "";
  
      if (!(bz == null || bz.Length <= 0))
      {
        mh = mh + bz + ": " + ipe81ew.e(ani) + "\r\n";
        mh = mh + b0 + ": " + ipe81ew.e(anh) + "\r\n";
        mh = mh + b1 + ": " + aj + "\r\n";
        mh = mh + b2 + ": " + ediintFeatures + "\r\n";
  
        mh = mh + "Subject: " + smtpSubject + "\r\n";
        mh = mh + "Content-Description: MIME Message\r\n";
  
        if (mdnMessageId == null)
          ac("@" + anh);
        else
          ac(mdnMessageId);
  
        mh = mh + "Message-ID: " + bp() + "\r\n";
      }
      return mh;
    }
  
    /// <summary>
    /// Builds the receipt into anr. A reportFields value starting with '@' replaces the generated
    /// fields (without the '@'); any other non-empty value is appended to them. Empty text becomes
    /// MdnText(). The report has a text/plain part and a message/disposition-notification part, and
    /// is signed when the receipt protocol is pkcs7-signature and a signing certificate exists.
    /// </summary>
    public virtual void a(String headers, String reportFields, String text)
    {
      if (reportFields != null && reportFields.StartsWith("@"))
      {
        reportFields = ipe81bl.a(reportFields, 1);
      }
      else
      {
        String tempVar = ReportFields();
        if (reportFields != null && reportFields.Length > 0)
        {
          tempVar += reportFields;
        }
        reportFields = tempVar;
      }
      
      if (text == null || text.Length == 0)
      {
        text = MdnText();
      }
      if (headers == null)
      {
        headers = ipe81cg.d;
      }
  
      ipe81fi report = new ipe81fi(null, ((ipe81cg)this).x);
      report.a(true);
      /* Add message body as first part */
      report.h().a(new ipe81c0("Content-Type: text/plain", ipe81bl.e(text)));
  
      /* Add receipt as second part - no encoding */
      report.h().a(new ipe81c0("Content-Type: message/disposition-notification",
        ipe81bl.e(reportFields)));
  
      report.c("MDNBoundary");
      report.s();
  
      String contentTypeHeader = "Content-Type: multipart/report; report-type=disposition-notification; " +
        "boundary=\"" + report.w() + "\"\r\n";
      String protocol = ReceiptSigningProtocol();
  
      byte[] settleMessage = ipe81cg.la;
  
      // Signing replaces the content type header with the one the signer returns and the body with
      // the signed bytes, using the selected MIC algorithm in upper case.
      if (ipe81bl.c(protocol, "pkcs7-signature") && HasSigningCert())
      {
        ipe81g4 signer = new ipe81g4(null, ((ipe81cg)this).x);
  
        if (useCryptoApi)
        {
          signer.bi("UseCryptoAPI=true");
        }
  
        if (signWithSecondary)
        {
          signer.b(secondarySigningCert);
        }
        else
        {
          signer.b(signingCert);
        }
  
        signer.h(report.a());
        signer.i(contentTypeHeader);
        signer.l(MicAlgorithm().ToUpper());
        signer.b();
        contentTypeHeader = signer.u();
        settleMessage = signer.s();
      }
      else
      {
        settleMessage = report.a();
      }
  
      // Header order: AS2 headers, then the content type, then the caller-supplied headers.
      headers = As2Headers() + contentTypeHeader + headers;
  
      /* Store receipt in an output stream for reaccessibility */
      anr = new ipe81at(ipe81ew.i(headers), settleMessage, reportFields, text,
        (sha1Mic != null && sha1Mic.Length > 0)? ipe81bl.b(sha1Mic): ((md5Mic != null && md5Mic.Length > 0)? ipe81bl.b(md5Mic): ""));
  
      protocol = ReceiptSigningProtocol();
  
      // The check runs after anr is stored, so an unsigned receipt is still available when signing
      // was wanted but no certificate was set, and error 741 reports it.
      if (ipe81bl.c(protocol, "pkcs7-signature") && !HasSigningCert())
      {
        String amsg = "The control has been configured to create a signed receipt, but a cert was not specified, or was not found.";
        throw new ipe81dd((int)741, (String)amsg);
      }
    }
  
    /// <summary>
    /// Runs parsing and receipt building in turn, reporting each failure through ee. A parse
    /// failure does not stop the receipt from being built, and the bits it set shape the receipt's
    /// text and disposition; non-library exceptions from the builder become error 801.
    /// </summary>
    public virtual void d7()
    {
      try
      {
        ak();
      }
      catch (ipe81dd exc)
      {
        ee(exc);
      }
      
      try
      {
        this.a("", "", "");
      }
      catch (System.Exception exc)
      {
        if (exc is ipe81dd)
          ee(exc);
        else
          ee(new ipe81dd((int)801, ipe81dd.c(exc)));
      }
  
      d8();
    }
  
    /// <summary>
    /// Looks up an InSitu correlation record with the request's AS2-From as sender and AS2-To as
    /// recipient.
    /// </summary>
    protected internal virtual ipe81gf r()
    {
      /* InSitu: actively request InSitu correlation file based on AS2-To and AS2-From headers */
      return c(anh, ani);
    }
    
    internal ipe81gf c(String from, String to)
    {
      return a(from, to, true, aow, ref debugInfo);
    }
    
    /// <summary>
    /// Scans the "*.xml" files in inSitu.d() and returns the newest, by last write time, whose
    /// sender and recipient are contained in from and to; incoming chooses which record fields
    /// count as sender and recipient. The chosen file is copied into inSitu.e() and deleted, so
    /// each record is used once. Files that fail to load are logged and skipped, and no match
    /// returns null.
    /// </summary>
    internal static ipe81gf a(String from, String to, bool incoming,
                              InSitu inSitu, ref String log)
    {
      
      /* InSitu: update log. */
      log = log + "[AS2Receiver, InSitu] Looking for InSitu File from " + from + ".\r\n";
      
      System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(inSitu.d());
      System.IO.FileInfo[] fil = di.GetFiles("*.xml");
      long lastAccessTime = 0;
      int newest = -1;
      
      ipe81gf ret = null;
      
      for (int i = 0; i < fil.Length; i++)
      {
        
        FileInfo fi = fil[i];
        
        try 
        {
          log = log + "[AS2Receiver, InSitu] Examining file in directory : " + fi.FullName + "\r\n"; 
          ipe81gf n = inSitu.m(fi.FullName);
          String fileFrom = (incoming) ? n.d : n.e;
          String fileTo = (incoming) ? n.e : n.d;
          
          log = log + "[AS2Receiver, InSitu] Looking for " + from + "; this file from " + fileFrom + " to " + fileTo + ".\r\n";
          
          // A substring test: "PARTNER-EDI" matches a record sender "PARTNER", and an empty record
          // value matches any id.
          if (from.IndexOf(fileFrom) > -1 && to.IndexOf(fileTo) > -1)
          {
            
            log = log + "[AS2Receiver, InSitu] Timestamp is " +
              fi.LastWriteTime.ToString("r", System.Globalization.DateTimeFormatInfo.InvariantInfo) + ".\r\n";
            
            long thisTime = fi.LastWriteTime.Ticks;
            
            // Strictly newer wins, so among files with equal times the first in the listing is
            // kept.
            if (thisTime > lastAccessTime)
            {
              /* Save this. */
              lastAccessTime = thisTime;
              newest = i;
              ret = n;
            }
            
          }
        }
        catch (System.Exception exc)
        {
          log = log + "[AS2Receiver, InSitu] An InSitu error has occured. " + exc.Message + "\r\n\r\nDebug info: \r\n" + inSitu.ben;
        }
        
      }
      
      if (newest == -1)
      {
        return null;
      }
      else
      {
        
        FileInfo mst = fil[newest];
        log = log + "[AS2Receiver, InSitu] Returning the file " + mst.FullName + ".\r\n";
        
        // The target path is inSitu.e() joined to the file name without adding a separator, and an
        // existing copy is overwritten.
        System.IO.File.Copy(mst.FullName, inSitu.e() + mst.Name, true);
        System.IO.File.Delete(mst.FullName);
        return ret;
      }
      
    }
    
    private void WriteTextFile(String path, String text)
    {
      this.WriteFile(path, ipe81bl.e(text));
    }
    
    /// <summary>
    /// FileMode.Create truncates any existing file at path.
    /// </summary>
    private void WriteFile(String path, byte[] data)
    {
      System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create);
      fileStream.Write(data, 0, data.Length);
      fileStream.Close();
    }
    
    /// <summary>
    /// Null entries are never reported, and entries whose a equals ipe81cn.b are skipped on
    /// success, so they only get files when something failed.
    /// </summary>
    private bool ShouldReport(ipe81ks entry, bool success) 
    {
      if (entry == null)
      {
        return false;
      }
      
      if (success && ((entry.a == ipe81cn.b)))
      {
        return false;
      }
      
      return true;
    }

    /// <summary>
    /// Opens "&lt;id&gt;.uld" in aow.b(), writes the request headers and a two-byte separator, then
    /// wraps amk so the body is copied into the file while it is read.
    /// </summary>
    private void StartInSituRequestLog()
    {
      String dir = aow.b();
      ipe81d9 files = cd.aa;
      
      String fn = dir + ((ipe81ks)files.c).b + ".uld";
      System.IO.FileStream fs = new System.IO.FileStream(fn, System.IO.FileMode.Create);
      byte[] headerBytes = ipe81bl.e(bk());
      fs.Write(headerBytes, 0, headerBytes.Length);
      fs.Write(ipe81cg.l, 0, 2);
      amk = new ipe81ku(amk, nsoftware.core.j2cs.ipe81c.a(fs));
    }
    
    /// <summary>
    /// Writes the InSitu files after parsing: it unwraps amk, then creates status files and moves
    /// the payload and attachments to files named by the correlation record. Encryption, signature
    /// and compression get a "_P" or "_N" file only when that layer was present. It expects amk to
    /// be the wrapper created by StartInSituRequestLog.
    /// </summary>
    private void ReportInSituResult(ipe81dd error)
    {
      amk = ((ipe81ku)amk).a();
      
      String errMsg = "";
                      
      if (error != null) 
      {
        errMsg = error.b();
        inSituErrors = errMsg;
      }
      
      debugInfo = debugInfo + "[AS2Receiver, InSitu] After-parse report. Message: " + errMsg + "\r\n";
          
      
      ipe81d9 files = cd.aa;
      
      if (files == null) { 
        return;
      }

      String diry = aow.b();
        
      // files.a gets an empty ".sts" marker; it is always tested as a success, so a
      // skip-on-success entry never gets one.
      if (this.ShouldReport(files.a, true)) {
        String fname = diry + files.a.b + ".sts";
        this.WriteTextFile(fname, "");
      }
        
      bool success = error == null;

      // Bytes are written to ".wip" and then renamed to ".uld", so the ".uld" name appears only
      // once the file is complete; a payload kept on disk is moved instead.
      if (this.ShouldReport((ipe81ks)((ipe81i2)files.b[0]), success))
      {
        /* Copy the payload to (payload id).uld */
        String src = diry + ((ipe81ks)((ipe81i2)files.b[0])).b + ".uld";
        
        if (payload != null) {
          if (payload.a() != null) {
            /* Write working file contents to disk. */
            String workf = diry + ((ipe81ks)((ipe81i2)files.b[0])).b + ".wip";
            this.WriteFile(workf, payload.a());
            System.IO.File.Move(workf, src);
          }
          else {
            System.IO.File.Move(payload.c(), src);
          }
        }
      }
      
      // Attachments are mapped to entries 1 onward only when their counts agree; otherwise none
      // are moved.
      if (files.b.Count > 1 && attachments.a() == (files.b.Count - 1)) 
      {
          /* We must have a multipart message. If so, each attachment should
             have its own ID associated with it and be written to those
             files. */
        for (int i = 1; i < files.b.Count; i++) 
        {
          ipe81i2 entry = (ipe81i2)files.b[i];
          
          if (this.ShouldReport((ipe81ks)entry, success)) {
            /* Copy the payload to (payload id).uld */
            String src = diry + ((ipe81ks)entry).b + ".uld";
            System.IO.File.Move(((ipe81im)(attachments.b(i - 1))).c(), src);
          }
        }
      }
  
      if (this.ShouldReport(files.d, success)) 
      {
        if (!encryptionType.Equals("")) 
        {
          // Encryption passes unless the decryption bit is set, and the "_N" file holds the error
          // text.
          bool sEncrypted = (processingStatus & StatusDecryptionFailed) == 0;
          String fname = diry + files.d.b + ((sEncrypted) ? "_P" : "_N") + ".sts";
          this.WriteTextFile(fname, (sEncrypted) ? "" : errMsg);
        }
      }
        
      if (this.ShouldReport(files.e, success)) 
      {
        if (!signatureType.Equals(""))
        {
          // Either an authentication or an integrity failure marks the signature as not passed.
          bool sSigned = (processingStatus & (StatusAuthenticationFailed | StatusIntegrityCheckFailed)) == 0;
          String fname = diry + files.e.b + ((sSigned) ? "_P" : "_N") + ".sts";
          this.WriteTextFile(fname, (sSigned) ? "" : errMsg); 
        }
      }
        
      if (this.ShouldReport(files.f, success))
      {
        if (af != 0) 
        {
          bool sCompressed = (processingStatus & StatusDecompressionFailed) == 0;
          String fname = diry + files.f.b + ((sCompressed) ? "_P" : "_N") + ".sts";
          this.WriteTextFile(fname, (sCompressed) ? "" : errMsg); 
        }
      }
        
      // Compares each expected file name from cd.v with what arrived: index 0 against
      // originalFileName, later ones against attachment names, with quotes and spaces trimmed, so
      // '"po.edi"' matches po.edi. A mismatch writes both names into the "_N" file.
      for (int i = 0; i < files.g.Count; i++) 
      {
        ipe81ks entry = (ipe81ks)files.g[i];
        
        if (this.ShouldReport(entry, success)) 
        {
          String expFilename = (String)cd.v[i];
          String rcvFilename;
          
          /* We are supposed to dump this to general, or to a specific atttachment. */
          if (i == 0)
            rcvFilename = (String)(originalFileName.ToString().Trim(new char[]{'\"', ' '}));
          else
            rcvFilename = (String)(((ipe81im)(attachments.b(i - 1))).b().Trim(new char[] {'\"', ' '}));
          
          bool match = expFilename.Equals(rcvFilename);

          String fname = diry + entry.b + ((match)? "_P": "_N") + ".sts";
          this.WriteTextFile(fname, match ? "" : "Expected " + expFilename + "; received " + rcvFilename);
        }
      }
    }
    
    /// <summary>
    /// Checks the received message against the correlation record: encryption, signature,
    /// compression, receipt request and signed-receipt request; for AS2 records also sync versus
    /// async delivery and https in the async URL; and the expected file names. Each mismatch is
    /// appended to inSituErrors and makes the result false.
    /// </summary>
    private bool InSituMatches() 
    {
      
      bool ret = true;
      
      if (cd.l != ! encryptionType.Equals("")) 
      {
        ret = false; inSituErrors = inSituErrors + "\r\nEncryption mismatch. Expected: " + cd.l + "; Received: " + !encryptionType.Equals("");
      }
      
      if (cd.k != ! signatureType.Equals(""))
      {
        ret = false;  inSituErrors = inSituErrors + "\r\nSignature mismatch. Expected: " + cd.k + "; Received: " + !signatureType.Equals("");
      }
  
      // Compression counts as present only when af is 1.
      if (cd.j != af.Equals(1))
      {
        ret = false;  inSituErrors = inSituErrors + "\r\nCompression mismatch. Expected: " + cd.j + "; Received: " + af.Equals(1);
      }
  
      if (cd.r != ! anl.Equals(""))
      {
        ret = false;  inSituErrors = inSituErrors + "\r\nMDN request mismatch. Expected: " + cd.r + "; Received: " + !anl.Equals("");
      }
      
      if (cd.s != ! ar.Equals(""))
      {
        ret = false;  inSituErrors = inSituErrors + "\r\nMDN signature request mismatch. Expected: " + cd.s + "; Received: " + !ar.Equals("");
      }
      
      if (cd.h == "AS2")
        {
          if (cd.t != anm.Equals("")) {
            ret = false;  inSituErrors = inSituErrors + "\r\nMDN sync request mismatch. Expected: " + cd.t + "; Received: " + anm.Equals("");
          }
          
          // The https check runs only for asynchronous records; an anm without "https" counts as
          // no SSL.
          if (!cd.t && cd.u != ! (anm.ToLower().IndexOf("https") == -1))
          {
            ret = false;  inSituErrors = inSituErrors + "\r\nMDN async SSL request mismatch. Expected: " + cd.u + "; Received: " + anm;
          }
        }
      
      // File-name checks run only when the record lists expected files in aa.g.
      if (cd.aa != null && cd.aa.g.Count > 0) 
      {
        for (int i = 0; i < cd.v.Count; i++) 
        {
          String expFilename = (String)cd.v[i];
          String rcvFilename;
          
          /* We are supposed to dump this to general, or to a specific atttachment. */
          if (i == 0)
            rcvFilename = (String)(originalFileName.ToString().Trim(new char[]{'\"', ' '}));
          else
            rcvFilename = (String)(((ipe81im)(attachments.b(i - 1))).b().Trim(new char[] {'\"', ' '}));
          
          if (! expFilename.Equals(rcvFilename)) {
            ret = false; inSituErrors = inSituErrors + "\r\nExpected " + expFilename + "; received " + rcvFilename;
          }
          
        }
      }
      /* Unknown (from uploader) Status filename validation is not done. */
      
      return ret;
    }
  
    /// <summary>
    /// Writes InSitu files after the receipt step, where error is the delivery failure from o():
    /// per-entry receipt status, the receipt as headers, CRLF and body in one ".uld", body-only
    /// copies for other entries, and an overall status file. The overall result passes only when
    /// delivery succeeded, parsing ended in success and InSituMatches agreed.
    /// </summary>
    protected void b(ipe81dd error)
    {
      
      bool success = error == null;
      String errMsg = (success) ? "" : error.b();
      
      // Parsing counts as received only if the status is exactly success, and InSituMatches runs
      // only then, so its mismatches are not added after a parse failure.
      bool received = processingStatus == StatusSuccess;
      if (received) 
        received = this.InSituMatches();
        
      String diry = aow.b();
      
      ipe81b5 mdnFiles = cd.z;
      ipe81ks statusFile = cd.ac;
  
      /* Create Disposition MDN File */
      
      if (mdnFiles != null) 
      {
        // Entries whose a equals ipe81cn.b are written only when delivery failed.
        if (mdnFiles.a != null && (mdnFiles.a.a != ipe81cn.b || error != null)) 
        {
          String fname = diry + mdnFiles.a.b + ((success) ? "_P" : "_N") + ".sts";
          this.WriteTextFile(fname, (success) ? "" : errMsg);
        }
        
        if (mdnFiles.c != null && (((ipe81ks)mdnFiles.c).a != ipe81cn.b || error != null)) 
        {
          String fname = diry + ((ipe81ks)mdnFiles.c).b + ".uld";
          System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Create);
          byte[] bytes = ipe81bl.e(anr.c() + "\r\n");
          fs.Write(bytes, 0, bytes.Length);
          bytes = anr.h();
          fs.Write(bytes, 0, bytes.Length);
          fs.Close();
        }
        
        if (mdnFiles.b != null) 
        {
          for (int i = 0; i < mdnFiles.b.Count; i++) 
          {
            ipe81i2 entry = (ipe81i2)mdnFiles.b[i];
            
            if (((ipe81ks)entry).a != ipe81cn.b || error != null) 
            {
              String fname = diry + ((ipe81ks)entry).b + ".uld";
              this.WriteFile(fname, anr.h());
            }
          }
        }
      }
      
      /* Create the overall status file */
  
      if (statusFile != null) 
      {
        // The "_N" file lists the receive and send failures, each on its own line.
        bool disposition = success && received;
        String astatus = "";
        
        if (!disposition) 
        {
          if (!received) 
          {
            astatus = astatus + "Receive failed: " + inSituErrors + "\r\n";
          }
          if (!success) 
          {
            astatus = astatus + "Send MDN failed: " + errMsg + "\r\n";
          }
        }
        
        String fname = diry + statusFile.b + ((disposition) ? "_P" : "_N") + ".sts";
        this.WriteTextFile(fname, (disposition) ? "" : astatus);
      }
      
      
    }
    
  }
}
