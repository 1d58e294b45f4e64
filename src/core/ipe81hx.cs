namespace nsoftware.core {
using nsoftware.core.j2cs;
using System;

// The AS3 sender: the AS2 sender's message (ipe81ew) written as a file, headers and body, to an
// FTP server through its own FTP client, which also fetches the MDN file the partner leaves there.
internal class ipe81hx : ipe81ew, ipe81g1, ipe81cc {

  internal ipe81cl asg=null;

  //event interfaces
  private ipe81hw events=null;

  public ipe81hx(Object listener,Object state) : base(new ipe81di(),state) {
    if(listener is ipe81hw)
      events=(ipe81hw)listener;

    asg=new ipe81cl(this,state);
    try {
      asg.d(true);
      asg.d(2);
    }
    catch (ipe81dd) {
    }
  }

  protected internal override void du() {
    base.am="AS3-From";
    base.an="AS3-To";
    aqn="AS3-Version";
    base.du();
  }

  //AS3 identity
  public void k(String value) {
    v(value);
  }

  public String i() {
    return ag();
  }

  public void l(String value) {
    ab(value);
  }

  public String e() {
    return ao();
  }

  public void e(String value) {
    aa(value);
  }

  public String a() {
    return aw();
  }

  //Send: the message headers, an empty line and the body, uploaded as one file.
  public void j(String remoteFile) {
    if(remoteFile.Equals("")) {
      throw new ipe81dd(903,"You must specify a remote file.");
    }
    ipe81c fileStream=a4();
    ipe81c sendStream=null;
    try {
      d(fileStream);
      sendStream=c(fileStream);
      fileStream=null;

      nsoftware.core.j2cs.ipe81d message=new nsoftware.core.j2cs.ipe81d();
      String headers="Content-Length: "+sendStream.fh()+"\r\n";
      if(!bx().Equals("")) {
        headers+="Content-Type: "+bx()+"\r\n";
      }
      headers+=aqs;
      message.d0(ipe81bl.e(headers));
      message.d0(ipe81cg.l);
      byte[] buffer=new byte[4096];
      int ret=0;
      while((ret=sendStream.fj(buffer,0,buffer.Length))>0) {
        message.d1(buffer,0,ret);
      }

      asg.n(remoteFile);
      asg.b(new ipe81f(message.c()));
      asg.ao();
      if(ah("status")) {
        apx.a(".log","\r\nTransmission was successful.\r\n");
      }
    }
    catch (ipe81dd x) {
      aqm=aqm+"[AS3Sender] ERROR: "+x.b()+"\r\n";
      if(ah("status")) {
        apx.a(".log","\r\n\r\nFAILURE: "+x.b());
      }
      if(ah("errors")) {
        apx.a(".err","FAILURE: "+x.b());
      }
      throw x;
    }
    catch (System.IO.IOException) {
      throw new ipe81dd(703,"Error processing EDI data.");
    }
    finally {
      if(fileStream!=null) {
        try {
          fileStream.d3();
        }
        catch (System.IO.IOException) {
        }
      }
      if(sendStream!=null) {
        try {
          sendStream.d3();
        }
        catch (System.IO.IOException) {
        }
      }
      if(aqx!=null) {
        aqx.l();
        aqx=null;
      }
    }
  }

  //ReadReceipt: the MDN file is its headers, an empty line and its body.
  public void n(String remoteFile) {
    if(remoteFile.Equals("")) {
      throw new ipe81dd(903,"You must specify a remote file.");
    }
    nsoftware.core.j2cs.ipe81d receipt=new nsoftware.core.j2cs.ipe81d();
    asg.n(remoteFile);
    asg.a(receipt);
    asg.i();
    byte[] data=receipt.c();
    String text=nsoftware.core.j2cs.ipe81i.a(data);
    int end=text.IndexOf("\r\n\r\n");
    if(end==-1) {
      throw new ipe81dd(611,"Message was not a valid Message Disposition Notification.");
    }
    a(new ipe81at(ipe81bl.a(text,0,end+2),ipe81bl.h(data,end+4,data.Length-end-4)));
  }

  protected internal override String ez(ipe81dn config) {
    if(config.a("LogOptions") || config.a("SignatureAlgorithm") || config.a("BinarySignature") || config.a("AcceptAnySignerCert")
        || config.a("DebugInfo") || config.a("EncodeToTempDir") || config.a("UseCryptoAPI") || config.a("Subject")) {
      return base.ez(config);
    }
    return asg.ez(config);
  }

  internal override void d9() {
    asg.d9();
  }

  //General Wrapper Methods - Client Side
  public void d() {
    asg.m();
  }

  public void h() {
    asg.ad();
  }

  public void c() {
    asg.g();
  }

  public void p(String remoteFile) {
    asg.m(remoteFile);
  }

  public void c(String remoteFile) {
    asg.n(remoteFile);
    asg.ah();
  }

  public void o(String remoteFile) {
    asg.n(remoteFile);
    asg.w();
  }

  public void q(String remoteFile) {
    asg.n(remoteFile);
    asg.ag();
  }

  public void i(String remoteFile) {
    asg.n(remoteFile);
    asg.al();
  }

  public void m(String value) {
    asg.k(value);
  }

  public String b() {
    return asg.cn();
  }

  public bool bf() {
    return asg.bf();
  }

  public void c(bool value) {
    asg.c(value);
  }

  public void an(String value) {
    asg.an(value);
  }

  public String g() {
    return asg.c5();
  }

  public void j(int value) {
    asg.j(value);
  }

  public int bo() {
    return asg.bo();
  }

  public void s(String value) {
    asg.j(value);
  }

  public String an() {
    return asg.y();
  }

  public void r(String value) {
    asg.q(value);
  }

  public String am() {
    return asg.k();
  }

  public void a(String value) {
    asg.r(value);
  }

  public String k() {
    return asg.an();
  }

  public void a(bool value) {
    asg.d(value);
  }

  public bool f() {
    return asg.am();
  }

  public void i(int value) {
    ((ipe81g6)asg).i(value);
  }

  public int be() {
    return asg.be();
  }

  public void a(ipe81i certificate) {
    asg.cv(certificate);
  }

  public ipe81i j() {
    return asg.cu();
  }

  public void c(ipe81i certificate) {
    ((ipe81g6)asg).c(certificate);
  }

  public ipe81i bg() {
    return asg.bg();
  }

  public ipe81i bp() {
    return asg.bp();
  }

  public void a(ipe81bj value) {
    asg.a(value);
  }

  public ipe81bj bh() {
    return asg.bh();
  }

  public void u(String value) {
    asg.u(value);
  }

  public String v() {
    return asg.v();
  }

  //Event Wrapper Methods
  public void d8(String name,int code,String text) {
    if(events!=null) {
      events.a(name,code,text);
    }
  }

  public void ea(String name,String text,bool isDirectory,long size,String time) {
    if(events!=null) {
      events.a(name,text,isDirectory,size,time);
    }
  }

  public override void e8(int code,String text) {
    if(events!=null) {
      events.a(code,text);
    }
  }

  public override void e5(int direction) {
    if(events!=null) {
      events.b(direction);
    }
  }

  public void ec(int direction,long bytesTransferred,int percentDone,byte[] text) {
    if(events!=null) {
      events.a(direction,bytesTransferred,percentDone,text);
    }
  }

  public override void e7(int direction) {
    if(events!=null) {
      events.a(direction);
    }
  }

  public void eb(int code,String text) {
    if(events!=null) {
      events.b(code,text);
    }
  }

  public override void eh(String message) {
    if(events!=null) {
      events.a(message);
    }
  }

  public override void ed(byte[] certEncoded,String certSubject,String certIssuer,String status,bool[] accept) {
    if(events!=null) {
      events.a(certEncoded,certSubject,certIssuer,status,accept);
    }
  }
  //End Event Wrapper Methods

}}
