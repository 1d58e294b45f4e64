namespace nsoftware.core {
  // Reads a text source with each lone LF made CR LF, as text is sent on the wire.
  internal class CrLfTextReader : nsoftware.core.j2cs.ipe81c {
    private nsoftware.core.j2cs.ipe81c source;
    private int previous = -1;
    private bool pendingLineFeed = false;
    private byte[] chunk = new byte[0];

    public CrLfTextReader(nsoftware.core.j2cs.ipe81c source) {
      this.source = source;
    }

    public override int fj(byte[] buffer, int offset, int length) {
      if (length == 0) return 0;
      int count = 0;
      if (pendingLineFeed) {
        buffer[offset + count++] = 10;
        pendingLineFeed = false;
        previous = 10;
        if (count == length) return count;
      }
      // Half the room, since every byte read may become two.
      int wanted = (length - count) / 2;
      if (wanted == 0) wanted = 1;
      if (chunk.Length < wanted) chunk = new byte[wanted];
      int read = source.fj(chunk, 0, wanted);
      if (read <= 0) return count > 0 ? count : -1;
      for (int index = 0; index < read; index++) {
        byte value = chunk[index];
        if (value == 10 && previous != 13) {
          buffer[offset + count++] = 13;
          if (count == length) {
            // No room for the LF: it comes first in the next read.
            pendingLineFeed = true;
            previous = 13;
            return count;
          }
        }
        buffer[offset + count++] = value;
        previous = value;
      }
      return count;
    }

    public override int fh() {
      return source.fh();
    }

    public override void d3() {
      source.d3();
    }
  }
}
