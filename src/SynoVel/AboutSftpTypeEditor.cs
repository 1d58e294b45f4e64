#pragma warning disable 1591

namespace nsoftware.SynoVel {
	using nsoftware.core;

	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class AboutSftpTypeEditor : ipe81dr
	{
		/// <summary>
		/// Delegates to the base editor with the same selector value, 17, used in the licence
		/// lookup.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return a(17, context, provider, value);
		}
	}
}

#pragma warning restore 1591
