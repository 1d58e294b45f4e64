#pragma warning disable 1591

namespace nsoftware.SynoVel {
	using nsoftware.core;

	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class AboutAs2senderTypeEditor : ipe81dr
	{
		/// <summary>
		/// Delegates to the base editor with the same selector value, 91, used in the sender's licence
		/// lookup.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return a(91, context, provider, value);
		}
	}
}

#pragma warning restore 1591
