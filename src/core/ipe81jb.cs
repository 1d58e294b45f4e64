using System;
using System.Text;

namespace nsoftware.core {
  // SSH packet buffer: writes and reads the SSH data types (byte, boolean, uint32, uint64,
  // string, mpint) in network byte order. Writing appends at the end; reading moves a read
  // position from the start.
  internal class ipe81jb {
    private static readonly Encoding utf8 = new UTF8Encoding(false);
    private byte[] data;
    private int count;
    private int position = 0;

    public ipe81jb() {
      data = new byte[256];
      count = 0;
    }

    // A received payload, read from its first byte.
    public ipe81jb(byte[] payload) {
      data = payload;
      count = payload.Length;
    }

    private void ensure(int more) {
      if (count + more > data.Length) {
        byte[] larger = new byte[Math.Max(data.Length * 2, count + more)];
        Array.Copy(data, 0, larger, 0, count);
        data = larger;
      }
    }

    private void need(int more) {
      if (more < 0 || position + more > count) {
        throw new ipe81dd(1015, "Malformed SSH packet: read past the end of the data.");
      }
    }

    // Writing

    // uint32
    public void e(int value) {
      ensure(4);
      ipe81bl.a((long)value, data, count, 4);
      count += 4;
    }

    // uint64
    public void a(long value) {
      ensure(8);
      ipe81bl.a(value, data, count, 8);
      count += 8;
    }

    // byte
    public void i(int value) {
      ensure(1);
      data[count++] = (byte)value;
    }

    public void a(byte value) {
      i(value);
    }

    public void a(bool value) {
      i(value ? 1 : 0);
    }

    // The given number of random bytes, as the cookie of a key exchange.
    public void a(int length) {
      ensure(length);
      ipe81h9.a(data, count, length);
      count += length;
    }

    // string
    public void a(byte[] value) {
      a(value, 0, value == null ? 0 : value.Length);
    }

    public void a(byte[] value, int offset, int length) {
      e(length);
      b(value, offset, length);
    }

    public void b(string value) {
      a(utf8.GetBytes(value == null ? "" : value));
    }

    // mpint
    public void a(ipe81hs value) {
      a(value.k());
    }

    // Raw bytes, with no length.
    public void b(byte[] value) {
      b(value, 0, value.Length);
    }

    public void b(byte[] value, int offset, int length) {
      ensure(length);
      Array.Copy(value, offset, data, count, length);
      count += length;
    }

    // Reading

    // Skips the message type.
    public void f() {
      position = 1;
    }

    // The byte at the given index.
    public int f(int index) {
      return data[index];
    }

    // The next byte.
    public int e() {
      need(1);
      return data[position++];
    }

    public int d() {
      need(4);
      int value = ipe81bl.a(data, position);
      position += 4;
      return value;
    }

    // An unsigned big-endian number of the given size, as uint32 window sizes.
    public long d(int size) {
      need(size);
      long value = 0;
      for (int index = 0; index < size; index++) {
        value = (value << 8) | data[position++];
      }
      return value;
    }

    // uint64
    public long c() {
      return d(8);
    }

    public bool b() {
      return e() != 0;
    }

    // Skips the given number of bytes.
    public void b(int length) {
      need(length);
      position += length;
    }

    public byte[] g() {
      int length = d();
      need(length);
      byte[] value = ipe81bl.h(data, position, length);
      position += length;
      return value;
    }

    public string h() {
      return utf8.GetString(g());
    }

    public ipe81hs k() {
      return new ipe81hs(g());
    }

    // Bytes left to read.
    public int l() {
      return count - position;
    }

    // Output

    public int a() {
      return count;
    }

    // The underlying array; only the first a() bytes are content.
    public byte[] i() {
      return data;
    }

    public byte[] j() {
      return ipe81bl.h(data, 0, count);
    }

    public byte[] g(int start) {
      return ipe81bl.h(data, start, count - start);
    }

    public void a(int start, int length, byte[] target, int targetOffset) {
      Array.Copy(data, start, target, targetOffset, length);
    }
  }
}
