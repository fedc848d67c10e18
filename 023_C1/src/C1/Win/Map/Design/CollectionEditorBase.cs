/*
 * Base collection editor for the map's design-time collections: it shows the property grid's
 * description pane in the editor form, and wraps each edit in an editing flag and a change
 * notification on the edited collection.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Win.Map.Design;

namespace C1.Win.Map.Design
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CollectionEditorBase: CollectionEditor
	{
		public CollectionEditorBase(Type type): base(type)
		{

		}

		protected override CollectionForm CreateCollectionForm()
		{
			CollectionForm columnsCollectionForm = base.CreateCollectionForm();
			// Searches the form's whole control tree for the property grid by name; if none is
			// found, the form is returned unchanged.
			Control[] matchingControls = columnsCollectionForm.Controls.Find("propertyBrowser", true);
			if (matchingControls.Length > 0)
				((PropertyGrid)matchingControls[0]).HelpVisible = true;
			return columnsCollectionForm;
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var notify = value as IEditingNotify;
			if (notify != null) {
				notify.OnEditing = true;
			}

			object result = null;
			try {
				result = base.EditValue(context, provider, value);
			} finally {
				if (notify != null) {
					notify.OnEditing = false;
				}
			}

			// Reached only when the base editor returns normally, so NotifyChanges is skipped if
			// editing throws, while the flag above is still cleared.
			var inotify = value as C1.FlexMap.INotify;
			if (inotify != null) {
				inotify.NotifyChanges();
			}

			return result;
		}
	}
}
