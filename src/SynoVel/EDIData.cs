namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>
	/// EDI data of a message: the data itself, or the file or stream that holds it, its content
	/// type and its name.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EDIData {
		private ipe81j obj;

		public EDIData() {
			obj = new ipe81j();
		}

		internal EDIData(ipe81j obj) {
			this.obj = obj;
		}

		internal ipe81j Unwrap() {
			return obj;
		}

		/// <summary>The content type, for example application/edi-x12.</summary>
		[DefaultValue("")]
		public string ContentType {
			get { return obj.b(); }
			set { obj.c(value); }
		}

		/// <summary>The data, when it is held in memory.</summary>
		public byte[] DataB {
			get { return obj.a(); }
			set { obj.a(value == null ? null : (byte[])value.Clone()); }
		}

		/// <summary>The data as text, one character a byte.</summary>
		[DefaultValue("")]
		public string Data {
			get { return core.j2cs.ipe81i.a(obj.a()); }
			set { obj.a(core.j2cs.ipe81i.a(value)); }
		}

		/// <summary>The file that holds the data.</summary>
		[DefaultValue("")]
		public string FileName {
			get { return obj.c(); }
			set { obj.b(value); }
		}

		/// <summary>The name the data is sent under.</summary>
		[DefaultValue("")]
		public string Name {
			get { return obj.d(); }
			set { obj.d(value); }
		}

		/// <summary>The file name the data was received under.</summary>
		[DefaultValue("")]
		public string OriginalFileName {
			get { return obj.f(); }
		}

		/// <summary>A stream to read the data from when the message is sent.</summary>
		[Browsable(false)]
		public System.IO.Stream InputStream {
			set { obj.a(core.j2cs.ipe81c.a(value)); }
		}
	}
}
