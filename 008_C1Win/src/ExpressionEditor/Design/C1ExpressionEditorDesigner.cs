/*
 * Design-time designer for C1ExpressionEditor. It adds an About verb and exposes one lazily
 * created smart-tag action list. It also gives that list SetProperty, which changes a control
 * property through its PropertyDescriptor and then raises component-changing and component-changed
 * notifications so the host records the edit.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace C1.Win.ExpressionEditor.Design
{
	public class C1ExpressionEditorDesigner : ControlDesigner
	{
		private C1ExpressionEditor _editor;
		private DesignerActionListCollection _actions;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Only C1ExpressionEditor instances are accepted; any other component makes Initialize
			// throw ArgumentException after base initialization has already run.
			if (!(component is C1ExpressionEditor))
			{
				throw new ArgumentException();
			}

			_editor = component as C1ExpressionEditor;

			// Adds the About verb menu item
			this.Verbs.Add(new DesignerVerb(GetAboutVerbCaption(_editor.GetType().Name), new EventHandler(AboutBox)));
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		#region ** private change events overrides
		/// <summary>
		/// Returns true only when the control is sited and its site provides an
		/// IComponentChangeService; SetProperty goes ahead only in that case.
		/// </summary>
		internal bool OnChanging()
		{
			if ((_editor != null) && (_editor.Site != null) 
				&& (IComponentChangeService)_editor.Site.GetService(typeof(IComponentChangeService)) != null)
			{
				return true;
			}
			return false;
		}
		
		internal void OnChanged()
		{
			if ((_editor != null) && (_editor.Site != null))
			{
				IComponentChangeService svc = (IComponentChangeService)_editor.Site.GetService(typeof(IComponentChangeService));
				if (svc != null)
				{
					try
					{
						// Both notifications pass a null member, which reports a change to the
						// component as a whole rather than to one property.
						svc.OnComponentChanging(_editor, null);
						svc.OnComponentChanged(_editor, null, null, null);
					}
					catch (Exception ex)
					{
						// A failure from the change service is shown in a message box rather than
						// thrown to the caller.
						MessageBox.Show(ex.Message, "Microsoft Visual Studio");
					}
				}
			}
		}
		
		internal void SetProperty(string propertyName, object value)
		{
			// Nothing happens when the control is unsited or has no change service. An unknown
			// property name yields a null descriptor and is ignored, and an exception from
			// SetValue is caught, so the caller sees no error.
			if((_editor != null) && OnChanging())
			{
				try
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(_editor)[propertyName];
					if ((pd != null) && (_editor != null))
					{
						pd.SetValue(_editor, value);
						OnChanged();
					}
				}
				catch {}
			}
		}
		#endregion

		/// <summary>
		/// Displays the about box of the control.
		/// </summary>
		private void AboutBox(object sender, EventArgs e)
		{
			_editor.ShowAboutBox();
		}

		/// <summary>
		/// Fills {0} of the localized template with the type name; for example,
		/// "C1ExpressionEditor" becomes "About C1ExpressionEditor" with the default text.
		/// </summary>
		internal static string GetAboutVerbCaption(string name)
		{
			return string.Format(CultureInfo.CurrentCulture, Localization.DesignStrings.StrAboutVerbCaption, name);
		}

		#region ** action list specific
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Created on first access and cached, so the host gets the same single action list
				// every time.
				if (_actions == null)
				{
					_actions = new DesignerActionListCollection();
					_actions.Add(new C1ExpressionEditorActionList(this));
				}
				return _actions;
			}
		}
		#endregion
	}
}
