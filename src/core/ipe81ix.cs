/*
 * Drives an AS3 exchange through one client, asg, and forwards most settings, queries, certificate
 * calls and events to it. The constructor makes this object asg's listener and changes the base
 * header names to AS3-From, AS3-To and AS3-Version. j() points asg at a remote name and a local
 * .as3 file from anq, calls asg.i(), and builds amk from asg.cl(). m() writes anr's two parts into
 * a .as3-mdn file, then hands it to asg with the remote name and calls asg.ao().
 */
namespace nsoftware.core {
using nsoftware.core.j2cs;
using System;

internal class ipe81ix : ipe81db, ipe81g1, ipe81cc {

  internal ipe81cl asg=null;
  private bool transferring=false;
  private bool abortRequested=false;
  /// <summary>
  /// Set by j() when ano is non-empty; d4() reports it and d7() resets it.
  /// </summary>
  private bool tempFilesUsed=false;

  //event interfaces
  private ipe81j1 events=null;

  public ipe81ix(Object listener,Object state) : base(new ipe81di(),state) {
    if(listener is ipe81j1)
      events=(ipe81j1)listener;

    asg=new ipe81cl(this,state);
    // Exceptions from the initial asg settings are ignored, so construction still completes.
    try {
      asg.d(true);
      asg.d(2);
    }
    catch (ipe81dd) {
    }
    bz="AS3-From";
    b0="AS3-To";
    b1="AS3-Version";
  }

  protected internal override bool d4()
  {
    return tempFilesUsed;
  }

  public override void d5(String value) {
    asg.u(value);
  }
  public override String d6() {
    return asg.v();
  }

  public void n(String value) {
    anl=value;
  }

  /// <summary>
  /// fileName must be non-empty. When ano is set, anq is reset, bound to this, and tempFilesUsed is
  /// set; the local .as3 name comes from anq either way.
  /// </summary>
  public void j(String fileName) {
  String localFile;
  if(fileName.Equals("")) {
    throw new ipe81dd(1001,"You must set the request filename first.");
  }
  asg.n(fileName);
  if(!ano.Equals("")) {
    anq.c();
    anq.b(this);
    tempFilesUsed = true;
  }

  localFile=anq.a(".as3");
  asg.am(localFile);
  asg.i();
  try {
    amk=new ipe81b(asg.cl());
  }
  catch (System.IO.IOException) {
    throw new ipe81dd(305,"Could not read file.");
  }
  bv=new nsoftware.core.j2cs.ipe81g();
  bf();
}

  public override void d7() {
    base.d7();
    tempFilesUsed=false;
  }

  public void m(String remoteFile) {
    if(remoteFile.Equals("")) {
      throw new ipe81dd(903,"You must specify a remote file.");
    }

    // anq is replaced with a fresh ipe81ap("") bound to this, unless anq.d() is true or ano is
    // empty.
    if(!(anq.d() || ano.Equals(""))) {
      anq=new ipe81ap("");
      anq.b(this);
    }
    String fileName="";

    ipe81k writer=null;
    try {
      fileName = anq.a(".as3-mdn");
      writer = new ipe81k(fileName);
      byte[] bytes=ipe81bl.e(anr.c());
      writer.d1(bytes,0,bytes.Length);
      // The file holds anr.c() converted by ipe81bl.e, then ipe81cg.l, then anr.h().
      writer.d1(ipe81cg.l,0,ipe81cg.l.Length);
      bytes=anr.h();
      writer.d1(bytes,0,bytes.Length);
    }
    catch (System.IO.IOException) {
      throw new ipe81dd(304,"Could not write file.");
    }
    finally {
      // Close errors are ignored so that they cannot replace an exception already thrown from the
      // write.
      try {
        if(writer!=null) {
          writer.d3();
        }
      }
      catch (System.IO.IOException) {
      }
    }
    // These checks run after the file is written, so a failure here skips the ipe81p call below.
    if(av()==null || av().Equals("")) {
      throw new ipe81dd(1002,"A response was not requested or MDNTo was not specified.");
    }
    if(!asg.bf()) {
      throw new ipe81dd(0,"You must connect before.");
    }
    asg.am(fileName);
    asg.n(remoteFile);
    asg.ao();

    if(!anq.d()) 
      new ipe81p(fileName).l();

  }

  public String b() {
    return bn();
  }

  public String m() {
    return bc();
  }

