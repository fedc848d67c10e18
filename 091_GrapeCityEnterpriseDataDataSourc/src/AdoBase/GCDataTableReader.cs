/*
 * Reads a DataTable forward-only. Read advances one enumerator over the table's rows, and the
 * indexers and IsDBNull read the row it currently points at. Field count, names, ordinals and
 * types come from the table's columns, with Depth fixed at 0.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Reader;
using System;
using System.Collections;
using System.Data;

namespace GrapeCity.Enterprise.Data.DataSource.Common.AdoBase
{
    public abstract class GCDataTableReader : GCDataReaderBase
    {
        public GCDataTableReader(DataTable dataTable)
        {
            _dataTable = dataTable;
            // The enumerator starts before the first row, so Read must succeed before any value is
            // read, and it cannot be rewound.
            _iterator = dataTable.Rows.GetEnumerator();
        }

        private DataRow _currentRow
        {
            get
            {
                // Cast with as, so the result is null when the enumerator is not on a row.
                return _iterator.Current as DataRow;
            }
        }

        private DataTable _dataTable;
        private IEnumerator _iterator;

        #region IDataReader members

        public override object this[int ordinal]
        {
            get { return _currentRow[ordinal]; }
        }

        public override object this[string name]
        {
            get { return _currentRow[name]; }
        }

        public override int FieldCount
        {
            get { return _dataTable.Columns.Count; }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override bool HasRows
        {
            get { return _dataTable.Rows.Count > 0; }
        }

        public override int RecordsAffected
        {
            get { return _dataTable.Rows.Count; }
        }

        public override bool IsClosed
        {
            get { return false; }
        }

        public override int GetOrdinal(string name)
        {
            // Looks the column up by name through DataColumnCollection, then returns its position.
            return _dataTable.Columns[name].Ordinal;
        }

        public override string GetName(int ordinal)
        {
            // Returns the column Caption, which DataColumn falls back to ColumnName when no
            // caption is set.
            return _dataTable.Columns[ordinal].Caption;
        }

        public override bool NextResult()
        {
            throw new NotImplementedException();
        }

        public override IEnumerator GetEnumerator()
        {
            // Returns a new enumerator over all rows, independent of the position that Read has
            // reached.
            return _dataTable.Rows.GetEnumerator();
        }

        public override bool IsDBNull(int ordinal)
        {
            return _currentRow.IsNull(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return _dataTable.Columns[ordinal].DataType;
        }
        #endregion

        public override bool Read()
        {
            // Advances to the next row and returns false once every row has been read.
            return _iterator.MoveNext();
        }
    }
}
