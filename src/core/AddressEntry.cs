using System;

namespace nsoftware.core {
	internal class AddressEntry : ipe81a, ICloneable {
		public AddressEntry() : this("", "", "", 0, ipe81fq.jw) {}
		public AddressEntry(String displayName, String address, String description, int number) : this(displayName, address, description, number, ipe81fq.jw) {}
		private String displayName = "";
		private String address = "";
		private String description = "";
		private int number = 0;
		private byte[] data = ipe81fq.jw;

		public AddressEntry(String displayName, String address, String description, int number, byte[] data) {
			this.displayName = displayName;
			this.address = address;
			this.description = description;
			this.number = number;
			this.data = data;
		}

		public String GetAddress() {
			return address;
		}

		public String GetDescription() {
			return description;
		}

		public int GetNumber() {
			return number;
		}

		public String GetFormatted() {
			// An empty display name gives the bare address rather than the quoted-name form.
			if (displayName.Length > 0)
				return "\"" + displayName + "\" <" + address + ">";
			else
				return address;
		}

		public override bool Equals(Object obj) {
			if (obj is AddressEntry) {
				AddressEntry r = (AddressEntry) obj;
				// Only address and number decide equality; display name, description and data are
				// ignored.
				return address.Equals(r.GetAddress()) && number == r.GetNumber();
			} else
				return false;
		}

		/// <summary>
		/// Hashes the same two fields Equals compares, so equal entries always hash alike.
		/// </summary>
		public override int GetHashCode() { return (address == null ? 0 : address.GetHashCode()) ^ number; }
	}
}
