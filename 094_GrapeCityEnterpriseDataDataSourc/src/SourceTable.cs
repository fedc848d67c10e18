using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    /// <summary>
    /// A table as a source hands it to the in-memory executor: named columns with their types and
    /// the rows, one value per column. OneTimeLoad says the rows can be enumerated only once, so the
    /// executor buffers them where a query reads them more than once.
    /// </summary>
    public class SourceTable
    {
        public SourceTable(bool oneTimeLoad)
        {
            OneTimeLoad = oneTimeLoad;
        }

        public bool OneTimeLoad { get; private set; }

        public string TableName { get; set; }

        public (string Name, Type Type)[] Columns { get; set; }

        public IEnumerable<object[]> Rows { get; set; }

        public TableContext ToTableContext()
        {
            return new BasicTable(TableName,
                Columns.Select(c => new ColumnInfo { ColumnName = c.Name, DataType = c.Type, OwnerTableIdentifier = TableName }).ToArray(),
                Rows);
        }
    }
}
