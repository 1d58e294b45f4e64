/*
 * Sends a message over SMTP and reads mail through POP, using one POP client (pop) and one SMTP
 * client (smtp) that both get this object as their listener and the same state. Sending runs
 * through aa(), which serializes the message into messageData and passes sender, recipient,
 * subject, Message-Id, extra headers and body to smtp. z() calls aa(), then configureSmtp(), then
 * smtp.j(), and records results on ark when it is set. ez() routes named options to fields and
 * clients, and the InSitu options fill arl before k() runs a full send from a test case. Most
 * other public methods forward to pop or smtp, and callbacks relay to events.
 */
namespace nsoftware.core {
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using nsoftware.core.j2cs;
using System.IO;
using System.Text;
using System.Web;


internal class ipe81du:ipe81ew,ipe81br,ipe81kh,ipe81cc {



private ipe81ex pop=null;
private ipe81ef smtp=null;
/// <summary>
/// Filled by aa() only when aqg is "*"; at() returns it in that case once it is non-empty.
/// </summary>
private string generatedMessageId="";
/// <summary>
/// Null unless the constructor's listener is an ipe81c9; every callback checks it before
/// forwarding, so without one they do nothing.
/// </summary>
private ipe81c9 events=null;

/// <summary>
/// Serialized message written by aa() and read again by z() and writeRequestLog().
/// </summary>
private byte[] messageData=ipe81cg.la;

//InSitu vars
private string inSituEmail="";
/// <summary>
/// Set by the InSitu-* options in ez() and copied into arl only when InSitu-File is handled, so
/// they must be set before it.
/// </summary>
private string inSituMailServer="";
private string inSituCert="";
private string inSituCertPassword="";
private string inSituCertSubject="";
/// <summary>
/// Fallback server name: configureSmtp() uses it when o is empty, and j() uses it when n is empty.
/// </summary>
public string arx="";
public string ary="";
public string arz="";
/// <summary>
/// POP server override; empty means arx is used.
/// </summary>
public string n="";
/// <summary>
/// SMTP server override; empty means arx is used.
/// </summary>
public string o="";
/// <summary>
/// SMTP user and password (p, q); configureSmtp() passes each one only when it is non-empty.
/// </summary>
public string p="";
public string q="";
/// <summary>
/// Standard POP3 and SMTP ports (110 and 25); they are applied to the clients in j() and
/// configureSmtp().
/// </summary>
public int asa=110;
public int asb=25;

/// <summary>
/// Both clients are built with this object as listener; any exception from the two i(3) calls is
/// swallowed, so construction still completes.
/// </summary>
public ipe81du(object listener,object state)
  :base(new ipe81di(),state){
  pop=new ipe81ex(this,state);
  smtp=new ipe81ef(this,state);
  try {
    pop.i(3);
    smtp.i(3);
  }
  catch ( Exception ) {
  }

  if(listener is ipe81c9)
    events=(ipe81c9)listener;
}     

protected internal override void du()
{
  base.am="";
  base.an="";
  aqn="";
  base.du();
}

//************************ Sender Code
public void s() {
    // pop.u() runs first; the ipe81at passed to a() and the values stored in ary and arz are then
    // read from pop.
    pop.u();
    a(new ipe81at(pop.m(),pop.w()));

    ary=pop.l();
    arz=pop.aa();
}

/// <summary>
/// Writes to the .log stream: From, To, subject, smtp's Message-Id in angle brackets, a note, then
/// the raw messageData. aa() calls it only when apx.d() is true.
/// </summary>
private void writeRequestLog() {
  apx.a(".log","---BEGIN REQUEST---\r\n");
  apx.a(".log","From: "+ary+"\r\n");
  apx.a(".log","To: "+arz+"\r\n");
  apx.a(".log","Subject: "+ak()+"\r\n");
  apx.a(".log","Message-Id: <"+smtp.i()+">\r\n");
  apx.a(".log","<Note: this is not the complete list of SMTP headers.>");
  apx.a(".log","\r\n\r\n");
  apx.a(".log",messageData);
  apx.a(".log","\r\n---END REQUEST---\r\n");
}


protected internal override String ar() {
  return ary;
}

protected internal override String @as() {
  return arz;
}

public void ac() {
  bool signing=(al()!=null);
  bool encrypting=(a5()!=null && !au().Equals(""));
  bool singleMode=(a7()==1);
  bool signedReceiptRequested=(!apt.Equals("") && a6().ToLower().IndexOf("signed-receipt-protocol")!=-1);
}

/// <summary>
/// The server is o when it is set, otherwise arx, and the port is always asb. smtp.s and smtp.t are
/// not called when p or q is empty.
/// </summary>
private void configureSmtp() {
  bool empty=o.Equals("");
  if(!empty) {
    smtp.j(o);
  } else {
    smtp.j(arx);
  }

  smtp.g(asb);

  empty=p.Equals("");
  if(!empty) {
    smtp.s(p);
  }

  empty=q.Equals("");
  if(!empty) {
    smtp.t(q);
  }
}

/// <summary>
/// The order is needed: aa() must fill smtp and messageData before smtp.j(). When ark is set, arb
/// receives aqs plus CRLF, followed by the message bytes, and arc starts empty.
/// </summary>
public void z() {
  aa();

  configureSmtp();

  if(ark!=null) {
    arb=new ipe81eq();

    arb.d(Encoding.ASCII.GetBytes(aqs+"\r\n"));
    arb.d(messageData);
  }

  arc=new ipe81eq();
  ipe81dd error=null;
  // Any ipe81dd from smtp.j() is held until finally has passed ark.y.a (and ark.y.c, if present)
  // to a(). With ark set, the error text is also passed with ark.ac, and then the same exception
  // is rethrown.
  try {
    smtp.j();
  }
  catch(ipe81dd x) {
    error=x;
  }
  finally {
    if(ark!=null) {
      a("",ark.y.a,false);
      if(ark.y.c!=null) {
        a("",(ipe81ks)ark.y.c,false);
      }
    }
    if(error!=null) {
      if(ark!=null) {
        String message=error.b();
        a(message,ark.ac,false);
      }
      throw error;
    }
  }
}

/// <summary>
/// Builds the message with aa() before smtp.r(value). Unlike z(), it does not call configureSmtp().
/// </summary>
public void e(String value) {
  aa();
  smtp.r(value);
}

/// <summary>
/// Applies the server settings before smtp.p(value) but does not build the message.
/// </summary>
public void c(String value) {
  configureSmtp();
  smtp.p(value);
}


/// <summary>
/// aqq is set true before d(buffer) serializes the message, so messageData reflects that state.
/// </summary>
public void aa() {
  try {
    ac();
    aqq=true;
    j2cs.ipe81d buffer= new j2cs.ipe81d();
    d(buffer);
    messageData=buffer.c();

    smtp.v(ary);
    smtp.n(arz);
    smtp.x(ak());
    String messageId="";
    // With aqg "*", an id is built from MessageIds.a(this) and ary and saved so at() can report
    // it. Any other aqg value is sent as given.
    if(aqg.Equals("*")) {
      messageId=MessageIds.a(MessageIds.a(this),ary);
      generatedMessageId=messageId;
    }
    else {
      messageId=aqg;
    }
    smtp.y(messageId);

    String headers="";
    // A Content-Type line is added only when base.m is empty and bx() is not, and aqs follows it.
    // For example, bx() "text/plain" and aqs "X: 1\r\n" give "Content-Type: text/plain\r\nX:
    // 1\r\n".
    if(base.m.Equals("") && !bx().Equals("")) {
      headers="Content-Type: "+bx()+"\r\n";
    }
    headers+=aqs;

    smtp.q(headers);
    smtp.a(messageData);
    if(apx.d())
      writeRequestLog();
  }
  catch ( ipe81dd x ) {
    // The failure is appended to aqm and, when apx.d() is true, to .log and .err; the same
    // exception is then rethrown to the caller.
    aqm=aqm+"[AS1Sender] ERROR: "+x.b()+"\r\n";
    if(apx.d()) {
      apx.a(".log","\r\n\r\nFAILURE: "+x.b());
      apx.a(".err","FAILURE: "+x.b());
    }
    throw x;
  }
}

public override void e8(int code,String text) {
  if(events!=null)
    events.b(code,text);
}

public void d8(String name,int code,String text) {
  if(events!=null) 
    events.a(name,code,text);
}

public void al(String from) {
  ary=from;
}

public String bc() {
  return ary;
}

public void a(String to) {
  arz=to;
}

public String w() {
  return arz;
}


/// <summary>
/// Each branch matches one option name. When config.c() is true, it returns the current value as
/// text; otherwise it stores the value from config and returns "". Unmatched names go to base.ez.
/// </summary>
protected internal override String ez(ipe81dn config) {
    if(config.a("AcceptAnyServerCert") || config.a("AcceptAnySSLServerCert")) {
      // Reading returns ipe81cg.d followed by pop.cv(). Writing sets pop and smtp from the same
      // config.e() value.
      if(config.c()) 
        return ipe81cg.d+pop.cv();
      pop.p(config.e());
      smtp.p(config.e());
      return "";
    }
    else if(config.a("SMTPPort")) {
      if(config.c()) 
        return ""+asb;
      // asb is read by configureSmtp(), so a new port takes effect at the next send.
      asb=config.b();     
      return "";
    }
    else if(config.a("POPPort")) {
      if(config.c()) 
        return ""+asa;
      // asa is read in j() when the POP connection is set up.
      asa=config.b();     
      return "";
    }
    else if(config.a("SMTPServer")) {
      if(config.c()) 
        return ""+o;
      o=config.g();     
      return "";
    }
    else if(config.a("POPServer")) {
      if(config.c()) 
        return ""+n;
      n=config.g();     
      return "";
    }
    else if(config.a("SMTPUser")) {
      if(config.c()) 
        return ""+p;
      p=config.g();     
      return "";
    }
    else if(config.a("SMTPPassword")) {
      if(config.c()) 
        return ""+q;
      q=config.g();     
      return "";
    }
    else if(config.a("SMTPAuthMechanism")) {
      if(config.c()) 
        return ""+smtp.ck();
      smtp.n(config.b());     
      return "";
    }
    else if(config.a("extraRecipientCert")) {
      if(config.c()) 
        return ""+aqe;
      // Builds an ipe81i of kind Path from the option text, with the last two arguments empty.
      aqe=new ipe81i(ipe81i.m.Path,config.g(),"","");     
      return "";
    }
    else if(config.a("")) {
      if(config.c()) 
        return ""+smtp.be();
      smtp.i(config.b());     
      return "";
    }
    else if(config.a("DetachedSignature")) {
      if(config.c()) 
        return ""+app;
      app=config.e();
      return "";
    }
    else if(config.a("InSitu-Email")) {
      inSituEmail=config.g();
    }
    else if(config.a("InSitu-MailServer")) {
      inSituMailServer=config.g();
    }
    else if(config.a("InSitu-Cert")) {
      inSituCert=config.g();
    }
    else if(config.a("InSitu-CertSubject")) {
      inSituCertSubject=config.g();
    }
    else if(config.a("InSitu-CertPassword")) {
      inSituCertPassword=config.g();
    }
    else if(config.a("InSitu-File")) {
      // A new InSitu is created each time: it receives ard through arg and the collected InSitu
      // fields, then arl.d gets the option value and arl.ben is appended to aqm.
      arl=new InSitu();
      arl.f(ard);
      arl.q(are);
      arl.n(arf);
      arl.c(arj);
      arl.i(arh);
      arl.j(ari);
      arl.s(arg);
      //AS1:
      arl.t(inSituEmail);
      arl.l(inSituMailServer);
      arl.g(inSituCert);
      arl.r(inSituCertPassword);
      arl.o(inSituCertSubject);

      arl.d(config.g());
      aqm+="[AS2Sender, InSitu] -- InSitu log info from parsing test: \r\n"+arl.ben;
    }
    else if(config.a("InSitu-Start")) {
      // Throws unless InSitu-File has already set arl; otherwise returns k()'s result text.
      aqm+="[AS1Sender, InSitu] Starting InSitu test.";
      if(arl==null) {
        throw new ipe81dd(0,"InSituInfo is null.");
      }
      return k();
    }
    else return base.ez(config);

    return "";
}



//************************ email wrapper methods
public String u() {
  return pop.i();
}

public int c() {
  return pop.g();
}

public String f() {
  return pop.j();
}

public String l() {
  return pop.aa();
}

public String m() {
  return pop.m();
}

/// <summary>
/// pop.ac() follows pop.c(index) only when pop.bf() is true.
/// </summary>
public void a(int index) {
  pop.c(index);
  if(pop.bf()) 
    pop.ac();
}

public int ab() {
  return pop.z();
}

public String g() {
  return pop.af();
}

public int e() {
  return pop.k();
}

public String y() {
  return pop.ad();
}

public String d() {
  return pop.y();
}

public String x() {
  return pop.l();
}

public String ad() {
  return pop.x();
}



/// <summary>
/// Before any send, or when aqg is not "*", this returns aqg. After aa() with aqg "*", it returns
/// the generated id.
/// </summary>
public override String at() {
  if(!aqg.Equals("*") || generatedMessageId.Length<=0)
    return aqg;
  return generatedMessageId;
}


public void s(String value) {
  pop.c(value);
}

public String an() {
  return pop.s();
}

public void r(String value) {
  pop.i(value);
}

public String am() {
  return pop.h();
}

/// <summary>
/// Uses server n (else arx) and port asa. After pop.ab(), a count above zero from pop.g() leads to
/// pop.c(count) and then pop.ac(); for example, count 3 calls pop.c(3).
/// </summary>
public void j() {
  bool empty=n.Equals("");
  if(!empty) {
    pop.e(n);
  }
  else {
    pop.e(arx);
  }
  pop.d(asa);

  pop.ab();
  int count=pop.g();
  if(count>0) {
    pop.c(count);
    pop.ac();
  }
}

public void bi() {
  pop.bi();
}

public bool bf() {
  return pop.bf();
}

public void c(bool value) {
   ((ipe81g6)pop).c(value);
}

public void h() {
  pop.ag();
}

public String i() {
  return arx;
}
public void i(String value) {
  arx=value;
}

/// <summary>
/// The flag goes to base and then to each client that is not null.
/// </summary>
public override void dw(bool value) {
  base.dw(value);
  if(pop!=null)
    pop.dw(value);
  if(smtp!=null)
    smtp.dw(value);
}


public void au(String name,String value) {
  if(events!=null)
    events.a(name,value);
}

public void av(int code,String text,int status) {
}

public void aw(String text) {
}

public void ax(int code,String text) {
  if(events!=null)
    events.a(code,text);
}

public void ay(int direction,long bytesTransferred,int percentDone) {
  if(events!=null)
    events.a(bytesTransferred);
}

public override void bd(int direction,long bytesTransferred,int percentDone,byte[] text) {
  if(events!=null)
    events.a(bytesTransferred);
}

public void az(int direction,long bytesTransferred,int percentDone,byte[] text,bool endOfMessage) {
  if(events!=null)
    events.a(bytesTransferred);
}

public override void eh(String message) {
  if(events!=null)
    events.a(message);
}

public override void ed(byte[] certEncoded,String certSubject,String certIssuer,String status,bool[] accept) {
  if(events!=null)
    events.a(certEncoded,certSubject,certIssuer,status,accept);
}




/// <summary>
/// Sets the value on both clients. bh() reads it back from pop when pop exists, else from smtp.
/// </summary>
public void a(ipe81bj value) {
  if(pop!=null) {
    pop.a(value);
  }
  if(smtp!=null) {
    ((ipe81g6)smtp).a(value);
  }
} 

public ipe81bj bh() {
  if(pop!=null)
    return pop.bh();
  else if(smtp!=null)
    return smtp.bh();
  else
    return null;
}


/// <summary>
/// The same certificate goes to both clients, but bg() reads it back from pop only.
/// </summary>
public void c(ipe81i certificate) {
  ((ipe81g6)pop).c(certificate);
  ((ipe81g6)smtp).c(certificate);
}

public ipe81i bg() {
  return pop.bg();
}

/// <summary>
/// Both clients receive the certificate, while ae() reads it back from pop.
/// </summary>
public void a(ipe81i certificate) {
  smtp.cv(certificate);
  pop.cv(certificate);
}

public ipe81i ae() {
  return pop.cu();
}

public ipe81i bp() {
  return pop.bp();
}


public int be() {
  return pop.be();
}

/// <summary>
/// Sets both clients, but be() reads the value from pop only.
/// </summary>
public void i(int value) {
  pop.i(value);
  smtp.i(value);
}

/// <summary>
/// Passes pop.aa() (via l()) and pop.l() (via x()) to d().
/// </summary>
protected internal override ipe81gf a0() {
  return d(l(),x());
}

/// <summary>
/// The first v entry, prefixed with arl.bea, and the first w entry fill the message. Any further v
/// entries become attachments, and then sender, recipient, server and certificates are set from arl
/// and the test case's flags.
/// </summary>
public String k() {

  try {
    ipe81gf testCase=arl.g();
    if(testCase==null)
      throw new Exception("No test case!");
    ipe81j message=a9();
    message.b(arl.bea+(String)testCase.v[0]);
    message.c((String)testCase.w[0]);
    if(testCase.v.Count>1) {
      for(int index=1;index<testCase.v.Count;index++) {
        ipe81im attachment=new ipe81im(arl.bea+(String)testCase.v[index]);
        ah().Add(attachment);
      }
    }
    al(arl.bee);
    this.a(testCase.g);
    apy=arl.bed;
    aqm+="[InSitu.cs] Performing test. AS1From: "+bc()+"; AS1To = "+w()+"\r\n";
    this.i(arl.bef);

    if(testCase.j) b(1);

    if(testCase.k) {
      ipe81i certificate = new ipe81i(ipe81i.m.Certificate,arl.beg,arl.bei,arl.beh);
      e(certificate);
    }

    // When testCase.l is false, the setting is cleared through ad(""); when it is true, the file
    // testCase.o under arl.bdz is loaded.
    if(!testCase.l) {
      ad("");
    }
    else
      b(new ipe81i(System.IO.Path.Combine(arl.bdz,testCase.o)));

    // Only when testCase.r is set: w() gets the sender from bc(), and testCase.s chooses between
    // t("") and loading testCase.q under arl.bdz.
    if(testCase.r) {
      w(bc());
      if(!testCase.s) {
        t("");
      }
      else
        d(new ipe81i(System.IO.Path.Combine(arl.bdz,testCase.q)));
    }
    aqm+="[InSitu.cs] Set all InSitu configuration.";
    a(testCase);
    a(arl);
  }
  catch (Exception x) {
    // Setup errors are returned as text that includes aqm, instead of being thrown.
    return ( " ERROR: "+x.Message+"; \r\nDebug Info: "+aqm);
  }
  try {
    // z() runs only after setup succeeds. Success returns "OK", and a failure is reported as a
    // string.
    z();
    aqm+="[InSitu.cs] InSitu test was successful.";
    return ("OK");
  }
  catch (Exception x) {
    return ("[InSitu.cs] ERROR in InSitu: "+bi("debuginfo")+" - "+x.Message);
  }
}

}}
