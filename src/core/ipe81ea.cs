namespace nsoftware.core {
	// Byte array comparison.
	internal class ipe81ea {
		// True when both arrays hold the same bytes (two nulls are equal).
		public static bool a(byte[] first, byte[] second) {
			if (first == null || second == null) return first == second;
			if (first.Length != second.Length) return false;
			for (int i = 0; i < first.Length; i++) {
				if (first[i] != second[i]) return false;
			}
			return true;
		}
	}
}
