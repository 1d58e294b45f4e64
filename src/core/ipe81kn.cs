namespace nsoftware.core {
using System;
using nsoftware.core.j2cs;

internal class ipe81kn {
private bool isWhitespace(byte value) {
   return (value==(byte)'\n' || value==(byte)'\r' || value==' ' || value=='\t');
}

public String asf="";

public byte[] b=null;

public ipe81kn(byte[] data) {
   int start=0;	
   //Find start of headers - first non-whitespace character
   while (isWhitespace(data[start])) {
     start++;
   }
   //Now find index of the end of the headers.
   bool found=false;	
   int end=start;
   while(!found) {
     if(data[end]=='\r' && data[end+2]=='\r' && 
        data[end+1]=='\n' && data[end+3]=='\n') {
       found=true;
     }
     else
       end++;
   }
   asf=ipe81bl.b(data,start,end-start);
   b=new byte[data.Length-end-4];
   j2cs.ipe81o.a(data,end+4,b,0,b.Length);
}

}}
