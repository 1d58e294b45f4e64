namespace nsoftware.core {
	// Reads an address list ("Name <a@b>, c@d, "Last, First" <e@f>"): b() moves to the next
	// address, a() is its display name and c() its address.
	internal class ipe81k7 {
		private string list;
		private int position = 0;
		private string name = "";
		private string address = "";

		public ipe81k7(string list) {
			this.list = list == null ? "" : list;
		}

		public bool b() {
			name = "";
			address = "";
			while (position < list.Length && (list[position] == ',' || list[position] == ';' || char.IsWhiteSpace(list[position]))) position++;
			if (position >= list.Length) return false;
			int start = position;
			bool quoted = false;
			int depth = 0;
			for (; position < list.Length; position++) {
				char current = list[position];
				// Inside quotes, commas and angle brackets are literal, so "Last, First" stays one
				// item.
				if (current == '"') quoted = !quoted;
				else if (!quoted && current == '<') depth++;
				else if (!quoted && current == '>') depth--;
				else if (!quoted && depth == 0 && (current == ',' || current == ';')) break;
			}
			string item = list.Substring(start, position - start).Trim();
			int open = item.LastIndexOf('<');
			if (open >= 0) {
				int close = item.IndexOf('>', open);
				// Without a closing '>', the rest of the item is the address.
				address = (close > open ? item.Substring(open + 1, close - open - 1) : item.Substring(open + 1)).Trim();
				name = item.Substring(0, open).Trim().Trim('"').Trim();
			}
			else {
				address = item;
			}
			return true;
		}

		public string a() {
			return name;
		}

		public string c() {
			return address;
		}
	}
}
