using System;
using System.IO;
using System.Text;
using System.Xml;

namespace nsoftware.core
{
	/// <summary>
	/// Base of the RNIF XML headers (preamble, delivery header, service header). A subclass keeps
	/// its values in ipe81g holders, writes them in ei() and reads them back in ej(). The XML text
	/// given to b() or built by am() is kept and handed out again until a value changes (ass).
	/// Readers walk the parsed document with a cursor: a path of element names separated by '/'
	/// starts at the document when it begins with '/', otherwise at the cursor; ".." goes up and
	/// "name[n]" is the n-th child of that name (from 1). A path that is found moves the cursor.
	/// </summary>
	internal abstract class ipe81e9
	{
		/// <summary>
		/// A string that a header value is kept in; the subclasses change it in place.
		/// </summary>
		internal class ipe81g
		{
			private StringBuilder text = new StringBuilder();

			public ipe81g()
			{
			}

			public string a()
			{
				return text.ToString();
			}

			public void a(string value)
			{
				text.Length = 0;
				text.Append(value);
			}

			/// <summary>
			/// Drops the first count characters, all of them when there are fewer.
			/// </summary>
			public void a(int count)
			{
				text.Remove(0, Math.Min(count, text.Length));
			}

			/// <summary>
			/// The value as a decimal number; -1 when it is not one.
			/// </summary>
			public int b()
			{
				int value;
				return int.TryParse(text.ToString().Trim(), out value) ? value : -1;
			}

			public void b(int value)
			{
				text.Append(value);
			}

			public bool b(string value)
			{
				return string.Equals(text.ToString(), value, StringComparison.OrdinalIgnoreCase);
			}

			public int c()
			{
				return text.Length;
			}

			public bool c(string value)
			{
				return text.ToString().Equals(value);
			}

			public bool d(string prefix)
			{
				return text.ToString().StartsWith(prefix, StringComparison.Ordinal);
			}

			public void e(string value)
			{
				text.Append(value);
			}
		}

		protected object owner = null;
		/// <summary>
		/// Name of the header in error messages ("Preamble", "Delivery", "Service").
		/// </summary>
		protected string headerName = "";
		/// <summary>
		/// Set when a value changed after the XML text was last built or parsed, so am() builds it
		/// again.
		/// </summary>
		protected internal bool ass = false;
		private string xml = null;
		private XmlNode cursor = null;

		public ipe81e9(object A_0, string A_1)
		{
			owner = A_0;
			headerName = A_1;
		}

		/// <summary>
		/// Writes the header as XML text from the current values.
		/// </summary>
		protected internal abstract string ei();

		/// <summary>
		/// Reads the values from the parsed document.
		/// </summary>
		protected internal abstract void ej();

		/// <summary>
		/// Lets a subclass set ass for changes its setters do not report; called before am() decides
		/// whether to build the text again.
		/// </summary>
		protected internal virtual void aj()
		{
		}

		/// <summary>
		/// The header XML: the text last given or built, built again from the values when they
		/// changed since.
		/// </summary>
		public string am()
		{
			aj();
			if (ass || xml == null)
			{
				xml = ei();
				ass = false;
			}
			return xml;
		}

		public byte[] an()
		{
			return ipe81bl.e(am());
		}

		/// <summary>
		/// Forgets the kept XML text and the parsed document; the next am() builds the text from
		/// the values.
		/// </summary>
		public void a1()
		{
			xml = null;
			cursor = null;
			ass = false;
		}

