namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>
	/// Firewall or proxy a connection goes through: an HTTP CONNECT tunnel or a SOCKS server.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Firewall {
		private ipe81bj fw;

		internal Firewall(ipe81bj fw) {
			this.fw = fw;
		}

		internal ipe81bj Unwrap() {
			return fw;
		}

		/// <summary>Creates empty settings (no firewall).</summary>
		public Firewall() {
			fw = new ipe81bj();
		}

		/// <summary>Whether the system's proxy settings are used.</summary>
		public bool AutoDetect {
			get { return fw.d(); }
			set { try { fw.a(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The kind of firewall; setting it sets Port to the usual port of that kind.</summary>
		public FirewallTypes FirewallType {
			get { return (FirewallTypes)fw.h(); }
			set { try { fw.a((int)value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The host name or address of the firewall.</summary>
		public string Host {
			get { return fw.g(); }
			set { try { fw.b(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The port of the firewall.</summary>
		public int Port {
			get { return fw.e(); }
			set { try { fw.b(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The user name for the firewall.</summary>
		public string User {
			get { return fw.c(); }
			set { try { fw.c(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The password for the firewall.</summary>
		public string Password {
			get { return fw.f(); }
			set { try { fw.d(value); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}
	}
}
