// Test host for the receivers: an HttpListener on 127.0.0.1 that runs each request as an ASP.NET request
// (System.Web.HttpContext built over an HttpWorkerRequest, HttpContext.Current set), since Debian's
// mono-xsp4 does not start under Mono 6.8.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;

namespace SynoVel.Tests {
	public sealed class AspNetHost : IDisposable {
		private readonly HttpListener listener = new HttpListener();
		private readonly Action<HttpContext> handler;
		private readonly Thread thread;

		public string Url { get; private set; }

		public AspNetHost(Action<HttpContext> handler) {
			this.handler = handler;
			// HttpListener prefixes must end in '/'.
			Url = "http://127.0.0.1:" + TestPorts.Free() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread, so a listener blocked in GetContext does not keep the test
			// process alive.
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		private void Serve() {
			while (listener.IsListening) {
				HttpListenerContext lc;
				// Dispose closes the listener, which makes GetContext throw; that is what ends the
				// loop.
				try { lc = listener.GetContext(); } catch (Exception) { return; }
				// Created before the try, so the finally can always end the request.
				Worker worker = new Worker(lc);
				try {
					HttpContext ctx = new HttpContext(worker);
					ctx.ApplicationInstance = new HttpApplication();
					// The handler may reach the context through HttpContext.Current; it is cleared
					// in the finally so the next request never sees a stale one.
					HttpContext.Current = ctx;
					handler(ctx);
					// Pushes the buffered ASP.NET response through the worker before EndOfRequest
					// closes the listener response.
					ctx.Response.Flush();
				} catch (Exception ex) {
					// If the response was already partly sent, setting the status can throw; that
					// failure is swallowed.
					try {
						lc.Response.StatusCode = 500;
						byte[] text = System.Text.Encoding.UTF8.GetBytes(ex.ToString());
						lc.Response.OutputStream.Write(text, 0, text.Length);
					} catch (Exception) { }
				} finally {
					HttpContext.Current = null;
					worker.EndOfRequest();
				}
			}
		}

		public void Dispose() {
			listener.Close();
		}

		private sealed class Worker : HttpWorkerRequest {
			private readonly HttpListenerContext lc;
			/// <summary>
			/// The whole body is read up front, which is why IsEntireEntityBodyIsPreloaded is true
			/// and ReadEntityBody returns 0.
			/// </summary>
			private readonly byte[] body;
			private bool ended;

			public Worker(HttpListenerContext lc) {
				this.lc = lc;
				MemoryStream ms = new MemoryStream();
				lc.Request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}

			public override string GetUriPath() { return lc.Request.Url.AbsolutePath; }
			/// <summary>
			/// Url.Query includes the leading '?', and ASP.NET expects the query string without it.
			/// </summary>
			public override string GetQueryString() { string q = lc.Request.Url.Query; return q.Length > 0 ? q.Substring(1) : ""; }
			public override string GetRawUrl() { return lc.Request.RawUrl; }
			public override string GetHttpVerbName() { return lc.Request.HttpMethod; }
			public override string GetHttpVersion() { return "HTTP/" + lc.Request.ProtocolVersion; }
			public override string GetRemoteAddress() { return lc.Request.RemoteEndPoint.Address.ToString(); }
			public override int GetRemotePort() { return lc.Request.RemoteEndPoint.Port; }
			public override string GetLocalAddress() { return lc.Request.LocalEndPoint.Address.ToString(); }
			public override int GetLocalPort() { return lc.Request.LocalEndPoint.Port; }
			public override string GetFilePath() { return GetUriPath(); }
			public override string GetAppPath() { return "/"; }
			public override string GetAppPathTranslated() { return AppDomain.CurrentDomain.BaseDirectory; }
			public override string GetFilePathTranslated() { return Path.Combine(GetAppPathTranslated(), GetUriPath().TrimStart('/')); }

			public override string GetKnownRequestHeader(int index) { return lc.Request.Headers[GetKnownRequestHeaderName(index)]; }
			public override string GetUnknownRequestHeader(string name) { return lc.Request.Headers[name]; }
			public override string[][] GetUnknownRequestHeaders() {
				List<string[]> list = new List<string[]>();
				foreach (string name in lc.Request.Headers.AllKeys) {
					if (GetKnownRequestHeaderIndex(name) < 0) list.Add(new string[] { name, lc.Request.Headers[name] });
				}
				return list.ToArray();
			}
			public override byte[] GetPreloadedEntityBody() { return body; }
			public override bool IsEntireEntityBodyIsPreloaded() { return true; }
			public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

			public override void SendStatus(int statusCode, string statusDescription) {
				lc.Response.StatusCode = statusCode;
				lc.Response.StatusDescription = statusDescription;
			}
			public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
			public override void SendUnknownResponseHeader(string name, string value) {
				// HttpListener writes these three from its own response properties, so they are
				// set there rather than added as headers. A malformed Content-Length makes
				// long.Parse throw.
				if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) lc.Response.ContentLength64 = long.Parse(value);
				else if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) lc.Response.SendChunked = value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0;
				else if (name.Equals("Connection", StringComparison.OrdinalIgnoreCase)) lc.Response.KeepAlive = !value.Equals("close", StringComparison.OrdinalIgnoreCase);
				else lc.Response.AddHeader(name, value);
			}
			public override void SendResponseFromMemory(byte[] data, int length) { lc.Response.OutputStream.Write(data, 0, length); }
			public override void SendResponseFromFile(string filename, long offset, long length) {
				using (FileStream fs = File.OpenRead(filename)) {
					fs.Seek(offset, SeekOrigin.Begin);
					byte[] data = new byte[length];
					// Read may return fewer bytes than asked for; only the n bytes actually read
					// are sent.
					int n = fs.Read(data, 0, data.Length);
					SendResponseFromMemory(data, n);
				}
			}
			public override void SendResponseFromFile(IntPtr handle, long offset, long length) { throw new NotSupportedException(); }
			public override void FlushResponse(bool finalFlush) { lc.Response.OutputStream.Flush(); }
			public override void EndOfRequest() {
				// EndOfRequest may be called more than once; the flag makes the response close
				// only once.
				if (ended) return;
				ended = true;
				try { lc.Response.Close(); } catch (Exception) { }
			}
		}
	}
}
