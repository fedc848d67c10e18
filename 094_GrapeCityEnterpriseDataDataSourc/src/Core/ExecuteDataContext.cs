using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// What compiling an expression over a table needs: the column a name refers to, the value and
    /// type of a parameter, and an accessor reading a column's cell from a row.
    /// </summary>
    internal class ExecuteDataContext<TRow>
    {
        public Func<ColumnIdentity, ColumnInfo> FuncGetColumnInfo { get; set; }

        public Func<string, (object, Type)> FuncGetParamValueAndType { get; set; }

        public Func<ColumnIdentity, Func<TRow, object>> MakeFuncGetRowCell { get; set; }
    }
}
