using System;
using System.Net;
using System.Net.Sockets;

namespace nsoftware.core {
  // Socket wrapper: the connection classes call the socket through these virtuals, so a class
  // that stands between them and the socket (the TLS session ipe81hg, the trace wrapper TracedSocket,
  // the scripted socket ipe81gc) overrides only what it changes. b is the socket underneath.
  internal class ipe81eg {
    protected internal Socket b = null;

    // Takes a Socket, or the socket under another wrapper.
    public ipe81eg(object socket) {
      b = socket is ipe81eg ? ((ipe81eg)socket).b : (Socket)socket;
    }

    // A socket created for the connection, with its blocking mode.
    public ipe81eg(object socket, bool blocking) : this(socket) {
      b.Blocking = blocking;
    }

    // Bind.
    public virtual void c6(EndPoint localEP) {
      b.Bind(localEP);
    }

    // Shutdown.
    public virtual void c7(SocketShutdown how) {
      dn(how);
    }

    // Close.
    public virtual void c8() {
      @do();
    }

    public virtual object c9(SocketOptionLevel optionLevel, SocketOptionName optionName) {
      return b.GetSocketOption(optionLevel, optionName);
    }

    // The local end point, or null when the socket has none yet.
    public virtual EndPoint da() {
      return b.LocalEndPoint;
    }

    // Poll.
    public virtual bool db(int microSeconds, SelectMode mode) {
      return b.Poll(microSeconds, mode);
    }

    public virtual void dc(SocketOptionLevel optionLevel, SocketOptionName optionName, int optionValue) {
      b.SetSocketOption(optionLevel, optionName, optionValue);
    }

    // Blocking.
    public virtual bool dd() {
      return b.Blocking;
    }

    public virtual void de(bool value) {
      b.Blocking = value;
    }

    // Connect.
    public virtual void df(EndPoint remoteEP) {
      b.Connect(remoteEP);
    }

    // BeginConnect.
    public virtual IAsyncResult dg(EndPoint remoteEP, AsyncCallback callback, object state) {
      return b.BeginConnect(remoteEP, callback, state);
    }

    // BeginReceive.
    public virtual IAsyncResult dh(byte[] buffer, int offset, int size, SocketFlags flags, AsyncCallback callback, object state) {
      return b.BeginReceive(buffer, offset, size, flags, callback, state);
    }

    // EndReceive.
    public virtual int di(IAsyncResult result) {
      return b.EndReceive(result);
    }

    // Connected.
    public virtual bool dj() {
      return b != null && b.Connected;
    }

    // Send.
    public virtual int dk(byte[] buffer, int offset, int size, SocketFlags flags) {
      return b.Send(buffer, offset, size, flags);
    }

    public virtual void dl(SocketOptionLevel optionLevel, SocketOptionName optionName, object optionValue) {
      b.SetSocketOption(optionLevel, optionName, optionValue);
    }

    // EndConnect.
    public virtual void dm(IAsyncResult result) {
      b.EndConnect(result);
    }

    protected virtual void dn(SocketShutdown how) {
      b.Shutdown(how);
    }

    protected virtual void @do() {
      b.Close();
    }
  }
}
