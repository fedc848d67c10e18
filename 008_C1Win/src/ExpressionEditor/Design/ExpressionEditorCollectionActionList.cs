/*
 * Supplies the design-time smart-tag panel for an ExpressionEditorCollection, with two bindable
 * properties, DataSource and DataMember, and an about-box command. Property reads go straight to
 * the collection, while writes go by property name through the designer's SetProperty. The item
 * list is built on the first GetSortedActionItems call and reused on later calls.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using SmartAssembly.Attributes;
using System.Reflection;
using System.Drawing.Design;
using C1.Win.ExpressionEditor.Design;

namespace C1.Win.ExpressionEditor.Design
{
	[Obfuscation(ApplyToMembers = true, Exclude = true)]
	[DoNotObfuscateType]
	internal class ExpressionEditorCollectionActionList : System.ComponentModel.Design.DesignerActionList
	{
		private DesignerActionUIService _designerActionUIservice;
		private ExpressionEditorCollectionDesigner _designer;
		private ExpressionEditorCollection _collection;
		private DesignerActionItemCollection _actions;


		/// <summary>
		/// The designer's component must be an ExpressionEditorCollection; otherwise the as-cast
		/// leaves _collection null.
		/// </summary>
		public ExpressionEditorCollectionActionList(ExpressionEditorCollectionDesigner designer) : base(designer.Component)
		{
			_designer = designer;
			_collection = designer.Component as ExpressionEditorCollection;

			_designerActionUIservice = GetService(typeof(System.ComponentModel.Design.DesignerActionUIService)) as System.ComponentModel.Design.DesignerActionUIService;
		}


		#region Properties

		/// <summary>
		/// DataMemberListEditor gives the property grid a dropdown of the members of the chosen
		/// DataSource.
		/// </summary>
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		public string DataMember
		{
			get { return _collection.DataMember; }
			// The value is handed to the designer by name instead of being set on the collection
			// directly.
			set { _designer.SetProperty("DataMember", value); }
		}

		[AttributeProvider(typeof(IListSource))]
		public object DataSource
		{
			get { return _collection.DataSource; }
			set { _designer.SetProperty("DataSource", value); }
		}

		#endregion End of Properties.

		private void ShowAboutBox()
		{
			_collection.ShowAboutBox();
		}

		/// <summary>
		/// Items are created once and cached in _actions. The property items refer to DataSource
		/// and DataMember by name, so those strings must match the property names above. The method
		/// item binds by name to the private ShowAboutBox, and its caption is built from the
		/// collection's runtime type name.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			if (_actions == null)
			{
				_actions = new DesignerActionItemCollection();
				_actions.Add(new DesignerActionPropertyItem("DataSource", "DataSource", string.Empty, Localization.DesignStrings.DataSource));
				_actions.Add(new DesignerActionPropertyItem("DataMember", "DataMember", string.Empty, Localization.DesignStrings.DataMember));
				_actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", C1ExpressionEditorDesigner.GetAboutVerbCaption(_collection.GetType().Name)));
			}
			return _actions;
		}

	}
}
