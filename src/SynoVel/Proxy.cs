namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>
	/// The HTTP proxy a component connects through. The object a component returns is its own
	/// setting, so changes made through it apply at once.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Proxy {
		private ipe81eb obj;

		internal Proxy(ipe81eb obj) {
			this.obj = obj;
		}

		internal ipe81eb Unwrap() {
			return obj;
		}

		public Proxy() {
			obj = new ipe81eb();
		}

		public Proxy(string server, int port) : this() {
			Server = server;
			Port = port;
		}

		public Proxy(string server, int port, string user, string password) : this(server, port) {
			User = user;
			Password = password;
		}

		/// <summary>The authentication scheme used with the proxy.</summary>
		[DefaultValue(ProxyAuthSchemes.authBasic)]
		public ProxyAuthSchemes AuthScheme {
			get { return (ProxyAuthSchemes)obj.d(); }
			set { obj.d((int)value); }
		}

		/// <summary>Whether the system proxy is used when no Server is set.</summary>
		[DefaultValue(false)]
		public bool AutoDetect {
			get { return obj.e(); }
			set { obj.e(value); }
		}

		/// <summary>The password for the proxy.</summary>
		[DefaultValue("")]
		public string Password {
			get { return obj.f(); }
			set { obj.f(value); }
		}

		/// <summary>The TCP port of the proxy.</summary>
		[DefaultValue(80)]
		public int Port {
			get { return obj.g(); }
			set { try { obj.g(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The host name or address of the proxy.</summary>
		[DefaultValue("")]
		public string Server {
			get { return obj.h(); }
			set { obj.h(value); }
		}

		/// <summary>When the connection to the proxy uses TLS.</summary>
		[DefaultValue(ProxySSLTypes.psAutomatic)]
		public ProxySSLTypes SSL {
			get { return (ProxySSLTypes)obj.i(); }
			set { obj.i((int)value); }
		}

		/// <summary>The user name for the proxy.</summary>
		[DefaultValue("")]
		public string User {
			get { return obj.j(); }
			set { obj.j(value); }
		}
	}
}
