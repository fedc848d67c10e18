/*
 * Design-time designer for C1ExpressionEditorPanel. It follows the same pattern as the editor's
 * designer: an About verb added in Initialize, a cached action list, and SetProperty. SetProperty
 * writes a named property through TypeDescriptor and then notifies IComponentChangeService. The
 * action list calls SetProperty for every edit, so undo and code serialization see the change.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace C1.Win.ExpressionEditor.Design
{
	public class C1ExpressionEditorPanelDesigner : ControlDesigner
	{
		private C1ExpressionEditorPanel _panel;
		private DesignerActionListCollection _actions;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Initialize rejects any component that is not a C1ExpressionEditorPanel with
			// ArgumentException, once base initialization has completed.
			if (!(component is C1ExpressionEditorPanel))
			{
				throw new ArgumentException();
			}

			_panel = component as C1ExpressionEditorPanel;

			// Adds the About verb menu item
			this.Verbs.Add(new DesignerVerb(GetAboutVerbCaption(_panel.GetType().Name), new EventHandler(AboutBox)));
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		#region ** private change events overrides
		internal bool OnChanging()
		{
			// Acts as the gate for SetProperty: the panel must be sited, and its site must return
			// an IComponentChangeService.
			if((_panel != null) && (_panel.Site != null) 
				&& (IComponentChangeService)_panel.Site.GetService(typeof(IComponentChangeService)) != null)
			{
				return true;
			}
			return false;
		}
		
		internal void OnChanged()
		{
			if ((_panel != null) && (_panel.Site != null))
			{
				IComponentChangeService svc = (IComponentChangeService)_panel.Site.GetService(typeof(IComponentChangeService));
				if (svc != null)
				{
					try
					{
						// Changing is raised before changed, as the service requires. Both pass
						// null member and values because the value has already been set.
						svc.OnComponentChanging(_panel, null);
						svc.OnComponentChanged(_panel, null, null, null);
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
			// An unsited panel, an unknown property name or a throwing setter all leave the panel
			// unchanged with no notification and no exception.
			if((_panel != null) && OnChanging())
			{
				try
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(_panel)[propertyName];
					if ((pd != null) && (_panel != null))
					{
						pd.SetValue(_panel, value);
						OnChanged();
					}
				}
				catch {}
			}
		}
		#endregion

		/// <summary>
		/// Displays the about box of the panel.
		/// </summary>
		private void AboutBox(object sender, EventArgs e)
		{
			_panel.ShowAboutBox();
		}

		/// <summary>
		/// For example, for a panel whose type name is "C1ExpressionEditorPanel", the default
		/// template "About {0}" gives "About C1ExpressionEditorPanel".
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
				// Lazy and cached: the single C1ExpressionEditorPanelActionList is created on
				// first access and returned on every later access.
				if (_actions == null)
				{
					_actions = new DesignerActionListCollection();
					_actions.Add(new C1ExpressionEditorPanelActionList(this));
				}
				return _actions;
			}
		}
		#endregion
	}
}
