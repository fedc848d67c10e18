using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Data.DataSource.Common.Abstraction.SqlOptimizer;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlOptimize
{
    /// <summary>
    /// Splits a SELECT between the source and the in-memory executor. A single-table statement
    /// whose every part the source's Support hooks accept is sent to the source whole; otherwise
    /// the source fetches each table the statement names, and the statement runs in memory over
    /// them.
    /// </summary>
    public class PrimitiveSqlOptimizer<T> where T : class
    {
        private readonly ProviderCapabilities<T> _capabilities;

        public PrimitiveSqlOptimizer(ProviderCapabilities<T> capabilities)
        {
            _capabilities = capabilities;
        }

        public PrimitiveSqlOptimizationResult<T> Optimize(SelectStatement select)
        {
            if (select == null)
            {
                throw new GcException(GcErrorCode.Data_Common_ExpressionRunner_InputSelectStatementIsNull);
            }
            // Case-insensitive, so "Orders" and "ORDERS" share one fetch and one entry.
            var result = new PrimitiveSqlOptimizationResult<T>
            {
                OptimizedTableDataDict = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase)
            };
            // Here MemoryExecuteSelectStatement stays unset, and the entry already holds the final
            // rows under the table name.
            if (SourceRunsWhole(select))
            {
                result.OptimizedTableDataDict.Add(select.TableOrSubquery.Name, _capabilities.RetrieveData(select));
                return result;
            }
            // Distinct uses the dictionary's comparer, so Add never meets a duplicate key.
            foreach (var name in TableNames(select).Distinct(StringComparer.InvariantCultureIgnoreCase))
            {
                // SELECT * with no filter, so the in-memory run sees every row of the table.
                var fetchAll = new SelectStatement { TableOrSubquery = new TableOrSubquery { Name = name } };
                fetchAll.Columns.Add(new ColumnExpression { ColumnName = "*" });
                result.OptimizedTableDataDict.Add(name, _capabilities.RetrieveData(fetchAll));
            }
            result.MemoryExecuteSelectStatement = select;
            return result;
        }

        private bool SourceRunsWhole(SelectStatement select)
        {
            // If any part is refused, the whole statement runs in memory. An empty ORDER BY list
            // counts as no ORDER BY.
            return !select.IsJoin && !select.IsCompound && select.TableOrSubquery?.SubQueryStatement == null
                && select.Columns.All(c => _capabilities.SupportColumnExpression(c))
                && (select.Where == null || _capabilities.SupportWhere(select.Where))
                && (select.Groupby == null || _capabilities.SupportGroupBy(select.Groupby))
                && (select.Orderby == null || !select.Orderby.Any() || _capabilities.SupportOrderBy(select.Orderby))
                && ((select.Limit == null && select.Offset == null) || _capabilities.SupportLimit(select.Limit, select.Offset));
        }

        private static IEnumerable<string> TableNames(SelectStatement select)
        {
            var sources = new[] { select.TableOrSubquery }.Concat(select.JoinTables.Select(j => j.Table));
            foreach (var source in sources)
            {
                // A FROM subquery contributes the tables inside it; its alias is not a table name.
                var names = source.SubQueryStatement != null ? TableNames(source.SubQueryStatement) : new[] { source.Name };
                foreach (var name in names)
                {
                    yield return name;
                }
            }
            // UNION parts add their tables too: "SELECT a FROM t UNION SELECT a FROM u" fetches
            // both t and u.
            foreach (var name in select.CompoundStatements.SelectMany(c => TableNames(c.Statement)))
            {
                yield return name;
            }
        }
    }
}
