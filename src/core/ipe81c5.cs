using System;
using System.Globalization;

namespace nsoftware.core {
	// A point in time and its text forms. Patterns are .NET custom date and time format strings;
	// the empty pattern is the compact stamp CCYYMMDDHHMMSScccc (cccc: ten-thousandths of a second).
	internal class ipe81c5 {
		// The pattern of dates the components show and accept.
		public static readonly string kw = "yyyy-MM-dd HH:mm:ss";
		private static readonly string compact = "yyyyMMddHHmmssffff";

		private DateTime time;

		// Now.
		public ipe81c5() {
			time = DateTime.Now;
		}

		public ipe81c5(DateTime time) {
			this.time = time;
		}

		// Parses a date in the kw pattern, the compact stamp, or the local culture's form.
		public static DateTime a(string text) {
			DateTime result;
			if (DateTime.TryParseExact(text, new string[] { kw, compact }, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
				|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result)) {
				return result;
			}
			throw new ipe81dd(202, "Invalid date: " + text);
		}

		// Now, in the pattern (the unique stamp of log entries and received files).
		public static string b(string pattern) {
			return new ipe81c5().c(pattern);
		}

		// Now, as mail headers write dates (RFC 5322).
		public static string a() {
			DateTime now = DateTime.Now;
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(now);
			return now.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture) + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString("hhmm");
		}

		public string c(string pattern) {
			return time.ToString(pattern.Length == 0 ? compact : pattern, CultureInfo.InvariantCulture);
		}
	}
}
