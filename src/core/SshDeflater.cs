using System;
using Org.BouncyCastle.Utilities.Zlib;

namespace nsoftware.core {
  // Raw deflate compressor for SSH "zlib" compression; the zlib header is written by the
  // caller once per stream, and every packet ends with a partial flush.
  internal class SshDeflater {
    private ZStream stream = new ZStream();

    public SshDeflater() {
      stream.deflateInit(6, true);
    }

    // Sets the next input.
    public void b(byte[] data, int offset, int count) {
      stream.next_in = data;
      stream.next_in_index = offset;
      stream.avail_in = count;
    }

    // Starts a round of compression with no flush.
    public void c() {
    }

    // Compresses into the buffer; returns the number of bytes written.
    public int a(byte[] output, int offset, int count) {
      return run(output, offset, count, JZlib.Z_NO_FLUSH);
    }

    // True when all input is consumed.
    public bool h() {
      return stream.avail_in == 0;
    }

    // Flushes the pending output (partial flush); returns the number of bytes written.
    public int c(byte[] output, int offset, int count) {
      return run(output, offset, count, JZlib.Z_PARTIAL_FLUSH);
    }

    private int run(byte[] output, int offset, int count, int flush) {
      stream.next_out = output;
      stream.next_out_index = offset;
      stream.avail_out = count;
      int result = stream.deflate(flush);
      if (result != JZlib.Z_OK && result != JZlib.Z_BUF_ERROR) {
        throw new ipe81dd(1016, "Compression failed: " + stream.msg);
      }
      return count - stream.avail_out;
    }
  }
}
