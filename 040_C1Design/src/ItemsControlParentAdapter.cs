using System;
using System.Linq;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;

namespace C1.Design
{
    /// <summary>
    /// Parent adapter of an items control: items of the accepted types become its items; anything else dropped on it goes
    /// into its selected item.
    /// </summary>
    public abstract class ItemsControlParentAdapter<T> : ParentAdapter where T : class
    {
        /// <summary>
        /// The item the live control shows, or null.
        /// </summary>
        protected abstract object FindSelectedItem(T itemControl);

        /// <summary>
        /// Whether a dropped type may become an item.
        /// </summary>
        protected abstract bool IsItemAssignableFrom(Type childType);

        public override bool CanParent(ModelItem parent, Type childType)
        {
            return IsItemAssignableFrom(childType);
        }

        public override ModelItem RedirectParent(ModelItem parent, Type childType)
        {
            if (IsItemAssignableFrom(childType))
                return parent;
            object selected = FindSelectedItem(parent.View as T);
            return parent.Content.Collection.FirstOrDefault(i => selected != null && i.View == selected) ?? parent;
        }

        public override void Parent(ModelItem newParent, ModelItem child)
        {
            newParent.Content.Collection.Add(child);
        }

        public override void RemoveParent(ModelItem currentParent, ModelItem newParent, ModelItem child)
        {
            currentParent.Content.Collection.Remove(child);
        }
    }
}