  public void a(String value) {
    t(value);
  }

  
  public void d8(String name,int code,String text) {
    if(events!=null) {
      events.a(name,code,text);
    }
  }

  public override void e8(int code,String text) {
    if(events!=null) {
      events.a(code,text);
    }
  }

  public String l() {
    return ax();
  }

  public String z() {
    return bb();
  }

  public void i(String value) {
    asg.k(value);
  }

  /// <summary>
  /// q() and c() both set asg's remote name before the query, and that name stays set for later asg
  /// calls.
  /// </summary>
  public long q(String remoteFile) {
    asg.n(remoteFile);
    return asg.ah();
  }

  public String c(String remoteFile)
  {
    asg.n(remoteFile);
    return asg.w();
  }

  public String a() {
    return asg.cn();
  }

  public String d() {
    return asg.an();
  }

  public void p(String value) {
    asg.r(value);
  }

  public void c() {
    if(transferring) {
      abortRequested=true;
    }
    else
      asg.g();
  }

  public void e(String value) {
    asg.m(value);
  }

  public void o(String remoteFile) {
    asg.n(remoteFile);
    asg.ag();
  }

  public void k(String remoteFile) {
    asg.n(remoteFile);
    asg.al();
  }

  public void w() {
      asg.m();
  }

  public void k() {
    asg.ad();
  }

  /// <summary>
  /// SignatureType and EncryptionType are answered here only when read. Every other option,
  /// including those two when written, goes to asg.ez.
  /// </summary>
  protected internal override String ez(ipe81dn config) {
    if(config.a("SignatureType") && config.c()) {
      return be();
    }
    else if(config.a("EncryptionType") && config.c()) {
      return a4();
    }
    else if(config.a("UseIPv6")) {
      return asg.ez(config);
    }
    else return asg.ez(config);
  } 


  internal override void d9() {
    asg.d9();
  }



  
  //General Wrapper Methods - Client Side
  public bool u() {
    return asg.bf();
  }

  public void b(bool value) {
    asg.c(value);
  }

  public String e() {
    return asg.y();
  }

  public void s(String value) {
    asg.j(value);
  }

  public String h() {
    return asg.k();
  }

  public void l(String value) {
    asg.q(value);
  }

  public String i() {
    return asg.c5();
  }

  public void r(String value) {
    asg.an(value);
  }

  public int j() {
    return asg.bo();
  }

  public void b(int value) {
    asg.j(value);
  }
  

  //Event Wrapper Methods
  public void ea(String name,String text,bool isDirectory,long size,String time) {
    if(events!=null) {
      events.a(name,text,isDirectory,size,time);
    }
  }


  
  public void e7(int direction)  {
    if(events!=null) {
      events.a(direction);
    }
  }

  public void eb(int code,String text)  {
    if(events!=null) {
      events.b(code,text);
    }
  }

  public void e5(int direction)  {
    if(events!=null) {
      events.b(direction);
    }
  }

  public void ec(int direction,long bytesTransferred,int percentDone,byte[] text)  {
    if(events!=null) {
      events.a(direction,bytesTransferred,percentDone,text);
    }
  }

  public void eh(String message) {
    if(events!=null) {
      events.a(message);
    }
  }

  public void ed(byte[] certEncoded,String certSubject,String certIssuer,String status,bool[] accept) {
    if(events!=null) {
      events.a(certEncoded,certSubject,certIssuer,status,accept);
    }
  }
  //End Event Wrapper Methods



  public void a(ipe81bj value) {
    if(asg!=null) {
      asg.a(value);
    }
  }  

  public ipe81bj y() {
    return asg.bh();
  }

  /// <summary>
  /// Same asg.d(bool) setting the constructor sets to true.
  /// </summary>
  public void a(bool value) {
    if(asg!=null) {
      asg.d(value);
    }
  }  

  public bool g() {
    return asg.am();
  }

  /// <summary>
  /// These certificate calls behave like ipe81du's but act on asg alone.
  /// </summary>
  public void a(ipe81i certificate) {
  ((ipe81g6)asg).c(certificate);
}

public ipe81i x() {
  return asg.bg();
}

public void b(ipe81i certificate) {
  asg.cv(certificate);
}

public ipe81i a9() {
  return asg.cu();
}


public ipe81i s() {
  return asg.bp();
}

public int f() {
  return asg.be();
}

public void a(int value) {
  ((ipe81g6)asg).i(value);
}

}}
