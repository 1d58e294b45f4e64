using System.Text;
using System.Text.RegularExpressions;

namespace nsoftware.core {
	// The matches of a pattern in an input string.
	internal class PatternMatches {
		private string input;
		private MatchCollection matches;

		public PatternMatches(string input, MatchCollection matches) {
			this.input = input;
			this.matches = matches;
		}

		// True when the pattern matched at least once.
		public bool d() {
			return matches.Count > 0;
		}

		// The input with every match replaced; $1 and the like name the match's groups.
		public string a(string replacement) {
			StringBuilder result = new StringBuilder();
			int position = 0;
			foreach (Match match in matches) {
				result.Append(input, position, match.Index - position);
				result.Append(match.Result(replacement));
				position = match.Index + match.Length;
			}
			result.Append(input, position, input.Length - position);
			return result.ToString();
		}
	}
}
