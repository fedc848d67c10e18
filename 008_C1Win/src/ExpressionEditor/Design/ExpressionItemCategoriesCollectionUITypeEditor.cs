using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Win.ExpressionEditor.Design
{
    /// <summary>
    /// Provides a <see cref="T:System.ComponentModel.Design.CollectionEditor"/> 
    /// for the categories collection of the <see cref="C1ExpressionEditorPanel"/>.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class ExpressionItemCategoriesCollectionUITypeEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionItemCategoriesCollectionUITypeEditor"/> class, 
        /// using the specified collection type.
        /// </summary>
        /// <param name="type">The type of the collection for this editor to edit.</param>
        public ExpressionItemCategoriesCollectionUITypeEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Creates a new form to display and edit the current collection.
        /// </summary>
        protected override CollectionForm CreateCollectionForm()
        {
            // The reset button is added only when the edited collection belongs to a panel.
            CollectionForm cf = base.CreateCollectionForm();
            // The OK/Cancel button table is the OK button's parent.
            TableLayoutPanel layout = (cf.AcceptButton as Control)?.Parent as TableLayoutPanel;
            if (base.Context.Instance is C1ExpressionEditorPanel && layout != null)
            {
                Button btn = new Button();
                btn.Name = "btnResetCategories";
                btn.Text = Localization.DesignStrings.ResetCategories;
                btn.AutoSize = true;
                btn.Click += new EventHandler(Btn_Click);
                layout.ColumnCount = 3;
                // Moves the two existing buttons right one column so the reset button takes column
                // 0.
                layout.SetColumn(layout.Controls[0], 1);
                layout.SetColumn(layout.Controls[1], 2);
                layout.Controls.Add(btn, 0, 0);
            }
            cf.Text = Localization.DesignStrings.ExpressionItemCategoriesCollectionUITypeEditor;
            return cf;
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            C1ExpressionEditorPanel panel = this.Context.Instance as C1ExpressionEditorPanel;
            if (panel != null)
            {
                // Looked up by reflection, including non-public members; if the panel has no such
                // method, nothing is reset.
                MethodInfo mi = panel.GetType().GetMethod("ResetCategories", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (mi != null)
                {
                    mi.Invoke(panel, null);
                    // Tells the host the component changed so the reset is persisted.
                    Context.OnComponentChanged();
                }
            }

            // The form closes even when no reset took place.
            Control bt = sender as Control;
            if (bt != null)
                bt.FindForm()?.Close();

        }
    }
}
