/*
 * Design-time type editor whose EditValue hands its three arguments and the number 17, the number
 * FtpsExtraValues passes to ipe81hr.a, to the inherited a and returns its result.
 */
using nsoftware.core;
using System;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace nsoftware.SynoVel {

	[ComVisible(false)]
	public class AboutFtpsTypeEditor: ipe81dr {
		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) {
			return a(17, context, provider, value);        
		}
	}

}
