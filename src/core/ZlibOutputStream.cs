using System.IO;
using Org.BouncyCastle.Utilities.Zlib;

namespace nsoftware.core {
	// Output stream that zlib-compresses (RFC 1950) what is written and passes it on; closing
	// finishes the compressed stream and, when asked, closes the one below.
	internal class ZlibOutputStream : j2cs.ipe81c {
		private j2cs.ipe81c output;
		private bool closeOutput;
		private MemoryStream pending = new MemoryStream();
		private ZOutputStream deflater;

		public ZlibOutputStream(j2cs.ipe81c output, bool closeOutput) {
			this.output = output;
			this.closeOutput = closeOutput;
			deflater = new ZOutputStream(pending, JZlib.Z_DEFAULT_COMPRESSION);
		}

		public override void d1(byte[] buffer, int offset, int length) {
			deflater.Write(buffer, offset, length);
			Pass();
		}

		public override void d2() {
			Pass();
			output.d2();
		}

		public override void d3() {
			deflater.Finish();
			Pass();
			if (closeOutput) output.d3();
		}

		private void Pass() {
			if (pending.Length > 0) {
				output.d1(pending.GetBuffer(), 0, (int)pending.Length);
				pending.SetLength(0);
			}
		}
	}
}
