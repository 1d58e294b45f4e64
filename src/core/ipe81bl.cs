using System;
using System.Text;
using System.Collections;

namespace nsoftware.core {
  // String and byte helpers. Text and bytes convert one to one (ISO-8859-1), as the protocols
  // expect.
  internal class ipe81bl {
    private static readonly Encoding latin1 = Encoding.GetEncoding(28591);

    // substring(start)
    public static string a(string text, int start) {
      return text.Substring(start);
    }

    // substring(start, end)
    public static string a(string text, int start, int end) {
      return text.Substring(start, end - start);
    }

    public static string a(byte[] data) {
      return data == null ? "" : latin1.GetString(data);
    }

    public static string b(byte[] data) {
      return data == null ? "" : latin1.GetString(data);
    }

    public static string b(byte[] data, int offset, int count) {
      return data == null ? "" : latin1.GetString(data, offset, count);
    }

    public static string e(byte[] data) {
      return data == null ? "" : latin1.GetString(data);
    }

    public static byte[] d(string text) {
      return text == null ? ipe81cg.la : latin1.GetBytes(text);
    }

    public static byte[] e(string text) {
      return text == null ? ipe81cg.la : latin1.GetBytes(text);
    }

    // Splits at each occurrence of the separator.
    public static string[] a(string text, string separator) {
      return a(text, separator, false);
    }

    // Splits at each occurrence of the separator; with trim, the parts are trimmed and empty parts
    // are dropped.
    public static string[] a(string text, string separator, bool trim) {
      if (text == null) return new string[0];
      string[] parts = text.Split(new string[] { separator }, StringSplitOptions.None);
      if (!trim) return parts;
      ArrayList kept = new ArrayList();
      foreach (string part in parts) {
        string value = part.Trim();
        if (value.Length > 0) kept.Add(value);
      }
      return (string[])kept.ToArray(typeof(string));
    }

    public static string a(string separator, string[] parts) {
      return parts == null ? "" : string.Join(separator, parts);
    }

    public static string a(string separator, string[] parts, int start, int count) {
      return string.Join(separator, parts, start, count);
    }

    // Equal arrays.
    public static bool b(byte[] first, byte[] second) {
      if (first == second) return true;
      if (first == null || second == null || first.Length != second.Length) return false;
      for (int index = 0; index < first.Length; index++) {
        if (first[index] != second[index]) return false;
      }
      return true;
    }

    public static bool a(byte[] first, byte[] second) {
      return b(first, second);
    }

    // Equal strings, case ignored.
    public static bool c(string first, string second) {
      if (first == null || second == null) return first == second;
      return string.Compare(first, second, StringComparison.OrdinalIgnoreCase) == 0;
    }

    public static string b(int value) {
      return value.ToString("X");
    }

    // The text transformed as the kind says: 6 its MD5 digest (one byte a character), 8 its bytes
    // in lower-case hex (APOP).
    public static string a(int kind, string text) {
      byte[] data = e(text);
      if (kind == 6) {
        return b(ipe81ke.b(data));
      }
      if (kind == 8) {
        return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant();
      }
      throw new ArgumentException("kind");
    }

    public static string c(int value) {
      return value.ToString();
    }

    // Unsigned big-endian number in count bytes.
    public static int e(byte[] data, int offset, int count) {
      int value = 0;
      for (int i = 0; i < count; i++) {
        value = value << 8 | data[offset + i];
      }
      return value;
    }

    public static byte[] f(byte[] data) {
      return f(data, 0, data.Length);
    }

    public static byte[] f(byte[] data, int offset, int count) {
      return latin1.GetBytes(Convert.ToBase64String(data, offset, count));
    }

    public static string g(string text) {
      return text == null ? "" : text;
    }

    public static byte[] g(byte[] data) {
      return Convert.FromBase64String(latin1.GetString(data).Trim());
    }

    public static byte[] h(byte[] data) {
      return data == null ? null : (byte[])data.Clone();
    }

    public static byte[] h(byte[] data, int offset, int count) {
      byte[] result = new byte[count];
      Array.Copy(data, offset, result, 0, count);
      return result;
    }

    // Joins the parts with the separator.
    public static string a(string[] parts, string separator) {
      return a(separator, parts);
    }

    // Writes the value big-endian into count bytes at offset.
    public static void a(long value, byte[] data, int offset, int count) {
      for (int index = count - 1; index >= 0; index--) {
        data[offset + index] = (byte)value;
        value >>= 8;
      }
    }

    // The four big-endian bytes of a value.
    public static byte[] a(int value) {
      byte[] data = new byte[4];
      a((long)value, data, 0, 4);
      return data;
    }

    // Reads a big-endian 32-bit integer.
    public static int a(byte[] data, int offset) {
      return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
    }

    // Rounds the value up to a multiple of the given size.
    public static int a(int value, int multiple) {
      return multiple <= 0 ? value : (value + multiple - 1) / multiple * multiple;
    }
  }
}
