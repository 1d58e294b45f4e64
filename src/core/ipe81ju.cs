/*
 * Wraps a regex pattern with RegexOptions built from integer flags; each match call passes both to
 * the static Regex methods rather than keeping a compiled Regex.
 */
using System.Text.RegularExpressions;
namespace nsoftware.core {
	// regex
	internal class ipe81ju {
		public ipe81ju(string pattern) : this(pattern, 0) {
		}

		System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
		string pattern = "";

		public ipe81ju(string pattern, int flags) {
			options = System.Text.RegularExpressions.RegexOptions.None;
			// Bit 1 takes precedence over bit 2, so flags 3 gives Singleline only, and flags 7
			// gives Singleline plus IgnoreCase.
			if ((flags & 1) == 1)
				options = options | System.Text.RegularExpressions.RegexOptions.Singleline;
			else if ((flags & 2) == 2)
				options = options | System.Text.RegularExpressions.RegexOptions.Multiline;
			if ((flags & 4) == 4)
				options = options | System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			this.pattern = pattern;
		}

		public bool IsMatch(string input) {
			return System.Text.RegularExpressions.Regex.IsMatch(input, pattern, options);
		}
		
		/// <summary>
		/// Same result as IsMatch, using the stored pattern and options.
		/// </summary>
		public bool a(string input) {
			return IsMatch(input);
		}

		public PatternMatches Matches(string input) {
			return new PatternMatches(input, System.Text.RegularExpressions.Regex.Matches(input, pattern, options));
		}

		/// <summary>
		/// The pattern is built with flags 0, so no options apply to the replacement.
		/// </summary>
		public static string Replace(string input, string pattern, string replacement) {
			ipe81ju regex = new ipe81ju(pattern);
			PatternMatches matches = regex.Matches(input);
			if (!matches.d())
				return input;
			return matches.a(replacement);
		}
	}
}
