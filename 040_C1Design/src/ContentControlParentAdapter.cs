using System;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;

namespace C1.Design
{
    /// <summary>
    /// Parent adapter of a content control: it holds one child, as its Content.
    /// </summary>
    public class ContentControlParentAdapter : ParentAdapter
    {
        public override bool CanParent(ModelItem parent, Type childType)
        {
            return !parent.Content.IsSet;
        }

        public override void Parent(ModelItem newParent, ModelItem child)
        {
            newParent.Content.SetValue(child);
        }

        public override void RemoveParent(ModelItem currentParent, ModelItem newParent, ModelItem child)
        {
            currentParent.Content.ClearValue();
        }
    }
}
