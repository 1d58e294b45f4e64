using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace nsoftware.core {
  // Designer editor of the About property: shows the component's About text in a message box.
  public class ipe81dr : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    protected object a(int productId, ITypeDescriptorContext context, IServiceProvider provider, object value) {
      string text = value == null ? "" : value.ToString();
      // The property's current value, when the designer supplies one, replaces the value passed
      // in.
      if (context != null && context.Instance != null && context.PropertyDescriptor != null) {
        object about = context.PropertyDescriptor.GetValue(context.Instance);
        if (about != null) text = about.ToString();
      }
      MessageBox.Show(text, "About");
      // value comes back unchanged, so opening the box never edits the property.
      return value;
    }
  }
}
