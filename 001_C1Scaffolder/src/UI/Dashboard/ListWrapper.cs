using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// A group's typed child list seen as a plain list, so the editor moves and removes items the same way in
    /// every layout.
    /// </summary>
    internal class ListWrapper<T> : IList
    {
        readonly IList<T> _list;

        public ListWrapper(IList<T> list)
        {
            _list = list;
        }

        public object this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = (T)value; }
        }

        public bool IsReadOnly => _list.IsReadOnly;

        public bool IsFixedSize => false;

        public int Count => _list.Count;

        public object SyncRoot => this;

        public bool IsSynchronized => false;

        public int Add(object value)
        {
            _list.Add((T)value);
            return _list.Count - 1;
        }

        public void Clear() => _list.Clear();

        public bool Contains(object value) => value is T && _list.Contains((T)value);

        public int IndexOf(object value) => value is T ? _list.IndexOf((T)value) : -1;

        public void Insert(int index, object value) => _list.Insert(index, (T)value);

        public void Remove(object value) => _list.Remove((T)value);

        public void RemoveAt(int index) => _list.RemoveAt(index);

        public void CopyTo(Array array, int index)
        {
            foreach (var item in _list)
            {
                array.SetValue(item, index++);
            }
        }

        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }
}
