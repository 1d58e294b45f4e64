/*
 * Runs the client side of an OFTP session over a byte stream: logging on, sending a file, taking
 * files from the server and ending the session. Public calls go through RunOperation, which holds
 * the shared lock and sends a command packet with SendCommand. It then blocks in ao until e4 has
 * built the next whole incoming packet in packetBuffer, and ProcessCommand dispatches on that
 * packet's first byte. Outgoing files pass through PrepareOutgoing into temporary files and leave
 * as 'D' packets from SendFileData. Incoming 'D' packets are written by ProcessDataPacket and
 * reversed by DecodeFile when 'T' arrives, and the owner hears of progress through the forwarding
 * methods at the end.
 */
namespace nsoftware.core {
internal class ipe81f6: ipe81c8 {
/// <summary>
/// Asks for 4 bytes first, the size of lengthHeader, so the first e4 call starts with a packet
/// header; aw clears any leftover upload state.
/// </summary>
public ipe81f6(object owner, object context) : base(owner, context) {
 if (owner is ipe81av)
  this.owner = (ipe81av)owner;
 p(4);
 cw("*");
 j(3305);
 aw();
 }
/// <summary>
/// Returns the local certificate picked by localCertSelector: 1 auth, 2 decrypt, 3 sign; 0, 4 and
/// any other value give the receipt certificate.
/// </summary>
public ipe81i av() {
 switch (localCertSelector) {
  case 1:
   return localAuthCert;
  case 2:
   return localDecryptCert;
  case 3:
   return localSignCert;
  default:
   return localReceiptCert;
  }
 }
/// <summary>
/// Stores a local certificate in the slot picked by localCertSelector; selector 0 fills all four
/// slots with the same certificate, and a value outside 0 to 4 stores nothing.
/// </summary>
public void a(ipe81i certificate) {
 switch (localCertSelector) {
  case 0:
   localReceiptCert = localSignCert = localDecryptCert = localAuthCert = certificate;
   break;
  case 1:
   localAuthCert = certificate;
   break;
  case 2:
   localDecryptCert = certificate;
   break;
  case 3:
   localSignCert = certificate;
   break;
  case 4:
   localReceiptCert = certificate;
   break;
  }
 }
public string al() {
 return clientPassword;
 }
public void m(string value) {
clientPassword = value;
}
public string z() {
 return clientSFIDCode;
 }
public void c(string value) {
clientSFIDCode = value;
}
public string x() {
 return clientSSIDCode;
 }
public void j(string value) {
clientSSIDCode = value;
}
public bool ag() {
 return compress;
 }
public void d(bool value) {
compress = value;
}
public string ak() {
 return downloadDirectory;
 }
/// <summary>
/// Keeps a trailing separator so the received file name can be appended directly when a file
/// starts: "in" becomes "in\", while "in\" or "in/" stay as given; an empty value is replaced with
/// ipe81cg.d.
/// </summary>
public void l(string value) {
 if (value.Length == 0) {
  downloadDirectory = ipe81cg.d;
 }
else {
if (value.EndsWith("\\") || value.EndsWith("/")) {
  downloadDirectory = value;
 }
else {
 downloadDirectory = value + "\\";
}
 }
}
public int ae() {
 return cipherSuite;
 }
public void h(int value) {
cipherSuite = value;
}
public int ad() {
 return maxRecordSize;
 }
public void g(int value) {
maxRecordSize = value;
}
public bool ap() {
 return overwrite;
 }
public void f(bool value) {
overwrite = value;
}
/// <summary>
/// Peer counterpart of av, chosen by peerCertSelector: 1 auth, 2 encrypt, 3 sign, anything else
/// receipt. PrepareOutgoing uses the encrypt slot, DecodeFile the sign slot, the end-response
/// checks the receipt slot and the 'J' challenge the auth slot.
/// </summary>
public ipe81i ah() {
 switch (peerCertSelector) {
  case 1:
   return peerAuthCert;
  case 2:
   return peerEncryptCert;
  case 3:
   return peerSignCert;
  default:
   return peerReceiptCert;
  }
 }
/// <summary>
/// Same slot rules as the local setter but for peer certificates; selector 0 sets all four.
/// </summary>
public void b(ipe81i certificate) {
 switch (peerCertSelector) {
  case 0:
   peerReceiptCert = peerSignCert = peerEncryptCert = peerAuthCert = certificate;
   break;
  case 1:
   peerAuthCert = certificate;
   break;
  case 2:
   peerEncryptCert = certificate;
   break;
  case 3:
   peerSignCert = certificate;
   break;
  case 4:
   peerReceiptCert = certificate;
   break;
  }
 }
public bool aq() {
 return secureAuthentication;
 }
public void a(bool value) {
secureAuthentication = value;
}
public string u() {
 return serverPassword;
 }
public void a(string value) {
serverPassword = value;
}
public string af() {
 return serverSFIDCode;
 }
public void i(string value) {
serverSFIDCode = value;
}
public string a1() {
 return serverSSIDCode;
 }
public void k(string value) {
serverSSIDCode = value;
}
public bool ai() {
 return signedReceipt;
 }
public void e(bool value) {
signedReceipt = value;
}
/// <summary>
/// True whenever be() is anything but 3; b(bool) below is what passes 1 or 3 to i.
/// </summary>
public bool w() {
 return be() != 3;

 }
/// <summary>
/// Passes a pair of values to j and i; false gives j the same value the constructor sets.
/// </summary>
public void b(bool value) {
j(value ? 6619 : 3305);
i(value ? 1 : 3);
}
public int ax() {
 return protocolVersion;
 }
public void d(int value) {
protocolVersion = value;
}
/// <summary>
/// Formats the outgoing file date with the ipe81c5.kw pattern, or returns ipe81cg.d when no date is
/// set.
/// </summary>
public string ab() {
  return fileDate == null ? ipe81cg.d : fileDate.c(ipe81c5.kw);
 }
/// <summary>
/// An empty string clears the date; c(string, string) then supplies a new ipe81c5 before sending.
/// </summary>
public void e(string value) {
fileDate = value.Length == 0 ? null : new ipe81c5(ipe81c5.a(value));
}

 public int an() {
  return recordFormat;
 }

 public void f(int value) {
  recordFormat = value;
 }

 public int y() {
  return securityLevel;
 }

 public void c(int value) {
  securityLevel = value;
 }

  /// <summary>
  /// Builds the timestamp reported when a file starts arriving, from the date and time
  /// ProcessStartFile copied out of the packet.
  /// </summary>
  private string ReceivedFileTimestamp() {
  return FormatTimestamp(virtualFileDate, virtualFileTime);
 }

/// <summary>
/// Versions 2 and 3 carry an 8-character date and a 10-character time, 18 together, parsed with a
/// four-digit year and fractional seconds; any other version or length uses the 12-character
/// yyMMddHHmmss form. Any parse failure becomes error 680.
/// </summary>
private string FormatTimestamp(string date, string time) {
 try {
  if ((protocolVersion == 2 || protocolVersion == 3) && (date + time).Length == 18) {
   nsoftware.core.j2cs.ipe81l parser = new nsoftware.core.j2cs.ipe81l("yyyyMMddHHmmssffff");
   System.DateTime timestamp = parser.a(date + time);
   return timestamp.ToString();
  }
  else {
   nsoftware.core.j2cs.ipe81l parser = new nsoftware.core.j2cs.ipe81l("yyMMddHHmmss");
   System.DateTime timestamp = parser.a(date + time);
   return timestamp.ToString();
  }
  } catch (System.Exception) {
  throw new ipe81dd(680, "Invalid date timestamp.");
 }
}

/// <summary>
/// Records the file to send and at once runs operation 19, which logs on first if needed. An empty
/// virtual name falls back to the file's own name from ipe81p.k, and a missing date is replaced
/// with a new ipe81c5.
/// </summary>
public void c(string file, string virtualName) {
 uploadFile = file;
 uploadVirtualFileName = virtualName.Length == 0 ? new nsoftware.core.j2cs.ipe81p(file).k() : virtualName;
 if (fileDate == null)
  fileDate = new ipe81c5();
 e(19);
}

 /// <summary>
 /// Runs operation 2, the logon.
 /// </summary>
 public void az() {
  e(2);
 }

 /// <summary>
 /// Sends the end-session command without waiting for a reply, then calls bi; does nothing when
 /// bf() is false.
 /// </summary>
 public void au() {
if (bf()) {
 SendCommand(13, false);
 bi();
}


}

 /// <summary>
 /// Keeps asking the server for files until a round ends with none received. Each round sends the
 /// request of operation 20 and pumps dv until waitingForFiles is cleared by ProcessEndFile, an
 /// end-session packet or an 'R' reply. If a file arrived, operation 21 acknowledges it and the
 /// loop asks again; r(true) and r(false) bracket each wait.
 /// </summary>
 public void ac() {
 while (true) {
  // Set before the request so a reply that clears it during e(20) ends the wait loop at once.
  waitingForFiles = true;
  e(20);
  r(true);
  while (waitingForFiles)
   dv();
  r(false);
  if (fileReceived) {
   e(21);
  }
  else
  break;
 // Reset after acknowledging so the next round only continues if another file arrives.
 fileReceived = false;
 }
}

 /// <summary>
 /// Forgets the pending upload; c(string, string) relies on fileDate being null here to supply a
 /// fresh date.
 /// </summary>
 public void aw() {
 uploadFile = uploadVirtualFileName = ipe81cg.d;
 fileDate = null;
}

