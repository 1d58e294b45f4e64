/*
 * Pairs a name with bytes and returns both as given.
 */
namespace nsoftware.core {
	internal class NamedBinaryValue : ipe81a {
		private string name = "";
		private byte[] data = new byte[0];
		public NamedBinaryValue(string name, byte[] data) {
			this.name = name;
			this.data = data;
		}
		public string GetName() {
			return name;
		}
		public byte[] GetData() {
			return data;
		}

		public override object Clone() {
			// Shallow copy, so the clone shares the same byte array.
			return MemberwiseClone();
		}
	}
}
