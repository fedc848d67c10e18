// Stand-in for the designer SDK's collection editors (Microsoft.DotNet.DesignTools.Editors on the server,
// Microsoft.DotNet.DesignTools.Client.Editors on the client), which are not served. The server editor keeps the model of
// the collection dialog (items, new item types, add, remove, commit); the client editor names the server editor it opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace Microsoft.DotNet.DesignTools.Editors
{
    public abstract class CollectionEditor
    {
        private readonly IServiceProvider _serviceProvider;
        private Type _itemType;

        protected CollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        {
            _serviceProvider = serviceProvider;
            CollectionType = collectionType;
        }

        public Type CollectionType { get; private set; }

        protected ITypeDescriptorContext Context { get; private set; }

        internal object EditingValue { get; private set; }

        internal Type CollectionItemType { get { return _itemType ?? (_itemType = CreateCollectionItemType()); } }

        /// <summary>Opens the collection for editing: the dialog's model holds a copy of its items.</summary>
        public CollectionFormModel EditValue(ITypeDescriptorContext context, object value)
        {
            return BeginEditValue(context, value);
        }

        protected virtual CollectionFormModel BeginEditValue(ITypeDescriptorContext context, object value)
        {
            Context = context;
            EditingValue = value;
            return CreateCollectionFormModel();
        }

        protected virtual CollectionFormModel CreateCollectionFormModel() { return new CollectionFormModel(this); }

        protected virtual Type CreateCollectionItemType()
        {
            var indexer = CollectionType.GetProperties().FirstOrDefault(p => p.Name == "Item" && p.PropertyType != typeof(object));
            return indexer != null ? indexer.PropertyType : typeof(object);
        }

        protected virtual Type[] CreateNewItemTypes() { return new[] { CollectionItemType }; }

        protected virtual bool CanSelectMultipleInstances() { return true; }

        protected virtual bool CanRemoveInstance(object value) { return true; }

        protected virtual object CreateInstance(Type itemType) { return Activator.CreateInstance(itemType); }

        protected virtual IList GetObjectsFromInstance(object instance) { return new ArrayList { instance }; }

        protected virtual string GetDisplayText(object value)
        {
            if (value == null)
                return string.Empty;
            var name = TypeDescriptor.GetProperties(value)["Name"];
            var text = name == null ? null : name.GetValue(value) as string;
            return string.IsNullOrEmpty(text) ? value.ToString() : text;
        }

        protected virtual object[] GetItems(object editValue)
        {
            var collection = editValue as ICollection;
            if (collection == null)
                return new object[0];
            var items = new object[collection.Count];
            collection.CopyTo(items, 0);
            return items;
        }

        protected virtual object SetItems(object editValue, object[] value)
        {
            var list = editValue as IList;
            if (list != null)
            {
                list.Clear();
                foreach (var item in value)
                    list.Add(item);
            }
            return editValue;
        }

        protected object GetService(Type serviceType) { return _serviceProvider == null ? null : _serviceProvider.GetService(serviceType); }

        internal Type[] NewItemTypes() { return CreateNewItemTypes(); }
        internal bool MultipleInstances() { return CanSelectMultipleInstances(); }
        internal bool CanRemove(object value) { return CanRemoveInstance(value); }
        internal IList Create(Type itemType) { return GetObjectsFromInstance(CreateInstance(itemType)); }
        internal string DisplayText(object value) { return GetDisplayText(value); }
        internal object[] Items(object editValue) { return GetItems(editValue); }
        internal object Commit(object editValue, object[] value) { return SetItems(editValue, value); }

        /// <summary>Creates the server editor the client asks for by name.</summary>
        public abstract class CollectionEditorFactory
        {
            public abstract CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType);
        }
    }

    /// <summary>The collection dialog's state on the server.</summary>
    public class CollectionFormModel
    {
        private readonly CollectionEditor _editor;
        private object _editValue;

        public CollectionFormModel(CollectionEditor editor)
        {
            _editor = editor;
            _editValue = editor.EditingValue;
            var list = _editValue as IList;
            CollectionEditable = list != null && !list.IsReadOnly;
            Items = new List<object>(editor.Items(_editValue));
        }

        /// <summary>Whether items may be added and removed; a read-only list is not.</summary>
        internal bool CollectionEditable { get; set; }

        public List<object> Items { get; private set; }

        public Type[] NewItemTypes { get { return _editor.NewItemTypes(); } }

        public bool CanSelectMultipleInstances { get { return _editor.MultipleInstances(); } }

        public string GetDisplayText(object item) { return _editor.DisplayText(item); }

        /// <summary>Creates an item of the type and adds it; returns the items added.</summary>
        public IList AddNew(Type itemType)
        {
            CheckEditable();
            var created = _editor.Create(itemType);
            if (created != null)
                Items.AddRange(created.Cast<object>());
            return created;
        }

        /// <summary>Removes the item when the editor lets it go.</summary>
        public bool Remove(object item)
        {
            CheckEditable();
            return _editor.CanRemove(item) && Items.Remove(item);
        }

        /// <summary>The dialog's OK: writes the items back into the edited value.</summary>
        public object Commit() { return _editor.Commit(_editValue, Items.ToArray()); }

        private void CheckEditable()
        {
            if (!CollectionEditable)
                throw new InvalidOperationException("The collection is read-only.");
        }
    }

    /// <summary>Marks a collection editor factory by the editor name the client asks for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportCollectionEditorFactoryAttribute : Attribute
    {
        public ExportCollectionEditorFactoryAttribute(string name) { Name = name; }

        public string Name { get; private set; }
    }
}

namespace Microsoft.DotNet.DesignTools.Client.Editors
{
    /// <summary>The client's collection editor: it opens the server editor of its <see cref="Name"/>.</summary>
    public abstract class CollectionEditor : UITypeEditor
    {
        protected CollectionEditor(Type type) { CollectionType = type; }

        public Type CollectionType { get; private set; }

        protected abstract string Name { get; }

        /// <summary>The name of the server editor the dialog runs on.</summary>
        public string ServerEditorName { get { return Name; } }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.Modal; }
    }
}
