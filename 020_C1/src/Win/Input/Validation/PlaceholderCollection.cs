using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
    using Strings = C1.Win.Input.Localization.Strings;

    [ListBindable(false)]
    public class PlaceholderCollection : ObservableCollection<CustomPlaceholder>
    {
        #region fields

        private readonly string _reservedChars;
        #endregion

        #region constructor
        public PlaceholderCollection(string reservedChars)
        {
            _reservedChars = reservedChars;
        }

        #endregion

        #region public

        public void AddRange(CustomPlaceholder[] c)
        {
            if (c != null && c.Length > 0)
            {
                c.ToList().ForEach(x => CheckItemBeforeAdding(x));

                c.ToList().ForEach(x => Items.Add(x));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, c));
            }
        }

        public void CheckItemBeforeAdding(CustomPlaceholder placeHolder)
        {
            if (placeHolder.Placeholder != default(char))
            {
                if (_reservedChars.IndexOf(placeHolder.Placeholder) != -1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.MiscStrings.ErrReservedPlaceholder, placeHolder.Placeholder));
                }
                if (Contains(placeHolder.Placeholder))
                {
                    throw new Exception(Strings.MiscStrings.ErrDuplicatePlaceholder);
                }
                if (string.IsNullOrEmpty(placeHolder.LookupChars))
                {
                    throw new Exception(Strings.MiscStrings.ErrLookupCharsWanted);
                }
            }
            else
            {
                throw new ArgumentException(Strings.MiscStrings.ErrEmptyPlaceholder);
            }
        }

        #endregion public

        #region protected
#if NET5_0_OR_GREATER || NET
#nullable enable
#endif
        protected override void InsertItem(int index, CustomPlaceholder item)
        {
            CheckItemBeforeAdding(item);
            base.InsertItem(index, item);
        }
#if NET5_0_OR_GREATER || NET
#nullable disable
#endif
        #endregion

        #region methods

        public bool Contains(char placeholder)
        {
            foreach (var item in Items)
            {
                if (item.Placeholder == placeholder)
                    return true;
            }
            return false;
        }

        public int IndexOf(char placeholder)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Placeholder == placeholder)
                    return i;
            }
            return -1;
        }

        public void Remove(char placeholder)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Placeholder == placeholder)
                {
                    RemoveAt(i);
                    return;
                }
            }
        }
        
        public CustomPlaceholder GetItem(char placeholder)
        {
            foreach (var item in Items)
            {
                if (item.Placeholder == placeholder)
                    return item;
            }
            return null;
        }
        #endregion methods
    }
}
