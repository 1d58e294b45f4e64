using System.Collections;

namespace nsoftware.core {
  // Events of a TCP client raised on a thread other than the one running its operation wait here
  // until that thread fires them (from its waits) in the order they came.
  internal class EventQueue {
    private ipe81g6 connection;
    private Queue events = new Queue();
    private int firing = 0;

    public EventQueue(ipe81g6 connection) {
      this.connection = connection;
    }

    // True when no event waits.
    public bool a() {
      lock (events) {
        return events.Count == 0 && firing == 0;
      }
    }

    private void Add(params object[] entry) {
      lock (events) {
        events.Enqueue(entry);
      }
    }

    // SSL status.
    public void a(string message) {
      Add(1, message);
    }

    // Server certificate.
    public void a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
      Add(2, certEncoded, certSubject, certIssuer, status, accept);
    }

    // End of the TLS handshake.
    public void a(ipe81dd error, object inner, object secure) {
      Add(3, error, inner, secure);
    }

    // Connection status.
    public void a(string status, ipe81dd error) {
      Add(4, status, error);
    }

    // Connected.
    public void b(ipe81dd error) {
      Add(5, error);
    }

    // Disconnected.
    public void a(ipe81dd error) {
      Add(6, error);
    }

    // Fires the waiting events on the calling thread.
    public void b() {
      while (true) {
        object[] entry;
        lock (events) {
          if (events.Count == 0) break;
          entry = (object[])events.Dequeue();
          firing++;
        }
        try {
          switch ((int)entry[0]) {
          case 1:
            connection.eh((string)entry[1]);
            break;
          case 2:
            connection.a((byte[])entry[1], (string)entry[2], (string)entry[3], (string)entry[4], (bool[])entry[5]);
            break;
          case 3:
            connection.a((ipe81dd)entry[1], entry[2], entry[3]);
            break;
          case 4:
            connection.a((string)entry[1], (ipe81dd)entry[2]);
            break;
          case 5:
            connection.d((ipe81dd)entry[1]);
            break;
          case 6:
            connection.a((ipe81dd)entry[1]);
            break;
          }
        }
        finally {
          // The event counts as waiting until it is fired, so its sender waits until then.
          lock (events) {
            firing--;
          }
          ipe81id.a(((ipe81cg)connection).x);
        }
      }
    }
  }
}
