/*
 * Manages column filtering for one grid view. It covers the on/off switches, the filter glyph each
 * header cell shows, opening the filter editor on a click, and saving and restoring all active
 * column filters as an XML string. GetFilterDefinition walks the columns and writes one element
 * per active filter under a ColumnFilters root. Built-in filters go through
 * WriteColumnFilterDefinition, and IC1ColumnFilter2 filters write themselves through
 * WriteXmlDefinition. SetFilterDefinition first resets every column's active filter, then hands
 * each child of the root to RestoreFilter, which rebuilds the filter and picks its target column
 * through GetColumn. Values travel as invariant-culture text and are turned back into typed
 * objects by DecodeValue, using a data type matched against the grid's own columns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    internal class GridFilterHandler
    {
        /// <summary>
        /// The grid this handler reads columns, rows and hot-track state from, and asks to reapply
        /// filters.
        /// </summary>
        internal C1FlexGridBase _view;
        bool _allowFiltering = false;
        bool _ignoreDiacritics = false;
        /// <summary>
        /// The filter editor shown most recently; HandleClick shows a new one only when this is
        /// null or already closed.
        /// </summary>
        FilterEditorForm _lastFilterEditorForm;
        internal GridFilterHandler(C1FlexGridBase view) { _view = view; }

        /// <summary>
        /// Setting an equal value does nothing; a real change reapplies filters at once so the
        /// grid's rows reflect the new state.
        /// </summary>
        internal bool AllowFiltering 
        { 
            get { return _allowFiltering; }
            set
            {
                if (value != _allowFiltering)
                {
                    _allowFiltering = value;
                    _view.ApplyFilters();
                }
            }
        }
        /// <summary>
        /// Same change-only rule as AllowFiltering: the flag is only stored here, and the grid is
        /// asked to refilter with it.
        /// </summary>
        internal bool IgnoreDiacritics
        {
            get { return _ignoreDiacritics; }
            set 
            {
                if (value != _ignoreDiacritics)
                {
                    _ignoreDiacritics = value;
                    _view.ApplyFilters();
                }
            }
        }
        /// <summary>
        /// Returns FilteredColumn for an active filter. In Hover mode it returns FilterEditor only
        /// when the hot-tracked cell and the glyph row both fall within the cell's merged range and
        /// glyphs are visible; in Always mode it returns FilterEditor for any scrollable column.
        /// Otherwise, and for columns without a filter, it returns Ascending.
        /// </summary>
        internal GlyphEnum GetFilterGlyph(int rowIndex, int colIndex)
        {
            IC1ColumnFilter filter = GetColumnFilter(colIndex);
            if (filter != null)
            {
                if(filter.IsActive)
                    return GlyphEnum.FilteredColumn;
                else if (_view.ShowFilterIcon == FilterIconVisibility.Hover)
                {
                    // The merged range is used so a hover anywhere over a merged header counts,
                    // not only over its top-left cell.
                    CellRange r = (_view as C1FlexGrid).GetMergedRange(rowIndex, colIndex);
                    if (r.Contains(_view.HotTrack.Y, _view.HotTrack.X) && r.Contains(_view.Rows.GetGlyphRow(), colIndex) && _view.Rows.GlyphVisible)
                        return GlyphEnum.FilterEditor;
                }
                else if (_view.ShowFilterIcon == FilterIconVisibility.Always &&
                        colIndex >= _view.Cols.Fixed && colIndex < _view.Cols.Count)
                {
                    return GlyphEnum.FilterEditor;
                }

            }
            return GlyphEnum.Ascending;
        }

        /// <summary>
        /// Returns null while filtering is off or for fixed or out-of-range columns, so callers use
        /// a null check as the "no filter here" test.
        /// </summary>
        internal IC1ColumnFilter GetColumnFilter(int colIndex)
        {
            if (_allowFiltering && colIndex >= _view.Cols.Fixed && colIndex < _view.Cols.Count)
                return _view.Cols[colIndex].Filter;
            return null;
        }

        /// <summary>
        /// Does nothing for columns without a filter; otherwise the editor is positioned by the
        /// clicked cell's rectangle in screen coordinates.
        /// </summary>
        internal void HandleClick(HitTestInfo ht)
        {
            IC1ColumnFilter filter = GetColumnFilter(ht.Column);
            if (filter != null)
            {
                Rectangle r = _view.GetCellRectDisplay(ht.Row, ht.Column);
                r = _view.RectangleToScreen(r);
                FilterEditorForm filterEditorForm = new FilterEditorForm();
                C1FlexGrid g = _view as C1FlexGrid;
                // The grid's theme, if set, is applied to the editor's control tree before it is
                // shown.
                if(g != null && g.Theme != null)
                {
                    C1.Win.Themes.Shared.C1ThemeProxy proxy = new C1.Win.Themes.Shared.C1ThemeProxy(g.Theme);
                    proxy.ApplyThemeToControlTree(filterEditorForm);
                }
                // While an earlier editor is still open, the newly created form is not shown and
                // the earlier one stays referenced.
                if (_lastFilterEditorForm == null || _lastFilterEditorForm.IsClosed)
                {
                    filterEditorForm.Show(_view, ht.Column, r, filter);
                    _lastFilterEditorForm = filterEditorForm;
                }
            }
        }

        /// <summary>
        /// With a non-empty DataMap the type of its first value is returned; with no map or an
        /// empty map the column's DataType is kept.
        /// </summary>
        internal static Type GetColumnDataType(Column col)
        {
            Type type = col.DataType;
            IDictionary map = col.DataMap;
            if (map != null)
                foreach (object dm in map.Values)
                {
                    type = dm.GetType();
                    break;
                }
            return type;
        }

        /// <summary>
        /// Produces text like &lt;ColumnFilters&gt;&lt;ColumnFilter ColumnIndex="0"
        /// ColumnName="Price" DataType="System.Decimal"&gt;&lt;ConditionFilter
        /// ...&gt;...&lt;/ConditionFilter&gt;&lt;/ColumnFilter&gt;&lt;/ColumnFilters&gt;, without
        /// an XML declaration. Columns without an active filter add nothing.
        /// </summary>
        internal string GetFilterDefinition()
        {
            var res = new StringBuilder();
            var settings = new XmlWriterSettings();
            settings.Encoding = UTF8Encoding.UTF8;
            settings.NewLineHandling = NewLineHandling.Entitize; // write newlines as "& # x D ;"
            settings.OmitXmlDeclaration = true;
            using (var sw = System.Xml.XmlWriter.Create(res, settings))
            {
                sw.WriteStartElement("ColumnFilters");
                foreach (Column col in _view.Cols)
                {
                    IC1ColumnFilter filter = col.ActiveFilter;
                    if (filter != null)
                    {
                        // A bare ConditionFilter or ValueFilter is wrapped in a new ColumnFilter
                        // so one writer handles all built-in kinds. The element name below still
                        // comes from the original filter's type, which is why RestoreFilter
                        // accepts all three names.
                        ColumnFilter cf = col.ActiveFilter as ColumnFilter;
                        if (cf == null)
                        {
                            ConditionFilter conditionFilter = filter as ConditionFilter;
                            if(conditionFilter != null)
                            {
                                cf = new ColumnFilter();
                                cf.ConditionFilter = conditionFilter;
                            }
                            ValueFilter valueFilter = filter as ValueFilter;
                            if (valueFilter != null)
                            {
                                cf = new ColumnFilter();
                                cf.ValueFilter = valueFilter;
                            }
                        }
                        // Filters that are neither built-in kinds nor IC1ColumnFilter2 are skipped
                        // entirely and leave no element.
                        IC1ColumnFilter2 customFilter = null;
                        if (cf == null)
                            customFilter = filter as IC1ColumnFilter2;
                        if (cf != null || customFilter != null)
                        {
                            sw.WriteStartElement((filter.GetType()).Name);
                            // The index is stored relative to the fixed columns: with one fixed
                            // column, a column at Index 3 is written as "2", and RestoreFilter
                            // adds Fixed back.
                            sw.WriteAttributeString("ColumnIndex", (col.Index - _view.Cols.Fixed).ToString());
                            if (!string.IsNullOrEmpty(col.Name))
                                sw.WriteAttributeString("ColumnName", col.Name);
                            if (col.DataType != null)
                                sw.WriteAttributeString("DataType", col.DataType.ToString());
                            if(col.AllowFiltering != C1.Win.FlexGrid.AllowFiltering.Default)
                                sw.WriteAttributeString("AllowFiltering", col.AllowFiltering.ToString());

                            if(cf != null)
                                WriteColumnFilterDefinition(sw, cf);
                            else
                                WriteCustomFilterDefinition(sw, settings, customFilter);
                            sw.WriteEndElement(); // ColumnFilter
                        }
                    }
                }
                sw.WriteEndElement(); // ColumnFilters
            }
            return res.ToString();
        }

        /// <summary>
        /// Only active parts are written, so a ColumnFilter whose condition and value parts are
        /// both inactive becomes an empty element.
        /// </summary>
        private static void WriteColumnFilterDefinition(XmlWriter xw, ColumnFilter columnFilter)
        {
            ConditionFilter conditionFilter = columnFilter.ConditionFilter;
            if (conditionFilter != null && conditionFilter.IsActive)
            {
                xw.WriteStartElement("ConditionFilter");
                xw.WriteAttributeString("AndConditions", conditionFilter.AndConditions.ToString());
                WriteCondition(xw, conditionFilter.Condition1);
                WriteCondition(xw, conditionFilter.Condition2);
                xw.WriteEndElement();
            }

            ValueFilter valueFilter = columnFilter.ValueFilter;
            if (valueFilter != null && valueFilter.IsActive)
            {
                // EncodeValue turns both null and DBNull into an empty string, the same as an
                // empty text value, so the IsNull and IsDBNull flags record which one it was.
                xw.WriteStartElement("ValueFilter");
                xw.WriteStartElement("ShowValues");
                foreach (object value in valueFilter.ShowValues)
                {
                    xw.WriteStartElement("Value");
                    xw.WriteAttributeString("Value", EncodeValue(value));
                    if (value == null)
                        xw.WriteAttributeString("IsNull", "true");
                    else if (value == DBNull.Value)
                        xw.WriteAttributeString("IsDBNull", "true");
                    xw.WriteEndElement();
                }
                xw.WriteEndElement(); // ShowValues
                xw.WriteEndElement(); // ValueFilter
            }
            
        }
        /// <summary>
        /// The custom filter writes into a separate writer, inside a wrapper element named after
        /// its type. Only that wrapper's inner XML is then copied raw into the main writer, landing
        /// inside the element GetFilterDefinition already opened under the same name. Reusing
        /// settings keeps an XML declaration out of the temporary text.
        /// </summary>
        private static void WriteCustomFilterDefinition(XmlWriter xw, XmlWriterSettings settings, IC1ColumnFilter2 customFilter)
        {
            string customFilterName = customFilter.GetType().Name;
            StringBuilder sb = new StringBuilder();
            using (var swCustom = System.Xml.XmlWriter.Create(sb, settings))
            {
                swCustom.WriteStartElement(customFilterName);
                customFilter.WriteXmlDefinition(swCustom);
                swCustom.WriteEndElement(); 
            }
            using (var stringReader = new StringReader(sb.ToString()))
            {
                using (var xrCustom = System.Xml.XmlReader.Create(stringReader))
                {
                    while (xrCustom.Read())
                        if (xrCustom.NodeType == XmlNodeType.Element &&
                                xrCustom.Name == customFilterName)
                        {
                            // ReadInnerXml consumes the wrapper and everything in it, moving the
                            // reader past its end.
                            xw.WriteRaw(xrCustom.ReadInnerXml());
                        }
                }
            }
        }
        /// <summary>
        /// Inactive conditions are omitted, so a ConditionFilter element may hold zero, one or two
        /// Condition elements; GetConditionFilter fills Condition1 first.
        /// </summary>
        private static void WriteCondition(XmlWriter xw, Condition c)
        {
            if (c.IsActive)
            {
                xw.WriteStartElement("Condition");
                xw.WriteAttributeString("Operator", c.Operator.ToString());
                xw.WriteAttributeString("Parameter", EncodeValue(c.Parameter));
                xw.WriteEndElement();
            }

        }

        /// <summary>
        /// Formattable values use the invariant culture, so 1.5 is written as "1.5" even where the
        /// current culture uses a comma. This matches the invariant parse in DecodeValue. Null
        /// gives an empty string.
        /// </summary>
        private static string EncodeValue(object value)
        {
            if (value == null) return string.Empty;
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
        
        /// <summary>
        /// The reader comes from ReadSubtree, so its first Read lands on the per-column element,
        /// whose name and attributes are taken here.
        /// </summary>
        void RestoreFilter(XmlReader xr)
        {
            while (xr.Read())
            {
                string filterName = xr.Name;
                string columnName = xr.GetAttribute("ColumnName");
                int columnIndex = -1;
                // Stored indexes are relative to the fixed columns, so Fixed is added back to get
                // the absolute index.
                if (int.TryParse(xr.GetAttribute("ColumnIndex"), out columnIndex))
                    columnIndex += _view.Cols.Fixed;
                string dataType = xr.GetAttribute("DataType");
                // The type comes from a grid column whose DataType prints the same name, or is
                // null, in which case restored values stay strings.
                Type filterColDataType = GetFilterColDataType(dataType);
                AllowFiltering allow = C1.Win.FlexGrid.AllowFiltering.Default;
                Enum.TryParse<AllowFiltering>(xr.GetAttribute("AllowFiltering"), true, out allow);

                // All three names are rebuilt as a ColumnFilter, because GetFilterDefinition names
                // the element after the filter's type even when it wrapped a bare filter.
                if (filterName == "ColumnFilter" ||
                    filterName == "ConditionFilter" ||
                    filterName == "ValueFilter")
                {
                    ColumnFilter columnFilter;
                    using (XmlReader xrFilter = xr.ReadSubtree())
                    {
                        columnFilter = GetColumnFilter(xrFilter, filterColDataType);
                    }
                    // The restored shown values help choose among same-named columns; the chosen
                    // column gets the new filter and the stored AllowFiltering value.
                    Column col = GetColumn(columnName, columnIndex, filterColDataType, columnFilter.ValueFilter.ShowValues);
                    if (col != null)
                    {
                        col.AllowFiltering = allow;
                        col.Filter = columnFilter;
                    }
                }
                else // custom filter
                {
                    // Custom filters are not constructed from XML: the chosen column must already
                    // carry an IC1ColumnFilter2 filter, which then reads its own element.
                    Column col = GetColumn(columnName, columnIndex, filterColDataType, null);
                    if (col != null)
                    {
                        col.AllowFiltering = allow;
                        IC1ColumnFilter2 fi = col.Filter as IC1ColumnFilter2;
                        if (fi != null)
                        {
                            using (XmlReader xrFilter = xr.ReadSubtree())
                            {
                                fi.ReadXmlDefinition(xrFilter);
                            }
                            // Filters are reapplied only when the restored custom filter ended up
                            // active.
                            if (fi.IsActive)
                                _view.ApplyFilters();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by Type.ToString, e.g. "System.Int32", against the grid's current columns, so
        /// only types some column already uses can be returned.
        /// </summary>
        Type GetFilterColDataType(string dataTypeStringDefinition)
        {
            if (!string.IsNullOrEmpty(dataTypeStringDefinition))
            {
                foreach (Column col in _view.Cols)
                {
                    Type type = col.DataType;
                    if (type?.ToString() == dataTypeStringDefinition)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True only when the value filter has shown values and every one of them occurs in the
        /// column's cells or data map.
        /// </summary>
        bool ColumnContainsValueFilterValues(Column col, ColumnFilter cf)
        {
            return ValueFilterContainsValues(cf) && ColumnContainsValues(col, cf.ValueFilter.ShowValues);
        }
        bool ValueFilterContainsValues(ColumnFilter cf)
        {
            return cf.ValueFilter.ShowValues != null && cf.ValueFilter.ShowValues.Length > 0;
        }
        /// <summary>
        /// Scans the non-fixed rows for each filter value. A value is present when it is the same
        /// object, when null meets DBNull, or when both ToString results match, so a boxed 5
        /// matches a cell holding the string "5". An empty array returns true.
        /// </summary>
        bool ColumnContainsValues(Column col, object[] filterValues)
        {
            int c = col.Index;
            // iterate through all filter values
            for (int i = 0; i < filterValues.Length; i++)
            {
                int j = _view.Rows.Fixed;
                bool datamapContains = false;
                // look for an equal item in the column of grid
                for (; j < _view.Rows.Count; j++)
                {
                    // If j reaches Rows.Count after this loop, no cell matched; the data map can
                    // still supply the value.
                    if (filterValues[i] == _view[j, c] ||
                        (filterValues[i] is DBNull && _view[j, c] == null) ||
                        (filterValues[i] == null && _view[j, c] is DBNull) ||
                        (filterValues[i] != null && _view[j, c] != null && filterValues[i].ToString() == _view[j, c].ToString()))
                    {
                        // item with filterValue is found
                        break;
                    }
                }
                // look for an equal item in the datamap of the column if datamap is attached
                if (col.DataMap != null)
                {
                    foreach (object dmValue in col.DataMap.Values)
                    {
                        if (filterValues[i] == dmValue ||
                            (filterValues[i] is DBNull && dmValue == null) ||
                            (filterValues[i] == null && dmValue is DBNull) ||
                            (filterValues[i] != null && dmValue != null && filterValues[i].ToString() == dmValue.ToString()))
                        {
                            datamapContains = true;
                            break;
                        }
                    }
                }
                // One value found in neither the cells nor the map makes the whole check fail.
                if (j == _view.Rows.Count && !datamapContains)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Starts from the column the name indexer returns, then keeps asking IndexOf for the next
        /// column with that name after the last one added.
        /// </summary>
        List<Column> GetAllColumnsByName(string columnName)
        {
            List<Column> columns = new List<Column>();
            if (_view.Cols.Contains(columnName))
            {
                columns.Add(_view.Cols[columnName]);
                while (_view.Cols.IndexOf(columnName, columns[columns.Count-1].Index + 1) > -1)
                {
                    columns.Add(_view.Cols[_view.Cols.IndexOf(columnName, columns[columns.Count - 1].Index + 1)]);
                }
            }
            return columns;
        }

        /// <summary>
        /// Clearing always comes first: every column's active filter is reset, and ApplyFilters
        /// runs whenever the grid has at least one column. Passing null or an empty string
        /// therefore just removes all filtering.
        /// </summary>
        internal void SetFilterDefinition(string filterDef)
        {
            bool appliedFilter = false;
            // clean all filters
            foreach (Column col in _view.Cols)
            {
                col.ActiveFilter?.Reset();
                appliedFilter = true;
            }
            if(appliedFilter)
                _view.ApplyFilters();

            if (string.IsNullOrEmpty(filterDef))
                return;

            // apply filters from string
            using (var stringReader = new StringReader(filterDef))
            {
                using (var xrFilterStorage = System.Xml.XmlReader.Create(stringReader))
                {
                    while (xrFilterStorage.Read())
                    {
                        // Depth 1 selects the per-column elements directly under the ColumnFilters
                        // root.
                        if (xrFilterStorage.NodeType == XmlNodeType.Element && xrFilterStorage.Depth == 1)
                        {
                            // scan the filter xml for /ColumnFilters/COLUMN-FILTER element into memory, 
                            // so we can read attributes and a ColumnFilter element in order
                            using (XmlReader xrFilter = xrFilterStorage.ReadSubtree())
                            {
                                RestoreFilter(xrFilter);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A condition part counts as soon as it is active. A value part counts only if the column
        /// actually contains all of its shown values.
        /// </summary>
        bool CanApplyFilter(ColumnFilter cf, Column col)
        {
            return cf.ConditionFilter.IsActive || (cf.ValueFilter.IsActive && ColumnContainsValueFilterValues(col, cf));
        }

        /// <summary>
        /// Chooses the target column from whatever clues the definition supplied. With name, index,
        /// type and values, same-named columns are tried with looser tests in turn: index, type and
        /// values; type and values; values; index and type; type; index; then the name indexer.
        /// Fewer clues use the matching subsets of that order. With index and values but no name,
        /// the indexed column wins if it has the values, else the first column that has them, else
        /// the indexed one. Returns null when neither a name nor a valid index is known.
        /// </summary>
        Column GetColumn(string name, int index, Type dataType, object[] values)
        {
            bool bName = !string.IsNullOrEmpty(name);
            bool bIndex = IsValidColumnIndex(index);
            bool bType = dataType != null;
            bool bValues = values != null && values.Length > 0;
            if (bName && bIndex && bType && bValues)
            {
                List<Column> columns = GetAllColumnsByName(name);
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index && columns[i].DataType == dataType && ColumnContainsValues(columns[i], values)) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].DataType == dataType && ColumnContainsValues(columns[i], values)) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (ColumnContainsValues(columns[i], values)) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index && columns[i].DataType == dataType) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].DataType == dataType) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index) return columns[i];
                return _view.Cols[name];
            }
            else if (bName && bIndex && bType)
            {
                List<Column> columns = GetAllColumnsByName(name);
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index && columns[i].DataType == dataType) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].DataType == dataType) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index) return columns[i];
                return _view.Cols[name];
            }
            else if (bName && bIndex && bValues)
            {
                List<Column> columns = GetAllColumnsByName(name);
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index && ColumnContainsValues(columns[i], values)) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (ColumnContainsValues(columns[i], values)) return columns[i];
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index) return columns[i];
                return _view.Cols[name];
            }
            else if (bName && bIndex)
            {
                List<Column> columns = GetAllColumnsByName(name);
                for (int i = 0; i < columns.Count; i++) if (columns[i].Index == index) return columns[i];
                return _view.Cols[name];
            }
            else if (bName && bValues)
            {
                List<Column> columns = GetAllColumnsByName(name);
                for (int i = 0; i < columns.Count; i++) if (ColumnContainsValues(columns[i], values)) return columns[i];
                return _view.Cols[name];
            }
            else if (bIndex && bValues)
            {
                if (ColumnContainsValues(_view.Cols[index], values)) 
                    return _view.Cols[index];
                for (int i = 0; i < _view.Cols.Count; i++) if (ColumnContainsValues(_view.Cols[i], values)) return _view.Cols[i];
                return _view.Cols[index];
            }
            else if (bName)
            {
                return _view.Cols[name];
            }
            else if (bIndex)
            {
                return _view.Cols[index];
            }
            return null;
        }

        /// <summary>
        /// Accepts absolute indexes from zero to Cols.Count minus one, fixed columns included.
        /// </summary>
        private bool IsValidColumnIndex(int index)
        {
            return index > -1 && index < _view.Cols.Count;
        }

        /// <summary>
        /// A missing ConditionFilter or ValueFilter child leaves that part of the new ColumnFilter
        /// at its default.
        /// </summary>
        private static ColumnFilter GetColumnFilter(XmlReader xr, Type dataType)
        {
            ColumnFilter cf = new ColumnFilter();
            while (xr.Read())
            {
                if ((xr.NodeType == XmlNodeType.Element) && (xr.Name == "ConditionFilter"))
                {
                    using (XmlReader xrConditions = xr.ReadSubtree()) 
                    {
                        cf.ConditionFilter = GetConditionFilter(xrConditions, dataType);
                    }
                }
                if ((xr.NodeType == XmlNodeType.Element) && (xr.Name == "ValueFilter"))
                {
                    using (XmlReader xrConditions = xr.ReadSubtree())
                    {
                        cf.ValueFilter = GetValueFilter(xrConditions, dataType);
                    }
                }
            }
            return cf;
        }

        /// <summary>
        /// The subtree includes the ConditionFilter element itself, so its AndConditions attribute
        /// is read first; an unparsable value keeps the filter's default. The first Condition fills
        /// Condition1 and the second Condition2, then the loop stops, so any third is ignored.
        /// </summary>
        private static ConditionFilter GetConditionFilter(XmlReader xr, Type dataType)
        {
            ConditionFilter filter = new ConditionFilter();
            Condition condition = filter.Condition1;
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.Name == "ConditionFilter")
                    {
                        bool andCondition = true;
                        if (Boolean.TryParse(xr.GetAttribute("AndConditions"), out andCondition))
                        {
                            filter.AndConditions = andCondition;
                        }
                    }
                    if (xr.Name == "Condition")
                    {
                        // An unknown Operator name leaves the condition's operator unchanged, and
                        // a missing Parameter leaves its parameter unset.
                        ConditionOperator op = ConditionOperator.None;
                        if (Enum.TryParse<ConditionOperator>(xr.GetAttribute("Operator"), out op))
                        {
                            condition.Operator = op;
                        }
                        string parameter = xr.GetAttribute("Parameter");
                        if (parameter != null)
                        {
                            condition.Parameter = DecodeValue(parameter, dataType);
                        }

                        if (condition == filter.Condition1)
                            condition = filter.Condition2;
                        else
                            break;
                    }
                }
            }
            return filter;
        }

        /// <summary>
        /// IsNull is checked before IsDBNull, and both before Value, because null and DBNull were
        /// written with an empty Value. An element with neither flag nor Value attribute is
        /// skipped.
        /// </summary>
        private static ValueFilter GetValueFilter(XmlReader xr, Type dataType)
        {
            ValueFilter filter = new ValueFilter();
            List<object> showValues = new List<object>();
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "Value")
                {
                    if (String.Equals(xr.GetAttribute("IsNull"), "true", StringComparison.OrdinalIgnoreCase))
                        showValues.Add(null);
                    else if (String.Equals(xr.GetAttribute("IsDBNull"), "true", StringComparison.OrdinalIgnoreCase))
                        showValues.Add(DBNull.Value);
                    else
                    {
                        string value = xr.GetAttribute("Value");
                        if (value != null)
                            showValues.Add(DecodeValue(value, dataType));
                    }
                }
            }
            filter.ShowValues = showValues.ToArray();
            return filter;
        }

        /// <summary>
        /// Turns invariant text back into the column's type. With no type, object or string, the
        /// text is returned as is. For Nullable types an empty string gives null and the underlying
        /// type is used. Enums parse by name, ignoring case. Anything else goes through
        /// Convert.ChangeType, and text that fails to convert comes back unchanged: with int, "42"
        /// gives 42 but "abc" stays "abc".
        /// </summary>
        private static object DecodeValue(string text, Type type)
        {
            if (type == null || type == typeof(object) || type == typeof(string))
                return text;

            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (string.IsNullOrEmpty(text))
                    return null;

                type = Nullable.GetUnderlyingType(type);
            }

            if (type.IsEnum && !string.IsNullOrEmpty(text))
                return Enum.Parse(type, text, true);

            try
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch
            {
                return text;
            }
        }

    }
}
