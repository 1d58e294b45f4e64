using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;

namespace nsoftware.core {
  // Platform helpers: waiting on and signalling a lock, dictionaries, socket end points and the
  // current thread.
  internal class ipe81id {
    // Waits on a lock the caller holds, at most the given milliseconds.
    public static void a(object lockObject, int milliseconds) {
      if (Monitor.IsEntered(lockObject)) {
        Monitor.Wait(lockObject, milliseconds);
      }
      else {
        Thread.Sleep(milliseconds);
      }
    }

    // Wakes every thread waiting on the lock.
    public static void a(object lockObject) {
      lock (lockObject) {
        Monitor.PulseAll(lockObject);
      }
    }

    public static IEnumerator a(IDictionary table) {
      return table.Keys.GetEnumerator();
    }

    public static object a(IDictionary table, object key) {
      return table[key];
    }

    public static void a(IDictionary table, object key, object value) {
      table[key] = value;
    }

    public static int a(Socket socket) {
      return ((IPEndPoint)socket.RemoteEndPoint).Port;
    }

    public static string b(Socket socket) {
      return ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
    }

    public static string c(Socket socket) {
      return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
    }

    public static int d(Socket socket) {
      return ((IPEndPoint)socket.LocalEndPoint).Port;
    }

    public static string a() {
      return Dns.GetHostName();
    }

    public static Thread b() {
      return Thread.CurrentThread;
    }

    public static TextReader a(nsoftware.core.j2cs.ipe81c stream) {
      if (stream.li != null) {
        return new StreamReader(stream.li, System.Text.Encoding.GetEncoding(28591));
      }
      return new StreamReader(new MemoryStream(stream.ReadAll()), System.Text.Encoding.GetEncoding(28591));
    }
  }
}