 /// <summary>
 /// Operation 0 only calls d9 under the lock, with no protocol exchange.
 /// </summary>
 public override void dp() {
 RunOperation(0);
}

/// <summary>
/// Reads or writes a named setting: when setting.c() is true the current value is returned as text,
/// otherwise the setting's new value is stored. Names are matched in order and any other name goes
/// to the base class; a store, or a query of EncodeFile or DecodeFile, ends with ipe81cg.d.
/// </summary>
protected internal override string ez(ipe81dn setting) {
 if (setting.a("SFIDFormat")) {
  // Record formats are stored as 0 to 3 and exchanged as the letters U, T, F, V; SendCommand(5)
  // and ProcessStartFile use the same mapping.
  if (setting.c()) {
   switch (recordFormat) {
    case 0:
     return "U";
    case 1:
     return "T";
    case 2:
     return "F";
    case 3:
     return "V";
    }
  }
// A letter other than U, T, V or F leaves recordFormat unchanged.
string format = setting.a();
  if (format.Equals("U")) {
   f(0);
  }
else {
 if (format.Equals("T")) {
   f(1);
  }
else {
 if (format.Equals("V")) {
   f(3);
  }
else {
 if (format.Equals("F")) {
   f(2);
  }
}
 }
 }
 }
else {
 if (setting.a("RestartSupported")) {
  if (setting.c()) {
  return restartSupported;
 }
  restartSupported = setting.a();
 }
else {
 if (setting.a("RestartPosition")) {
  if (setting.c()) {
  return "" + restartPosition;
 }
  restartPosition = setting.b();
 }
else {
 if (setting.a("MaxRecordSize")) {
  if (setting.c()) {
  return "" + maxRecordSize;
 }
  maxRecordSize = setting.b();
 }
else {
 if (setting.a("RecordCount")) {
  if (setting.c()) {
  return "" + recordCount;
 }
  recordCount = setting.b();
 }
else {
 if (setting.a("CreditCount")) {
  if (setting.c()) {
  return "" + credit;
 }
  credit = setting.b();
 }
else {
 if (setting.a("FileDescription")) {
  if (setting.c()) {
  return fileDescription;
 }
  fileDescription = setting.g();
 }
else {
 if (setting.a("TempPath")) {
  if (setting.c()) {
  return tempPath;
 }
  tempPath = setting.g();
 }
else {
 if (setting.a("EncodeFile")) {
  // Runs the whole outgoing pipeline on the named file without sending it and returns the path of
  // the .processed result.
  if (!setting.c()) {
   string path = setting.g();
   try {
				nsoftware.core.j2cs.ipe81c source = new nsoftware.core.j2cs.ipe81b(path);
    PrepareOutgoing(source, path, true);
   } catch (System.Exception) {
    throw new ipe81dd(679, "Error processing file.");
   }
    return processedFile;
  }
 }
else {
 if (setting.a("DecodeFile")) {
  // Reverses the incoming pipeline, using the given path as both source and target, and returns
  // that path.
  if (!setting.c()) {
   string path = setting.g();
    return DecodeFile(path, path);
  }
 }
else {
 if (setting.a("ConnectionType")) {
  if (setting.c()) {
  return "" + connectionType;
 }
  connectionType = setting.b();
 }
else {
 return base.ez(setting);
 }
 }
 }
 }
 }
 }
 }
 }
 }
 }
}
return ipe81cg.d;
}

 /// <summary>
 /// Entry point for numbered operations: 2 logon, 19 send file, 20 ask for files, 21 acknowledge a
 /// received file, 0 the d9 call.
 /// </summary>
 public void e(int operation) {
 RunOperation(operation);
}

/// <summary>
/// Runs one operation under the shared lock and restores the previous currentOperation afterwards,
/// even on failure. Any operation other than 2 first logs on through a nested e(2) when bf() is
/// false; taking the lock again is allowed because C# locks are reentrant for the same thread.
/// Protocol errors go to ee, and u is then checked and rethrown.
/// </summary>
private void RunOperation(int operation) {
int previousOperation = currentOperation;
lock (((ipe81cg)this).x) {
 if (operation == 0) {
  d9();
  return;
 }
bd();
if (operation != 2 && !bf()) {
 e(2);
}
 else
 currentOperation = operation;
 try {
  switch (operation) {
   case 2:
    // co only runs when bf() is false; ao then waits for the server's first packet before the
    // session-start command is sent and its answer handled.
    if (!bf()) {
     co();
    }
    ao();
    SendCommand(4);
    // With secure authentication the 'J' command follows logon; its reply goes through
    // ProcessCommand, which runs the challenge exchange.
    if (secureAuthentication) {
     SendCommand(18);
    }
    break;
   case 19:
    // The start-file command is sent without automatic reply handling so the answer can be
    // inspected here: '2' (byte 50) starts the data transfer, '3' (byte 51) is a refusal, and
    // anything else goes to ProcessCommand.
    SendCommand(5, false);
    ao();
    switch (packetBuffer[0]) {
     case 50:
      ProcessStartFilePositive();
      SendFileData();
      break;
     case 51:
      ProcessStartFileNegative();
      e(19);
      break;
     default:
      ProcessCommand();
      break;
    }
    break;
   case 20:
    SendCommand(14);
    // An 'R' (byte 82) reply ends the wait in ac at once; otherwise ac keeps pumping until a file
    // or an end of session arrives.
    if (bf() && packetBuffer[0] == 82)
      waitingForFiles = false;
    break;
   case 21:
    // Answers the end of file with "4Y", then sends the end-to-end response 'E' unless
    // sendNegativeResponse is set.
    SendCommand(11);
    if (sendNegativeResponse) {
     SendCommand(16);
    }
    else {
     SendCommand(15);
     }
     break;
    }
 } catch (ipe81dd ex) {
  ee(ex);
 }
 try {
  // u holds the exception to rethrow; a 201 error, the code ProcessEndSession gives its timeout
  // reason, first triggers c(false, true), whose own failure is ignored.
  if (((ipe81cg)this).u != null) {
   if (((ipe81cg)this).u.a() == 201) {
    try {
     c(false, true);
    } catch (ipe81dd) {
    }
   }
  throw ((ipe81cg)this).u;
 }
} finally {
 // Puts back the caller's operation, so a nested logon does not leave its own number behind.
 currentOperation = previousOperation;
 bw();
 }
}
}

 /// <summary>
 /// Blocks until e4 has a complete incoming packet: awaitingResponse is set first, then dv is
 /// pumped under the lock until e4 clears the flag. The finally block clears the flag even on
 /// failure and calls ipe81id.a on the lock object. 'D' and 'T' packets are handled inside e4, so
 /// on return packetBuffer holds the packet that ended the wait.
 /// </summary>
 protected internal void ao() {
awaitingResponse = true;
 r(true);
 ds(0);
 lock (((ipe81cg)this).x) {
  try {
   while (awaitingResponse)
    dv();
  } finally {
    awaitingResponse = false;
    ipe81id.a(((ipe81cg)this).x);
  }
 }
 }

 /// <summary>
 /// Dispatches on the command letter in packetBuffer[0], given as its ASCII code: 'X' session
 /// start, 'H' start file, '2' and '3' start-file answers, '4' end-file answer, '5' and 'F' end
 /// session, 'A' challenge, 'J' challenge request, 'E' and 'N' end responses. Letters with only a
 /// break, and unlisted codes, are ignored.
 /// </summary>
 private void ProcessCommand() {
 int command = packetBuffer[0];
 switch (command) {
   case 73:
    //  Ignored
    break;
   case 88:
    ProcessStartSession();
    break;
   // After a start file the credit counter restarts and the positive answer '2' is sent without
   // waiting, because data packets then arrive through e4.
   case 72:
    ProcessStartFile();
   receivedPacketCount = 0;
    SendCommand(6, false);
    break;
   case 50:
    ProcessStartFilePositive();
    break;
   case 51:
    ProcessStartFileNegative();
    break;
   case 52:
    ProcessChangeDirection();
    break;
   // '5' and 'F' both stop the file wait, call bi and then ProcessEndSession, which throws for
   // each listed reason code.
   case 53:
    waitingForFiles = false;
    bi();
    ProcessEndSession();
    break;
   case 65:
    ProcessChallenge();
    break;
   case 67:
    break;
   // The received end-to-end response is checked and then acknowledged with 'P'.
   case 69:
   ProcessEndToEndResponse();
   SendCommand(17);
   break;
   // The server asks for a challenge: 20 bytes filled by ipe81h9.b are encrypted for peerAuthCert
   // and sent as 'A' with a two-byte big-endian length, and the 20 bytes after the reply's command
   // byte must match them, else error 671. A 300-byte envelope gives length bytes 1 and 44.
   case 74:
   byte[] challenge = new byte[20];
    ipe81h9.b(challenge);
    ipe81g4 envelope = new ipe81g4(null, ((ipe81cg)this).x);
 envelope.i(false);
    envelope.bi("IncludeHeaders=false");
    envelope.h(challenge);
    envelope.z().Add(peerAuthCert);
    // Cipher suite 0 selects 3DES and 1 AES-CBC-256; other values set no algorithm here.
    switch (cipherSuite) {
     case 0:
      envelope.k("3DES");
      break;
     case 1:
      envelope.k("AESCBC256");
      break;
     }
     envelope.i();
    byte[] encrypted = envelope.s();
     ipe81gu response = new ipe81gu(true);
     response.a("A");
     response.a(encrypted.Length >> 8 & 255);
     response.a(encrypted.Length & 255);
     response.a(encrypted);
     response.b();
    c(response.c);
    ao();
    byte[] answer = ipe81bl.h(packetBuffer, 1, 20);
    if (!ipe81ea.a(answer, challenge))
     throw new ipe81dd(671, "Authentication failed.");
    break;
   case 78:
    ProcessNegativeEndResponse();
    SendCommand(17);
    break;
   case 82:
    //  Ignored
    break;
   case 80:
    //  Ignored
    break;
   case 70:
    waitingForFiles = false;
    bi();
    ProcessEndSession();
    break;
   case 66:
    //  Ignored
    break;
   case 68:
    //  Ignored
    break;
   case 71:
    //  Ignored
    break;
   case 75:
    //  Ignored
    break;
   case 76:
    //  Ignored
    break;
   case 77:
    //  Ignored
    break;
   case 79:
    //  Ignored
    break;
   case 81:
    //  Ignored
    break;
   }
 }

