namespace nsoftware.core {
	// SMTP transparency (RFC 5321 4.5.2): a line that starts with a period gets a second one, so
	// the body cannot end the DATA early.
	internal class DotStuffing {
		public static ipe81eq a(ipe81eq body) {
			byte[] data = body.e();
			ipe81eq result = new ipe81eq();
			for (int index = 0; index < data.Length; index++) {
				if (data[index] == '.' && (index == 0 || data[index - 1] == '\n')) result.a((byte)'.');
				result.a(data[index]);
			}
			return result;
		}
	}
}
