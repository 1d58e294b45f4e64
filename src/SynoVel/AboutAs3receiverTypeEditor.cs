using System;
using System.ComponentModel;

namespace nsoftware.SynoVel
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutAs3receiverTypeEditor : nsoftware.core.ipe81dr
	{
        public override Object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, Object value)
        {
	        // Context, provider and value are passed through unchanged, together with 94.
	        return a(94,context, provider, value);
	    }

	}
}
