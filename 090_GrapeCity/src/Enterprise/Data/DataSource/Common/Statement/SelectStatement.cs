using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    /// <summary>
    /// Compound type defaults to UnionAll when not set.
    /// </summary>
    public class CompoundSelectStatement
    {
        public SelectStatement Statement { get; set; }
        public CompoundType CompoundType { get; set; } = CompoundType.UnionAll;
    }

    public class JoinTable
    {
        public TableOrSubquery Table { get; set; }
        public JoinType JoinType { get; set; }
        public IExpression JoinContraints { get; set; }
    }

    /// <summary>
    /// Order is a free string, and nothing here restricts its values.
    /// </summary>
    public class OrderbyColumn
    {
        public ColumnExpression Column { get; set; }
        public string Order { get; set; }
    }

    /// <summary>
    /// Having is kept with the grouping columns it filters.
    /// </summary>
    public class GroupbyClause
    {
        public IList<ColumnExpression> Columns { get; set; }
        public IExpression Having { get; set; }
    }
}
