using System;
using Org.BouncyCastle.Utilities.Zlib;

namespace nsoftware.core {
  // Raw inflater for SSH "zlib" compression; the caller checks the zlib header once per stream.
  internal class SshInflater {
    private ZStream stream = new ZStream();

    public SshInflater() {
      stream.inflateInit(true);
    }

    // Sets the next input.
    public void b(byte[] data, int offset, int count) {
      stream.next_in = data;
      stream.next_in_index = offset;
      stream.avail_in = count;
    }

    // Inflates into the buffer; returns the number of bytes written.
    public int a(byte[] output, int offset, int count) {
      stream.next_out = output;
      stream.next_out_index = offset;
      stream.avail_out = count;
      int result = stream.inflate(JZlib.Z_SYNC_FLUSH);
      if (result != JZlib.Z_OK && result != JZlib.Z_BUF_ERROR && result != JZlib.Z_STREAM_END) {
        throw new ipe81dd(1016, "Decompression failed: " + stream.msg);
      }
      return count - stream.avail_out;
    }

    // Input bytes not yet consumed.
    public int g() {
      return stream.avail_in;
    }
  }
}
