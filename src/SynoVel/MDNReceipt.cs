namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>
	/// A Message Disposition Notification: its headers and content, with the parts read from it.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MDNReceipt {
		private ipe81at obj;

		/// <summary>Reads a receipt from its headers and content.</summary>
		public MDNReceipt(string headers, byte[] content) {
			try {
				obj = new ipe81at(headers, content);
			}
			catch (ipe81dd e) {
				throw new SynoVelException(e);
			}
		}

		internal MDNReceipt(ipe81at obj) {
			this.obj = obj;
		}

		internal ipe81at Unwrap() {
			return obj;
		}

		/// <summary>The headers of the receipt.</summary>
		public string Headers {
			get { return obj.c(); }
		}

		/// <summary>The content of the receipt.</summary>
		public byte[] ContentB {
			get { return obj.h(); }
		}

		/// <summary>The content as text, one character a byte.</summary>
		public string Content {
			get { return core.j2cs.ipe81i.a(obj.h()); }
		}

		/// <summary>The machine-readable disposition notification.</summary>
		public string MDN {
			get { return obj.d(); }
		}

		/// <summary>The human-readable text of the receipt.</summary>
		public string Message {
			get { return obj.a(); }
		}

		/// <summary>The Message-ID of the message the receipt is for.</summary>
		public string OriginalMessageId {
			get { return obj.b(); }
		}

		/// <summary>The Received-Content-MIC of the receipt.</summary>
		public string MICValue {
			get { return obj.e(); }
		}

		/// <summary>The protocol of the receipt's signature; empty when it is not signed.</summary>
		public string SigningProtocol {
			get { return obj.f() ? obj.g() : ""; }
		}
	}
}
