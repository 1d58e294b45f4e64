using System;
using System.Text;

namespace nsoftware.core {
  // Growable byte buffer with an optional character set for reading it back as text.
  internal class ipe81eq {
    private byte[] data = new byte[256];
    private int count = 0;
    private string charset = "";

    public ipe81eq() {
    }

    // Number of bytes held.
    public int a() {
      return count;
    }

    public ipe81eq a(byte[] bytes) {
      return b(bytes, 0, bytes == null ? 0 : bytes.Length);
    }

    public ipe81eq a(byte value) {
      Reserve(1);
      data[count++] = value;
      return this;
    }

    // Sets the character set that b() reads the bytes with.
    public ipe81eq a(string characterSet) {
      charset = characterSet == null ? "" : characterSet;
      return this;
    }

    // Removes count bytes from start.
    public void a(int start, int length) {
      if (length <= 0) return;
      Array.Copy(data, start + length, data, start, count - start - length);
      count -= length;
    }

    // Index of the first occurrence of the pattern, or -1.
    public int b(byte[] pattern) {
      return b(pattern, 0);
    }

    // Index of the first occurrence of the pattern at or after the offset, or -1.
    public int b(byte[] pattern, int offset) {
      if (pattern == null || pattern.Length == 0) return -1;
      for (int index = Math.Max(0, offset); index <= count - pattern.Length; index++) {
        int matched = 0;
        while (matched < pattern.Length && data[index + matched] == pattern[matched]) matched++;
        if (matched == pattern.Length) return index;
      }
      return -1;
    }

    // The bytes from start up to end.
    public byte[] b(int start, int end) {
      byte[] result = new byte[end - start];
      Array.Copy(data, start, result, 0, end - start);
      return result;
    }

    public ipe81eq b(byte[] bytes, int offset, int length) {
      if (length <= 0) return this;
      Reserve(length);
      Array.Copy(bytes, offset, data, count, length);
      count += length;
      return this;
    }

    public ipe81eq b(string text) {
      return a(ipe81bl.e(text));
    }

    // The content as text in the character set; an unknown character set is an error.
    public string b() {
      if (charset.Length == 0) return f();
      Encoding encoding;
      try {
        encoding = Encoding.GetEncoding(charset.Trim('"', ' '));
      }
      catch (ArgumentException) {
        throw new ipe81dd(0, "Unsupported character set: " + charset);
      }
      return encoding.GetString(data, 0, count);
    }

    // 0 when the data starts with the prefix.
    public static int b(byte[] data, byte[] prefix) {
      if (data == null || prefix == null || data.Length < prefix.Length) return -1;
      for (int index = 0; index < prefix.Length; index++) {
        if (data[index] != prefix[index]) return data[index] - prefix[index];
      }
      return 0;
    }

    public void c() {
      count = 0;
    }

    // Keeps the first length bytes.
    public void c(int length) {
      if (length >= 0 && length < count) count = length;
    }

    // The content; callers read only the first a() bytes.
    public byte[] d() {
      return data;
    }

    public ipe81eq d(byte[] bytes) {
      return a(bytes);
    }

    // The bytes from start to the end.
    public byte[] d(int start) {
      return b(start, count);
    }

    public byte[] e() {
      return b(0, count);
    }

    public ipe81eq e(byte[] bytes) {
      return a(bytes);
    }

    public ipe81eq e(int value) {
      return a((byte)value);
    }

    // The content as ISO-8859-1 text.
    public string f() {
      return ipe81bl.b(data, 0, count);
    }

    private void Reserve(int length) {
      if (count + length > data.Length) {
        byte[] grown = new byte[Math.Max(data.Length * 2, count + length)];
        Array.Copy(data, 0, grown, 0, count);
        data = grown;
      }
    }
  }
}
