// Stand-in for C1.Web.Mvc.Fluent's ListItemFactory: adds an item to a list and hands back its builder.
using System;
using System.Collections.Generic;

namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// Adds items to a list and hands back a builder of each.
    /// </summary>
    public class ListItemFactory<TItem, TBuilder>
    {
        private readonly IList<TItem> _list;
        private readonly Func<TItem> _create;
        private readonly Func<TItem, TBuilder> _builder;

        /// <summary>
        /// Creates the factory of the list, with the functions that create an item and its builder.
        /// </summary>
        public ListItemFactory(IList<TItem> list, Func<TItem> create, Func<TItem, TBuilder> builder)
        {
            _list = list;
            _create = create;
            _builder = builder;
        }

        /// <summary>
        /// Adds a new item and gets its builder.
        /// </summary>
        public TBuilder Add()
        {
            var item = _create();
            _list.Add(item);
            return _builder(item);
        }
    }
}