 /// <summary>
 /// Shorthand used by SendFileData: returns the processed stream and keeps no named result.
 /// </summary>
 private nsoftware.core.j2cs.ipe81c PrepareOutgoing(nsoftware.core.j2cs.ipe81c input) {
 return PrepareOutgoing(input, "", false);
 }

 /// <summary>
 /// Turns the input into what will be sent, one stage at a time, each reading the previous result
 /// and writing tempBase plus a suffix: .variable, .signed, .compressed, .encrypted. Each stage
 /// closes its input and deletes the previous intermediate, but never the caller's file, because
 /// current stays empty until the first temporary file exists. With security level 0 and no
 /// compression nothing runs and the input comes back unchanged.
 /// </summary>
 private nsoftware.core.j2cs.ipe81c PrepareOutgoing(nsoftware.core.j2cs.ipe81c input, string name, bool keepResult) {
 string tempBase = ipe81cg.d;
 string current = ipe81cg.d;
 // Temporary files are only needed when something is processed; SendFileData, ProcessDataPacket,
 // WriteReceivedData and DecodeFile test the same condition.
 if (!(securityLevel == 0 && !compress)) {
  // The temporary file is moved under tempPath when that is set and renamed after the given name,
  // then only its path is kept as tempBase.
  nsoftware.core.j2cs.ipe81p tempFile = nsoftware.core.j2cs.ipe81p.a("ipw", "tmp");
  if (tempPath.Length > 0) {
      nsoftware.core.j2cs.ipe81p target = new nsoftware.core.j2cs.ipe81p(System.IO.Path.Combine(tempPath, tempFile.k()));
    tempFile.a(target);
  }
  if (name.Length > 0) {
   name = new nsoftware.core.j2cs.ipe81p(name).k();
      nsoftware.core.j2cs.ipe81p target = new nsoftware.core.j2cs.ipe81p(System.IO.Path.Combine(tempFile.m(), name));
    tempFile.a(target);
  }
  tempBase = tempFile.i();
  tempFile.l();
  // Variable records are rewritten as a two-byte big-endian length and the record bytes, each line
  // cut to maxRecordSize: a 300-byte line with maxRecordSize 200 becomes bytes 0, 200 and its
  // first 200 bytes. DecodeFile's format-3 loop reads this layout back.
  if (recordFormat == 3) {
   nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(tempBase + ".variable");
    System.IO.TextReader reader = ipe81id.a(input);
   byte[] record = null;
   int length = 0;
   while (true) {
    string line = reader.ReadLine();
    if ((object)line == null)
     break;
    record = ipe81bl.d(line);
    length = System.Math.Min(record.Length, maxRecordSize);
    output.dz(length >> 8 & 255);
    output.dz(length & 255);
    output.d1(record, 0, length);
    }
  input.d3();
  output.d3();
  current = tempBase + ".variable";
  input = new nsoftware.core.j2cs.ipe81b(current);
  }
 }
 // Levels 2 and 3 sign with localSignCert and levels 1 and 3 encrypt for peerEncryptCert; signing
 // comes first and encryption last, the reverse of the order DecodeFile undoes them.
 if (securityLevel == 2 || securityLevel == 3) {
  if (localSignCert == null)
    throw new ipe81dd(686, "No certificate was specified.");
    nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(tempBase + ".signed");
  ipe81g4 signer = new ipe81g4(null, new object());
  signer.i(false);
  signer.bi("IncludeHeaders=false");
  signer.f(false);
  signer.b(localSignCert);
  signer.a(input);
  signer.b((nsoftware.core.j2cs.ipe81c)output);
  signer.b();
  input.d3();
  output.d3();
  if (current.Length > 0) {
      nsoftware.core.j2cs.ipe81p previous = new nsoftware.core.j2cs.ipe81p(current);
    previous.l();
  }
  current = tempBase + ".signed";
   input = new nsoftware.core.j2cs.ipe81b(current);
 }
 // The compressed file starts with the header from ipe81i1.d, whose algorithm fields are set from
 // ipe81cb; the zlib data follows through ipe81hz and is copied in 64 KB reads.
 if (compress) {
  nsoftware.core.j2cs.ipe81c output = new nsoftware.core.j2cs.ipe81k(tempBase + ".compressed");
    ipe81ac algorithm = new ipe81ac();
 algorithm.b.a.a = ipe81cb.q;
    ipe81jz parameters = new ipe81jz();
 algorithm.c.b.abq = parameters;
    algorithm.c.a.a = ipe81cb.g;
    ipe81i1 header = new ipe81i1();
 header.b.abq = algorithm;
    header.a.a = ipe81cb.p;
  try {
   output.d0(header.d());
      output = new ipe81hz(36, output, header.kd, true);
       } catch (System.IO.IOException) {
   throw new ipe81dd(220, "Unable to compress data.");
  }
  output = new ZlibOutputStream(output, true);
   int count = 0;
  byte[] chunk = new byte[65536];
  while ((count = input.fj(chunk, 0, chunk.Length)) > 0) {
   output.d1(chunk, 0, count);
     }
  input.d3();
  output.d3();
  if (current.Length > 0) {
      nsoftware.core.j2cs.ipe81p previous = new nsoftware.core.j2cs.ipe81p(current);
    previous.l();
  }
  current = tempBase + ".compressed";
   input = new nsoftware.core.j2cs.ipe81b(current);
 }
 if (securityLevel == 1 || securityLevel == 3) {
  if (peerEncryptCert == null)
    throw new ipe81dd(685, "No certificate was specified.");
    nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(tempBase + ".encrypted");
  ipe81g4 encryptor = new ipe81g4(null, new object());
  encryptor.i(false);
  encryptor.bi("IncludeHeaders=false");
  encryptor.a(input);
  encryptor.b((nsoftware.core.j2cs.ipe81c)output);
  encryptor.z().Add(peerEncryptCert);
  switch (cipherSuite) {
   case 0:
    encryptor.k("3DES");
    break;
   case 1:
    encryptor.k("AESCBC256");
    break;
     }
  encryptor.i();
  input.d3();
  output.d3();
  if (current.Length > 0) {
      nsoftware.core.j2cs.ipe81p previous = new nsoftware.core.j2cs.ipe81p(current);
    previous.l();
  }
  current = tempBase + ".encrypted";
   input = new nsoftware.core.j2cs.ipe81b(current);
 }
 // For EncodeFile the last intermediate is renamed to the name plus ".processed" in its own
 // directory and its path kept in processedFile; null is returned because the stream is already
 // closed.
 if (keepResult) {
  input.d3();
  nsoftware.core.j2cs.ipe81p result = new nsoftware.core.j2cs.ipe81p(current);
  result.a(new nsoftware.core.j2cs.ipe81p(System.IO.Path.Combine(result.m(), name + ".processed")));
  processedFile = result.i();
  input = null;
 }
 return input;
 }

