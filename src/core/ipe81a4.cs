/*
 * Carries one asynchronous read: the caller's callback and buffer, with Start and End bounding the
 * requested window and Position advancing as bytes are copied in.
 */
using System;

namespace nsoftware.core {
  internal class ipe81a4:ipe81dt {

  internal System.AsyncCallback Callback;

  internal byte[] Buffer;

  internal int Start;

  internal int Position;

  internal int End;
    
   
   
  internal ipe81a4(object state) : base(state) {
    }
  
   
   
  internal ipe81a4(System.AsyncCallback callback, object state, byte[] buffer, int offset, int count) : base(state) {
        Callback = callback;
        Buffer = buffer;
        Start = Position = offset;
        End = offset + count;
    }

  }

}
