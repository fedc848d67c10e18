using System;
using System.Collections.Generic;
using System.Data.Common;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// An intermediate table of the in-memory executor; each clause of a SELECT turns one into the
    /// next, and the last one is the result.
    /// </summary>
    public abstract class TableContext : IResultProvider
    {
        public string TableIdentifier { get; set; }

        /// <summary>
        /// Each clause returns the table for the next clause. Callers chain them in SELECT order,
        /// and the last table gives the result.
        /// </summary>
        public abstract TableContext Join(TableContext secondTable, JoinType joinType, IExpression joinConstraint, GlobalExecuteContext globalExecuteContext);

        public abstract TableContext Where(IExpression expression, GlobalExecuteContext globalExecuteContext);

        public abstract TableContext GroupBy(IList<ColumnExpression> expressions, GlobalExecuteContext globalContext);

        /// <summary>
        /// Only a grouped table has groups to filter.
        /// </summary>
        public virtual TableContext Having(IExpression expression, GlobalExecuteContext globalExecuteContext)
        {
            // Only a grouped table kind overrides this. Every other kind reports HAVING as not
            // supported.
            throw NotSupported("HAVING");
        }

        public abstract TableContext OrderBy(IList<OrderbyColumn> orderByColumns, GlobalExecuteContext globalExecuteContext);

        public abstract TableContext Limit(int offset, int limit, GlobalExecuteContext globalExecuteContext);

        public abstract TableContext Select(IList<ColumnExpression> columnExpressions, GlobalExecuteContext globalExecuteContext);

        public abstract TableContext Distinct(GlobalExecuteContext globalExecuteContext);

        public abstract TableContext Union(TableContext secondTable, CompoundType compoundType, GlobalExecuteContext globalExecuteContext);

        public abstract IEnumerable<IEnumerable<object>> GetRows();

        public abstract (string Name, Type Type)[] GetColumns();

        public abstract SourceTable ToSourceTable();

        public abstract DbDataReader ToDbDataReader();

        /// <summary>
        /// The exception is returned, not thrown, so callers write throw NotSupported(...). It
        /// carries the concrete table type, from GetType, and the rejected clause.
        /// </summary>
        protected GcException NotSupported(string clause)
        {
            return new GcException(GcErrorCode.TableContextTypeIsNotSupport)
                .AddInfo("TableContextType", GetType().Name)
                .AddInfo("ClauseType", clause);
        }
    }
}
