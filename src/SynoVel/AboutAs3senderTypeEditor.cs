#pragma warning disable 1591

namespace nsoftware.SynoVel {
	using nsoftware.core;

	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class AboutAs3senderTypeEditor : ipe81dr
	{
		/// <summary>
		/// Delegates to the base editor with the same selector value, 93, used in the licence
		/// lookup.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return a(93, context, provider, value);
		}
	}
}

#pragma warning restore 1591
