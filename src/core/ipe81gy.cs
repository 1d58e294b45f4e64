/*
 * Captures the current ASP.NET request. The constructor calls e(), which reads the request headers
 * and exactly Content-Length bytes of body. Afterwards d() returns the headers rebuilt as "Name:
 * value" CRLF lines and c() returns the body bytes. The header collection is used only inside e()
 * and is set to null at the end of a successful call.
 */
namespace nsoftware.core {
using nsoftware.core.j2cs;
using System.Collections.Specialized;
using System.Web;
using System;

internal class ipe81gy {   
  
private HttpContext currentContext() {
  HttpContext context=null;
  context=HttpContext.Current;
  return context;
}

private string headerText="";

private byte[] body=new byte[0];

private NameValueCollection headers=null;

public ipe81gy() {
  e();
}

public String d() {
  return headerText;
}

public byte[] c() {
  return body;
}

private void buildHeaderText() {
  headerText="";
  String[] keys=headers.AllKeys;
  for(int i=0;i<keys.Length;i++) {
    String key=(String)keys[i];
    headerText+=key+": "+headers.Get(key)+"\r\n";
  }
}

/// <summary>
/// For the request lookup, a missing header gives "" because concatenating null yields "".
/// Otherwise the name is looked up in headerText through ipe81ew.a.
/// </summary>
private String header(String name,bool fromRequest) {
  if(fromRequest)
    return ""+headers.Get(name);
  return ipe81ew.a(headerText,name);
}

       
public void e() {
  HttpContext context=currentContext();
  if(context==null)
    throw new ipe81dd(704,"There is not a current HTTP Context.");
  try {
    HttpRequest request=context.Request;

    // Unvalidated: Mono validates request headers, which AS2 Message-Ids ("<abc@host>") fail.
    headers=request.Unvalidated.Headers;
    String lengthText=header("Content-Length",true);
    if(lengthText.Equals("")) {
      throw new ipe81dd(702,"Invalid HTTP headers: no Content-Length.");
    }
    int length=0;
    try {
      length=int.Parse(lengthText);
    }
    catch ( Exception ) {
      throw new ipe81dd(702,"Invalid HTTP headers: Invalid Content-Length.");
    }
    if(length<0) {
      throw new ipe81dd(702,"Invalid HTTP headers: Invalid Content-Length.");
    }
    System.IO.Stream stream=request.InputStream;
    System.IO.MemoryStream received=new System.IO.MemoryStream();
    byte[] chunk=new byte[8192];
    int total=0;
    int count=0;
    // Each read asks for at most the bytes still owed; for example, length 10000 reads 8192 and
    // then 1808. A zero-byte read ends the loop early, and the check below turns that into error
    // 703.
    while((total<length && ((count=stream.Read(chunk,0,Math.Min(chunk.Length,length-total)))>0))) {
      received.Write(chunk,0,count);
      total+=count;
    }
    if(total!=length) {
      throw new ipe81dd(703,"Error reading HTTP message body.");
    }
    body=received.ToArray();
    buildHeaderText();
  }
  catch ( System.Exception x ) {
    if(x is ipe81dd)
      throw (ipe81dd)x;
    throw new ipe81dd(703,ipe81dd.c(x));
  }
  headers=null;
}

}}
