using System;
using System.IO;

namespace nsoftware.core {
  // Socket trace set by SocketTraceParams: "file[;option...]". The data a connection sends and
  // receives is written to the file (TracedSocket); each data connection of an FTP transfer gets a
  // file of its own, the name with ".DATA<n>" before its extension (ipe81i7).
  internal class SocketTrace : IDisposable {
    // The parameters: the file name, then the options.
    internal string[] g;
    // Number of data connections traced so far.
    internal int abx = 0;
    private StreamWriter writer = null;

    public SocketTrace(string parameters) {
      g = ipe81bl.a(parameters, ";", true);
    }

    // True when the trace replays a recorded conversation instead of using the network: no TLS is
    // negotiated then.
    internal bool a() {
      return false;
    }

    // The socket the connection uses: the given one, traced.
    internal ipe81eg a(ipe81eg socket) {
      return new TracedSocket(socket, this);
    }

    // Writes one entry: the direction (">" sent, "<" received) and the data.
    internal void a(string direction, byte[] data, int offset, int count) {
      lock (this) {
        if (writer == null) {
          writer = new StreamWriter(new FileStream(g[0], FileMode.Append, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(28591));
          writer.AutoFlush = true;
        }
        writer.Write(direction + " " + count + "\r\n");
        writer.Write(ipe81bl.b(data, offset, count));
        writer.Write("\r\n");
      }
    }

    public void Dispose() {
      lock (this) {
        if (writer != null) {
          writer.Close();
          writer = null;
        }
      }
    }
  }
}
