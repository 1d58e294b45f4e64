namespace nsoftware.core {
  // RSA private key with its CRT values.
  internal class RsaCrtPrivateKey : RsaPrivateKey {
    private ipe81hs publicExponent, p, q, dp, dq, qInv;

    /// <summary>
    /// The CRT values are stored as given. Callers must pass p, q, dp, dq and qInv that belong to
    /// the modulus and exponents.
    /// </summary>
    public RsaCrtPrivateKey(ipe81hs modulus, ipe81hs publicExponent, ipe81hs privateExponent, ipe81hs p, ipe81hs q,
        ipe81hs dp, ipe81hs dq, ipe81hs qInv) : base(modulus, privateExponent) {
      this.publicExponent = publicExponent;
      this.p = p;
      this.q = q;
      this.dp = dp;
      this.dq = dq;
      this.qInv = qInv;
    }

    public ipe81hs w() {
      return publicExponent;
    }

    public ipe81hs x() {
      return p;
    }

    public ipe81hs y() {
      return q;
    }

    public ipe81hs z() {
      return dp;
    }

    public ipe81hs aa() {
      return dq;
    }

    public ipe81hs ab() {
      return qInv;
    }
  }
}