 /// <summary>
 /// Streams the upload as 'D' packets and ends with the end-file command. The owner is told a
 /// transfer starts, with an empty local file array, and pt, when set, is used instead of opening
 /// uploadFile. A processed result is sent as unstructured bytes because format is forced to 0; any
 /// failure inside is wrapped as error 679.
 /// </summary>
 private void SendFileData() {
 outgoingBuffer.c();
 bytesSent = 0;
 string[] noLocalFile = new string[1];
 noLocalFile[0] = "";
 a(0, noLocalFile, uploadVirtualFileName, ab());
 nsoftware.core.j2cs.ipe81c source = pt;
 try {
  if (source == null)
    source = new nsoftware.core.j2cs.ipe81b(uploadFile);
  // The receipt hash starts before any data is read and is fed every subrecord below, so it covers
  // exactly the bytes sent; ProcessEndToEndResponse compares the peer's hash with it.
  if (signedReceipt)
   aa();
  source = PrepareOutgoing(source);
  int packetsInWindow = 1;
  int count = 0;
  bytesSent = recordCount = 0;
  byte[] data = new byte[4096];
   System.IO.TextReader reader = null;
  int format = recordFormat;
  if (!(securityLevel == 0 && !compress)) {
    format = 0;
  }
  // Fixed and variable records are read as text lines; the other formats are read in raw 4096-byte
  // blocks through a LookaheadStream, whose a() marks the last subrecord.
  if (format == 2 || format == 3) {
   reader = ipe81id.a(source);
   }
else {
   source = new LookaheadStream(source);
    }
 
 ipe81gu packet = new ipe81gu(true);
  packet.a("D");
  while (true) {
   if (format == 0 || format == 1) {
    count = source.dx(data);
     if (count < 0)
     break;
    }
else {
 // Fixed format copies each line into a fresh zero-filled array of maxRecordSize bytes, so short
 // lines are padded with zeros and long ones cut; with maxRecordSize 80 every record sends 80
 // bytes.
 if (format == 2) {
   string line = reader.ReadLine();
    if ((object)line == null)
      break;
    byte[] record = ipe81bl.d(line);
      data = new byte[maxRecordSize];
    nsoftware.core.j2cs.ipe81o.a(record, 0, data, 0, System.Math.Min(record.Length, data.Length));
    count = data.Length;
     }
else {
 // Variable format sends each line's bytes, cut to maxRecordSize.
 if (format == 3) {
   string line = reader.ReadLine();
    if ((object)line == null)
      break;
    data = ipe81bl.d(line);
    count = System.Math.Min(data.Length, maxRecordSize);
     }
 }
}
   // Splits the block into subrecords of at most 63 bytes that also fit the packet: with
   // exchangeBufferSize 2048 and a packet already 2000 bytes long, size becomes 2048 - 2001 = 47,
   // the extra byte being the subrecord header.
   int offset = 0;
   bytesSent += count;
   while (offset < count) {
    int size = System.Math.Min(63, count - offset);
    size = System.Math.Min(size, exchangeBufferSize - (packet.a() + 1));
    // A subrecord that ends the block is marked end-of-record and counted unless maxRecordSize is
    // 0; for unstructured data the flag is then replaced by the inverse of the lookahead's a(),
    // while recordCount keeps the earlier count.
    bool endOfRecord = maxRecordSize != 0 && (offset + size >= count);
    if (endOfRecord) {
     recordCount++;
      }
    if (format == 0) {
     endOfRecord = !((LookaheadStream)source).a();
     }
    packet.a(SubrecordHeader(endOfRecord, false, size));
    if (signedReceipt) {
     b(data, offset, size);
      }
    packet.a(data, offset, size);
    offset += size;
   // A full packet is sent under the lock; once credit packets have gone out in this window, ao
   // waits for the server's next packet and the window restarts at 1. With credit 99 the wait
   // follows the 99th packet.
   if (packet.a() >= exchangeBufferSize) {
    packet.b();
    e6(0, bytesSent, ipe81cg.la);
    lock (((ipe81cg)this).x) {
        c(packet.c);
    }
    if (packetsInWindow == credit) {
     ao();
     packetsInWindow = 1;
    }
else {
 packetsInWindow++;
      }
    packet = new ipe81gu(true);
   packet.a("D");
    }
   }
  }
 // Sends a partly filled packet, one holding more than the leading 'D', with the same credit
 // accounting.
 if (packet.a() > 1) {
  packet.b();
    e6(0, bytesSent, ipe81cg.la);
  c(packet.c);
  if (packetsInWindow == credit) {
    ao();
    packetsInWindow = 1;
  }
  else {
   packetsInWindow++;
    }
    }
 } catch (System.Exception ex) {
  throw new ipe81dd(679, "Error sending files specified: " + ipe81dd.c(ex));
 }
 finally {
   // The source is closed only when base.aa is set.
   if (source != null && base.aa) {
   try {
        source.d3();
    } catch (System.IO.IOException) {
   }
      source = null;
    }
  }
 // Reports the byte total and sends the end-file command, which carries recordCount and bytesSent
 // and waits for the answer.
 a(0, bytesSent);
 SendCommand(10);
}

 /// <summary>
 /// Packs the subrecord header: bit 7 end-of-record, bit 6 compressed, low six bits the length.
 /// End-of-record with 63 bytes gives 128 + 63 = 191; a length of 64 would wrap to 0, so callers
 /// keep lengths at 63 or less.
 /// </summary>
 private byte SubrecordHeader(bool endOfRecord, bool compressed, int length) {
 int header = 0;
 header += endOfRecord ? 128 : 0;
 header += compressed ? 64 : 0;
 header += length & 63;
 return (byte)header;
 }

 /// <summary>
 /// Sends, then waits for and dispatches the reply.
 /// </summary>
 private void SendCommand(int command) {
 SendCommand(command, true);
 }

 /// <summary>
 /// Builds one command packet, sends it with g and, when waitForReply is true, waits in ao and
 /// passes the reply to ProcessCommand. Fixed-width fields come from PadString and PadNumber, which
 /// throw when a value is too wide; any build or send failure is wrapped as error 678. An unlisted
 /// command number appends nothing before b().
 /// </summary>
 private void SendCommand(int command, bool waitForReply) {
 packetCount++;
 ipe81gu packet = new ipe81gu(true);
 try {
  switch (command)
  {
    // Session start 'X': the level digit is 1, 2, 4 or 5 for protocolVersion 0 to 3, which
    // ProcessStartSession maps back. Fields then sit at fixed offsets: SSID from 2, password from
    // 27, buffer size from 35, connection type at 40, credit from 44, the secure-authentication
    // flag at 47 in version 3, user data from 52.
    case 4:
        packet.a("X");
       switch(protocolVersion) {
       case 0:
        packet.a("" + 1);
        break;
       case 1:
       packet.a("" + 2);
       break;
       case 2:
       packet.a("" + 4);
        break;
       case 3:
       packet.a("" + 5);
        break;
       }
      packet.a(PadString(clientSSIDCode, 25, "Client SSID code"));
      packet.a(PadString(clientPassword, 8, "Client Password"));
      packet.a(PadNumber(exchangeBufferSize, 5, "Data Exchange Buffer Size"));
     switch (connectionType) {
      case 0:
     packet.a("B");
      break;
     case 1:
     packet.a("S");
     break;
     case 2:
     packet.a("R");
      break;
     }
     packet.a("N");
     packet.a(restartSupported);
      packet.a("N");
      packet.a(PadNumber(credit, 3, "Credit"));
    if (protocolVersion != 3) {
      packet.a(PadString("", 5, "Reserved"));
    }
    else {
     packet.a(secureAuthentication ? "Y" : "N");
      packet.a(PadString("", 4, "Reserved"));
    }
      packet.a(PadString(userData, 8, "User Data"));
      packet.a(ipe81cg.j);
      break;
    // Start file 'H': a 26-character name, then reserved padding so the date starts at offset 30
    // in versions 2 and 3 or 36 in versions 0 and 1, where ProcessStartFile reads it. The file
    // length is kilobytes plus one: a 2048-byte file gives 2048 / 1024 + 1 = 3.
    case 5:
    packet.a("H");
    packet.a(PadString(uploadVirtualFileName, 26, "Virtual Filename"));
    if (protocolVersion == 2 || protocolVersion == 3) {
     packet.a(PadString("", 3, "Reserved"));
    }
    else {
     if (protocolVersion == 0 || protocolVersion == 1) {
      packet.a(PadString("", 9, "Reserved"));
      }
    }
    if (protocolVersion == 2 || protocolVersion == 3) {
     packet.a(fileDate.c(""));
    }
    else {
     if (protocolVersion == 0 || protocolVersion == 1) {
      packet.a(fileDate.c("yyMMddHHmmss"));
      }
    }
    packet.a(PadString("", 8, "User Data"));
    packet.a(PadString(serverSFIDCode, 25, "Server SFID Code"));
    packet.a(PadString(clientSFIDCode, 25, "Client SFID Code"));
   switch (recordFormat) {
    case 0:
        packet.a("U");
        break;
    case 1:
         packet.a("T");
         break;
    case 2:
         packet.a("F");
         break;
    case 3:
         packet.a("V");
         break;
       }
         packet.a(PadNumber(maxRecordSize, 5, "Maximum Record Size"));
      // Version 3 widens the length and restart fields and adds security level, cipher suite,
      // compression, the enveloping flag (1 whenever PrepareOutgoing would process the file), the
      // signed-receipt flag and a length-prefixed description.
      if (protocolVersion != 3) {
           packet.a(PadNumber(new nsoftware.core.j2cs.ipe81p(uploadFile).c() / 1024 + 1, 7, "FileLength"));
           packet.a(PadNumber(restartPosition, 9, "Restart Position"));
          }
         else {
           packet.a(PadNumber(new nsoftware.core.j2cs.ipe81p(uploadFile).c() / 1024 + 1, 13, "FileLength"));
           packet.a(PadNumber(new nsoftware.core.j2cs.ipe81p(uploadFile).c() / 1024 + 1, 13, "FileLength"));
           packet.a(PadNumber(restartPosition, 17, "Restart Position"));
           packet.a(PadNumber(securityLevel, 2, "Security Level"));
         if (securityLevel > 0 || signedReceipt) {
          packet.a(PadNumber(cipherSuite, 2, "Security Level"));
         }
         else {
          packet.a("00");
          }
     packet.a(compress ? "1" : "0");
     if (securityLevel == 0 && !compress) {
      packet.a("0");
       }
      else {
        packet.a("1");
        }
     packet.a(signedReceipt ? "Y" : "N");
      packet.a(PadNumber(fileDescription.Length, 3, "Virtual File Description Length"));
      packet.a(fileDescription);
    }
         break;
    case 14:
    packet.a("R");
         break;
    case 9:
    packet.a("C");
    packet.a(PadString("", 2, "Reserved"));
      break;
    // Positive start-file answer '2' with a zero restart position, 17 digits wide in version 3 and
    // 9 otherwise.
    case 6:
       if (protocolVersion == 3) {
        packet.a("2");
      packet.a(PadNumber(0, 17, ""));
      }
    else {
      packet.a("2");
      packet.a(PadNumber(0, 9, ""));
      }
     break;
    case 7:
      packet.a("3");
      packet.a("99");
      packet.a("Y");
     break;
    case 12:
      packet.a("5");
      packet.a(PadNumber(99, 2, ""));
      break;
    case 11:
      packet.a("4");
      packet.a("Y");
     break;
    // End file 'T' with the record and byte counts, wider in version 3.
    case 10:
    if (protocolVersion == 3) {
     packet.a("T");
      packet.a(PadNumber(recordCount, 17, ""));
      packet.a(PadNumber(bytesSent, 17, "Total Sent"));
      }
    else {
     packet.a("T");
      packet.a(PadNumber(recordCount, 9, ""));
      packet.a(PadNumber(bytesSent, 12, "Total Sent"));
      }
    break;
    case 17:
    packet.a("P");
      break;
    // End session 'F' with reason "00"; version 3 adds a zero reason-text length, and only version
    // 0 leaves out the ipe81cg.j terminator.
    case 13:
    if (protocolVersion == 3) {
      packet.a("F");
      packet.a("00");
      packet.a(PadNumber(0, 3, ""));
      packet.a(ipe81cg.j);
      }
    else {
      if (protocolVersion == 0) {
       packet.a("F");
      packet.a("00");
      }
      else {
       packet.a("F");
      packet.a("00");
       packet.a(ipe81cg.j);
          }
      }
     break;
    // End-to-end response 'E'. The name, from version 2 the date and time, and the destination and
    // origin are also collected in signedFields; in version 3 with signed receipts the receipt
    // hash is added, the collection is signed with localReceiptCert, and hash and signature
    // follow, each after a two-byte big-endian length. Otherwise four zero bytes stand for two
    // empty lengths, starting at 1 + 26 + 3 + 8 + 10 + 8 + 25 + 25 = 106.
    case 15:
    ipe81eq signedFields = new ipe81eq();
     packet.a("E");
    string name = PadString(virtualFileName, 26, "Virtual File Name");
    packet.a(name);
    signedFields.b(name);
    if (protocolVersion >= 2) {
     packet.a(PadString("", 3, "Reserved"));
      string date = PadString(virtualFileDate, 8, "Virtual File Date");
     packet.a(date);
     signedFields.b(date);
      string time = PadString(virtualFileTime, 10, "Virtual File Time");
     packet.a(time);
     signedFields.b(time);
    }
    else {
     packet.a(PadString("", 9, "Reserved"));
    packet.a(PadString(virtualFileDate, 6, "Virtual File Date"));
    packet.a(PadString(virtualFileTime, 6, "Virtual File Time"));
    }
    packet.a(PadString("", 8, "User Data"));
      string destination = PadString(serverSFIDCode, 25, "Server SFID Code");
    packet.a(destination);
    signedFields.b(destination);
      string origin = PadString(clientSFIDCode, 25, "Client SFID Code");
    packet.a(origin);
    signedFields.b(origin);
    if (protocolVersion == 3) {
    if (signedReceipt) {
      byte[] hash = ay();
      signedFields.d(hash);
      ipe81g4 signer = new ipe81g4(null, ((ipe81cg)this).x);
      signer.i(false);
      signer.h(signedFields.e());
      signer.b(localReceiptCert);
      signer.f(false);
      signer.bi("includeheaders=false");
      signer.b();
      byte[] signature = signer.s();
      packet.a(hash.Length >> 8 & 255);
      packet.a(hash.Length & 255);
      packet.a(hash);
      packet.a(signature.Length >> 8 & 255);
      packet.a(signature.Length & 255);
      packet.a(signature);
      }
    else {
     packet.a(new byte[4]);
      }
     }
     break;
    case 18:
    packet.a("J");
      break;
  }
  packet.b();
  g(packet.c);
 } catch (System.Exception ex) {
  throw new ipe81dd(678, "Error building packet to send: " + ipe81dd.c(ex));
 }
 if (waitForReply) {
  ao();
   ProcessCommand();
   }
}

