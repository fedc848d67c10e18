using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.CodeGenerated;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// The result of a join: the joined tables' columns side by side, each kept under its own
    /// table, so "a.id" and "b.id" stay apart.
    /// </summary>
    internal sealed class CompositeTable : TableContext, IBaseTable<object[], ColumnInfo>
    {
        public ColumnInfo[] Columns { get; }

        public IEnumerable<object[]> Rows { get; private set; }

        public CompositeTable(string tableName, ColumnInfo[][] nestedColumns, IEnumerable<object[][]> nestedRows)
        {
            TableIdentifier = tableName;
            // Columns are flattened table by table in the same order the row arrays are flattened
            // below, so cell i always belongs to column i.
            Columns = nestedColumns.SelectMany(c => c).ToArray();
            Rows = nestedRows.Select(r => r.SelectMany(cells => cells).ToArray());
        }

        public ExecuteDataContext<object[]> CreateDataContext(GlobalExecuteContext globalContext) => CompilerHelper.MakeDataContext(Columns, globalContext);

        /// <summary>
        /// One DBNull a column, the side an outer join gives an unmatched row.
        /// </summary>
        public object[] CreateDefaultEmptyRow() => Enumerable.Repeat((object)DBNull.Value, Columns.Length).ToArray();

        public ColumnInfo[] GetFlattenColumns() => Columns;

        public Dictionary<string, IEnumerable<string>> GetTableColumnIdenties()
        {
            // Owners are grouped ignoring case, matching how MakeDataContext resolves qualified
            // names.
            return Columns.GroupBy(c => c.OwnerTableIdentifier, StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(g => g.Key, g => g.Select(c => c.ColumnName), StringComparer.InvariantCultureIgnoreCase);
        }

        public override TableContext Join(TableContext secondTable, JoinType joinType, IExpression joinConstraint, GlobalExecuteContext globalExecuteContext)
        {
            // ON must be a logical OperationExpression; anything else, null included, throws
            // before any row is read.
            if (!(joinConstraint is OperationExpression { OperationType: OperationType.Logical }))
            {
                throw new GcException(GcErrorCode.InvalidJoinOnExpression);
            }
            // Only a BasicTable joins on the right, so a chain of joins grows from the left, this
            // table staying the left side.
            if (secondTable is BasicTable right)
            {
                return CompilerCore.JoinCore(this, right, joinType, joinConstraint,
                    (leftColumns, rightColumns) => new[] { leftColumns, rightColumns },
                    (leftRow, rightRow) => new[] { leftRow, rightRow },
                    (tableName, nestedColumns, nestedRows) => new CompositeTable(tableName, nestedColumns, nestedRows),
                    globalExecuteContext);
            }
            throw NotSupported("JOIN");
        }

        public override TableContext Where(IExpression expression, GlobalExecuteContext globalExecuteContext)
        {
            Rows = CompilerCore.WhereCore(Rows, CreateDataContext(globalExecuteContext), expression);
            return this;
        }

        public override TableContext GroupBy(IList<ColumnExpression> expressions, GlobalExecuteContext globalContext)
        {
            var (groups, keys) = CompilerCore.GroupByCore(Rows, CreateDataContext(globalContext), expressions);
            return new BasicGroupTable(TableIdentifier, Columns.Select(c => new GroupTableColumn
            {
                ColumnName = c.ColumnName,
                DataType = c.DataType,
                OwnerTableIdentifier = c.OwnerTableIdentifier,
                IsGroupKey = keys.Contains(c.ColumnName)
            }).ToArray(), groups);
        }

        public override TableContext OrderBy(IList<OrderbyColumn> orderByColumns, GlobalExecuteContext globalExecuteContext)
        {
            Rows = CompilerCore.OrderByCore(Rows, CreateDataContext(globalExecuteContext), orderByColumns);
            return this;
        }

        public override TableContext Limit(int offset, int limit, GlobalExecuteContext globalExecuteContext)
        {
            Rows = CompilerCore.LimitCore(Rows, offset, limit);
            return this;
        }

        /// <summary>
        /// Aggregates alone give one row; otherwise one output row an input row.
        /// </summary>
        public override TableContext Select(IList<ColumnExpression> columnExpressions, GlobalExecuteContext globalExecuteContext)
        {
            var columns = CompilerHelper.ExpandCommonAsterisk(Columns, columnExpressions);
            var dataContext = CreateDataContext(globalExecuteContext);
            var compiledFuncs = columns.Select(c => new ExecuteContext<object[]>(dataContext, c).MakeFunc()).ToList();
            string newTableName = "NewTable_" + ExpressionCompilationHelper.MakeShortGuid();
            var outputColumns = columns.Select((c, i) => new ColumnInfo { ColumnName = c.Alias ?? c.ColumnName, DataType = compiledFuncs[i].ResultValueType, OwnerTableIdentifier = newTableName }).ToArray();
            var (returnOne, _) = CompilerHelper.CheckSelectReturnInfo(compiledFuncs);
            if (returnOne)
            {
                // Rows is taken as it stands now, so the aggregates see the rows left by WHERE,
                // ORDER BY and LIMIT.
                var rows = Rows;
                // The single row: aggregates get every row and constants get null. Empty input
                // still gives this one row.
                return new BasicTable(newTableName, outputColumns, new[] { compiledFuncs.Select(f => f.Function(f.FunctionInputType == CompiledFunctionInputType.DataScope ? rows : null)).ToArray() });
            }
            var selector = TupleArrayUtility.MakeFuncsToArraySelector(compiledFuncs.Select(f => f.Function).ToList());
            // Otherwise one output row for each input row, built lazily as rows are read.
            return new BasicTable(newTableName, outputColumns, Rows.Select(r => selector(r)));
        }

        public override TableContext Distinct(GlobalExecuteContext globalExecuteContext)
        {
            // Rows are compared cell by cell with Equals; the first of each repeat is kept.
            Rows = Rows.Distinct(new ArrayComparer<object>());
            return this;
        }

        public override TableContext Union(TableContext secondTable, CompoundType compoundType, GlobalExecuteContext globalExecuteContext)
            => throw NotSupported("UNION");

        public override IEnumerable<IEnumerable<object>> GetRows() => Rows;

        public override (string Name, Type Type)[] GetColumns() => Columns.Select(c => (c.ColumnName, c.DataType)).ToArray();

        public override SourceTable ToSourceTable() => new SourceTable(false) { TableName = TableIdentifier, Rows = Rows, Columns = GetColumns() };

        /// <summary>
        /// The rows are already flat object arrays, so each is handed to the reader as it is.
        /// </summary>
        public override DbDataReader ToDbDataReader() => new TableContextReader<CompositeTable, object[], ColumnInfo>(this, row => row);
    }
}
