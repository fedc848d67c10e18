/*
 * Data model for a SELECT and the helper types for its compound parts, joins, ordering and
 * grouping; it holds structure only, with no behavior beyond two derived flags.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    /// <summary>
    /// Models a SELECT: its columns, the first source and the joined ones, WHERE, GROUP BY with
    /// HAVING, ORDER BY, LIMIT/OFFSET, DISTINCT, and the statements UNIONed after it.
    /// </summary>
    public class SelectStatement : ISQLStatement
    {
        public StatementType Type => StatementType.Select;
        public bool IsDistinct { get; set; }
        public IList<ColumnExpression> Columns { get; set; } = new List<ColumnExpression>();
        public TableOrSubquery TableOrSubquery { get; set; }
        public IList<JoinTable> JoinTables { get; set; } = new List<JoinTable>();
        public IExpression Where { get; set; }
        public GroupbyClause Groupby { get; set; }
        public IList<OrderbyColumn> Orderby { get; set; } = new List<OrderbyColumn>();
        /// <summary>
        /// Nullable, so an absent limit or offset is kept apart from zero.
        /// </summary>
        public int? Limit { get; set; }
        public int? Offset { get; set; }
        public IList<CompoundSelectStatement> CompoundStatements { get; set; } = new List<CompoundSelectStatement>();
        /// <summary>
        /// Both flags handle a list set to null as well as an empty one, since the setters allow
        /// replacing the initial empty lists.
        /// </summary>
        public bool IsJoin => JoinTables != null && JoinTables.Count > 0;
        public bool IsCompound => CompoundStatements != null && CompoundStatements.Count > 0;
    }

    public class CompoundSelectStatement
    {
        public SelectStatement Statement { get; set; }
        /// <summary>
        /// A new compound part is UNION ALL unless set otherwise.
        /// </summary>
        public CompoundType CompoundType { get; set; } = CompoundType.UnionAll;
    }

    public class JoinTable
    {
        public TableOrSubquery Table { get; set; }
        public JoinType JoinType { get; set; }
        public IExpression JoinContraints { get; set; }
    }

    public class OrderbyColumn
    {
        public ColumnExpression Column { get; set; }
        /// <summary>
        /// The direction is a plain string and is not checked here.
        /// </summary>
        public string Order { get; set; }
    }

    public class GroupbyClause
    {
        public IList<ColumnExpression> Columns { get; set; }
        public IExpression Having { get; set; }
    }
}