 /// <summary>
 /// Left-pads with zeros: 7 at width 5 gives "00007"; a value with more digits than the width
 /// throws error 202 naming the field.
 /// </summary>
 private string PadNumber(long value, int width, string label) {
 string text = "" + value;
 if (text.Length > width) {
  throw new ipe81dd(202, label + " value is too large.");
 }
for (; text.Length < width; ) {
 text = "0" + text;
  }
return text;
 }

 /// <summary>
 /// Right-pads with spaces; a longer value throws error 202. A null value turns into empty text
 /// through the string concatenation, so it is sent as all spaces.
 /// </summary>
 private string PadString(string value, int width, string label) {
 string text = "" + value;
 if (text.Length > width) {
  throw new ipe81dd(202, label + " is too long.  Must be no larger than " + width + " characters.");
 }
for (; text.Length < width; ) {
 text += " ";
  }
return text;
 }

 /// <summary>
 /// Checks the server's session start: the level digit sets protocolVersion (an unknown digit
 /// leaves it), the trimmed SSID code and password must equal the configured server values, and the
 /// server's buffer size replaces exchangeBufferSize. Credit can only go down: with ours 99 and the
 /// server's 50, credit becomes 50, while a higher server credit is error 671.
 /// </summary>
 private void ProcessStartSession() {
 int level = int.Parse(ipe81bl.b(packetBuffer, 1, 1));
 switch (level) {
   case 1:
    protocolVersion = 0;
    break;
   case 2:
    protocolVersion = 1;
    break;
   case 4:
    protocolVersion = 2;
    break;
   case 5:
    protocolVersion = 3;
    break;
  }
 string ssidCode = ipe81bl.b(packetBuffer, 2, 25).Trim();
 if (!serverSSIDCode.Equals(ssidCode)) {
  throw new ipe81dd(672, "Server supplied an invalid SSID code.");
 }
string password = ipe81bl.b(packetBuffer, 27, 8).Trim();
 if (!serverPassword.Equals(password)) {
  throw new ipe81dd(674, "Server supplied an invalid password.");
 }
exchangeBufferSize = int.Parse(ipe81bl.b(packetBuffer, 35, 5));
 int serverCredit = int.Parse(ipe81bl.b(packetBuffer, 44, 3));
 if (credit < serverCredit) {
  throw new ipe81dd(671, "OFTP protocol error.");
 }
credit = serverCredit;
 // In version 3 both sides must agree on secure authentication; the message says which side lacks
 // it.
 if (protocolVersion == 3) {
  bool serverSecureAuthentication = ipe81bl.c(ipe81bl.b(packetBuffer, 47, 1), "Y");
  if (secureAuthentication != serverSecureAuthentication) {
   if (!secureAuthentication) {
    throw new ipe81dd(671, "Server does not support secure authorization.");
   }
  throw new ipe81dd(671, "Server requires secure authorization.");
   }
   string reserved = ipe81bl.b(packetBuffer, 48, 4);
   string serverUserData = ipe81bl.b(packetBuffer, 52, 8);
   string terminator = ipe81bl.b(packetBuffer, 60, 1);
    }
 }

 /// <summary>
 /// Answers an 'A' challenge: the two-byte big-endian length at offsets 1 and 2 sizes the data that
 /// follows, which is decrypted with localAuthCert and returned as 'S'; the server's reply is then
 /// awaited and dispatched.
 /// </summary>
 private void ProcessChallenge() {
 int length = packetBuffer[1] << 8 | packetBuffer[2];
 byte[] challenge = ipe81bl.h(packetBuffer, 3, length);
ipe81g4 decryptor = new ipe81g4(null, ((ipe81cg)this).x);
     decryptor.h(challenge);
 decryptor.b(localAuthCert);
 decryptor.h();
 ipe81gu response = new ipe81gu(true);
 response.a("S");
 response.a(decryptor.s());
 response.b();
 c(response.c);
 ao();
 ProcessCommand();
}

