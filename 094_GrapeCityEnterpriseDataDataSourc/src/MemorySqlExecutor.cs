/*
 * Runs a parsed select statement against in-memory source tables. Each Execute overload wraps its
 * parameters in a GlobalExecuteContext and calls ExecuteImpl. ExecuteImpl rebuilds the
 * name-to-table map for that call and, when the statement may read source rows more than once,
 * buffers one-time-load sources into a linked list. ExecuteStatement then walks the statement
 * recursively, applying joins, filters, grouping, ordering, projection, distinct and limit as
 * TableContext operations. Subqueries and compound parts run as nested statements, and each result
 * is renamed to its alias.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public class MemorySqlExecutor
    {
        /// <summary>
        /// Source definitions used by every Execute call, copied into a list once in the
        /// constructor.
        /// </summary>
        List<SourceTable> _sourceTables;
        /// <summary>
        /// Maps table names to tables for the current execution, with case-insensitive keys. It is
        /// replaced at the start of each ExecuteImpl and read by ExecuteTableOrSubQuery.
        /// </summary>
        Dictionary<string, BasicTable> _sourceData;
        public MemorySqlExecutor(IEnumerable<SourceTable> sourceTables)
        {
            _sourceTables = sourceTables.ToList();
        }


        public IResultProvider Execute(SelectStatement selectStatement)
        {
            // Without parameters, ParameterContext is left null.
            return ExecuteImpl(selectStatement, new GlobalExecuteContext());
        }

        public IResultProvider Execute(SelectStatement selectStatement, Dictionary<string, object> parameters)
        {
            var globalExecuteContext = new GlobalExecuteContext()
            {
                ParameterContext = new ParameterContext(parameters)
            };
            return ExecuteImpl(selectStatement, globalExecuteContext);
        }

        public IResultProvider Execute(SelectStatement selectStatement, Dictionary<string, string> parameters)
        {
            var globalExecuteContext = new GlobalExecuteContext()
            {
                ParameterContext = new ParameterContext(parameters)
            };
            return ExecuteImpl(selectStatement, globalExecuteContext);
        }

        public IResultProvider Execute(SelectStatement selectStatement, IEnumerable<System.Data.Common.DbParameter> parameters)
        {
            var globalExecuteContext = new GlobalExecuteContext()
            {
                ParameterContext = new ParameterContext(parameters)
            };
            return ExecuteImpl(selectStatement, globalExecuteContext);
        }

        /// <summary>
        /// Decides whether source rows must be buffered because they may be enumerated more than
        /// once, as with a join, a compound statement, aggregation in any column, or a nested
        /// subquery that needs it.
        /// </summary>
        private bool RequireMultipleLoad(SelectStatement selectStatement)
        {
            // Recurses into an unnamed subquery in FROM. For example, a FROM subquery that itself
            // joins two tables makes the outer statement buffer its sources too.
            bool muiltiLoadByCondition = HasMuiltiLoadCondition(selectStatement.TableOrSubquery);
            if (selectStatement.IsCompound || selectStatement.IsJoin)
                return true;
            foreach (var singleColumn in selectStatement.Columns)
            {
                // Only expression columns are checked, through their sub-expressions, for an
                // aggregation function.
                if (singleColumn.IsExpression && singleColumn.SubExpressions.Any(expr => expr.ContainsAggregationFunc()))
                {
                    return true;
                }
            }
            return muiltiLoadByCondition;
        }

        /// <summary>
        /// True only for an unnamed FROM entry with a subquery whose own statement requires
        /// multiple loads. The recursion covers subqueries nested at any depth.
        /// </summary>
        private bool HasMuiltiLoadCondition(TableOrSubquery tableOrSubquery)
            => string.IsNullOrEmpty(tableOrSubquery.Name)
            && tableOrSubquery.SubQueryStatement != null
            && RequireMultipleLoad(tableOrSubquery.SubQueryStatement);

        private IResultProvider ExecuteImpl(SelectStatement selectStatement, GlobalExecuteContext globalExecuteContext)
        {
            // Copies rows into a singly linked list behind a dummy head and returns the first real
            // node, or null when there are no rows. EnumerateRows can then walk the list any
            // number of times.
            ValueRowNode Memorize(IEnumerable<object[]> rows)
            {
                var head = new ValueRowNode();
                var current = head;
                foreach (var row in rows)
                {
                    current.Next = new ValueRowNode() { Value = row };
                    current = current.Next;
                }
                return head.Next;
            }

            if (selectStatement == null)
                throw new GcException(GcErrorCode.Data_Common_ExpressionRunner_InputSelectStatementIsNull);
            // Rebuilt for each execution because the buffering choice depends on the statement.
            // Two source tables whose names differ only in case make Add throw.
            _sourceData = new Dictionary<string, BasicTable>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var sourceTable in _sourceTables)
            {
                ColumnInfo[] cis = sourceTable.Columns.Select(c => new ColumnInfo()
                {
                    ColumnName = c.Item1,
                    DataType = c.Item2,
                    OwnerTableIdentifier = sourceTable.TableName
                }).ToArray();

                // Only OneTimeLoad sources are buffered, and only when the statement may read rows
                // more than once. Other sources pass their own Rows sequence through.
                if (RequireMultipleLoad(selectStatement)
                    && sourceTable.OneTimeLoad)
                {
                    // Memorize enumerates the source rows eagerly, once, here, before the
                    // statement runs.
                    IEnumerable<object[]> multipleReaddableRows = EnumerateRows(Memorize(sourceTable.Rows));
                    // 可以进行multiple Read
                    _sourceData.Add(sourceTable.TableName
                            , new BasicTable(sourceTable.TableName
                            , cis
                            , multipleReaddableRows));
                }
                else
                {
                    // 不需要进行multiple Read
                    _sourceData.Add(sourceTable.TableName
                            , new BasicTable(sourceTable.TableName
                            , cis
                            , sourceTable.Rows));
                }
            }
            // The outermost result is named ResultTable.
            return ExecuteStatement(selectStatement, "ResultTable", globalExecuteContext);
        }

        private TableContext ExecuteStatement(SelectStatement statement, string alias, GlobalExecuteContext globalExecuteContext)
        {
            // For a compound statement, the first part's ORDER BY and LIMIT are deferred so they
            // can apply to the whole union instead.
            var result = ExecuteStatementBody(statement, alias, globalExecuteContext, ignoreOrderBy: statement.IsCompound);
            if (statement.IsCompound)
            {
                // Each compound part runs under a generated alias, TMP_0, TMP_1 and so on. It is
                // then merged into the running result with its compound type, in statement order.
                int ind = 0;
                foreach (var compoundStatement in statement.CompoundStatements)
                {
                    var tc = ExecuteStatement(compoundStatement.Statement, string.Format("TMP_{0}", ind), globalExecuteContext);
                    ind++;
                    result = result.Union(tc, compoundStatement.CompoundType, globalExecuteContext);
                }
                if (statement.Orderby != null
                    && statement.Orderby.Any())
                {
                    result = result.OrderBy(statement.Orderby, globalExecuteContext);
                }
                if (statement.Limit.HasValue)
                {
                    // Offset defaults to 0, so LIMIT 10 OFFSET 5 becomes Limit(5, 10), and LIMIT
                    // 10 alone becomes Limit(0, 10).
                    result = result.Limit(statement.Offset.HasValue ? statement.Offset.Value : 0, statement.Limit.Value, globalExecuteContext);
                }
                // The merged table takes the caller's alias.
                result = RenameTable(result, alias, false);
            }

            return result;
        }

        private TableContext ExecuteStatementBody(SelectStatement statement, string alias, GlobalExecuteContext globalExecuteContext, bool ignoreOrderBy = false)
        {
            // The steps run in SQL logical order: FROM and JOIN, WHERE, GROUP BY, HAVING, ORDER
            // BY, the column projection, DISTINCT, then LIMIT, so LIMIT counts the result rows.
            var result = ExecuteTableOrSubQuery(statement.TableOrSubquery, globalExecuteContext);
            // Joins are folded left to right, each joined table combined with the result so far.
            if(statement.IsJoin)
            {
                foreach (var joinTable in statement.JoinTables)
                {
                    var tb = ExecuteTableOrSubQuery(joinTable.Table, globalExecuteContext);
                    result = result.Join(tb, joinTable.JoinType, joinTable.JoinContraints, globalExecuteContext);
                }
            }

            if (statement.Where != null)
            {
                result = result.Where(statement.Where, globalExecuteContext);
            }


            // HAVING is applied only together with a GROUP BY.
            if (statement.Groupby != null)
            {
                result = result.GroupBy(statement.Groupby.Columns, globalExecuteContext);
                if (statement.Groupby.Having != null)
                {
                    result = result.Having(statement.Groupby.Having, globalExecuteContext);
                }
            }

            if (!ignoreOrderBy
                && statement.Orderby != null
                && statement.Orderby.Any())
            {
                result = result.OrderBy(statement.Orderby, globalExecuteContext);
            }

            // ORDER BY has already run on the table before this projection, so it sees the source
            // columns.
            result = result.Select(statement.Columns, globalExecuteContext);

            if (statement.IsDistinct)
                result = result.Distinct(globalExecuteContext);

            if (!ignoreOrderBy && statement.Limit != null)
            {
                if (statement.Limit.HasValue)
                {
                    int ofs = statement.Offset.HasValue ? statement.Offset.Value : 0;
                    result = result.Limit(ofs, statement.Limit.Value, globalExecuteContext);
                }
            }

            // rename The alias
            result = RenameTable(result, alias, false);

            return result;
        }

        private TableContext ExecuteTableOrSubQuery(TableOrSubquery tableOrQuery, GlobalExecuteContext globalExecuteContext)
        {
            // A subquery without an alias is rejected first, even when a name is also set.
            if (tableOrQuery.SubQueryStatement != null &&
                string.IsNullOrEmpty(tableOrQuery.Alias))
                throw new GcException(GcErrorCode.Data_Common_ExpressionRunner_SubqueryMustHasAlias);

            // Exactly one of a table name or a subquery must be set; neither, or both, throws
            // InvalidTableOrSubquery.
            if (string.IsNullOrEmpty(tableOrQuery.Name))
            {
                if (tableOrQuery.SubQueryStatement != null)
                {
                    return ExecuteStatement(tableOrQuery.SubQueryStatement, tableOrQuery.Alias, globalExecuteContext);
                }
                else
                {
                    throw new GcException(GcErrorCode.Data_Common_SqlExecutor_InvalidTableOrSubquery);
                }
            }
            else
            {
                if (tableOrQuery.SubQueryStatement == null)
                {
                    // Names match regardless of case because of the dictionary comparer. An
                    // unknown name throws with TargetTableName attached.
                    if (!_sourceData.ContainsKey(tableOrQuery.Name))
                        throw new GcException(
                            GcErrorCode.Data_Common_ExpressionRunner_InputTableNotFound)
                            .AddInfo("TargetTableName", tableOrQuery.Name);
                    BasicTable st = _sourceData[tableOrQuery.Name];
                    // A fresh BasicTable is renamed with duplicate set, which gives it new
                    // ColumnInfo objects. The entry in _sourceData therefore keeps its own name
                    // and columns when the same table is read twice, as in a self-join. The alias
                    // is used when given; otherwise the table name is used.
                    return RenameTable(
                            new BasicTable(st.TableIdentifier, st.Columns, st.Rows),
                            string.IsNullOrEmpty(tableOrQuery.Alias)?tableOrQuery.Name:tableOrQuery.Alias,
                            true);
                }
                else
                {
                    throw new GcException(GcErrorCode.Data_Common_SqlExecutor_InvalidTableOrSubquery);
                }
            }
        }
        static TableContext RenameTable(TableContext table, string name, bool duplicate)
        {
            // Only BasicTable results can be renamed. Any other TableContext type throws
            // TableContextTypeNotSupport with its type name.
            if(table is BasicTable bt)
            {
                // With duplicate, new ColumnInfo objects carry the new owner name and the input
                // table is left untouched. Without it, the table and its existing columns are
                // renamed in place and returned.
                if(duplicate)
                {
                    ColumnInfo[] cis = bt.Columns.Select(c => new ColumnInfo()
                    {
                        ColumnName = c.ColumnName,
                        DataType = c.DataType,
                        OwnerTableIdentifier = name
                    }).ToArray();
                    return new BasicTable(name, cis, bt.Rows);
                }
                else
                {
                    bt.TableIdentifier = name;
                    foreach (var c in bt.Columns)
                    {
                        c.OwnerTableIdentifier = name;
                    }
                    return bt;
                }
            }
            else
            {
                throw new GcException(GcErrorCode.Data_Common_ExpressionRunner_TableContextTypeNotSupport)
                    .AddInfo("TableContextType", table.GetType().Name);
            }
        }



        /// <summary>
        /// Builds a BasicTable from a source definition, with each column owned by the source table
        /// name and the rows passed through unbuffered.
        /// </summary>
        private static BasicTable ConvertToBasicTable(SourceTable st)
        {
            return new BasicTable(st.TableName,
                st.Columns.Select(c => new ColumnInfo()
                {
                    ColumnName = c.Item1,
                    DataType = c.Item2,
                    OwnerTableIdentifier = st.TableName
                }).ToArray(), st.Rows);
        }

        /// <summary>
        /// Lazily walks the linked list from the given node. Each enumeration starts again at
        /// rootNode, so buffered rows can be read repeatedly, and a null root yields no rows.
        /// </summary>
        internal static IEnumerable<object[]> EnumerateRows(ValueRowNode rootNode)
        {
            var node = rootNode;
            while (node != null)
            {
                yield return node.Value;
                node = node.Next;
            }
        }
    }
}
