using System;
using System.IO;

namespace nsoftware.core {
  // Codec for base64 (format 1), quoted-printable (2) and URL encoding (3). The encoded side is
  // given with a(...) and read with w(); the decoded side is given with b(...) and read with
  // ai(). Either side may be a stream instead of bytes.
  internal class ipe81fn : ipe81cg {
    public int wt = 1;
    private byte[] encoded = ipe81cg.la;
    private byte[] decoded = ipe81cg.la;
    private nsoftware.core.j2cs.ipe81c encodedStream = null;
    private nsoftware.core.j2cs.ipe81c decodedStream = null;

    public ipe81fn(object listener, object context) : base(context) {
    }

    public void a(byte[] data) {
      encoded = data == null ? ipe81cg.la : data;
      encodedStream = null;
    }

    public void a(nsoftware.core.j2cs.ipe81c stream) {
      encodedStream = stream;
    }

    public void b(byte[] data) {
      decoded = data == null ? ipe81cg.la : data;
      decodedStream = null;
    }

    public void b(nsoftware.core.j2cs.ipe81c stream) {
      decodedStream = stream;
    }

    public byte[] w() {
      return encoded;
    }

    public byte[] ai() {
      return decoded;
    }

    public void e(int format) {
      wt = format;
    }

    // 1 decodes, 2 encodes.
    public void c(int action) {
      if (action == 1) u();
      else x();
    }

    // Decodes the encoded side into the decoded side.
    public void u() {
      // A stream set with a(stream) takes precedence over bytes given earlier. Only a(byte[])
      // clears it, and a(stream) leaves the old bytes in place.
      byte[] input = encodedStream != null ? encodedStream.ReadAll() : encoded;
      byte[] output;
      switch (wt) {
        case 1: output = DecodeBase64(input); break;
        case 2: output = DecodeQuotedPrintable(input); break;
        case 3: output = DecodeUrl(input); break;
        default: throw new ipe81dd(0, "Unsupported encoding format " + wt + ".");
      }
      // The result is written to the stream when one is set; otherwise it replaces the decoded
      // bytes that ai() returns.
      if (decodedStream != null) decodedStream.d0(output);
      else decoded = output;
    }

    // Encodes the decoded side into the encoded side.
    public void x() {
      byte[] input = decodedStream != null ? decodedStream.ReadAll() : decoded;
      byte[] output;
      switch (wt) {
        case 1: output = ipe81bl.f(input); break;
        case 2: output = EncodeQuotedPrintable(input); break;
        case 3: output = EncodeUrl(input); break;
        default: throw new ipe81dd(0, "Unsupported encoding format " + wt + ".");
      }
      if (encodedStream != null) encodedStream.d0(output);
      else encoded = output;
    }

    // Base64 in lines of 76 characters separated by CRLF, as MIME bodies carry it.
    internal static byte[] WrappedBase64(byte[] data) {
      string text = Convert.ToBase64String(data);
      // One CRLF per 76 characters is 2 characters per 76, or 1 per 38. For example, 152
      // characters give two lines and one CRLF.
      System.Text.StringBuilder result = new System.Text.StringBuilder(text.Length + text.Length / 38 + 2);
      for (int index = 0; index < text.Length; index += 76) {
        // No CRLF follows the last line, and empty data gives empty output.
        if (index > 0) result.Append("\r\n");
        result.Append(text, index, Math.Min(76, text.Length - index));
      }
      return ipe81bl.e(result.ToString());
    }

    // The byte written as two hex digits at the offset.
    public static byte a(byte[] data, int offset) {
      // Both offset and offset + 1 must be inside the array. For example, "3D" gives 3 * 16 + 13 =
      // 61. A non-hex digit throws.
      return (byte)(HexValue(data[offset]) * 16 + HexValue(data[offset + 1]));
    }

    private static int HexValue(byte digit) {
      if (digit >= '0' && digit <= '9') return digit - '0';
      if (digit >= 'a' && digit <= 'f') return digit - 'a' + 10;
      if (digit >= 'A' && digit <= 'F') return digit - 'A' + 10;
      throw new ipe81dd(0, "Invalid hex digit.");
    }

    private static bool IsHex(byte digit) {
      return (digit >= '0' && digit <= '9') || (digit >= 'a' && digit <= 'f') || (digit >= 'A' && digit <= 'F');
    }

