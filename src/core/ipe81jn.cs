namespace nsoftware.core {
  // Progress of one transfer direction: ul is the expected total, 0 when unknown.
  internal class ipe81jn {
    internal long ul = 0L;

    // Percent done of the expected total after the given number of bytes.
    internal int a(long done) {
      if (ul <= 0L) return 0;
      long percent = done * 100L / ul;
      return percent > 100L ? 100 : (int)percent;
    }
  }
}
