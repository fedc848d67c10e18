/*
 * Designer for an ExpressionEditorCollection component. It derives from ComponentDesigner and
 * offers an About verb but no smart-tag action list. Its SetProperty changes a property by name
 * through TypeDescriptor and then raises component-change notifications, but only when the
 * component is sited with an IComponentChangeService.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace C1.Win.ExpressionEditor.Design
{
	public class ExpressionEditorCollectionDesigner : ComponentDesigner
	{
		private ExpressionEditorCollection _expressionEditorCollection;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Any component other than an ExpressionEditorCollection makes Initialize throw
			// ArgumentException, after base.Initialize has run.
			if (!(component is ExpressionEditorCollection))
			{
				throw new ArgumentException();
			}

			_expressionEditorCollection = component as ExpressionEditorCollection;

			// Adds the About verb menu item
			Verbs.Add(new DesignerVerb(GetAboutVerbCaption(_expressionEditorCollection.GetType().Name), new EventHandler(AboutBox)));
		}

		#region ** private change events overrides
		internal bool OnChanging()
		{
			// False when the component has no site or the site has no change service; SetProperty
			// then does nothing.
			if ((_expressionEditorCollection != null) && (_expressionEditorCollection.Site != null) 
				&& (IComponentChangeService)_expressionEditorCollection.Site.GetService(typeof(IComponentChangeService)) != null)
			{
				return true;
			}
			return false;
		}
		
		internal void OnChanged()
		{
			if ((_expressionEditorCollection != null) && (_expressionEditorCollection.Site != null))
			{
				IComponentChangeService svc = (IComponentChangeService)_expressionEditorCollection.Site.GetService(typeof(IComponentChangeService));
				if (svc != null)
				{
					try
					{
						// The notifications name no member and carry no old or new value, so
						// listeners treat the whole component as changed.
						svc.OnComponentChanging(_expressionEditorCollection, null);
						svc.OnComponentChanged(_expressionEditorCollection, null, null, null);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Microsoft Visual Studio");
					}
				}
			}
		}
		
		internal void SetProperty(string propertyName, object value)
		{
			// PropertyDescriptor lookup is by exact name. A missing property gives null and is
			// skipped, and an exception from SetValue is caught without a message.
			if((_expressionEditorCollection != null) && OnChanging())
			{
				try
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(_expressionEditorCollection)[propertyName];
					if ((pd != null) && (_expressionEditorCollection != null))
					{
						pd.SetValue(_expressionEditorCollection, value);
						OnChanged();
					}
				}
				catch {}
			}
		}
		#endregion

		/// <summary>
		/// Displays the about box of the component.
		/// </summary>
		private void AboutBox(object sender, EventArgs e)
		{
			_expressionEditorCollection.ShowAboutBox();
		}

		/// <summary>
		/// Inserts the component's type name into the localized "About {0}" template using the
		/// current culture.
		/// </summary>
		internal static string GetAboutVerbCaption(string name)
		{
			return string.Format(CultureInfo.CurrentCulture, Localization.DesignStrings.StrAboutVerbCaption, name);
		}
	}
}
