/*
 * Design-time type editor attached to Gisbreceiver.About; EditValue passes its arguments and 98,
 * the number Gisbreceiver gives ipe81hr.a, to the inherited a.
 */
using nsoftware.core;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace nsoftware.SynoVel {

	[ComVisible(false)]
	public class AboutGisbreceiverTypeEditor: ipe81dr {

		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) {
			return a(98, context, provider, value);        
		}
	}

}