 /// <summary>
 /// Reads the 'H' packet at the offsets SendCommand(5) writes: name at 1, date and time at 30 and
 /// 38 (versions 2 and 3) or 36 and 42, user data 48, destination 56, origin 81, record format 106,
 /// maximum record size 107, then the version-specific tail. Finally the local path is built and
 /// the owner, who receives the localFile array, is told a file is starting.
 /// </summary>
 private void ProcessStartFile() {
 virtualFileName = ipe81bl.b(packetBuffer, 1, 25).Trim();
 if (protocolVersion >= 2) {
  virtualFileDate = ipe81bl.b(packetBuffer, 30, 8);
  virtualFileTime = ipe81bl.b(packetBuffer, 38, 10);
  }
else {
 virtualFileDate = ipe81bl.b(packetBuffer, 36, 6);
 virtualFileTime = ipe81bl.b(packetBuffer, 42, 6);
 }
 string fileUserData = ipe81bl.b(packetBuffer, 48, 8).Trim();
 string destination = ipe81bl.b(packetBuffer, 56, 25).Trim();
 // A file not addressed to clientSFIDCode is refused with '3', reason 02 and no retry; the reply
 // is awaited, the session ended and error 676 raised.
 if (!clientSFIDCode.Equals(destination)) {
  ipe81gu refusal = new ipe81gu(true);
  refusal.a("3");
  refusal.a("02");
  refusal.a("N");
  if (protocolVersion == 3) {
   string reason = "Unexpected destination.";
   refusal.a(PadNumber(reason.Length, 3, "Answer Reason Length"));
   refusal.a(reason);
  }
refusal.b();
  c(refusal.c);
  ao();
  au();
  throw new ipe81dd(676, "Server returned an invalid client SFID code.");
 }
string origin = ipe81bl.b(packetBuffer, 81, 25).Trim();
 if (!serverSFIDCode.Equals(origin)) {
  throw new ipe81dd(673, "Server supplied an invalid SFID code.");
 }
string format = ipe81bl.b(packetBuffer, 106, 1);
 if (format.Equals("U")) {
  recordFormat = 0;
 }
else {
 if (format.Equals("T")) {
  recordFormat = 1;
 }
else {
 if (format.Equals("F")) {
  recordFormat = 2;
 }
else {
 if (format.Equals("V")) {
  recordFormat = 3;
 }
}
 }
 }
if (recordFormat == 2 || recordFormat == 3) {
 recordCount = 0;
}
 maxRecordSize = int.Parse(ipe81bl.b(packetBuffer, 107, 5));
 if (protocolVersion == 3) {
  string fileSize = ipe81bl.b(packetBuffer, 112, 13);
  string originalFileSize = ipe81bl.b(packetBuffer, 125, 13);
  restartPosition = int.Parse(ipe81bl.b(packetBuffer, 138, 17));
  securityLevel = int.Parse(ipe81bl.b(packetBuffer, 155, 2));
  int fileCipherSuite = int.Parse(ipe81bl.b(packetBuffer, 157, 2));
  compress = int.Parse(ipe81bl.b(packetBuffer, 159, 1)) == 1;
  int envelopingFormat = int.Parse(ipe81bl.b(packetBuffer, 160, 1));
  signedReceipt = ipe81bl.c(ipe81bl.b(packetBuffer, 161, 1), "Y");
  int descriptionLength = int.Parse(ipe81bl.b(packetBuffer, 162, 3));
  // The description is bounds-checked before it is read from offset 165.
  if (descriptionLength > 0)
   CheckField(165, descriptionLength);
  fileDescription = descriptionLength > 0 ? ipe81bl.b(packetBuffer, 165, descriptionLength) : ipe81cg.d;
  }
else {
 // Before version 3 the restart position runs from offset 119 to the end of the packet.
 string fileSize = ipe81bl.b(packetBuffer, 112, 7);
 restartPosition = int.Parse(ipe81bl.b(packetBuffer, 119, packetBuffer.Length - 119));
 }
 // The sanitised name from am is appended to downloadDirectory, whose setter keeps a trailing
 // separator.
 localFile[0] = downloadDirectory.Length > 0 ? downloadDirectory + am() : ipe81cg.d;
 // Starts the receipt hash before any data packet so ProcessDataPacket can feed it.
 if (signedReceipt)
  aa();
 this.a(1, localFile, virtualFileName, ReceivedFileTimestamp());
}

    /// <summary>
    /// Keeps only letters, digits and . _ - % $ # @ , ; from virtualFileName, so "AB/C 1.txt" gives
    /// "ABC1.txt"; a name with none of these gives an empty string.
    /// </summary>
    public string am() {
        string result = "";
        for (int i = 0; i < virtualFileName.Length; i++) {
            char c = virtualFileName[i];
            if (c == '.' || c == '_' || c == '-' || c == '%' || c == '$' || c == '#' || c == '@' || c == ',' || c == ';') {
                result = result + c;
            }
            else if (char.IsLetterOrDigit(c)) {
                result = result + c;
            }
        }
        return result;
    }

 private void ProcessStartFilePositive() {
 string answer = ipe81bl.b(packetBuffer, 1, packetBuffer.Length - 2);
}

 /// <summary>
 /// Turns a '3' answer into an exception on every path: reason code at 1 (two digits), retry flag
 /// at 3 and, in version 3, a text length at 4 with text from 7. Version 3 text, when present, is
 /// reported as is; otherwise a retry flag other than "y" maps known codes to messages, and unknown
 /// codes or a retry request get the generic message.
 /// </summary>
 private void ProcessStartFileNegative() {
 int reasonCode = int.Parse(ipe81bl.b(packetBuffer, 1, 2));
 string retryLater = ipe81bl.b(packetBuffer, 3, 1);
 if (protocolVersion == 3) {
  int reasonLength = int.Parse(ipe81bl.b(packetBuffer, 4, 3));
  if (reasonLength > 0) {
   CheckField(7, reasonLength);
   string reason = reasonLength > 0 ? ipe81bl.b(packetBuffer, 7, reasonLength) : ipe81cg.d;
    throw new ipe81dd(671, reasonCode + ": " + reason);
        }
      }
 if (!ipe81bl.c(retryLater, "y")) {
 switch (reasonCode) {
  case 1:
    throw new ipe81dd(671, "Invalid filename.");
  case 2:
    throw new ipe81dd(671, "Invalid destination.");
  case 3:
    throw new ipe81dd(671, "Invalid origin.");
  case 4:
    throw new ipe81dd(671, "Invalid storage record format not supported.");
  case 5:
    throw new ipe81dd(671, "Maximum record length not supported.");
  case 6:
    throw new ipe81dd(671, "File size too big.");
  case 10:
    throw new ipe81dd(671, "Invalid record count.");
  case 11:
    throw new ipe81dd(671, "Invalid byte count.");
  case 12:
    throw new ipe81dd(671, "Access method failure.");
  case 13:
    throw new ipe81dd(671, "Duplicate file.");
  case 14:
    throw new ipe81dd(671, "File direction refused.");
  }
 }
 throw new ipe81dd(671, reasonCode + ": Start file refused" + (ipe81bl.c(retryLater, "y") ? ", retry later." : "."));
 }

 /// <summary>
 /// A '4' answer with 'Y' at offset 1 sends the 'R' request, which also waits for and dispatches
 /// the server's reply.
 /// </summary>
 private void ProcessChangeDirection() {
 string answer = ipe81bl.b(packetBuffer, 1, 1);
 if (answer.Equals("Y")) {
  SendCommand(14);
 }
}

 /// <summary>
 /// Reads an 'E' packet and reports it to the owner; in version 3 the hash from offset 108 must
 /// equal this side's receipt hash from ay, and the signature after it is checked against
 /// peerReceiptCert. A hash mismatch is error 682, and CheckField guards each length before use.
 /// </summary>
 private void ProcessEndToEndResponse() {
 string name = ipe81bl.b(packetBuffer, 1, 25).Trim();
 string date;
 string time = "";
 if (protocolVersion >= 2) {
  date = ipe81bl.b(packetBuffer, 30, 8);
  time = ipe81bl.b(packetBuffer, 38, 10);
  }
else {
 date = ipe81bl.b(packetBuffer, 36, 6);
 time = ipe81bl.b(packetBuffer, 42, 6);
 }
 string responseUserData = ipe81bl.b(packetBuffer, 48, 8).Trim();
 string destination = ipe81bl.b(packetBuffer, 56, 25).Trim();
 string origin = ipe81bl.b(packetBuffer, 81, 25).Trim();
 this.a(name, FormatTimestamp(date, time), responseUserData, destination, origin, "", 0, "");
 if (protocolVersion == 3)
  CheckField(106, 2);
 if (protocolVersion == 3 && packetBuffer[107] != 0) {
  int hashLength = packetBuffer[106] << 8 | packetBuffer[107];
  CheckField(108, hashLength);
  byte[] hash = ipe81bl.h(packetBuffer, 108, hashLength);
  int position = 108 + hashLength;
  CheckField(position, 2);
  int signatureLength = packetBuffer[position] << 8 | packetBuffer[position + 1];
  CheckField(position + 2, signatureLength);
  byte[] signature = ipe81bl.h(packetBuffer, position + 2, signatureLength);
  if (!ipe81ea.a(hash, ay())) {
   throw new ipe81dd(682, "Invalid hash.");
    }
  ipe81g4 verifier = new ipe81g4(null, ((ipe81cg)this).x);
  verifier.i(false);
  verifier.h(signature);
  ((ipe81g8)verifier).a(peerReceiptCert);
  verifier.f();
  }
 }

