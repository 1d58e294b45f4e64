#pragma warning disable 1591

namespace nsoftware.SynoVel {
	using nsoftware.core;

	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class AboutRnifreceiverTypeEditor : ipe81dr
	{
		/// <summary>
		/// Delegates to the base editor with 90, the Rnifreceiver licence code.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return a(90, context, provider, value);
		}
	}
}

#pragma warning restore 1591
