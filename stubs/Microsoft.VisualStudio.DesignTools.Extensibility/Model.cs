// Stand-in for the designer API's editing model (Microsoft.VisualStudio.DesignTools.Extensibility.Model): the items of the
// markup being designed, their properties, and the initializer run when a control is dropped. Held in memory.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

namespace Microsoft.VisualStudio.DesignTools.Extensibility.Model
{
    /// <summary>One element of the designed markup.</summary>
    public class ModelItem
    {
        public ModelItem(TypeIdentifier itemType)
        {
            ItemType = itemType;
            Properties = new ModelPropertyCollection(this);
        }

        public TypeIdentifier ItemType { get; private set; }

        public ModelItem Parent { get; internal set; }

        public ModelPropertyCollection Properties { get; private set; }

        /// <summary>The property the markup puts child elements in.</summary>
        public ModelProperty Content { get { return Properties["Content"]; } }

        /// <summary>The live object the designer shows for this item.</summary>
        public object View { get; set; }
    }

    public class ModelPropertyCollection : IEnumerable<ModelProperty>
    {
        private readonly ModelItem _owner;
        private readonly Dictionary<string, ModelProperty> _properties = new Dictionary<string, ModelProperty>();

        internal ModelPropertyCollection(ModelItem owner) { _owner = owner; }

        public ModelProperty this[string name]
        {
            get
            {
                ModelProperty p;
                if (!_properties.TryGetValue(name, out p)) _properties[name] = p = new ModelProperty(_owner, name);
                return p;
            }
        }

        public ModelProperty this[PropertyIdentifier identifier] { get { return this[identifier.Name]; } }

        public IEnumerator<ModelProperty> GetEnumerator() { return _properties.Values.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A property of an item: a value written to the markup, or a collection of child items.</summary>
    public class ModelProperty
    {
        private readonly ModelItem _owner;
        private ModelItemCollection _collection;

        internal ModelProperty(ModelItem owner, string name)
        {
            _owner = owner;
            Name = name;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        /// <summary>True when the markup holds a value for the property.</summary>
        public bool IsSet { get; private set; }

        public ModelItemCollection Collection
        {
            get { return _collection ?? (_collection = new ModelItemCollection(_owner)); }
        }

        public void SetValue(object value)
        {
            Value = value;
            IsSet = true;
        }

        public void ClearValue()
        {
            Value = null;
            IsSet = false;
        }
    }

    /// <summary>Child items; adding one makes the owner its parent.</summary>
    public class ModelItemCollection : Collection<ModelItem>
    {
        private readonly ModelItem _owner;

        internal ModelItemCollection(ModelItem owner) { _owner = owner; }

        protected override void InsertItem(int index, ModelItem item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public static class ModelFactory
    {
        public static ModelItem CreateItem(EditingContext context, TypeIdentifier typeIdentifier)
        {
            return new ModelItem(typeIdentifier);
        }
    }

    /// <summary>Sets the defaults of a control dropped on the design surface.</summary>
    public class DefaultInitializer : FeatureProvider
    {
        public virtual void InitializeDefaults(ModelItem item)
        {
        }

        public virtual void InitializeDefaults(ModelItem item, EditingContext context)
        {
            InitializeDefaults(item);
        }
    }
}
