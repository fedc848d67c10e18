/*
 * Abstracts a table the executor reads: its rows and columns, an empty-row factory, a per-run data
 * context, and column lookups keyed by table identity.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal interface IBaseTable<TRowStructure, TColumnStructure>
    {
        ExecuteDataContext<TRowStructure> CreateDataContext(GlobalExecuteContext globalContext);

        IEnumerable<TRowStructure> Rows { get; }

        TRowStructure CreateDefaultEmptyRow();

        TColumnStructure[] Columns { get; }

        Dictionary<string, IEnumerable<string>> GetTableColumnIdenties();

        ColumnInfo[] GetFlattenColumns();
    }
}