		/// <summary>
		/// Parses the header XML and reads the values from it. Text set by the user may be empty,
		/// which only forgets the kept text; text from a received message may not (3003).
		/// Malformed XML fails with 3007.
		/// </summary>
		public void b(string A_0, bool A_1)
		{
			if (A_0 == null || A_0.Trim().Length == 0)
			{
				if (A_1)
				{
					a1();
					return;
				}
				throw new ipe81dd(3003, "Missing " + headerName + " header.");
			}
			XmlDocument document = new XmlDocument();
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(new StringReader(A_0), settings))
				{
					document.Load(reader);
				}
			}
			catch (XmlException ex)
			{
				throw new ipe81dd(3007, "Invalid XML in " + headerName + " header: " + ex.Message);
			}
			cursor = document;
			try
			{
				ej();
			}
			finally
			{
				cursor = null;
			}
			xml = A_0;
			ass = false;
		}

		/// <summary>
		/// Stores a value; null is kept as "".
		/// </summary>
		protected internal void a(ipe81g A_0, string A_1)
		{
			A_0.a(A_1 == null ? "" : A_1);
			ass = true;
		}

		// Writers. The int is the nesting depth, one tab per level; each element ends its line.

		/// <summary>
		/// Opens (A_3 true) or closes an element that holds other elements.
		/// </summary>
		protected internal void a(ipe81g A_0, string A_1, int A_2, bool A_3)
		{
			Indent(A_0, A_2);
			A_0.e(A_3 ? "<" + A_1 + ">\r\n" : "</" + A_1 + ">\r\n");
		}

		protected internal void a(ipe81g A_0, string A_1, int A_2)
		{
			a(A_0, A_1, A_2, false);
		}

		protected internal void a(ipe81g A_0, string A_1, ipe81g A_2, int A_3)
		{
			a(A_0, A_1, A_2.a(), A_3);
		}

		/// <summary>
		/// An element with text content.
		/// </summary>
		protected internal void a(ipe81g A_0, string A_1, string A_2, int A_3)
		{
			Indent(A_0, A_3);
			A_0.e("<" + A_1 + ">" + Escape(A_2) + "</" + A_1 + ">\r\n");
		}

		/// <summary>
		/// A value inside a wrapper element, as in &lt;pipCode&gt;&lt;GlobalProcessIndicatorCode&gt;.
		/// </summary>
		protected internal void a(ipe81g A_0, string A_1, string A_2, ipe81g A_3, int A_4)
		{
			a(A_0, A_1, A_4, true);
			a(A_0, A_2, A_3, A_4 + 1);
			a(A_0, A_1, A_4);
		}

		/// <summary>
		/// The same with the inner element in a language (xml:lang) when one is given, for
		/// FreeFormText.
		/// </summary>
		protected internal void a(ipe81g A_0, string A_1, string A_2, string A_3, ipe81g A_4, int A_5)
		{
			a(A_0, A_1, A_5, true);
			Indent(A_0, A_5 + 1);
			A_0.e("<" + A_2);
			if (A_3 != null && A_3.Length > 0)
			{
				A_0.e(" xml:lang=\"" + Escape(A_3) + "\"");
			}
			A_0.e(">" + Escape(A_4.a()) + "</" + A_2 + ">\r\n");
			a(A_0, A_1, A_5);
		}

		private static void Indent(ipe81g A_0, int A_1)
		{
			for (int i = 0; i < A_1; i++)
			{
				A_0.e("\t");
			}
		}

		private static string Escape(string A_0)
		{
			if (A_0 == null)
			{
				return "";
			}
			return A_0.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}

		// Readers.

		/// <summary>
		/// Moves the cursor to the path and returns true; when the path is not there the cursor
		/// stays and the result is false, or error 3003 when the element is required.
		/// </summary>
		protected internal bool a(string A_0, bool A_1)
		{
			XmlNode node = Find(A_0);
			if (node == null)
			{
				if (A_1)
				{
					throw new ipe81dd(3003, "Missing element " + A_0 + " in " + headerName + " header.");
				}
				return false;
			}
			cursor = node;
			return true;
		}

		protected internal void al(string A_0)
		{
			a(A_0, true);
		}

		/// <summary>
		/// Moves to the path and reads its text into the holder.
		/// </summary>
		protected internal bool a(ipe81g A_0, string A_1, bool A_2)
		{
			if (!a(A_1, A_2))
			{
				return false;
			}
			A_0.a(cursor.InnerText.Trim());
			return true;
		}

		/// <summary>
		/// The same, then moves on by the second path (back up to where the next read starts).
		/// </summary>
		protected internal bool a(ipe81g A_0, string A_1, string A_2, bool A_3)
		{
			if (!a(A_0, A_1, A_3))
			{
				return false;
			}
			al(A_2);
			return true;
		}

		private XmlNode Find(string A_0)
		{
			XmlNode node = cursor;
			if (node == null)
			{
				return null;
			}
			if (A_0.StartsWith("/"))
			{
				node = node.OwnerDocument != null ? node.OwnerDocument : node;
			}
			foreach (string step in A_0.Split('/'))
			{
				if (step.Length == 0 || step == ".")
				{
					continue;
				}
				if (step == "..")
				{
					node = node.ParentNode;
				}
				else
				{
					string name = step;
					int index = 1;
					int open = step.IndexOf('[');
					if (open > 0 && step.EndsWith("]"))
					{
						name = step.Substring(0, open);
						if (!int.TryParse(step.Substring(open + 1, step.Length - open - 2), out index))
						{
							return null;
						}
					}
					XmlNode found = null;
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.NodeType == XmlNodeType.Element && child.LocalName == name && --index == 0)
						{
							found = child;
							break;
						}
					}
					node = found;
				}
				if (node == null)
				{
					return null;
				}
			}
			return node;
		}
	}
}