 /// <summary>
 /// Reads an 'N' packet at its own offsets, reports it with time and date joined, checks the
 /// optional hash and signature right after the reason text as ProcessEndToEndResponse does, and
 /// throws a message for each listed reason code; an unlisted code returns normally.
 /// </summary>
 private void ProcessNegativeEndResponse() {
 string name = ipe81bl.b(packetBuffer, 1, 25).Trim();
 string date = ipe81bl.b(packetBuffer, 33, 8);
 string time = ipe81bl.b(packetBuffer, 41, 10);
 string destination = ipe81bl.b(packetBuffer, 51, 25).Trim();
 string origin = ipe81bl.b(packetBuffer, 76, 25).Trim();
 string creator = ipe81bl.b(packetBuffer, 101, 25).Trim();
 int reasonCode = int.Parse(ipe81bl.b(packetBuffer, 126, 2));
 int reasonLength = int.Parse(ipe81bl.b(packetBuffer, 128, 3));
 CheckField(131, reasonLength);
 string reason = ipe81bl.b(packetBuffer, 131, reasonLength);
 this.a(name, time + date, "", destination, origin, creator, reasonCode, reason);
 if (protocolVersion == 3)
  CheckField(131 + reasonLength, 2);
 if (protocolVersion == 3 && packetBuffer[131 + reasonLength + 1] != 0) {
  int position = 131 + reasonLength;
  int hashLength = packetBuffer[position] << 8 | packetBuffer[position + 1];
  CheckField(position + 2, hashLength);
  byte[] hash = ipe81bl.h(packetBuffer, position + 2, hashLength);
  position += 2 + hashLength;
  CheckField(position, 2);
  int signatureLength = packetBuffer[position] << 8 | packetBuffer[position + 1];
  CheckField(position + 2, signatureLength);
  byte[] signature = ipe81bl.h(packetBuffer, position + 2, signatureLength);
  if (!ipe81ea.a(hash, ay())) {
   throw new ipe81dd(682, "Invalid hash.");
    }
  ipe81g4 verifier = new ipe81g4(null, ((ipe81cg)this).x);
  verifier.i(false);
  verifier.h(signature);
  ((ipe81g8)verifier).a(peerReceiptCert);
  verifier.f();
  }
 switch (reasonCode) {
  case 3:
    throw new ipe81dd(671, "User code not known");
  case 4:
    throw new ipe81dd(671, "Invalid password");
  case 9:
    throw new ipe81dd(671, "Unspecified reason");
  case 11:
    throw new ipe81dd(671, "Invalid file name");
  case 12:
    throw new ipe81dd(671, "Invalid destination");
  case 13:
    throw new ipe81dd(671, "Invalid origin");
  case 14:
    throw new ipe81dd(671, "Invalid storage record format.");
  case 15:
    throw new ipe81dd(671, "Maximum record length not supported.");
  case 16:
    throw new ipe81dd(671, "File size too big.");
  case 20:
    throw new ipe81dd(671, "Invalid record count.");
  case 21:
    throw new ipe81dd(671, "Invalid byte count.");
  case 22:
    throw new ipe81dd(671, "Access method failure.");
  case 23:
    throw new ipe81dd(671, "Duplicate file.");
  case 24:
    throw new ipe81dd(671, "File direction refused.");
  case 25:
    throw new ipe81dd(671, "Cipher suite not supported.");
  case 26:
    throw new ipe81dd(671, "Encrypted file not allowed.");
  case 27:
    throw new ipe81dd(671, "Unencrypted file not allowed.");
  case 28:
    throw new ipe81dd(671, "Compression not allowed.");
  case 29:
    throw new ipe81dd(671, "Signed file not allowed.");
  case 30:
    throw new ipe81dd(671, "Unsigned file not allowed");
  case 31:
    throw new ipe81dd(671, "File signature not valid.");
  case 32:
    throw new ipe81dd(671, "File decompression failed.");
  case 33:
    throw new ipe81dd(671, "File decryption failed.");
  case 34:
    throw new ipe81dd(671, "File processing failed.");
  case 35:
    throw new ipe81dd(671, "Not delivered to recipient.");
  case 36:
    throw new ipe81dd(671, "Not acknowledged by recipient.");
  case 50:
    throw new ipe81dd(671, "Transmission stopped by the operator.");
  case 90:
    throw new ipe81dd(671, "File size incompatible with recipient's protocol version.");
  case 99:
    throw new ipe81dd(671, "Unspecified reason.");
  }
 }

 /// <summary>
 /// Reads an end-session packet: reason code at 1 and, in version 3, a text length at 3 with text
 /// from 6. Each listed code throws, 9 with code 201 so RunOperation runs its c(false, true) step;
 /// an unlisted code only stops the file wait.
 /// </summary>
 private void ProcessEndSession() {
 int reasonCode = int.Parse(ipe81bl.b(packetBuffer, 1, 2));
 if (protocolVersion == 3) {
  int reasonLength = int.Parse(ipe81bl.b(packetBuffer, 3, 3));
  CheckField(6, reasonLength);
  string reason = ipe81bl.b(packetBuffer, 6, reasonLength);
  }
 switch (reasonCode) {
   case 1:
    throw new ipe81dd(671, "Command not recognized.");
   case 2:
    throw new ipe81dd(671, "Protocol violation.");
   case 3:
    throw new ipe81dd(675, "Invalid client SSID code.");
   case 4:
    throw new ipe81dd(677, "Invalid client password.");
   case 5:
    throw new ipe81dd(671, "Local site emergency close down.");
   case 6:
    throw new ipe81dd(671, "Command contained invalid data.");
   case 7:
    throw new ipe81dd(671, "Exchange Buffer size error.");
   case 8:
    throw new ipe81dd(671, "Resources not available.");
   case 9:
    throw new ipe81dd(201, "Timeout.");
   case 10:
    throw new ipe81dd(671, "Mode or capabilities incompatible.");
   case 11:
    throw new ipe81dd(671, "Invalid challenge response.");
   case 12:
    throw new ipe81dd(671, "Secure authentication requirements incompatible");
   case 99:
    throw new ipe81dd(671, "Unspecified OFTP protocol error.");
  }
  waitingForFiles = false;
 }

 /// <summary>
 /// Throws unless length bytes from offset lie inside packetBuffer; written as offset &gt; Length -
 /// length so a large length cannot overflow. With a 100-byte buffer, offset 95 and length 6 fail
 /// because 95 &gt; 94.
 /// </summary>
 private void CheckField(int offset, int length) {
 if (offset < 0 || length < 0 || offset > packetBuffer.Length - length) {
  throw new ipe81dd(671, "OFTP protocol error.");
 }
 }

 /// <summary>
 /// Takes the low six bits of the header byte: 191 gives 63.
 /// </summary>
 private static int SubrecordLength(byte[] header) {
 short value = (short)(header[0] & 255);
 return (byte)(value & 63);
 }

 /// <summary>
 /// Handles a 'D' packet by walking its subrecords from offset 1, each a header byte with a six-bit
 /// length and that many bytes, hashing and writing each. For unprocessed fixed or variable records
 /// an end-of-record bit adds a line break when appendLineBreaks is set and counts a record. After
 /// credit packets a 'C' credit packet is sent and the count restarts.
 /// </summary>
 private void ProcessDataPacket() {
// The overwrite check runs only while the output is not yet open, so only on the first data packet
// of a file.
if (outputStream == null && !overwrite && localFile[0].Length > 0) {
  if (new nsoftware.core.j2cs.ipe81p(localFile[0]).j()) {
  throw new ipe81dd(681, "Local file exists and overwrite is set to false.");
  }
    }
 receivedPacketCount++;
 int position = 1;
 while (position < packetBuffer.Length) {
  int length = SubrecordLength(ipe81bl.h(packetBuffer, position, 1));
   position++;
  CheckField(position, length);
  if (signedReceipt) {
    b(packetBuffer, position, length);
    }
  WriteReceivedData(packetBuffer, position, length);
    position += length;
  // packetBuffer[position - length - 1] is the header byte of the subrecord just written, since
  // position has already moved past its data.
  if ((securityLevel == 0 && !compress) && (recordFormat == 2 || recordFormat == 3) && (packetBuffer[position - length - 1] & 128) != 0) {
    if (appendLineBreaks) {
    WriteReceivedData(ipe81cg.l, 0, 2);
    }
    recordCount++;
    }
 }
if (receivedPacketCount >= credit) {
 try {
  ipe81gu creditPacket = new ipe81gu(true);
  creditPacket.a("C");
   creditPacket.a(PadString("", 2, "Reserved"));
   creditPacket.b();
  c(creditPacket.c);
  receivedPacketCount = 0;
  } catch (System.Exception) {
  throw new ipe81dd(678, "Error sending packet.");
  }
 }
 }

