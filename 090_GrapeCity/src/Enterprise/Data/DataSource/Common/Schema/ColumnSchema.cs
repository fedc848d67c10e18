/*
 * Plain record of a column's name, its .NET data type and whether it accepts nulls.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Schema
{
    public class ColumnSchema
    {
        public string ColumnName { get; set; }

        public Type DataType { get; set; }

        public bool AllowNull { get; set; }
    }
}
