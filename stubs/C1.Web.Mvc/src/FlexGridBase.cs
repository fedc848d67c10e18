// Stand-in for C1.Web.Mvc's FlexGridBase<T>: the grid controls' options, columns and items, rendered as an element and the script that creates the client grid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using C1.Util.Licensing;
using C1.Web.Mvc.Grid;
using C1.Web.Mvc.Serialization;
using C1.Web.Mvc.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The base of the grid controls: their options, columns, extenders and bound items, rendered
    /// as the host element and the script that creates the client control.
    /// </summary>
    /// <typeparam name="T">The type of the bound items.</typeparam>
    public abstract class FlexGridBase<T>
    {
        private static int _lastId;
        private IList<Column> _columns;
        private IList<Extender> _extenders;

        /// <summary>
        /// Creates the grid in the scope of the helper, hosted by the element of the selector
        /// ("#id"), or by a new element where it is null.
        /// </summary>
        protected FlexGridBase(HtmlHelper helper, string selector = null)
        {
            Helper = helper;
            Id = selector != null ? selector.TrimStart('#') : "c1grid" + Interlocked.Increment(ref _lastId);
            AutoGenerateColumns = true;
            AllowSorting = true;
            SortingType = Grid.AllowSorting.SingleColumn;
            HeadersVisibility = HeadersVisibility.All;
            AllowDragging = AllowDragging.Columns;
        }

        internal HtmlHelper Helper { get; private set; }

        /// <summary>
        /// Gets the id of the host element.
        /// </summary>
        [JsonIgnore]
        public string Id { get; private set; }

        /// <summary>
        /// Gets or sets the items the grid shows.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<T> ItemsSource { get; set; }

        /// <summary>
        /// Gets the declared columns.
        /// </summary>
        public virtual IList<Column> Columns
        {
            get { return _columns ?? (_columns = new List<Column>()); }
        }

        /// <summary>
        /// Gets the extenders (filter, group panel) of the grid.
        /// </summary>
        [JsonIgnore]
        public IList<Extender> Extenders
        {
            get { return _extenders ?? (_extenders = new List<Extender>()); }
        }

        /// <summary>
        /// Whether columns are generated for the items' properties.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool AutoGenerateColumns { get; set; }

        /// <summary>
        /// Whether the user may sort.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool AllowSorting { get; set; }

        /// <summary>
        /// How the user may sort by clicking the headers.
        /// </summary>
        [DefaultValue(Grid.AllowSorting.SingleColumn)]
        public virtual Grid.AllowSorting SortingType { get; set; }

        /// <summary>
        /// Which headers the grid shows.
        /// </summary>
        [DefaultValue(HeadersVisibility.All)]
        public virtual HeadersVisibility HeadersVisibility { get; set; }

        /// <summary>
        /// What the user may drag.
        /// </summary>
        [DefaultValue(AllowDragging.Columns)]
        public virtual AllowDragging AllowDragging { get; set; }

        /// <summary>
        /// Which cells merge.
        /// </summary>
        public virtual AllowMerging AllowMerging { get; set; }

        /// <summary>
        /// Whether the user may add items.
        /// </summary>
        public virtual bool AllowAddNew { get; set; }

        /// <summary>
        /// Whether the user may delete items.
        /// </summary>
        public virtual bool AllowDelete { get; set; }

        /// <summary>
        /// Whether the user may pin columns.
        /// </summary>
        public virtual bool AllowPinning { get; set; }

        /// <summary>
        /// Whether a new item's row stands at the top.
        /// </summary>
        public virtual bool NewRowAtTop { get; set; }

        /// <summary>
        /// The property that holds an item's child items.
        /// </summary>
        public virtual string ChildItemsPath { get; set; }

        /// <summary>
        /// The columns' layout, as the client saved it.
        /// </summary>
        public virtual string ColumnLayout { get; set; }

        /// <summary>
        /// The client function called when a column was dragged.
        /// </summary>
        public virtual string OnClientDraggedColumn { get; set; }

        /// <summary>
        /// The client function called when a row was dragged.
        /// </summary>
        public virtual string OnClientDraggedRow { get; set; }

        /// <summary>
        /// The client function called when a column drag starts.
        /// </summary>
        public virtual string OnClientDraggingColumn { get; set; }

        /// <summary>
        /// The client function called when a row drag starts.
        /// </summary>
        public virtual string OnClientDraggingRow { get; set; }

        /// <summary>
        /// The client function called while a column is dragged over another.
        /// </summary>
        public virtual string OnClientDraggingColumnOver { get; set; }

        /// <summary>
        /// The client function called while a row is dragged over another.
        /// </summary>
        public virtual string OnClientDraggingRowOver { get; set; }

        /// <summary>
        /// The client module of the control, ending with a dot.
        /// </summary>
        internal virtual string ClientSubModule
        {
            get { return "grid."; }
        }

        /// <summary>
        /// The LicenseDetector of the control's assembly.
        /// </summary>
        internal abstract Type LicenseDetectorType { get; }

        /// <summary>
        /// Whether the control takes part in unobtrusive validation.
        /// </summary>
        internal virtual bool SupportsUnobtrusiveValidation
        {
            get { return false; }
        }

        /// <summary>
        /// The columns in their order.
        /// </summary>
        internal virtual IEnumerable<ColumnBase> GetFlatColumns()
        {
            return Columns;
        }

        /// <summary>
        /// The column that the column info names, or null.
        /// </summary>
        internal virtual ColumnBase GetColumn(ColumnInfo columnInfo)
        {
            return GetFlatColumns().ElementAtOrDefault(columnInfo.Index);
        }

        /// <summary>
        /// Renders the host element and the script that creates the client control with its
        /// options. A sort descriptor in the request's "{id}.sort" parameter sorts the items first;
        /// without a licence a notice stands before the control.
        /// </summary>
        internal string Render()
        {
            var name = GetType().Name.Split('`')[0];
            var request = Helper != null && Helper.ViewContext != null && Helper.ViewContext.HttpContext != null ? Helper.ViewContext.HttpContext.Request : null;
            ItemsSource = SortHelper.Sort(this, ItemsSource, name + "Sort", request != null ? request.QueryString[Id + ".sort"] : null);
            var options = JObject.FromObject(this, OptionsResolver.Serializer);
            if (ItemsSource != null)
            {
                options["itemsSource"] = JArray.FromObject(ItemsSource);
            }
            if (Extenders.Count > 0)
            {
                options["extenders"] = new JArray(Extenders.Select(e =>
                {
                    var extender = JObject.FromObject(e, OptionsResolver.Serializer);
                    extender["type"] = e.GetType().Name.Split('`')[0];
                    return extender;
                }));
            }
            if (SupportsUnobtrusiveValidation)
            {
                options["unobtrusiveValidation"] = true;
            }
            var html = new StringBuilder();
            if (!((BaseLicenseDetector)Activator.CreateInstance(LicenseDetectorType)).IsLicensed)
            {
                html.Append("<div class=\"c1-license\">This control is not licensed.</div>");
            }
            html.AppendFormat("<div id=\"{0}\"></div><script>c1.mvc.create(\"{1}{2}\", \"#{0}\", {3});</script>",
                HttpUtility.HtmlAttributeEncode(Id), ClientSubModule, name, options.ToString(Formatting.None).Replace("</", "<\\/"));
            return html.ToString();
        }
    }
}
