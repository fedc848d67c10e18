using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.Win.Design.Client.Editors
{
    /// <summary>
    /// Edits a flags value in a drop-down list with a check box for each single flag of <typeparamref name="T"/>;
    /// the combined flags (None, All) are not listed.
    /// </summary>
    internal abstract class FlagsEditor<T> : UITypeEditor where T : struct
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null)
                return value;

            int current = value == null ? 0 : Convert.ToInt32(value);
            using (var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None })
            {
                foreach (T flag in Enum.GetValues(typeof(T)))
                {
                    int bits = Convert.ToInt32(flag);
                    if (bits != 0 && (bits & (bits - 1)) == 0)
                        list.Items.Add(flag, (current & bits) == bits);
                }
                service.DropDownControl(list);

                int result = 0;
                foreach (T flag in list.CheckedItems)
                    result |= Convert.ToInt32(flag);
                // The value keeps its own type: the runtime's enum, or the number it crossed as.
                return value is Enum ? Enum.ToObject(value.GetType(), result) : result;
            }
        }
    }
}
