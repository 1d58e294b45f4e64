/*
 * Forwards each EditValue call, with the fixed number 95, to the inherited method a and returns
 * its result.
 */
namespace nsoftware.SynoVel{

	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutAs1senderTypeEditor : nsoftware.core.ipe81dr {
		public override System.Object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, System.Object value) {
			return a(95, context, provider, value);
		}
	}
}
