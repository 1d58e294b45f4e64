using Org.BouncyCastle.Asn1;

namespace nsoftware.core {
	// ASN.1 NULL (absent algorithm parameters).
	internal class ipe81jz : BerValue {
		public override byte[] d() {
			return DerNull.Instance.GetEncoded();
		}
	}
}
