using System;
using Org.BouncyCastle.Math;

namespace nsoftware.core {
  // Arbitrary-size integer, as SSH's mpint: the byte form is big-endian two's complement with
  // no needless leading byte.
  internal class ipe81hs {
    internal readonly BigInteger v;

    internal ipe81hs(BigInteger value) {
      v = value;
    }

    public ipe81hs(string value, int radix) {
      v = new BigInteger(value, radix);
    }

    // Two's complement big-endian bytes.
    public ipe81hs(byte[] value) {
      v = value.Length == 0 ? BigInteger.Zero : new BigInteger(value);
    }

    // A sign (-1, 0, 1) and unsigned big-endian magnitude.
    public ipe81hs(int sign, byte[] magnitude) {
      v = new BigInteger(sign, magnitude);
    }

    public byte[] k() {
      return v.SignValue == 0 ? ipe81cg.la : v.ToByteArray();
    }

    public string k(int radix) {
      return v.ToString(radix);
    }

    // This value raised to the exponent, modulo the modulus.
    public ipe81hs b(ipe81hs exponent, ipe81hs modulus) {
      return new ipe81hs(v.ModPow(exponent.v, modulus.v));
    }
  }
}
