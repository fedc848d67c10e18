using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// The tree node of a multi-row layout editor, wrapping a cell group or a cell.
    /// </summary>
    internal class CellGroupWrapper : ICellGroupWrapper
    {
        readonly ObservableCollection<ICellGroupWrapper> _children = new ObservableCollection<ICellGroupWrapper>();

        public CellGroupWrapper(ICellGroupWrapper parent, object obj)
        {
            Parent = parent;
            Object = obj;
        }

        public ICellGroupWrapper Parent { get; private set; }

        public IList<ICellGroupWrapper> Children
        {
            get { return _children; }
        }

        public object Object { get; private set; }

        public bool IsSelected { get; set; }

        public override string ToString()
        {
            return Object == null ? string.Empty : Object.ToString();
        }
    }
}
