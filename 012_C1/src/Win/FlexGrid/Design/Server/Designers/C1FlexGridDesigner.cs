/*
 * Adds a smart-tag panel to a FlexGrid control at design time. The designer appends one action
 * list to the inherited lists, and that list exposes bool and data-source properties that read
 * from the grid. Writes to the AllowAddNew, AllowDelete, AllowEditing, AllowDragging and
 * AllowFiltering properties go through SetProperty. SetProperty asks the designer whether a change
 * service exists, sets the value through a property descriptor, then has the designer raise
 * changing and changed notifications for the whole grid.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using WinFormsSurface.Designers;
using WinFormsSurface.Forms;
using WinFormsSurface.EditorFactories;
using C1.Win.Design.Server.Designers.Generic;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Win.FlexGrid.Design.Server.Designers
{
    internal class C1FlexGridDesigner : C1ControlDesigner<C1FlexGrid>
    {
        /// <summary>
        /// Cached merged list, so the grid action list is appended only once.
        /// </summary>
        private DesignerActionListCollection _actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Built on the first request and cached, so repeated gets return the same
                // collection instead of adding another GridDesignerActionList each time.
                if (_actionLists == null)
                {
                    _actionLists = base.ActionLists;
                    _actionLists.Add(new GridDesignerActionList(this));
                }
                return _actionLists;
            }
        }

        /// <summary>
        /// Reports whether the control is a grid and its site offers an IComponentChangeService. It
        /// raises no notification itself, so SetProperty uses it only as a gate before writing.
        /// </summary>
        internal bool OnChanging()
        {
            var comp = this.Control;
            var flex = comp as C1FlexGridBase;
            if (flex == null)
                return false;

                var changeService = flex?.Site?.GetService<IComponentChangeService>();
                if (changeService == null)
                    return false;
            return true;
        }
        internal void OnChanged()
        {
            var flex = this.Control as C1FlexGridBase;
            if (flex == null)
                return;

            var changeService = flex?.Site?.GetService<IComponentChangeService>();
            if (changeService == null)
                return;
            
            // Both notifications are raised after the value has already been set, with a null
            // member, which marks the whole grid as changed rather than one property.
            changeService.OnComponentChanging(flex, null);

            changeService.OnComponentChanged(flex, null, null, null);
        }
    }

    internal class GridDesignerActionList : DesignerActionList
    {
        internal C1FlexGridDesigner _owner;
        /// <summary>
        /// Null when the component is not a C1FlexGridBase; getters then return false or null and
        /// setters do nothing.
        /// </summary>
        private C1FlexGridBase _flex;
        private DesignerActionItemCollection _actions;

        public GridDesignerActionList(C1FlexGridDesigner owner)
            : base(owner.Control)
        {
            _owner = owner;
            _flex = this.Component as C1FlexGridBase;
        }

        /// <summary>
        /// Property names here must match the strings passed to SetProperty and to
        /// DesignerActionPropertyItem in GetSortedActionItems, since both look them up by name.
        /// </summary>
        public bool AllowAddNew
        {
            get => _flex != null && _flex.AllowAddNew;
            set => SetProperty("AllowAddNew", value);
        }

        public bool AllowDelete
        {
            get => _flex != null && _flex.AllowDelete;
            set => SetProperty("AllowDelete", value);
        }

        public bool AllowEditing
        {
            get => _flex != null && _flex.AllowEditing;
            set => SetProperty("AllowEditing", value);
        }

        public bool AllowDragging
        {
            get
            {
                // True when column dragging is on, either alone or together with row dragging.
                if (_flex == null)
                    return false;

                switch (_flex.AllowDragging)
                {
                    case AllowDraggingEnum.Columns:
                    case AllowDraggingEnum.Both:
                        return true;
                    default:
                        return false;
                }
            }
            set
            {
                if (_flex == null)
                    return;

                // Only the column part is toggled and row dragging is kept: Rows with true becomes
                // Both, Both with false becomes Rows, None with true becomes Columns. Any other
                // value falls through unchanged.
                AllowDraggingEnum adv = _flex.AllowDragging;
                switch (_flex.AllowDragging)
                {
                    case AllowDraggingEnum.None:
                    case AllowDraggingEnum.Columns:
                        adv = value ? AllowDraggingEnum.Columns : AllowDraggingEnum.None;
                        break;
                    case AllowDraggingEnum.Rows:
                    case AllowDraggingEnum.Both:
                        adv = value ? AllowDraggingEnum.Both : AllowDraggingEnum.Rows;
                        break;
                }

                SetProperty("AllowDragging", adv);
            }
        }

        public bool AllowFiltering
        {
            get => _flex != null && _flex.AllowFiltering;
            set => SetProperty("AllowFiltering", value);
        }
        
        public bool ShowHiddenColumns
        {
            get => _flex != null && _flex.ShowHiddenColumns;
            // Assigned directly instead of through SetProperty, so this write skips the
            // change-service check and raises no change notifications.
            set
            {
                if (_flex != null)
                    _flex.ShowHiddenColumns = value;
            }
        }

        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get => _flex?.DataSource;
            set
            {
                if (_flex == null)
                    return;

                // Set through the grid's DataSource property descriptor rather than SetProperty,
                // so it skips the change-service check.
                var prop = TypeDescriptor.GetProperties(_flex)["DataSource"];
                prop.SetValue(_flex, value);
            }
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // Built once and cached. The first argument of each item names a property of this
            // class, and the third is the panel category it is grouped under.
            if (_actions == null)
            {
                _actions = new DesignerActionItemCollection();
                _actions.Add(new DesignerActionPropertyItem("DataSource", DesignStrings.ChooseDataSource, "Data"));
                _actions.Add(new DesignerActionPropertyItem("AllowAddNew",  DesignStrings.EnableAddingRows, "Behavior"));
                _actions.Add(new DesignerActionPropertyItem("AllowDelete", DesignStrings.EnableDeletingRows, "Behavior"));
                _actions.Add(new DesignerActionPropertyItem("AllowEditing", DesignStrings.EnableEditing, "Behavior"));
                _actions.Add(new DesignerActionPropertyItem("AllowDragging", DesignStrings.EnableColumnReordering, "Behavior"));
                _actions.Add(new DesignerActionPropertyItem("AllowFiltering", DesignStrings.EnableColumnFiltering, "Behavior"));
                _actions.Add(new DesignerActionPropertyItem("ShowHiddenColumns", DesignStrings.DisplayHiddenColumns, "Design"));
            }
            return _actions;
        }
        private void SetProperty(string propertyName, object value)
        {
            if (_flex == null)
                return;

            // Stops without writing when no change service is found, so nothing is set outside a
            // designer host.
            if (!_owner.OnChanging())
                return;

            PropertyDescriptor prop = TypeDescriptor.GetProperties(_flex)[propertyName];
            // An unknown property name is ignored instead of being reported.
            if (prop == null)
                return;

            prop.SetValue(_flex, value);

            _owner.OnChanged();
        }
    }
}
