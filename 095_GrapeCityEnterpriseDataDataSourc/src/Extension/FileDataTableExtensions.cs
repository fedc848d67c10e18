using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Extension
{
    public static class FileDataTableExtensions
    {
        /// <summary>
        /// The table of that name, case ignored; a name no table has gives InputTableNotFound.
        /// </summary>
        public static FileDataTable FindTable(this IEnumerable<FileDataTable> tables, string tableName)
        {
            return tables.FirstOrDefault(t => string.Equals(t.TableName, tableName, StringComparison.InvariantCultureIgnoreCase))
                ?? throw new GcException(GcErrorCode.Data_Common_ExpressionRunner_InputTableNotFound).AddInfo("TargetTableName", tableName ?? string.Empty);
        }
    }
}
