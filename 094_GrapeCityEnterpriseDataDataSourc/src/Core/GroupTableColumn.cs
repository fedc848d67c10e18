/*
 * Column descriptors: a name plus owning table identifier, extended with a data type, and further
 * with a flag marking a grouping key column. None override equality, so sets of them compare by
 * reference.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal class ColumnInfo : ColumnIdentity
    {
        public Type DataType
        {
            get;
            set;
        }
    }
    

    internal class ColumnIdentity
    {
        public string ColumnName { get; set; }
        public string OwnerTableIdentifier { get; set; }
    }

    internal class GroupTableColumn : ColumnInfo
    {
        public Boolean IsGroupKey
        {
            get;
            set;
        }
    }
    
}
