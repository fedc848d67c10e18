/*
 * Supplies the smart-tag panel shown for a C1ExpressionEditor at design time. The designer creates
 * one instance and passes itself in. The four public properties read straight from the control but
 * write through the designer's SetProperty, so each edit goes through the property descriptor and
 * the component change service. GetSortedActionItems builds the panel once, grouping the items
 * under Data and Appearance headers and ending with an About command.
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
	internal class C1ExpressionEditorActionList : DesignerActionList
	{
		DesignerActionUIService _designerActionUIservice;
		private C1ExpressionEditorDesigner _designer;
		private C1ExpressionEditor _editor;
		private DesignerActionItemCollection _actions;

		public C1ExpressionEditorActionList(C1ExpressionEditorDesigner designer)
			: base(designer.Component)
		{
			_designer = designer;
			_editor = designer.Component as C1ExpressionEditor;

			_designerActionUIservice = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
		}

		#region ** properties

		/// <summary>
		/// DataMemberListEditor shows a drop-down of the lists found in the current DataSource
		/// value.
		/// </summary>
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		public string DataMember { get { return _editor.DataMember; } set { _designer.SetProperty("DataMember", value); } }

		/// <summary>
		/// AttributeProvider with IListSource makes the panel offer the standard data source picker
		/// for this object-typed property.
		/// </summary>
		[AttributeProvider(typeof(IListSource))]
		public object DataSource { get { return _editor.DataSource; } set { _designer.SetProperty("DataSource", value); } }

		public bool UnderlineErrors { get { return _editor.UnderlineErrors; } set { _designer.SetProperty("UnderlineErrors", value); } }

		public bool SyntaxHighlighting { get { return _editor.SyntaxHighlighting; } set { _designer.SetProperty("SyntaxHighlighting", value); } }

		#endregion ** properties

		/// <summary>
		/// Invoked by name from the DesignerActionMethodItem below, so renaming it breaks the About
		/// command.
		/// </summary>
		private void ShowAboutBox()
		{
			_editor.ShowAboutBox();
		}

		#region ** action items
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// Items are built on the first request and cached, so the localized captions are the
			// ones resolved at that first call.
			if (_actions == null)
			{
				_actions = new DesignerActionItemCollection();

				// A property item appears under a header when its category string equals that
				// header's category name, here "Data" or "Appearance".
				_actions.Add(new DesignerActionHeaderItem(Localization.DesignStrings.Data, "Data"));
				_actions.Add(new DesignerActionHeaderItem(Localization.DesignStrings.Appearance, "Appearance"));

				// Create entries for all the properties and methods on the control...
				_actions.Add(new DesignerActionPropertyItem("DataSource", Localization.DesignStrings.ChooseDataSource, "Data", Localization.DesignStrings.DataSource));
				// The first argument must match a public property of this class by name; the
				// second is the caption and the last is the description.
				_actions.Add(new DesignerActionPropertyItem("DataMember", Localization.DesignStrings.SetDataMember, "Data", Localization.DesignStrings.DataMember));
				_actions.Add(new DesignerActionPropertyItem("UnderlineErrors", Localization.DesignStrings.EnableUnderlineErrors, "Appearance", Localization.DesignStrings.UnderlineErrors));
				_actions.Add(new DesignerActionPropertyItem("SyntaxHighlighting", Localization.DesignStrings.EnableSyntaxHighlighting, "Appearance", Localization.DesignStrings.SyntaxHighlighting));

				// Create one command for the entry on the designer for About...
				_actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", C1ExpressionEditorDesigner.GetAboutVerbCaption(_editor.GetType().Name)));
			}

			return _actions;
		}
		#endregion
	}
}
