// Stand-in for C1.Web.Mvc.Services' SortHelper: sorts a grid's items on the server by the client's sort descriptor.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// Sorts a grid's items on the server by a sort descriptor that the client sends: a JSON
    /// {"column": {...}, "ascending": bool} whose column is read as the type registered for the
    /// grid and looked up by the grid.
    /// </summary>
    public static class SortHelper
    {
        private static readonly Dictionary<string, Type> _descriptors = new Dictionary<string, Type>();

        /// <summary>
        /// Registers the column info type of the sort descriptors under the key.
        /// </summary>
        public static void AddSortDescriptor<TInfo>(string key) where TInfo : ColumnInfo
        {
            lock (_descriptors)
            {
                _descriptors[key] = typeof(TInfo);
            }
        }

        /// <summary>
        /// Gets the items sorted by the descriptor, or the items as they are where it names no
        /// bound column.
        /// </summary>
        internal static IEnumerable<T> Sort<T>(FlexGridBase<T> grid, IEnumerable<T> items, string key, string descriptor)
        {
            if (items == null || string.IsNullOrEmpty(descriptor))
            {
                return items;
            }
            Type type;
            lock (_descriptors)
            {
                if (!_descriptors.TryGetValue(key, out type)) type = typeof(ColumnInfo);
            }
            var json = JObject.Parse(descriptor);
            var column = grid.GetColumn((ColumnInfo)json["column"].ToObject(type));
            var property = column == null || column.Binding == null ? null : typeof(T).GetProperty(column.Binding);
            if (property == null)
            {
                return items;
            }
            Func<T, object> value = item => property.GetValue(item);
            return (bool?)json["ascending"] == false ? items.OrderByDescending(value).ToList() : items.OrderBy(value).ToList();
        }
    }
}
