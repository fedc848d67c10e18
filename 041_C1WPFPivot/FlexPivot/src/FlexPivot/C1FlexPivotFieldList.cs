using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace C1.FlexPivot
{
    /// <summary>
    /// A list of fields: the source's fields, or the fields in the rows, columns, values or filters. A change updates the engine.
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

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (this != _engine.Fields)
                _engine.OnFieldChanged(null);
        }
    }
}
