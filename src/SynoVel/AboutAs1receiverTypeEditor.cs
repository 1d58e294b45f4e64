namespace nsoftware.SynoVel{

	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutAs1receiverTypeEditor : nsoftware.core.ipe81dr {
		public override System.Object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, System.Object value) {
			// Uses the same type ID, 96, as the receiver's licence provider.
			return a(96, context, provider, value);
		}
	}
}
