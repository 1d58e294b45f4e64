namespace nsoftware.core{
	// The header lookup of the AS2 sender, also used by the GISB receiver and the AS2 receiver;
	// it stands apart from ipe81ew.cs so it builds while the sender itself does not.
	internal partial class ipe81ew {
		internal static string a(string name, string A_1) {
			if (A_1 == "") {
				return "";
			}
			int pos = name.ToLower().IndexOf(A_1.ToLower() + ":");
			if (pos == -1) {
				return "";
			}
			var value = ipe81fu.a(name,(pos + A_1.Length) + 1);
			return value.Trim();
		}
	}
}
