using System.Net.Sockets;

namespace nsoftware.core {
  // The TCP connection of a TCP client: its events go to the client.
  internal class TcpClientConnection : TcpConnection {
    /// <summary>
    /// Kept typed as ipe81g6 so the overrides can reach its event methods. The base class is given
    /// the same object.
    /// </summary>
    private ipe81g6 client;

    internal TcpClientConnection(ipe81g6 client, Socket acceptedSocket, object context) : base(client, acceptedSocket, context) {
      this.client = client;
    }

    /// <summary>
    /// Each Fire method passes its event on to the client unchanged. The error object is handed
    /// over as it came.
    /// </summary>
    public override void FireConnected(ipe81dd error) {
      client.b(error);
    }

    public override void FireDisconnected(ipe81dd error) {
      client.e(error);
    }

    public override void FireDataIn(byte[] data, bool complete) {
      client.d(data, complete);
    }

    public override void FireError(ipe81dd error) {
      client.c(error);
    }

    public override void FireReadyToSend() {
      client.c7();
    }

    public override void FireDataOut(int count, byte[] data) {
      client.ek(count, data);
    }
  }
}
