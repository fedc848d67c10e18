using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// The tree node the layout editor binds to; selection and the drop highlight notify the tree view.
    /// </summary>
    internal abstract class GroupTileWrapper : IGroupTileWrapper, INotifyPropertyChanged
    {
        readonly ObservableCollection<IGroupTileWrapper> _children = new ObservableCollection<IGroupTileWrapper>();
        bool _isSelected;
        bool _isDropTarget;

        protected GroupTileWrapper(IGroupTileWrapper parent, object obj)
        {
            Parent = parent;
            Object = obj;
        }

        public IGroupTileWrapper Parent { get; private set; }

        public IList<IGroupTileWrapper> Children
        {
            get { return _children; }
        }

        public object Object { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public bool IsDropTarget
        {
            get { return _isDropTarget; }
            set
            {
                _isDropTarget = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDropTarget)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Object == null ? string.Empty : Object.ToString();
        }
    }
}