 /// <summary>
 /// Runs when 'T' arrives: closes the output, decodes the .tmp copy into localFile[0], reports the
 /// byte count and ends the wait in ac. Any failure while closing or decoding becomes error 679.
 /// </summary>
 private void ProcessEndFile() {
 try {
  fileReceived = true;
 if (outputStream != null) {
     outputStream.d3();
     }
 outputStream = null;
 DecodeFile(localFile[0], localFile[0] + ".tmp");
 }
catch (System.Exception) {
 throw new ipe81dd(679, "Error reading files specified.");
}
a(1, bytesReceived);
waitingForFiles = false;
ipe81id.a(((ipe81cg)this).x);
}

/// <summary>
/// Undoes PrepareOutgoing in reverse: decrypt (levels 1 and 3), decompress, verify the signature
/// (levels 2 and 3), then rebuild variable records or rename the last file to target. Each stage
/// writes target plus a suffix and deletes its source. With level 0 and no compression nothing
/// runs, matching WriteReceivedData writing straight to the target.
/// </summary>
private string DecodeFile(string target, string source) {
 try {
  if (securityLevel == 1 || securityLevel == 3) {
   ipe81g4 decryptor = new ipe81g4(null, new object());
   decryptor.b(localDecryptCert);
   decryptor.ch(source, target + ".decrypted");
        new nsoftware.core.j2cs.ipe81p(source).l();
   source = target + ".decrypted";
   }
if (compress) {
    nsoftware.core.j2cs.ipe81b input = new nsoftware.core.j2cs.ipe81b(source);
    nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(target + ".decompressed");
      nsoftware.core.j2cs.ipe81c decompressor = new CompressedDataReader(input, "");
     int count = 0;
     byte[] chunk = new byte[65536];
     while ((count = decompressor.fj(chunk, 0, chunk.Length)) > 0) {
    output.d1(chunk, 0, count);
     }
     decompressor.d3();
     input.d3();
     output.d3();
     new nsoftware.core.j2cs.ipe81p(source).l();
    source = target + ".decompressed";
    }
if (securityLevel == 2 || securityLevel == 3) {
   nsoftware.core.j2cs.ipe81b input = new nsoftware.core.j2cs.ipe81b(source);
      nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(target + ".verified");
    ipe81g4 verifier = new ipe81g4(null, new object());
    ((ipe81g8)verifier).a(peerSignCert);
    verifier.a((nsoftware.core.j2cs.ipe81c)input);
    verifier.b((nsoftware.core.j2cs.ipe81c)output);
    verifier.f();
     input.d3();
     output.d3();
     new nsoftware.core.j2cs.ipe81p(source).l();
    source = target + ".verified";
    }
if (!(securityLevel == 0 && !compress)) {
 if (recordFormat == 3) {
   nsoftware.core.j2cs.ipe81b input = new nsoftware.core.j2cs.ipe81b(source);
      nsoftware.core.j2cs.ipe81k output = new nsoftware.core.j2cs.ipe81k(target);
      recordCount = 0;
   // Reads each two-byte big-endian length and that many bytes: 0, 5 and "hello" give the record
   // "hello", followed by a line break when appendLineBreaks is set. A missing length byte or a
   // short record ends the loop.
   while (true) {
       int high = input.fi();
        int low = input.fi();
      if (high == -1 || low == -1)
      break;
      int length = high << 8 | low;
       byte[] record = new byte[length];
      int read = input.dx(record);
      if (read < record.Length)
      break;
      output.d0(record);
      if (appendLineBreaks) {
    output.d0(ipe81cg.l);
       }
     }
     input.d3();
     output.d3();
     new nsoftware.core.j2cs.ipe81p(source).l();
    }
else {
  new nsoftware.core.j2cs.ipe81p(source).a(new nsoftware.core.j2cs.ipe81p(target));
  }
}
 } catch (System.Exception) {
  throw new ipe81dd(679, "Error reading files specified.");
 }
 return target;
 }

/// <summary>
/// Opens the output on the first chunk of a file, adding .tmp when the data still needs decoding,
/// and resets bytesReceived. The owner sees every chunk even when no local path is set, and then
/// nothing is written.
/// </summary>
private void WriteReceivedData(byte[] data, int offset, int length) {
 try {
   if (outputStream == null && localFile[0].Length > 0) {
   bytesReceived = 0;
   string path = localFile[0];
   if (!(securityLevel == 0 && !compress)) {
       path += ".tmp";
    }
    outputStream = new nsoftware.core.j2cs.ipe81k(path);
     }
  bytesReceived += length;
  a(1, bytesReceived, data, offset, length);
     if (outputStream != null) {
   outputStream.d1(data, offset, length);
     }
 } catch (System.Exception) {
  throw new ipe81dd(679, "Error reading files specified.");
 }
 }

 /// <summary>
 /// Rebuilds packets from the incoming stream in two states. State 0 collects the 4-byte header,
 /// whose bytes 1 to 3 are read by ipe81bl.e as the total length including the header, so a length
 /// of 104 gives a 100-byte packetBuffer. State 1 fills packetBuffer, handles 'D' and 'T' at once,
 /// then clears awaitingResponse so ao returns; p gets the bytes still needed.
 /// </summary>
 public override void e4(byte[] data, bool last) {
 try {
  switch (readState) {
   case 0:
    nsoftware.core.j2cs.ipe81o.a(data, 0, lengthHeader, headerBytesRead, data.Length);
     headerBytesRead += data.Length;
    if (headerBytesRead < lengthHeader.Length) {
    p(lengthHeader.Length - headerBytesRead);
     }
else {
   readState = 1;
    int length = ipe81bl.e(lengthHeader, 1, 3);
    // A length no larger than the header leaves no body, so it is a protocol error.
    if (length <= headerBytesRead) {
     throw new ipe81dd(671, "OFTP protocol error.");
    }
    packetBuffer = new byte[length - headerBytesRead];
   p(length - headerBytesRead);
   packetBytesRead = 0;
   }
   break;
  case 1:
   nsoftware.core.j2cs.ipe81o.a(data, 0, packetBuffer, packetBytesRead, data.Length);
    packetBytesRead += data.Length;
   if (packetBytesRead < packetBuffer.Length) {
   p(packetBuffer.Length - packetBytesRead);
    }
    else {
   if (packetBuffer[0] == 68) {
     ProcessDataPacket();
    }
    else {
      if (packetBuffer[0] == 84) {
      ProcessEndFile();
     }
    }
    p(4);
    readState = 0;
     headerBytesRead = 0;
     awaitingResponse = false;
   }
   break;
  }
 } catch (System.Exception ex) {
  // Failures go to ee rather than back to the reader, with other exceptions wrapped as ipe81dd.
  ee(ex is ipe81dd ? (ipe81dd)ex : new ipe81dd(ex));
 }
 ipe81id.a(((ipe81cg)this).x);
}

/// <summary>
/// Starts a fresh receipt hash; b feeds it data bytes and ay returns the digest that is signed or
/// compared in the end-to-end response.
/// </summary>
protected internal void aa() {
 receiptHash = new ipe81ke();
 try {
  receiptHash.c();
 } catch (System.Exception ex) {
  throw new ipe81dd(220, "Unknown crypto error: " + ipe81dd.c(ex));
 }
}

protected internal void b(byte[] data, int offset, int length) {
 receiptHash.a(data, offset, length);
}

protected internal byte[] ay() {
 return receiptHash.d();
}

/// <summary>
/// Each forwarding method from here passes its event to the owner only when one is set and u holds
/// no pending error.
/// </summary>
public virtual void a(string A_0, string A_1, string A_2, string A_3, string A_4, string A_5, int A_6, string A_7) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7);
 }
}

public override void e8(int code, string text) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(code, text);
 }
}

public virtual void a(int direction, long bytes) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(direction, bytes);
 }
}

public override void eh(string text) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(text);
 }
}

public override void ed(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(A_0, A_1, A_2, A_3, A_4);
 }
}

public virtual void a(int direction, string[] files, string virtualName, string timestamp) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(direction, files, virtualName, timestamp);
 }
}

public override void e6(int direction, long bytes, byte[] text) {
 if (((ipe81cg)this).u == null && owner != null) {
  owner.a(direction, bytes, text);
 }
}
    /// <summary>
    /// Body of the last complete incoming packet without its 4-byte header; byte 0 is the command
    /// letter.
    /// </summary>
    private byte[] packetBuffer = ipe81cg.la;
    private byte[] lengthHeader = new byte[4];
    private int packetBytesRead = 0;
    private int headerBytesRead = 0;
    private int readState = 0;
    private int currentOperation = 0;
    private int localCertSelector = 0;
    /// <summary>
    /// Packets per window before a wait or a credit packet; lowered to the server's value at
    /// session start.
    /// </summary>
    private int credit = 99;
    private int connectionType = 0;
    private int cipherSuite = 0;
    /// <summary>
    /// Largest packet size; replaced by the server's value at session start.
    /// </summary>
    private int exchangeBufferSize = 2048;
    private int packetCount = 1;
    private int peerCertSelector = 0;
    private int securityLevel = 0;
    private int protocolVersion = 0;
    private bool appendLineBreaks = true;
    private bool compress = false;
    private bool overwrite = false;
    private bool waitingForFiles = false;
    private bool fileReceived = false;
    private bool sendNegativeResponse = false;
    private bool signedReceipt = false;
    private bool secureAuthentication = false;
    private bool awaitingResponse = false;
    private string clientPassword = "";
    private string clientSFIDCode = "";
    private string clientSSIDCode = "";
    private string processedFile = "";
    private string restartSupported = "Y";
    private string serverPassword = "";
    private string serverSFIDCode = "";
    private string serverSSIDCode = "";
    private string virtualFileDate = "";
    private string virtualFileName = "";
    private string virtualFileTime = "";
    private string tempPath = "";
    private string downloadDirectory = ".\\";
    /// <summary>
    /// A one-element array so the owner's start-of-file handler, which receives the array itself,
    /// can change the local path.
    /// </summary>
    private string[] localFile = new string[1];
    private string userData = "";
    private ipe81eq outgoingBuffer = new ipe81eq();
    private string fileDescription = "";
    private string uploadFile = "";
    private string uploadVirtualFileName = "";
    /// <summary>
    /// Data packets received since the last credit packet or start file.
    /// </summary>
    private int receivedPacketCount = 0;
    private int maxRecordSize = 0;
    private int recordCount = 0;
    private int restartPosition = 0;
    private int recordFormat = 0;
    private long bytesSent = 0L;
    private long bytesReceived = 0L;
    private nsoftware.core.j2cs.ipe81k outputStream = null;
    private ipe81i localDecryptCert = null;
    private ipe81i localReceiptCert = null;
    private ipe81i localSignCert = null;
    private ipe81i localAuthCert = null;
    private ipe81i peerEncryptCert = null;
    private ipe81i peerSignCert = null;
    private ipe81i peerReceiptCert = null;
    private ipe81i peerAuthCert = null;
    private ipe81c5 fileDate = null;
    private ipe81ke receiptHash = null;
    private ipe81av owner = null;
    private static bool usesForwardSlash = '/' == nsoftware.core.j2cs.ipe81p.a();
}
}
