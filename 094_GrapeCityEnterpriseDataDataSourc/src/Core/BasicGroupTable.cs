using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// The groups of a GROUP BY, each the array of its rows. An aggregate reads a whole group, a
    /// column its first row; HAVING, ORDER BY and LIMIT work on groups, and SELECT gives one row a
    /// group.
    /// </summary>
    internal sealed class BasicGroupTable : TableContext
    {
        public GroupTableColumn[] Columns { get; }

        public IEnumerable<object[][]> Groups { get; private set; }

        public BasicGroupTable(string tableName, GroupTableColumn[] columns, IEnumerable<object[][]> groups)
        {
            TableIdentifier = tableName;
            Columns = columns;
            Groups = groups;
        }

        private Func<object[][], object> Compile(IExpression expression, GlobalExecuteContext globalContext)
        {
            // Compiled against the flat column layout, so a column reference reads one cell of one
            // row.
            var f = new ExecuteContext<object[]>(CompilerHelper.MakeDataContext(Columns, globalContext), expression).MakeFunc();
            // DataScope functions (aggregates) get the whole group and constants get no input.
            // Anything else gets the group's first row; a group key is the same in every row of
            // its group. Groups from GroupBy are never empty, so g[0] exists.
            switch (f.FunctionInputType)
            {
                case CompiledFunctionInputType.DataScope:
                    return g => f.Function(g);
                case CompiledFunctionInputType.Constant:
                    return g => f.Function(null);
                default:
                    return g => f.Function(g[0]);
            }
        }

        public override TableContext Having(IExpression expression, GlobalExecuteContext globalExecuteContext)
        {
            var condition = Compile(expression, globalExecuteContext);
            // Deferred: Groups is reassigned, so HAVING, ORDER BY and LIMIT chain on this same
            // object and run when the rows are read.
            Groups = Groups.Where(g => CompilerHelper.IsTrue(condition(g)));
            return this;
        }

        public override TableContext OrderBy(IList<OrderbyColumn> orderByColumns, GlobalExecuteContext globalExecuteContext)
        {
            var keys = orderByColumns.Select(o =>
            {
                var key = Compile(o.Column, globalExecuteContext);
                // OrderByCore takes keys over object, so each group is cast back to its array of
                // rows.
                return ((Func<object, object>)(g => key((object[][])g)), CompilerCore.IsDescending(o));
            }).ToList();
            Groups = CompilerCore.OrderByCore(Groups, keys);
            return this;
        }

        public override TableContext Limit(int offset, int limit, GlobalExecuteContext globalExecuteContext)
        {
            Groups = CompilerCore.LimitCore(Groups, offset, limit);
            return this;
        }

        public override TableContext Select(IList<ColumnExpression> columnExpressions, GlobalExecuteContext globalExecuteContext)
        {
            var columns = CompilerHelper.ExpandCommonAsterisk(Columns, columnExpressions);
            var dataContext = CompilerHelper.MakeDataContext(Columns, globalExecuteContext);
            // Each column is compiled twice, once here only for its result type and once through
            // Compile for the per-group function.
            var types = columns.Select(c => new ExecuteContext<object[]>(dataContext, c).MakeFunc().ResultValueType).ToArray();
            var funcs = columns.Select(c => Compile(c, globalExecuteContext)).ToArray();
            // The output columns belong to a new table name, so later references cannot reach the
            // source table's qualifiers.
            string newTableName = "NewTable_" + ExpressionCompilationHelper.MakeShortGuid();
            var outputColumns = columns.Select((c, i) => new ColumnInfo { ColumnName = c.Alias ?? c.ColumnName, DataType = types[i], OwnerTableIdentifier = newTableName }).ToArray();
            return new BasicTable(newTableName, outputColumns, Groups.Select(g => funcs.Select(f => f(g)).ToArray()));
        }

        /// <summary>
        /// Read without SELECT, a group table yields each group's first row under the source
        /// columns.
        /// </summary>
        private BasicTable FirstRows() => new BasicTable(TableIdentifier, Columns.ToArray<ColumnInfo>(), Groups.Select(g => g[0]));

        public override IEnumerable<IEnumerable<object>> GetRows() => FirstRows().GetRows();

        public override (string Name, Type Type)[] GetColumns() => FirstRows().GetColumns();

        public override SourceTable ToSourceTable() => FirstRows().ToSourceTable();

        public override DbDataReader ToDbDataReader() => FirstRows().ToDbDataReader();

        /// <summary>
        /// A group table takes only HAVING, ORDER BY, LIMIT and SELECT; every other clause throws.
        /// </summary>
        public override TableContext Join(TableContext secondTable, JoinType joinType, IExpression joinConstraint, GlobalExecuteContext globalExecuteContext)
            => throw NotSupported("JOIN");

        public override TableContext Where(IExpression expression, GlobalExecuteContext globalExecuteContext) => throw NotSupported("WHERE");

        public override TableContext GroupBy(IList<ColumnExpression> expressions, GlobalExecuteContext globalContext) => throw NotSupported("GROUP BY");

        public override TableContext Distinct(GlobalExecuteContext globalExecuteContext) => throw NotSupported("DISTINCT");

        public override TableContext Union(TableContext secondTable, CompoundType compoundType, GlobalExecuteContext globalExecuteContext)
            => throw NotSupported("UNION");
    }
}
