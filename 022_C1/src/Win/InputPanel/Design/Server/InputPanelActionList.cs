/*
 * Supplies the input panel's smart-tag items: a data-source picker shown only for non-inherited
 * panels, plus Load and Save XML methods in an XML category. The action methods forward to the
 * owning designer, which does the work. DataSource is read directly from the panel but written
 * through its property descriptor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.InputPanel.Localization;

namespace C1.Win.InputPanel.Design.Server
{
    class InputPanelActionList : DesignerActionList
    {
        C1InputPanelDesigner _designer;
        public InputPanelActionList(C1InputPanelDesigner designer)
            : base(designer.Component)
        {
            _designer = designer;
        }

        private C1InputPanel InputPanel
        {
            get
            {
                return Component as C1InputPanel;
            }
        }

        /// <summary>
        /// Borrows IListSource's attributes so the smart tag offers the standard data source picker
        /// for this property.
        /// </summary>
        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            set
            {
                // Setting through the descriptor, not the property itself, takes the
                // designer-aware path. Nothing happens if the panel has no DataSource property.
                PropertyDescriptor properties = TypeDescriptor.GetProperties(InputPanel)["DataSource"];
                if (properties != null)
                {
                    properties.SetValue(InputPanel, value);
                }
            }
            get
            {
                return InputPanel.DataSource;
            }
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();

            // Inherited panels get no DataSource item, while the two XML items are added in every
            // case. Their member names must match this class's LoadXml and SaveXml methods,
            // because DesignerActionMethodItem finds them by name.
            if (_designer.IsNotInherited)
            {
                DesignerActionPropertyItem dsItem = new DesignerActionPropertyItem("DataSource", DesignStrings.Action.ChooseDataSource);
                dsItem.RelatedComponent = InputPanel;
                items.Add(dsItem);
            }
            items.Add(new DesignerActionMethodItem(this, "LoadXml", DesignStrings.Action.LoadFromXML, "XML"));
            items.Add(new DesignerActionMethodItem(this, "SaveXml", DesignStrings.Action.SaveAsXML, "XML"));

            return items;
        }

        public string NewItem
        {
            get { return DesignStrings.Misc.SelectTypeItem; }
            set { }
        }

        public void EditItems()
        {
            _designer.EditItems(null, EventArgs.Empty);
        }

        public void CheckAccelerators()
        {
            _designer.CheckAccelerators(null, EventArgs.Empty);
        }

        public void ClearAll()
        {
            _designer.ClearAll(null, EventArgs.Empty);
        }

        /// <summary>
        /// Loads a xml-file.
        /// </summary>
        public void LoadXml()
        {
            _designer.LoadXml(null, EventArgs.Empty);
        }

        /// <summary>
        /// Saves a xml-file.
        /// </summary>
        public void SaveXml()
        {
            _designer.SaveXml(null, System.EventArgs.Empty);
        }
    }
}
