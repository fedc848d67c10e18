// Stand-in for the designer API's interaction part (Microsoft.VisualStudio.DesignTools.Extensibility.Interaction): context
// menus and task providers on the primary selection, and parent adapters. The designer's own calls into them are the
// public host members marked below.
using System;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;

namespace Microsoft.VisualStudio.DesignTools.Extensibility.Interaction
{
    /// <summary>The selected items of the design surface.</summary>
    public class Selection
    {
        public Selection(ModelItem primarySelection) { PrimarySelection = primarySelection; }

        public ModelItem PrimarySelection { get; private set; }
    }

    public class MenuActionEventArgs : EventArgs
    {
        public MenuActionEventArgs(EditingContext context, Selection selection)
        {
            Context = context;
            Selection = selection;
        }

        public EditingContext Context { get; private set; }

        public Selection Selection { get; private set; }
    }

    public abstract class MenuBase
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }
    }

    public class MenuAction : MenuBase
    {
        public MenuAction(string displayName) { DisplayName = displayName; }

        public event EventHandler<MenuActionEventArgs> Execute;

        /// <summary>Host: the user chose the item.</summary>
        public void RaiseExecute(MenuActionEventArgs e)
        {
            if (Execute != null) Execute(this, e);
        }
    }

    public class MenuGroup : MenuBase
    {
        public MenuGroup(string groupName, string displayName)
        {
            Name = groupName;
            DisplayName = displayName;
            Items = new Collection<MenuBase>();
        }

        public bool HasDropDown { get; set; }

        public Collection<MenuBase> Items { get; private set; }
    }

    /// <summary>Menu items shown on the context menu of the primary selection.</summary>
    public abstract class PrimarySelectionContextMenuProvider : FeatureProvider
    {
        protected PrimarySelectionContextMenuProvider() { Items = new Collection<MenuBase>(); }

        public Collection<MenuBase> Items { get; private set; }

        public event EventHandler<MenuActionEventArgs> UpdateItemStatus;

        /// <summary>Host: the menu is about to open.</summary>
        public void RaiseUpdateItemStatus(MenuActionEventArgs e)
        {
            if (UpdateItemStatus != null) UpdateItemStatus(this, e);
        }
    }

    /// <summary>A task activated when an item of its type becomes the primary selection.</summary>
    public abstract class PrimarySelectionTaskProvider : FeatureProvider
    {
        protected virtual void Activate(ModelItem item)
        {
        }

        /// <summary>Host: <paramref name="item"/> became the primary selection.</summary>
        public void SelectionChanged(ModelItem item)
        {
            Activate(item);
        }
    }

    /// <summary>Decides where dropped items go inside a container.</summary>
    public abstract class ParentAdapter : FeatureProvider
    {
        public virtual bool CanParent(ModelItem parent, Type childType)
        {
            return true;
        }

        public virtual ModelItem RedirectParent(ModelItem parent, Type childType)
        {
            return parent;
        }

        public abstract void Parent(ModelItem newParent, ModelItem child);

        public abstract void RemoveParent(ModelItem currentParent, ModelItem newParent, ModelItem child);
    }
}
