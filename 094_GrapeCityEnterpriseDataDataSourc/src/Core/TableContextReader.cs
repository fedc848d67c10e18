/*
 * Presents a table's rows through the data-reader API. The constructor captures the rows, their
 * flattened columns and one enumerator over the rows. Each Read advances that enumerator and
 * converts the current row to an object array with the supplied row reader, and every value
 * accessor indexes that array. Column names are looked up ignoring case, and a repeated name maps
 * to its first position.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Reader;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    class TableContextReader<TTableContext,TRow,TColumn> : GCDataReaderBase 
        where TTableContext:TableContext,IBaseTable<TRow,TColumn>
    {

        Dictionary<string, int> _columnToIndexDict;
        string[] _indexToColumnArray;

        IEnumerator<TRow> _iterator;
        ColumnInfo[] _columns;
        IEnumerable<TRow> _rows;
        Func<TRow, object[]> _rowReader;

        object[] _current;

        public TableContextReader(TTableContext table, Func<TRow, object[]> rowReader)
        {
            this._rowReader = rowReader;
            this._rows = table.Rows;
            this._columns = table.GetFlattenColumns();
            this._columnToIndexDict = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            for (int i = 0; i < _columns.Length; i++)
            {
                var c = _columns[i];
                // When names repeat, name lookups use the first position, while GetName still
                // reports each ordinal's own name.
                if (!_columnToIndexDict.ContainsKey(c.ColumnName))
                    _columnToIndexDict[c.ColumnName] = i;
            }
            this._indexToColumnArray = _columns.Select(c => c.ColumnName).ToArray();

            // The enumerator is taken once and never reset, so Read makes a single pass;
            // GetEnumerator and HasRows enumerate the rows separately.
            this._iterator = _rows.GetEnumerator();
        }

        public override object GetValue(int ordinal) => this[ordinal];

        public override int GetValues(object[] values)
        {
            // Copies every current value, so values must be at least as long as the row array; the
            // count returned is the column count, not values.Length.
            Array.Copy(_current, values, _current.Length);
            return _columns.Length;
        }

        public override object this[int ordinal] => _current[ordinal];

        /// <summary>
        /// An unknown name throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public override object this[string name] => _current[_columnToIndexDict[name]];

        public override int Depth => 0;

        public override int FieldCount => _columns.Length;

        /// <summary>
        /// Calls Any, which enumerates the rows again from the start without affecting the Read
        /// position.
        /// </summary>
        public override bool HasRows => _rows != null && _rows.Any();

        public override bool IsClosed => false;

        public override int RecordsAffected => 0;

        public override IEnumerator GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        public override Type GetFieldType(int ordinal)
        {
            return _columns[ordinal].DataType;
        }

        public override string GetName(int ordinal)
        {
            return _columns[ordinal].ColumnName;
        }

        public override int GetOrdinal(string name)
        {
            return _columnToIndexDict[name];
        }

        public override bool IsDBNull(int ordinal)
        {
            return FunctionHelper.IsNull(_current[ordinal]);
        }

        public override bool NextResult()
        {
            // There is only one result set, and calling NextResult throws rather than returning
            // false.
            throw new GcException(GcErrorCode.ADO_ERR_UNKNOWN_ERROR);
        }

        /// <summary>
        /// Before the first Read and after the last one, _current is null, so the value accessors
        /// throw.
        /// </summary>
        public override bool Read()
        {
            var next = _iterator.MoveNext();

            _current = next ? _rowReader(_iterator.Current) : null;
            return next;
        }

    }
}
