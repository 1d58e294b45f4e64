/*
 * Holds one mail recipient's fields, set through the constructors, and exposes them through
 * accessors; b builds the header form, while equality and hashing look only at the address and the
 * number.
 */
using System;

namespace nsoftware.core {
	// A mail recipient: display name, address, description (the RCPT options) and its type (0 To,
	// 1 Cc, 2 Bcc).
	internal class ipe81cm : ipe81a, ICloneable {
		public ipe81cm() : this("", "", "", 0, ipe81fq.jw) {}
		public ipe81cm(String displayName, String address, String description, int number) : this(displayName, address, description, number, ipe81fq.jw) {}
		private String displayName = "";
		private String address = "";
		private String description = "";
		private int number = 0;
		private byte[] data = ipe81fq.jw;

		public ipe81cm(String displayName, String address, String description, int number, byte[] data) {
			this.displayName = displayName;
			this.address = address;
			this.description = description;
			this.number = number;
			this.data = data;
		}

		public String c() {
			return address;
		}

		public String d() {
			return description;
		}

		public int a() {
			return number;
		}

		/// <summary>
		/// With display name Ann and address a@x this yields "Ann" &lt;a@x&gt; with the quotes; an
		/// empty display name yields the bare address.
		/// </summary>
		public String b() {
			if (displayName.Length > 0)
				return "\"" + displayName + "\" <" + address + ">";
			else
				return address;
		}

		public override bool Equals(Object obj) {
			if (obj is ipe81cm) {
				ipe81cm r = (ipe81cm) obj;
				// Display name, description and data are ignored, and the address comparison is
				// ordinal, so case matters.
				return address.Equals(r.c()) && number == r.a();
			} else
				return false;
		}

		/// <summary>
		/// Hashes the same two fields that Equals compares, so equal recipients share a hash.
		/// </summary>
		public override int GetHashCode() { return (address == null ? 0 : address.GetHashCode()) ^ number; }
	}
}
