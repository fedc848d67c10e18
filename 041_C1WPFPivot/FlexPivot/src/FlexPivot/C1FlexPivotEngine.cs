using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using C1.DataEngine;

namespace C1.FlexPivot
{
    /// <summary>
    /// Builds a pivot table from a data source: the distinct values of the row fields make its rows, those of the
    /// column fields (times each value field) its columns, and each cell aggregates the value field over the source
    /// items of its row and column that pass every field's filter. Totals are added as <see cref="ShowTotalsRows"/>
    /// and <see cref="ShowTotalsColumns"/> ask.
    /// </summary>
    public class C1FlexPivotEngine
    {
        object _dataSource;
        List<object> _items = new List<object>();
        ShowTotals _showTotalsRows = ShowTotals.GrandTotals, _showTotalsColumns = ShowTotals.GrandTotals;
        bool _showZeros, _showKeyColumns = true;
        int _updateCount;
        DataTable _connected;
        readonly DataTable _table = new DataTable("FlexPivotTable");
        readonly Dictionary<DataRow, C1FlexPivotKey> _rowKeys = new Dictionary<DataRow, C1FlexPivotKey>();
        readonly Dictionary<DataColumn, C1FlexPivotKey> _columnKeys = new Dictionary<DataColumn, C1FlexPivotKey>();
        readonly Dictionary<DataRow, bool> _totalRows = new Dictionary<DataRow, bool>();
        readonly Dictionary<DataColumn, bool> _totalColumns = new Dictionary<DataColumn, bool>();

        /// <summary>
        /// Initializes a new engine with no data.
        /// </summary>
        public C1FlexPivotEngine()
        {
            Fields = new C1FlexPivotFieldList(this);
            RowFields = new C1FlexPivotFieldList(this);
            ColumnFields = new C1FlexPivotFieldList(this);
            ValueFields = new C1FlexPivotFieldList(this);
            FilterFields = new C1FlexPivotFieldList(this);
            Workspace = new Workspace();
            DataEngineViewLimit = 10000;
        }

        #region ** events

        /// <summary>Occurs before the pivot table is rebuilt.</summary>
        public event EventHandler Updating;
        /// <summary>Occurs after the pivot table is rebuilt.</summary>
        public event EventHandler Updated;
        /// <summary>Occurs after the fields of a new data source are loaded.</summary>
        public event EventHandler LoadedFields;
        /// <summary>Reports the progress of a rebuild.</summary>
        public event ProgressChangedEventHandler UpdateProgressChanged;

        #endregion

        #region ** data

