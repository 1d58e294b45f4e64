using System;

namespace nsoftware.core {
	// Message-IDs of mails and EDI messages.
	internal class MessageIds {
		private static int counter = 0;

		// A new id: time, a counter and a random part, at the local host.
		public static string a(ipe81cg owner) {
			int sequence = System.Threading.Interlocked.Increment(ref counter);
			return DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "." + sequence + "." + Guid.NewGuid().ToString("N").Substring(0, 12) + "@" + Host();
		}

		// The id with the domain of the From address when it has none of its own.
		public static string a(string id, string from) {
			if (id == null || id.IndexOf('@') >= 0) return id;
			string address = from == null ? "" : from;
			int open = address.LastIndexOf('<');
			if (open >= 0) address = address.Substring(open + 1).TrimEnd('>', ' ');
			int at = address.LastIndexOf('@');
			return id + "@" + (at >= 0 ? address.Substring(at + 1).Trim() : Host());
		}

		private static string Host() {
			try {
				return System.Net.Dns.GetHostName();
			}
			catch (System.Net.Sockets.SocketException) {
				return "localhost";
			}
		}
	}
}
