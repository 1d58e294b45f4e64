using System;

namespace nsoftware.core {
  // Root of every engine: the sync root shared with the owning component, the pending error,
  // configuration requests, the error event and disposal.
  internal abstract class ipe81cg : IDisposable {
    public static readonly string d = "";
    public static readonly string g = "\r\n";
    public static readonly byte[] la = new byte[0];
    public static readonly byte[] l = new byte[] { 13, 10 };
    public static readonly byte[] j = new byte[] { 13 };
    public static readonly byte[] k = new byte[] { 10 };
    public static readonly byte[] m = new byte[] { 13, 10, 13, 10 };

    protected internal object x = null;
    protected internal ipe81dd u = null;
    protected internal bool w = false;
    // Converts between the text of the protocols and the bytes on the wire.
    protected internal TextCodec t = new TextCodec();

    public ipe81cg(object context) {
      x = context != null ? context : this;
    }

    // True only in a runtime build that carries its own licence; this library is not one, so
    // every component checks its runtime key.
    public static bool b() {
      return false;
    }

    public void f(object syncRoot) {
      x = syncRoot != null ? syncRoot : this;
    }

    public object d2() {
      return x;
    }

    // Reports an error through the Error event without throwing it.
    public void f(ipe81dd error) {
      if (error != null) {
        e8(error.a(), error.b());
      }
    }

    // Records an error for the caller waiting on this engine; null clears it. The first error
    // is kept until it is raised.
    public virtual void ee(Exception error) {
      if (error == null) {
        u = null;
      }
      else if (u == null) {
        u = error is ipe81dd ? (ipe81dd)error : new ipe81dd(error);
      }
    }

    public virtual void e8(int code, string description) {
    }

    // Config: "name=value" sets a setting, "name" queries it.
    public string bi(string configuration) {
      string result = ez(new ipe81dn(configuration));
      return result == null ? d : result;
    }

    // Data of the given direction (0 sent, 1 received) passed the connection.
    internal void a(int direction, byte[] data, int offset, int count) {
      q(count);
    }

    internal virtual void q(int count) {
    }

    protected internal virtual string ez(ipe81dn setting) {
      return d;
    }

    public void Dispose() {
      cr(true);
      GC.SuppressFinalize(this);
    }

    public virtual void cr(bool disposing) {
      w = true;
    }
  }
}
