using System;
using System.Net;
using System.Net.Sockets;

namespace nsoftware.core {
  // A socket traced by SocketTrace: the calls go to the socket a, the data sent and received also to
  // the trace.
  internal class TracedSocket : ipe81eg {
    /// <summary>
    /// Every call goes straight to a. Only dh, di and dk add tracing.
    /// </summary>
    internal ipe81eg a;
    private SocketTrace trace;

    public TracedSocket(ipe81eg socket, SocketTrace trace) : base(socket) {
      a = socket;
      this.trace = trace;
    }

    public override void c6(EndPoint localEP) { a.c6(localEP); }
    public override void c7(SocketShutdown how) { a.c7(how); }
    public override void c8() { a.c8(); }
    public override object c9(SocketOptionLevel optionLevel, SocketOptionName optionName) { return a.c9(optionLevel, optionName); }
    public override EndPoint da() { return a.da(); }
    public override bool db(int microSeconds, SelectMode mode) { return a.db(microSeconds, mode); }
    public override void dc(SocketOptionLevel optionLevel, SocketOptionName optionName, int optionValue) { a.dc(optionLevel, optionName, optionValue); }
    public override bool dd() { return a.dd(); }
    public override void de(bool value) { a.de(value); }
    public override void df(EndPoint remoteEP) { a.df(remoteEP); }
    public override IAsyncResult dg(EndPoint remoteEP, AsyncCallback callback, object state) { return a.dg(remoteEP, callback, state); }
    public override bool dj() { return a.dj(); }
    public override void dl(SocketOptionLevel optionLevel, SocketOptionName optionName, object optionValue) { a.dl(optionLevel, optionName, optionValue); }
    public override void dm(IAsyncResult result) { a.dm(result); }

    /// <summary>
    /// dh stores the buffer and offset so that di can trace the received bytes once the receive
    /// ends. There is one slot only, so two overlapping receives share it.
    /// </summary>
    private byte[] receiveBuffer;
    private int receiveOffset;

    public override IAsyncResult dh(byte[] buffer, int offset, int size, SocketFlags flags, AsyncCallback callback, object state) {
      receiveBuffer = buffer;
      receiveOffset = offset;
      return a.dh(buffer, offset, size, flags, callback, state);
    }

    public override int di(IAsyncResult result) {
      int count = a.di(result);
      // Only positive counts are traced, with "<" for received data. A count of 0 is returned
      // without a trace.
      if (count > 0) trace.a("<", receiveBuffer, receiveOffset, count);
      return count;
    }

    public override int dk(byte[] buffer, int offset, int size, SocketFlags flags) {
      int count = a.dk(buffer, offset, size, flags);
      // Traced after the send returns, with ">" and only the count the socket reports as sent.
      if (count > 0) trace.a(">", buffer, offset, count);
      return count;
    }
  }
}