    internal static byte[] DecodeBase64(byte[] input) {
      // Line breaks and other characters outside the alphabet are skipped.
      char[] kept = new char[input.Length];
      int count = 0;
      foreach (byte value in input) {
        // '=' is kept so the padding reaches the decoder.
        if ((value >= 'A' && value <= 'Z') || (value >= 'a' && value <= 'z') || (value >= '0' && value <= '9') || value == '+' || value == '/' || value == '=') {
          kept[count++] = (char)value;
        }
      }
      try {
        return Convert.FromBase64CharArray(kept, 0, count);
      }
      catch (FormatException ex) {
        throw new ipe81dd(ex, 0, "Invalid base64 data.");
      }
    }

    internal static byte[] DecodeQuotedPrintable(byte[] input) {
      MemoryStream output = new MemoryStream();
      for (int index = 0; index < input.Length; index++) {
        byte value = input[index];
        // Both hex digits must lie inside the input; a shorter or non-hex "=" sequence falls to
        // the soft-break branch.
        if (value == '=' && index + 2 < input.Length && IsHex(input[index + 1]) && IsHex(input[index + 2])) {
          output.WriteByte(a(input, index + 1));
          index += 2;
        }
        else if (value == '=') {
          // A soft line break: "=" at the end of a line.
          int next = index + 1;
          while (next < input.Length && (input[next] == ' ' || input[next] == '\t')) next++;
          if (next < input.Length && input[next] == '\r') next++;
          if (next < input.Length && input[next] == '\n') next++;
          // This is one less than next because the loop increments index.
          index = next - 1;
        }
        else {
          output.WriteByte(value);
        }
      }
      return output.ToArray();
    }

    internal static byte[] EncodeQuotedPrintable(byte[] input) {
      MemoryStream output = new MemoryStream();
      int lineLength = 0;
      for (int index = 0; index < input.Length; index++) {
        byte value = input[index];
        // Only CRLF passes through as a line break and resets the count. A lone CR or LF is below
        // 33 and is written as =0D or =0A.
        if (value == '\r' && index + 1 < input.Length && input[index + 1] == '\n') {
          output.WriteByte(13);
          output.WriteByte(10);
          index++;
          lineLength = 0;
          continue;
        }
        // A space or tab before a line end or the end of input is escaped, since trailing
        // whitespace on a line may be stripped in transit.
        bool lineEndFollows = index + 1 == input.Length || input[index + 1] == '\r';
        bool plain = (value >= 33 && value <= 126 && value != '=') || ((value == ' ' || value == '\t') && !lineEndFollows);
        int width = plain ? 1 : 3;
        // The limit of 75 leaves room for the "=" of the soft break, giving lines of at most 76.
        // The break goes before the token, so an escape is never split.
        if (lineLength + width > 75) {
          output.WriteByte((byte)'=');
          output.WriteByte(13);
          output.WriteByte(10);
          lineLength = 0;
        }
        if (plain) {
          output.WriteByte(value);
        }
        else {
          byte[] hex = ipe81bl.e("=" + value.ToString("X2"));
          output.Write(hex, 0, hex.Length);
        }
        lineLength += width;
      }
      return output.ToArray();
    }

    private static byte[] EncodeUrl(byte[] input) {
      MemoryStream output = new MemoryStream();
      foreach (byte value in input) {
        if ((value >= 'a' && value <= 'z') || (value >= 'A' && value <= 'Z') || (value >= '0' && value <= '9') ||
            value == '.' || value == '-' || value == '_' || value == '*') {
          output.WriteByte(value);
        }
        else {
          byte[] hex = ipe81bl.e("%" + value.ToString("X2"));
          output.Write(hex, 0, hex.Length);
        }
      }
      return output.ToArray();
    }

    private static byte[] DecodeUrl(byte[] input) {
      MemoryStream output = new MemoryStream();
      for (int index = 0; index < input.Length; index++) {
        // A malformed "%" is copied as it is, and "+" is not turned into a space.
        if (input[index] == '%' && index + 2 < input.Length && IsHex(input[index + 1]) && IsHex(input[index + 2])) {
          output.WriteByte(a(input, index + 1));
          index += 2;
        }
        else {
          output.WriteByte(input[index]);
        }
      }
      return output.ToArray();
    }
  }
}
