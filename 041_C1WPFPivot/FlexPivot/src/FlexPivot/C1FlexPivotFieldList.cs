using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace C1.FlexPivot
{
    /// <summary>
    /// A list of fields: the source's fields, or the fields in the rows, columns, values or filters. A field is in one of the
    /// last four at most: adding it to one takes it out of the other. A change updates the engine.
    /// </summary>
    public class C1FlexPivotFieldList : ObservableCollection<C1FlexPivotField>
    {
        readonly C1FlexPivotEngine _engine;

        internal C1FlexPivotFieldList(C1FlexPivotEngine engine)
        {
            _engine = engine;
        }

        /// <summary>Gets the field named <paramref name="name"/>, or null.</summary>
        public C1FlexPivotField this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : this[index];
            }
        }

        /// <summary>The index of the field named <paramref name="name"/>, or -1.</summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }
            return -1;
        }

        /// <summary>Adds the field named <paramref name="name"/> of the engine's fields.</summary>
        public C1FlexPivotField Add(string name)
        {
            var field = _engine.Fields[name];
            Add(field);
            return field;
        }

        protected override void InsertItem(int index, C1FlexPivotField item)
        {
            if (this != _engine.Fields)
            {
                if (item.ParentList != null && item.ParentList != this)
                    item.ParentList.Remove(item);
                item.ParentList = this;
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (this != _engine.Fields)
                this[index].ParentList = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            if (this != _engine.Fields)
            {
                foreach (var item in this.ToList())
                    item.ParentList = null;
            }
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (this != _engine.Fields)
                _engine.OnFieldChanged(null);
        }
    }
}
