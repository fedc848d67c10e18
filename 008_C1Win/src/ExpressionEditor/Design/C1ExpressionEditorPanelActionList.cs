/*
 * Supplies the smart-tag panel for a C1ExpressionEditorPanel at design time. It holds one Data
 * item that links the panel to a C1ExpressionEditor, plus an About command. The ExpressionEditor
 * property reads the panel directly but writes through the designer's SetProperty, so the host
 * records the change. The item collection is built on the first request and then reused.
 */
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.Win.ExpressionEditor.Design
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class C1ExpressionEditorPanelActionList : DesignerActionList
	{
		DesignerActionUIService _designerActionUIservice;
		private C1ExpressionEditorPanelDesigner _designer;
		private C1ExpressionEditorPanel _panel;
		private DesignerActionItemCollection _actions;

		public C1ExpressionEditorPanelActionList(C1ExpressionEditorPanelDesigner designer)
			: base(designer.Component)
		{
			_designer = designer;
			_panel = designer.Component as C1ExpressionEditorPanel;

			_designerActionUIservice = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
		}

		#region ** properties

		/// <summary>
		/// GetSortedActionItems names this property as "ExpressionEditor", so the two names must
		/// stay equal.
		/// </summary>
		public C1ExpressionEditor ExpressionEditor { get { return _panel.ExpressionEditor; } set { _designer.SetProperty("ExpressionEditor", value); } }

		#endregion ** properties

		/// <summary>
		/// Called through the DesignerActionMethodItem, which refers to it by the string
		/// "ShowAboutBox".
		/// </summary>
		private void ShowAboutBox()
		{
			_panel.ShowAboutBox();
		}

		#region ** action items
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			if (_actions == null)
			{
				_actions = new DesignerActionItemCollection();
				// The header's category name "Data" is the category given to the ExpressionEditor
				// item, which places that item under this header.
				_actions.Add(new DesignerActionHeaderItem(Localization.DesignStrings.Data, "Data"));

				// Create entries for all the properties and methods on the control...
				_actions.Add(new DesignerActionPropertyItem("ExpressionEditor", Localization.DesignStrings.ChooseExpressionEditor, "Data", Localization.DesignStrings.ExpressionEditor));

				// Create one command for the entry on the designer for About...
				_actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", C1ExpressionEditorPanelDesigner.GetAboutVerbCaption(_panel.GetType().Name)));
			}
			return _actions;
		}
		#endregion
	}
}
