/*
 * Item collection operations that take raw values, for single and ranged adds and inserts, removal
 * by value, and removal of a range given by index and count.
 */
using System.Collections.Generic;

#nullable disable
namespace C1.Win.Input
{
    internal interface IComboBoxCollectionExtended
    {
        int AddValue(object value);

        void AddRangeValues(IEnumerable<object> values);

        void InsertValue(int index, object value);

        void InsertRangeValues(int index, IEnumerable<object> values);

        void RemoveAtValue(object value);

        void RemoveRange(int index, int count);
    }
}