        /// <summary>
        /// Gets or sets the data: a DataTable, a DataView or any list of objects whose properties are the fields.
        /// Setting it drops the fields of the old data.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                LoadFields(value);
            }
        }

        /// <summary>Gets or sets the workspace that <see cref="ConnectDataEngine"/> looks names up in.</summary>
        public Workspace Workspace { get; set; }

        /// <summary>Gets whether the data comes from a workspace table or query.</summary>
        public bool IsDataEngineConnected
        {
            get { return _connected != null; }
        }

        /// <summary>Gets or sets how many rows of a connected table <see cref="DataEngineView"/> holds.</summary>
        public int DataEngineViewLimit { get; set; }

        /// <summary>Gets the first <see cref="DataEngineViewLimit"/> rows of the connected table or query, or null.</summary>
        public DataView DataEngineView
        {
            get
            {
                if (_connected == null)
                    return null;
                var preview = _connected.Clone();
                foreach (DataRow row in _connected.Rows.Cast<DataRow>().Take(DataEngineViewLimit))
                    preview.ImportRow(row);
                return preview.DefaultView;
            }
        }

        /// <summary>
        /// Takes the data from the workspace's table or query named <paramref name="tableName"/>; null or empty disconnects.
        /// </summary>
        public void ConnectDataEngine(string tableName)
        {
            DataTable table = null;
            if (!string.IsNullOrEmpty(tableName))
            {
                var data = Workspace.TableExists(tableName) ? Workspace.GetTableData(tableName, 0)
                    : Workspace.QueryExists(tableName) ? Workspace.GetQueryData(tableName, 0)
                    : throw new ArgumentOutOfRangeException("tableName");
                table = new DataTable(tableName);
                foreach (var column in data.Columns)
                    table.Columns.Add(column.Name, column.Type);
                foreach (var row in data.Rows)
                    table.Rows.Add(row);
            }
            _connected = table;
            _dataSource = null;
            LoadFields(table);
        }

        internal List<object> SourceItems
        {
            get { return _items; }
        }

        void LoadFields(object source)
        {
            var listSource = source as IListSource;
            var list = listSource != null ? listSource.GetList() : source as IEnumerable;
            _items = list == null ? new List<object>() : list.Cast<object>().ToList();

            PropertyDescriptorCollection props = null;
            if (list is ITypedList)
                props = ((ITypedList)list).GetItemProperties(null);
            else if (_items.Count > 0)
                props = TypeDescriptor.GetProperties(_items[0]);

            BeginUpdate();
            RowFields.Clear();
            ColumnFields.Clear();
            ValueFields.Clear();
            FilterFields.Clear();
            Fields.Clear();
            if (props != null)
            {
                foreach (PropertyDescriptor p in props)
                    Fields.Add(new C1FlexPivotField(this, p.Name, p.PropertyType, p));
            }
            EndUpdate();
            if (LoadedFields != null)
                LoadedFields(this, EventArgs.Empty);
        }

        #endregion

        #region ** view

        /// <summary>Gets the source's fields.</summary>
        public C1FlexPivotFieldList Fields { get; private set; }
        /// <summary>Gets the fields whose values make the rows.</summary>
        public C1FlexPivotFieldList RowFields { get; private set; }
        /// <summary>Gets the fields whose values make the columns.</summary>
        public C1FlexPivotFieldList ColumnFields { get; private set; }
        /// <summary>Gets the fields aggregated in the cells.</summary>
        public C1FlexPivotFieldList ValueFields { get; private set; }
        /// <summary>Gets the fields shown for filtering only.</summary>
        public C1FlexPivotFieldList FilterFields { get; private set; }

        /// <summary>Gets the first value field, or null.</summary>
        public C1FlexPivotField ValueField
        {
            get { return ValueFields.Count > 0 ? ValueFields[0] : null; }
        }

        /// <summary>Gets or sets which totals the rows show.</summary>
        public ShowTotals ShowTotalsRows
        {
            get { return _showTotalsRows; }
            set { _showTotalsRows = value; OnFieldChanged(null); }
        }

        /// <summary>Gets or sets which totals the columns show.</summary>
        public ShowTotals ShowTotalsColumns
        {
            get { return _showTotalsColumns; }
            set { _showTotalsColumns = value; OnFieldChanged(null); }
        }

        /// <summary>Gets or sets whether empty sums and counts show 0 instead of nothing.</summary>
        public bool ShowZeros
        {
            get { return _showZeros; }
            set { _showZeros = value; OnFieldChanged(null); }
        }

        /// <summary>Gets or sets whether the pivot table starts with a column per row field holding the row's key values.</summary>
        public bool ShowKeyColumns
        {
            get { return _showKeyColumns; }
            set { _showKeyColumns = value; OnFieldChanged(null); }
        }

        /// <summary>Gets whether a pivot table is defined: there is a value field.</summary>
        public bool IsViewDefined
        {
            get { return ValueFields.Count > 0; }
        }

        /// <summary>
        /// A title of the view: "values by rows and columns".
        /// </summary>
        public string GetViewTitle()
        {
            if (ValueFields.Count == 0)
                return string.Empty;
            string title = Captions(ValueFields);
            if (RowFields.Count > 0)
                title += " by " + Captions(RowFields);
            if (ColumnFields.Count > 0)
                title += (RowFields.Count > 0 ? " and " : " by ") + Captions(ColumnFields);
            return title;
        }

        static string Captions(IEnumerable<C1FlexPivotField> fields)
        {
            return string.Join(", ", fields.Select(f => f.GetCaption()).ToArray());
        }

        #endregion

        #region ** update

        /// <summary>Suspends rebuilding until the matching <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/>; the last one rebuilds the pivot table.</summary>
        public void EndUpdate()
        {
            if (--_updateCount == 0)
                Update();
        }

        internal void OnFieldChanged(C1FlexPivotField field)
        {
            if (_updateCount == 0 && Fields != null)
                Update();
        }

        /// <summary>Gets the pivot table.</summary>
        public DataTable FlexPivotTable
        {
            get { return _table; }
        }

        /// <summary>Gets the default view of the pivot table.</summary>
        public DataView FlexPivotDefaultView
        {
            get { return _table.DefaultView; }
        }

        /// <summary>The key of a row of the pivot table.</summary>
        public C1FlexPivotKey GetFlexPivotKey(DataRow row)
        {
            C1FlexPivotKey key;
            return row != null && _rowKeys.TryGetValue(row, out key) ? key : null;
        }

        /// <summary>The key of a column of the pivot table; null for a key column.</summary>
        public C1FlexPivotKey GetFlexPivotKey(DataColumn column)
        {
            C1FlexPivotKey key;
            return column != null && _columnKeys.TryGetValue(column, out key) ? key : null;
        }

        /// <summary>The subtotal and grand total rows; true marks the grand total.</summary>
        public Dictionary<DataRow, bool> GetTotalRows()
        {
            return _totalRows;
        }

        /// <summary>The subtotal and grand total columns; true marks a grand total.</summary>
        public Dictionary<DataColumn, bool> GetTotalColumns()
        {
            return _totalColumns;
        }

        /// <summary>
        /// The source items (rows of a table as DataRowViews) that make up the cell at <paramref name="row"/> and <paramref name="column"/>.
        /// </summary>
        public IList GetDetail(DataRow row, DataColumn column)
        {
            var rowKey = GetFlexPivotKey(row);
            var columnKey = GetFlexPivotKey(column);
            return FilteredItems()
                .Where(item => (rowKey == null || rowKey.Matches(ItemKey(item, RowFields))) && (columnKey == null || columnKey.Matches(ItemKey(item, ColumnFields))))
                .ToList();
        }

        /// <summary>
        /// Rebuilds the pivot table from the data and the field lists.
        /// </summary>
        public void Update()
        {
            if (Updating != null)
                Updating(this, EventArgs.Empty);
            if (UpdateProgressChanged != null)
                UpdateProgressChanged(this, new ProgressChangedEventArgs(0, null));

            _table.BeginLoadData();
            _table.Rows.Clear();
            _table.Columns.Clear();
            _rowKeys.Clear();
            _columnKeys.Clear();
            _totalRows.Clear();
            _totalColumns.Clear();

            if (IsViewDefined)
            {
                var items = FilteredItems().ToList();
                var rowKeys = BuildKeys(items, RowFields, _showTotalsRows, null);
                if (_showKeyColumns)
                {
                    foreach (var f in RowFields)
                        _table.Columns.Add(f.Name, typeof(object));
                }
                var columns = new List<KeyValuePair<DataColumn, bool>>();
                foreach (var columnKey in BuildKeys(items, ColumnFields, _showTotalsColumns, null))
                {
                    foreach (var vf in ValueFields)
                    {
                        var key = new C1FlexPivotKey(columnKey.Key.Values, ColumnFields, vf);
                        var column = _table.Columns.Add(ColumnName(key), ValueType(vf));
                        _columnKeys[column] = key;
                        if (columnKey.Value)
                            _totalColumns[column] = key.Values.Length == 0;
                    }
                }
                foreach (var rowKey in rowKeys)
                {
                    var rowItems = items.Where(item => rowKey.Key.Matches(ItemKey(item, RowFields))).ToList();
                    var row = _table.NewRow();
                    if (_showKeyColumns)
                    {
                        for (int i = 0; i < rowKey.Key.Values.Length; i++)
                            row[i] = rowKey.Key.Values[i] ?? DBNull.Value;
                    }
                    foreach (var column in _columnKeys)
                    {
                        var cellItems = rowItems.Where(item => column.Value.Matches(ItemKey(item, ColumnFields)));
                        row[column.Key] = Aggregate(column.Value.ValueField, cellItems);
                    }
                    _table.Rows.Add(row);
                    _rowKeys[row] = rowKey.Key;
                    if (rowKey.Value)
                        _totalRows[row] = rowKey.Key.Values.Length == 0;
                }
            }
            _table.EndLoadData();

            if (Updated != null)
                Updated(this, EventArgs.Empty);
        }

        IEnumerable<object> FilteredItems()
        {
            var filtered = Fields.Where(f => f.Filter.IsActive).ToList();
            return _items.Where(item => filtered.All(f => f.Filter.Apply(f.GetValue(item))));
        }

        static C1FlexPivotKey ItemKey(object item, IList<C1FlexPivotField> fields)
        {
            return new C1FlexPivotKey(fields.Select(f => f.GetValue(item)).ToArray(), fields, null);
        }

        /// <summary>
        /// The keys of the rows (or columns) in order, each with whether it is a total: the distinct value tuples sorted,
        /// a subtotal after each group of the outer fields when <paramref name="show"/> is Subtotals, and the grand total last
        /// unless it is None. With no fields there is one key, which is not a total.
        /// </summary>
        static List<KeyValuePair<C1FlexPivotKey, bool>> BuildKeys(List<object> items, IList<C1FlexPivotField> fields, ShowTotals show, C1FlexPivotField valueField)
        {
            var keys = new List<KeyValuePair<C1FlexPivotKey, bool>>();
            if (fields.Count == 0)
            {
                keys.Add(new KeyValuePair<C1FlexPivotKey, bool>(new C1FlexPivotKey(new object[0], fields, valueField), false));
                return keys;
            }
            var tuples = items.Select(item => fields.Select(f => f.GetValue(item)).ToArray())
                .Distinct(new TupleComparer()).OrderBy(t => t, new TupleComparer()).ToList();
            for (int i = 0; i < tuples.Count; i++)
            {
                keys.Add(new KeyValuePair<C1FlexPivotKey, bool>(new C1FlexPivotKey(tuples[i], fields, valueField), false));
                if (show != ShowTotals.Subtotals)
                    continue;
                for (int level = fields.Count - 2; level >= 0; level--)
                {
                    // A group ends where the next tuple differs in the first level + 1 values.
                    if (i == tuples.Count - 1 || !tuples[i].Take(level + 1).SequenceEqual(tuples[i + 1].Take(level + 1)))
                        keys.Add(new KeyValuePair<C1FlexPivotKey, bool>(new C1FlexPivotKey(tuples[i].Take(level + 1).ToArray(), fields, valueField), true));
                }
            }
            if (show != ShowTotals.None)
                keys.Add(new KeyValuePair<C1FlexPivotKey, bool>(new C1FlexPivotKey(new object[0], fields, valueField), true));
            return keys;
        }

        string ColumnName(C1FlexPivotKey key)
        {
            var parts = key.Values.Select((v, i) => key.GetFormattedValue(i)).ToList();
            if (key.Values.Length < key.Fields.Count)
                parts.Add("Total");
            if (ValueFields.Count > 1 || parts.Count == 0)
                parts.Add(key.ValueField.GetCaption());
            string name = string.Join(";", parts.ToArray()), unique = name;
            for (int i = 2; _table.Columns.Contains(unique); i++)
                unique = name + " (" + i + ")";
            return unique;
        }

        static Type ValueType(C1FlexPivotField field)
        {
            switch (field.Subtotal)
            {
                case Subtotal.Count:
                    return typeof(int);
                case Subtotal.Maximum:
                case Subtotal.Minimum:
                    return Nullable.GetUnderlyingType(field.Type) ?? field.Type;
                default:
                    return typeof(double);
            }
        }

        object Aggregate(C1FlexPivotField field, IEnumerable<object> items)
        {
            var pairs = items.Select(item => new { Value = field.GetValue(item), Item = item }).Where(p => p.Value != null).ToList();
            if (field.Subtotal == Subtotal.Count)
                return pairs.Count > 0 || _showZeros ? (object)pairs.Count : DBNull.Value;
            if (pairs.Count == 0)
                return _showZeros && field.Subtotal == Subtotal.Sum ? (object)0.0 : DBNull.Value;
            switch (field.Subtotal)
            {
                case Subtotal.Maximum:
                    return pairs.Select(p => p.Value).Max(v => (IComparable)v);
                case Subtotal.Minimum:
                    return pairs.Select(p => p.Value).Min(v => (IComparable)v);
            }
            var weight = field.WeightField;
            double sum = 0, weights = 0;
            foreach (var p in pairs)
            {
                double w = weight == null ? 1 : Convert.ToDouble(weight.GetValue(p.Item) ?? 0.0, CultureInfo.InvariantCulture);
                sum += Convert.ToDouble(p.Value, CultureInfo.InvariantCulture) * w;
                weights += w;
            }
            if (field.Subtotal == Subtotal.Sum)
                return sum;
            return weights == 0 ? (object)DBNull.Value : sum / weights;
        }

        /// <summary>
        /// Orders and compares value tuples field by field; a missing value comes first.
        /// </summary>
        class TupleComparer : IComparer<object[]>, IEqualityComparer<object[]>
        {
            public int Compare(object[] x, object[] y)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    int cmp = Comparer.Default.Compare(x[i], y[i]);
                    if (cmp != 0)
                        return cmp;
                }
                return 0;
            }

            public bool Equals(object[] x, object[] y)
            {
                return x.SequenceEqual(y);
            }

            public int GetHashCode(object[] obj)
            {
                return obj.Aggregate(17, (h, v) => h * 31 + (v == null ? 0 : v.GetHashCode()));
            }
        }

        #endregion

        #region ** view definition

        /// <summary>
        /// The settings of the XML writers of view definitions.
        /// </summary>
        public static XmlWriterSettings GetXmlWriterSettings()
        {
            return new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
        }

        /// <summary>
        /// Gets or sets the view (field lists, field settings, filters and totals) as XML.
        /// </summary>
        public string ViewDefinition
        {
            get { return ToXml().ToString(); }
            set
            {
                using (var reader = XmlReader.Create(new System.IO.StringReader(value)))
                    ReadXml(reader);
            }
        }

        /// <summary>Writes the view as a C1FlexPivotEngine element.</summary>
        public void WriteXml(XmlWriter writer)
        {
            ToXml().WriteTo(writer);
        }

        /// <summary>
        /// Reads a view written by <see cref="WriteXml"/>; fields the data does not hold are skipped.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var root = XElement.Load(reader);
            BeginUpdate();
            try
            {
                _showTotalsRows = (ShowTotals)Enum.Parse(typeof(ShowTotals), (string)root.Attribute("ShowTotalsRows") ?? "GrandTotals");
                _showTotalsColumns = (ShowTotals)Enum.Parse(typeof(ShowTotals), (string)root.Attribute("ShowTotalsColumns") ?? "GrandTotals");
                _showZeros = (bool?)root.Attribute("ShowZeros") ?? false;
                foreach (var e in root.Elements("Fields").Elements("Field"))
                {
                    var field = Fields[(string)e.Attribute("Name")];
                    if (field == null)
                        continue;
                    field.Caption = (string)e.Attribute("Caption");
                    field.Format = (string)e.Attribute("Format");
                    field.Subtotal = (Subtotal)Enum.Parse(typeof(Subtotal), (string)e.Attribute("Subtotal"));
                    field.WeightField = Fields[(string)e.Attribute("WeightField") ?? string.Empty];
                    field.Width = (double?)e.Attribute("Width") ?? -1;
                    var filter = field.Filter;
                    filter.Clear();
                    var f = e.Element("Filter");
                    if (f == null)
                        continue;
                    filter.AndConditions = (bool?)f.Attribute("AndConditions") ?? false;
                    var conditions = f.Elements("Condition").ToList();
                    for (int i = 0; i < conditions.Count && i < 2; i++)
                    {
                        var c = i == 0 ? filter.Condition1 : filter.Condition2;
                        c.Operator = (ConditionOperator)Enum.Parse(typeof(ConditionOperator), (string)conditions[i].Attribute("Operator"));
                        c.Parameter = (string)conditions[i].Attribute("Parameter");
                    }
                    var show = f.Element("ShowValues");
                    if (show != null)
                        filter.ShowValues = show.Elements("Value").Select(v => ParseValue(field.Type, v.Value)).ToArray();
                }
                ReadList(root, "RowFields", RowFields);
                ReadList(root, "ColumnFields", ColumnFields);
                ReadList(root, "ValueFields", ValueFields);
                ReadList(root, "FilterFields", FilterFields);
            }
            finally
            {
                EndUpdate();
            }
        }

        void ReadList(XElement root, string name, C1FlexPivotFieldList list)
        {
            list.Clear();
            foreach (var e in root.Elements(name).Elements("Field"))
            {
                var field = Fields[(string)e.Attribute("Name")];
                if (field != null)
                    list.Add(field);
            }
        }

        XElement ToXml()
        {
            return new XElement("C1FlexPivotEngine",
                new XAttribute("ShowTotalsRows", _showTotalsRows),
                new XAttribute("ShowTotalsColumns", _showTotalsColumns),
                new XAttribute("ShowZeros", _showZeros),
                new XElement("Fields", Fields.Select(f => new XElement("Field",
                    new XAttribute("Name", f.Name),
                    f.Caption == null ? null : new XAttribute("Caption", f.Caption),
                    f.Format == null ? null : new XAttribute("Format", f.Format),
                    new XAttribute("Subtotal", f.Subtotal),
                    f.WeightField == null ? null : new XAttribute("WeightField", f.WeightField.Name),
                    f.Width < 0 ? null : new XAttribute("Width", f.Width),
                    !f.Filter.IsActive ? null : new XElement("Filter",
                        new XAttribute("AndConditions", f.Filter.AndConditions),
                        new[] { f.Filter.Condition1, f.Filter.Condition2 }.Where(c => c.IsActive).Select(c => new XElement("Condition",
                            new XAttribute("Operator", c.Operator),
                            new XAttribute("Parameter", Convert.ToString(c.Parameter, CultureInfo.InvariantCulture) ?? string.Empty))),
                        f.Filter.ShowValues == null ? null : new XElement("ShowValues",
                            f.Filter.ShowValues.Select(v => new XElement("Value", Convert.ToString(v, CultureInfo.InvariantCulture)))))))),
                ListXml("RowFields", RowFields),
                ListXml("ColumnFields", ColumnFields),
                ListXml("ValueFields", ValueFields),
                ListXml("FilterFields", FilterFields));
        }

        static XElement ListXml(string name, IEnumerable<C1FlexPivotField> fields)
        {
            return new XElement(name, fields.Select(f => new XElement("Field", new XAttribute("Name", f.Name))));
        }

        static object ParseValue(Type type, string text)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
