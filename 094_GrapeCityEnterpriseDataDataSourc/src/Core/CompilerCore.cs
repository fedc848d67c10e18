using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// The row work of each clause, deferred like LINQ: nothing runs until the rows are read.
    /// </summary>
    internal static class CompilerCore
    {
        public static IEnumerable<TRow> WhereCore<TRow>(IEnumerable<TRow> rows, ExecuteDataContext<TRow> dataContext, IExpression expression)
        {
            var condition = new ExecuteContext<TRow>(dataContext, expression).MakeFunc().Function;
            return rows.Where(r => CompilerHelper.IsTrue(condition(r)));
        }

        public static IEnumerable<TRow> LimitCore<TRow>(IEnumerable<TRow> rows, int offset, int limit)
        {
            return rows.Skip(offset).Take(limit);
        }

        /// <summary>
        /// Sorts by each column in turn, descending where its order says DESC; NULL comes first.
        /// </summary>
        public static IEnumerable<TRow> OrderByCore<TRow>(IEnumerable<TRow> rows, ExecuteDataContext<TRow> dataContext, IList<OrderbyColumn> orderByColumns)
        {
            return OrderByCore(rows, orderByColumns.Select(o =>
                (new ExecuteContext<TRow>(dataContext, o.Column).MakeFunc().Function, IsDescending(o))).ToList());
        }

        public static IEnumerable<TRow> OrderByCore<TRow>(IEnumerable<TRow> rows, List<(Func<object, object> key, bool descending)> keys)
        {
            IOrderedEnumerable<TRow> ordered = null;
            foreach (var (key, descending) in keys)
            {
                Func<TRow, object> k = r => key(r);
                ordered = ordered == null
                    ? (descending ? rows.OrderByDescending(k, CompilerHelper.SortComparer) : rows.OrderBy(k, CompilerHelper.SortComparer))
                    : (descending ? ordered.ThenByDescending(k, CompilerHelper.SortComparer) : ordered.ThenBy(k, CompilerHelper.SortComparer));
            }
            return ordered ?? rows;
        }

        public static bool IsDescending(OrderbyColumn orderbyColumn)
        {
            return string.Equals(orderbyColumn.Order, "DESC", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Groups the rows by the values of the expressions; keys are the grouped columns' names.
        /// </summary>
        public static (IEnumerable<object[][]>, List<string>) GroupByCore(IEnumerable<object[]> rows, ExecuteDataContext<object[]> dataContext, IList<ColumnExpression> expressions)
        {
            var keyFuncs = expressions.Select(e => new ExecuteContext<object[]>(dataContext, e).MakeFunc().Function).ToArray();
            var groups = rows.GroupBy(r => keyFuncs.Select(f => f(r)).ToArray(), new ArrayComparer<object>()).Select(g => g.ToArray());
            return (groups, expressions.Select(e => e.ColumnName).ToList());
        }

        /// <summary>
        /// Pairs each left row with the right rows the constraint accepts; outer joins keep an
        /// unmatched row with an empty row on the other side. When the constraint holds equations
        /// between the two sides (found by JoinConstraintOptimizer), the right rows are looked up by
        /// their values instead of scanned.
        /// </summary>
        public static TableContext JoinCore<TColumns, TRow>(IBaseTable<object[], ColumnInfo> left, BasicTable right, JoinType joinType, IExpression joinConstraint,
            Func<ColumnInfo[], ColumnInfo[], TColumns> columnCombiner, Func<object[], object[], TRow> rowCombiner,
            Func<string, TColumns, IEnumerable<TRow>, TableContext> tableCreator, GlobalExecuteContext globalExecuteContext)
        {
            var leftContext = left.CreateDataContext(globalExecuteContext);
            var rightContext = right.CreateDataContext(globalExecuteContext);
            var bothColumns = left.Columns.Concat(right.Columns).ToArray();
            var condition = new ExecuteContext<object[]>(CompilerHelper.MakeDataContext(bothColumns, globalExecuteContext), joinConstraint).MakeFunc().Function;

            var optimization = new JoinConstraintOptimizer(left.GetTableColumnIdenties(), right.GetTableColumnIdenties(),
                leftContext.FuncGetColumnInfo, rightContext.FuncGetColumnInfo, joinType == JoinType.Inner).Optimize(joinConstraint);
            Func<object[], object[]> leftKey = null, rightKey = null;
            if (optimization != null && optimization.EquationExpressions.Any())
            {
                var leftFuncs = optimization.EquationExpressions.Select(e => new ExecuteContext<object[]>(leftContext, e.Item1).MakeFunc().Function).ToArray();
                var rightFuncs = optimization.EquationExpressions.Select(e => new ExecuteContext<object[]>(rightContext, e.Item2).MakeFunc().Function).ToArray();
                leftKey = r => leftFuncs.Select(f => KeyValue(f(r))).ToArray();
                rightKey = r => rightFuncs.Select(f => KeyValue(f(r))).ToArray();
            }

            IEnumerable<TRow> Rows()
            {
                var rightRows = right.Rows.ToList();
                var rightMatched = new bool[rightRows.Count];
                var lookup = rightKey == null ? null : Enumerable.Range(0, rightRows.Count).ToLookup(i => rightKey(rightRows[i]), new ArrayComparer<object>());
                foreach (var l in left.Rows)
                {
                    bool matched = false;
                    var candidates = lookup == null ? Enumerable.Range(0, rightRows.Count) : lookup[leftKey(l)];
                    foreach (int i in candidates)
                    {
                        if (joinType == JoinType.Cross || CompilerHelper.IsTrue(condition(l.Concat(rightRows[i]).ToArray())))
                        {
                            matched = rightMatched[i] = true;
                            yield return rowCombiner(l, rightRows[i]);
                        }
                    }
                    if (!matched && (joinType == JoinType.Left || joinType == JoinType.Full))
                    {
                        yield return rowCombiner(l, right.CreateDefaultEmptyRow());
                    }
                }
                if (joinType == JoinType.Right || joinType == JoinType.Full)
                {
                    for (int i = 0; i < rightRows.Count; i++)
                    {
                        if (!rightMatched[i])
                        {
                            yield return rowCombiner(left.CreateDefaultEmptyRow(), rightRows[i]);
                        }
                    }
                }
            }

            return tableCreator("Join_" + ExpressionCompilationHelper.MakeShortGuid(), columnCombiner(left.Columns, right.Columns), Rows());
        }

        /// <summary>
        /// NULL never equals anything, so its key matches no row; numbers of any type key by value.
        /// </summary>
        private static object KeyValue(object value)
        {
            if (FunctionHelper.IsNull(value))
            {
                return new object();
            }
            return CompilerHelper.IsNumeric(value.GetType()) ? Convert.ToDecimal(value) : value;
        }

        /// <summary>
        /// The rows of the second table follow the first's under the first's columns; UNION without
        /// ALL drops repeated rows.
        /// </summary>
        public static BasicTable UnionCore<TTable>(BasicTable first, TTable second, bool all) where TTable : IBaseTable<object[], ColumnInfo>
        {
            var rows = first.Rows.Concat(second.Rows);
            return new BasicTable(first.TableIdentifier, first.Columns, all ? rows : rows.Distinct(new ArrayComparer<object>()));
        }
    }
}
