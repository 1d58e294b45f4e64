namespace nsoftware.core {
	// Reads through another stream one byte ahead, so that a() tells whether more data follows
	// what has been read so far.
	internal class LookaheadStream : j2cs.ipe81c {
		private j2cs.ipe81c input;
		private int next = -2;

		public LookaheadStream(j2cs.ipe81c input) {
			this.input = input;
		}

		// True while the underlying stream has data left.
		public bool a() {
			if (next == -2) next = input.fi();
			return next != -1;
		}

		public override int fh() {
			return input.fh() + (next >= 0 ? 1 : 0);
		}

		public override int fj(byte[] buffer, int offset, int length) {
			if (length == 0) return 0;
			if (!a()) return -1;
			buffer[offset] = (byte)next;
			next = -2;
			if (length == 1) return 1;
			int count = input.fj(buffer, offset + 1, length - 1);
			return count > 0 ? count + 1 : 1;
		}

		public override void d3() {
			input.d3();
		}
	}
}
