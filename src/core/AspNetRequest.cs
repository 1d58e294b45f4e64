/*
 * Copies the current ASP.NET request's headers, body and physical application path into fields for
 * later queries. a(wrap) first calls e(), then gets the request from HttpContext.Current, passes
 * every header value to requestHeaders and drains the stream built by g() into body before setting
 * loaded. i() re-reads the body on demand when e() has left it null.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	class AspNetRequest
	{


		private HttpRequest request = null;

		private ipe81da requestHeaders = new ipe81da();

		private byte[] body = null;

		private String applicationPath = "";

		/// <summary>
		/// True only once a() has read both headers and body; because a() calls e() first, a
		/// failure in either step leaves it false.
		/// </summary>
		private bool loaded = false;

		private bool wrapInput = false;

		public void a(bool wrap)
		{
			e();
			// Must be set before ReadBody runs, because g() reads it when choosing the stream.
			wrapInput = wrap;
			request = GetRequest();
			applicationPath = request.PhysicalApplicationPath;
			ReadHeaders();
			ReadBody();
			loaded = true;
		}

		private HttpRequest GetRequest()
		{
			HttpContext context = HttpContext.Current;
			if (context == null)
			{
				throw new ipe81dd(4002, "Cannot obtain HTTP request context;");
			}
			return context.Request;
		}

		public void e()
		{
			request = null;
			body = null;
			requestHeaders.a();
			loaded = false;
		}

		public bool h()
		{
			return loaded;
		}


		public nsoftware.core.j2cs.ipe81c g()
		{
			try
			{
				if (wrapInput)
				{
					return new ipe81il(nsoftware.core.j2cs.ipe81c.a(request.InputStream));
				}
				return new nsoftware.core.j2cs.ipe81c(request.InputStream);
			}
			catch (System.IO.IOException)
			{
			}
			throw new ipe81dd(4001, "Cannot obtain HTTP request input stream;");
		}


		private void ReadHeaders()
		{
			requestHeaders.a();
			NameValueCollection headers = request.Headers;
			String name;
			String[] values;
			String value;
			String[] keys;
			int keyIndex, valueIndex;
			for (keys = headers.AllKeys, keyIndex = 0; keyIndex < keys.Length; ++keyIndex)
			{
				name = keys[keyIndex];
				// Each value of a repeated header is passed to requestHeaders.a separately rather
				// than as one joined string.
				for (values = headers.GetValues(name), valueIndex = 0; valueIndex < values.Length; ++valueIndex)
				{
					value = values[valueIndex];
					requestHeaders.a(name, value);
				}
			}
		}

		private void ReadBody()
		{
			nsoftware.core.j2cs.ipe81c input;

			try
			{
				ipe81eq output = new ipe81eq();
				input = g();
				byte[] buffer = new byte[4096];
				int count = 0;
				// Loops until fj returns zero or less; a 10000-byte body delivered in full chunks
				// gives counts 4096, 4096 and 1808.
				while ((count = input.fj(buffer, 0, buffer.Length)) > 0)
				{
					output.b(buffer, 0, count);
				}
				body = output.e();
			}
			catch (System.IO.IOException)
			{
				throw new ipe81dd(305, "Cannot read data from HTTP request.");
			}
		}

		public String f()
		{
			return applicationPath;
		}

		public byte[] i()
		{
			if (body == null)
			{
				// After e() the request is null too, so it is fetched again before re-reading;
				// loaded stays false on this path.
				if (request == null)
				{
					request = GetRequest();
				}
				ReadBody();
			}
			return body;
		}

		public ipe81da d()
		{
			return requestHeaders;
		}


	}
}
