/*
 * Wraps field names as checkable items for a comma-separated binding string: fields named in the
 * binding start checked and are listed first, and CheckedNames joins the checked ones back. Each
 * item's property change is re-raised as a Replace collection change so listeners refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace C1.Scaffolder.UI.FlexChart
{
    internal class CheckedFieldNamesCollection : ObservableCollection<CheckedFieldName>
    {
        internal const char BindingNameSeparator = ',';

        public CheckedFieldNamesCollection(IEnumerable<string> fieldNames, string bindingName)
        {
            string[] bindingFields = bindingName == null ? new string[0] : bindingName.Split(BindingNameSeparator);
            // Bound fields sort by their binding position; the rest share the key
            // bindingFields.Length and keep their input order because OrderBy is stable. For
            // example, fields a,b,c with binding "b,a" give b,a,c.
            var fieldNamesList = fieldNames.OrderBy(f =>
            {
                var i = Array.IndexOf(bindingFields, f);
                if (i != -1)
                    return i;
                else
                    return bindingFields.Length;
            });
            foreach (string fname in fieldNamesList)
            {
                var item = new CheckedFieldName(fname, bindingFields.Contains(fname));
                item.PropertyChanged += (s, e) => OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, item, item));
                Add(item);
            }
        }

        public string CheckedNames
        {
            get
            {
                string[] names = this.Where(item => item.IsChecked).Select(item => item.FieldName).ToArray();
                if (names.Length != 0)
                    return string.Join(BindingNameSeparator.ToString(CultureInfo.InvariantCulture), names);
                // Returns null, not an empty string, when nothing is checked.
                return null;
            }
        }
    }
}
