namespace nsoftware.core {
	// Streaming BER writer of a constructed string (tag 36: OCTET STRING) of indefinite length:
	// each write becomes one primitive segment. Closing ends it and the given number of enclosing
	// open constructions with end-of-contents octets.
	internal class ipe81hz : j2cs.ipe81c {
		private j2cs.ipe81c output;
		private int enclosing;
		private bool closeOutput;

		public ipe81hz(int tag, j2cs.ipe81c output, int enclosing, bool closeOutput) {
			this.output = output;
			this.enclosing = enclosing;
			this.closeOutput = closeOutput;
			output.d0(new byte[] { (byte)tag, 0x80 });
		}

		public override void d1(byte[] buffer, int offset, int length) {
			if (length == 0) return;
			byte[] header;
			if (length < 128) header = new byte[] { 4, (byte)length };
			else if (length < 256) header = new byte[] { 4, 0x81, (byte)length };
			else if (length < 65536) header = new byte[] { 4, 0x82, (byte)(length >> 8), (byte)length };
			else header = new byte[] { 4, 0x84, (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length };
			output.d0(header);
			output.d1(buffer, offset, length);
		}

		public override void d2() {
			output.d2();
		}

		public override void d3() {
			output.d0(new byte[2 * (enclosing + 1)]);
			if (closeOutput) output.d3();
		}
	}
}
