/*
 * Holds an in-memory table whose rows are flat object arrays, and runs SQL clauses (WHERE, ORDER
 * BY, LIMIT, DISTINCT, SELECT, GROUP BY, JOIN, UNION) over it. CreateDataContext turns column
 * names into array positions and is rebuilt for each clause that compiles expressions. Distinct,
 * Limit, OrderBy and Where replace Rows and return this same instance. Select, GroupBy and Join
 * return new table objects. Distinct and the Select projections wrap Rows in LINQ queries, so
 * their rows are only produced when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.CodeGenerated;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// Each row holds one cell per entry in Columns, at the same index as its ColumnInfo; callers
    /// of the row-replacing clauses must not expect the earlier row sequence to stay on this
    /// object.
    /// </summary>
    internal sealed class BasicTable : TableContext, IBaseTable<object[], ColumnInfo>
    {
        /// <summary>
        /// Rows has a private setter because Distinct, Limit, OrderBy and Where swap in a new
        /// sequence.
        /// </summary>
        public IEnumerable<object[]> Rows { get; private set; }
        public ColumnInfo[] Columns { get; }

        public BasicTable(string tableName, ColumnInfo[] columns, IEnumerable<object[]> rows)
        {
            TableIdentifier = tableName;
            Columns = columns;
            // A null row sequence becomes an empty one, so later clauses can enumerate Rows
            // without a null check.
            Rows = rows ?? Enumerable.Empty<object[]>();
        }

        /// <summary>
        /// 创建一次的数据源上下文。
        /// </summary>
        /// <param name="globalContext">全局上下文。</param>
        /// <returns>数据源上下文。</returns>
        public ExecuteDataContext<object[]> CreateDataContext(GlobalExecuteContext globalContext)
        {
            // Keys are column names only, compared without case; if two columns share a name, such
            // as "Id" from two joined tables, ToDictionary throws ArgumentException.
            var colDict = Columns.Select((col, i) => (col.ColumnName, index: i)).ToDictionary(
                tup => tup.ColumnName, tup => tup.index, StringComparer.InvariantCultureIgnoreCase);

            ExecuteDataContext<object[]> dataContext = new ExecuteDataContext<object[]>()
            {
                FuncGetColumnInfo = info =>
                {
                    // The lookup ignores the requested OwnerTableIdentifier; it appears only in
                    // the error details.
                    if (!colDict.TryGetValue(info.ColumnName, out int ind))
                    {
                        throw new GcException(GcErrorCode.FieldCannotBeFound)
                            .AddInfo("TargetTableName", info.OwnerTableIdentifier)
                            .AddInfo("TargetColumnName", info.ColumnName)
                            .AddInfo("AvailableColumns",
                                string.Join(",", Columns.Select(c => $"{c.OwnerTableIdentifier}.{c.ColumnName}")));
                    }

                    // Returns this table's own ColumnInfo, so callers get its DataType and owner
                    // rather than the requested ones.
                    return Columns[ind];
                },
                FuncGetParamValueAndType = p => globalContext.ParameterContext.FuncGetParamValueAndType(p),
                MakeFuncGetRowCell = col =>
                {
                    // The index is resolved once, when the accessor is built, so each per-row call
                    // is plain array indexing; for columns [A, B, C], a request for "b" yields row
                    // => row[1].
                    if (!colDict.TryGetValue(col.ColumnName, out int index))
                    {
                        throw new GcException(GcErrorCode.FieldCannotBeFound)
                            .AddInfo("TargetTableName", col.OwnerTableIdentifier)
                            .AddInfo("TargetColumnName", col.ColumnName)
                            .AddInfo("AvailableColumns",
                                string.Join(",", Columns.Select(c => $"{c.OwnerTableIdentifier}.{c.ColumnName}")));
                    }

                    return row => row[index];
                }
            };
            return dataContext;
        }

        /// <summary>
        /// 返回所有的列都为DBNull的一行。
        /// </summary>
        public object[] CreateDefaultEmptyRow()
        {
            // Gives one DBNull.Value per column, so three columns give [DBNull, DBNull, DBNull];
            // zero columns give an empty array.
            object[] result = Enumerable.Repeat(DBNull.Value, Columns.Length).ToArray();
            return result;
        }

        /// <summary>
        /// The table is already flat, so the column array is returned as is, not copied.
        /// </summary>
        public ColumnInfo[] GetFlattenColumns() => Columns;

        /// <summary>
        /// 给定一个结果集，获取这个结果集的有哪些源表和这些源表中的列。
        /// </summary>
        /// <returns>返回结果集的所有源表，和各个表的所有源列。－－tablename，列名集合。</returns>
        public Dictionary<string, IEnumerable<string>> GetTableColumnIdenties()
        {
            // Column names are grouped by owner table, in Columns order; columns T.a, T.b and U.c
            // give {T: [a, b], U: [c]}, and "t" and "T" share one key.
            Dictionary<string, IEnumerable<string>> tableDict =
                new Dictionary<string, IEnumerable<string>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (ColumnInfo colInfo in Columns)
            {
                if (!tableDict.TryGetValue(colInfo.OwnerTableIdentifier, out var cols))
                {
                    cols = new List<string>();
                    tableDict.Add(colInfo.OwnerTableIdentifier, cols);
                }

                ((List<string>)cols).Add(colInfo.ColumnName);
            }

            return tableDict;
        }

        /// <summary>
        /// Each object[] row is also an IEnumerable&lt;object&gt;, so Rows passes as the base type
        /// through IEnumerable covariance.
        /// </summary>
        public override IEnumerable<IEnumerable<object>> GetRows() => Rows;

        public override (string Name, Type Type)[] GetColumns() =>
            Columns.Select(ci => (ci.ColumnName, ci.DataType)).ToArray();

        public override SourceTable ToSourceTable()
        {
            // The same Rows sequence reference is handed over, and column metadata is cut down to
            // name and type.
            var table = new SourceTable(false)
            {
                TableName = TableIdentifier,
                Rows = Rows,
                Columns = Columns.Select(c => (c.ColumnName, c.DataType)).ToArray()
            };
            return table;
        }

        /// <summary>
        /// Rows already are object arrays, so the reader's row selector is the identity.
        /// </summary>
        public override DbDataReader ToDbDataReader() => new TableContextReader<BasicTable, object[], ColumnInfo>(
            this, row => row);

        public override TableContext Distinct(GlobalExecuteContext globalExecuteContext)
        {
            // ArrayComparer compares rows as arrays; the filtering is deferred until Rows is
            // enumerated.
            Rows = Rows.Distinct(new ArrayComparer<object>());
            return this;
        }

        public override TableContext GroupBy(IList<ColumnExpression> expressions,
            GlobalExecuteContext globalContext)
        {
            ExecuteDataContext<object[]> dataContext = CreateDataContext(globalContext);
            // GroupByCore returns the grouped rows and the key column names, which mark the
            // grouping columns below.
            var (tupArrayGroup, keys) = CompilerCore.GroupByCore(
                Rows, dataContext, expressions);

            // Every source column is kept, in order, and is flagged IsGroupKey when its name is
            // among the keys.
            GroupTableColumn[] flattenColumnInfos = Columns.Select(c => new GroupTableColumn()
            {
                ColumnName = c.ColumnName,
                DataType = c.DataType,
                OwnerTableIdentifier = c.OwnerTableIdentifier,
                IsGroupKey = keys.Contains(c.ColumnName)
            }).ToArray();
            // A new BasicGroupTable is returned; this table's Rows are left as they were.
            TableContext newTableContext =
                new BasicGroupTable(TableIdentifier, flattenColumnInfos, tupArrayGroup);
            return newTableContext;
        }

        public override TableContext Join(TableContext secondTable, JoinType joinType,
            IExpression joinConstraint, GlobalExecuteContext globalExecuteContext)
        {
            // Only a logical ON clause (a comparison, or comparisons joined by AND/OR) is accepted,
            // the form JoinConstraintOptimizer reads.
            if (!(joinConstraint is OperationExpression {OperationType: OperationType.Logical}))
            {
                throw new GcException(GcErrorCode.InvalidJoinOnExpression);
            }

            // Only a BasicTable right side is joined; any other type falls through to the
            // exception below.
            switch (secondTable)
            {
                case BasicTable rightBasicTable:
                    // The lambdas pair the two column arrays and wrap each matched row as
                    // [leftRow, rightRow], so the resulting CompositeTable holds nested rows, not
                    // flat arrays.
                    return CompilerCore.JoinCore(this, rightBasicTable, joinType, joinConstraint, 
                        (leftColumnArray, rightColumnArray) 
                            => new[] { leftColumnArray, rightColumnArray }, 
                        (leftObjectArrayRow, rightObjectArrayRow) 
                            => new object[][]{leftObjectArrayRow, rightObjectArrayRow},
                        (tableName, nestedColumns, nestedRows) 
                            => new CompositeTable(tableName, nestedColumns, nestedRows), 
                        globalExecuteContext);

            }

            throw new GcException(GcErrorCode.TableContextTypeIsNotSupport)
                .AddInfo("TableContextType", secondTable.GetType().Name)
                .AddInfo("ClauseType", "JOIN");
        }


        public override TableContext Limit(int offset, int limit,
            GlobalExecuteContext globalExecuteContext)
        {
            // Rows is replaced by the offset and limit result; the same instance is returned.
            Rows = CompilerCore.LimitCore(Rows, offset, limit);
            return this;
        }

        public override TableContext OrderBy(IList<OrderbyColumn> orderByColumns,
            GlobalExecuteContext globalExecuteContext)
        {
            ExecuteDataContext<object[]> dataContext = CreateDataContext(globalExecuteContext);
            Rows = CompilerCore.OrderByCore(Rows, dataContext, orderByColumns);
            return this;
        }

        public override TableContext Select(IList<ColumnExpression> columnExpressions,
            GlobalExecuteContext globalExecuteContext)
        {
            // A lone "*" returns this table unchanged and skips compilation; other asterisk forms
            // are expanded next.
            if (columnExpressions.Count == 1 && columnExpressions[0].ColumnName == "*")
            {
                return this;
            }

            IList<ColumnExpression> columns = CompilerHelper.ExpandCommonAsterisk(Columns, columnExpressions);
            ExecuteDataContext<object[]> dataContext = CreateDataContext(globalExecuteContext);
            // compiledFuncs keeps the order of columns, and CreateSelectedColumnInfo relies on
            // that by pairing them by index.
            List<CompiledFunc> compiledFuncs = columns.Select(colExp =>
            {
                var compileContext = new ExecuteContext<object[]>(dataContext, colExp);
                return compileContext.MakeFunc();
            }).ToList();

            // A function yielding several values cannot fill one cell, so the whole select is
            // rejected.
            if (compiledFuncs.Any(f => f.FunctionOutputType == CompiledFunctionOutputType.MultipleValues))
            {
                throw new GcException(GcErrorCode.InStarFunctionSelectOneItem);
            }

            var (returnOne, returnAllNull) = CompilerHelper.CheckSelectReturnInfo(compiledFuncs);
            // The fresh name becomes the owner of every output column, keeping them apart from the
            // source table's columns.
            string newTableName = "NewTable_" + ExpressionCompilationHelper.MakeShortGuid();


            // In this branch the result is a single row: DataScope functions get the whole Rows
            // sequence, constants get null, and any other input type is an error.
            if (returnOne)
            {
                object[] selectedValues = compiledFuncs
                    .Select(f =>
                    {
                        if (f.FunctionInputType == CompiledFunctionInputType.DataScope)
                        {
                            return f.Function(Rows);
                        }

                        if (f.FunctionInputType == CompiledFunctionInputType.Constant)
                        {
                            return f.Function(null);
                        }

                        throw new GcException(GcErrorCode.InternalErrorValueTypeDontMatch)
                            .AddInfo("ExpectedTypes", "DataScope,Constant");
                    }).ToArray();

                ColumnInfo[] selectedColumns = CreateSelectedColumnInfo(columns, compiledFuncs, newTableName);

                object[][] rows = new[] { selectedValues };
                return new BasicTable(newTableName, selectedColumns, rows);
            }

            if (returnAllNull)
            {
                // Each function runs once with null input, and that one array is reused for every
                // source row; with 5 source rows and SELECT 1, 'x', the result has 5 rows that all
                // point to the same [1, 'x'].
                object[] onlyRow = compiledFuncs.Select(f => f.Function(null)).ToArray();

                ColumnInfo[] outputColumns = CreateSelectedColumnInfo(columns, compiledFuncs, newTableName);

                IEnumerable<object[]> newRows = Rows.Select(r => onlyRow);
                return (new BasicTable(newTableName, outputColumns, newRows));
            }
            else
            {
                // Otherwise each function is applied to each row, and MakeFuncsToArraySelector
                // combines them into one function that builds the output array.
                List<Func<object, object>> selector = compiledFuncs.Select(f => f.Function)
                    .ToList();
                Func<object, object[]> rowFunc = TupleArrayUtility.MakeFuncsToArraySelector(selector);
                ColumnInfo[] outputColumns = CreateSelectedColumnInfo(columns, compiledFuncs, newTableName);

                IEnumerable<object[]> newRows =
                    Rows.Select(row => rowFunc(row));
                return (new BasicTable(newTableName, outputColumns, newRows));
            }
        }

        private ColumnInfo[] CreateSelectedColumnInfo(IList<ColumnExpression> columnExpression,
            List<CompiledFunc> compiledFuncs, string newTableName)
        {
            // The alias wins over the column name, and the type comes from the compiled function
            // at the same position.
            return columnExpression.Select((colExp, i) => new ColumnInfo
                {
                    ColumnName = (colExp.Alias ?? colExp.ColumnName),
                    DataType = compiledFuncs[i].ResultValueType,
                    OwnerTableIdentifier = newTableName
                })
                .ToArray();
        }

        public override TableContext Union(TableContext secondTable, CompoundType compoundType,
            GlobalExecuteContext globalExecuteContext)
        {
            // UNION accepts a BasicTable or a CompositeTable on the right; UnionCore gets true
            // only for UNION ALL.
            switch (secondTable)
            {
                case BasicTable baseTable:
                    return CompilerCore.UnionCore(this, baseTable, compoundType == CompoundType.UnionAll);
                case CompositeTable compTable:
                    return CompilerCore.UnionCore(this, compTable, compoundType == CompoundType.UnionAll);
            }

            throw new GcException(GcErrorCode.TableContextTypeIsNotSupport)
                .AddInfo("TableContextType", secondTable.GetType().Name)
                .AddInfo("ClauseType", "UNION");
        }

        public override TableContext Where(IExpression expression, GlobalExecuteContext globalExecuteContext)
        {
            ExecuteDataContext<object[]> dataContext = CreateDataContext(globalExecuteContext);
            // The filtered sequence replaces Rows, and the same instance is returned for further
            // clauses.
            Rows = CompilerCore.WhereCore(Rows, dataContext, expression);
            return this;
        }
    }
}
