using System.Collections.Generic;
using System.Data;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.AdoBase;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Extension;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource
{
    /// <summary>
    /// A command over a file source. The source runs no SQL itself: every clause goes to the
    /// in-memory executor, and the source only hands over its tables, completing one Open read
    /// in part first.
    /// </summary>
    public abstract class FileDataSourceCommand<TCommandImpl> : GCCommandBase<TCommandImpl>
    {
        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>
        /// Execution happens in memory, so there is nothing to cancel.
        /// </summary>
        public override void Cancel()
        {
        }

        protected override SourceTable ExecutePrimitiveSql(SelectStatement select)
        {
            var connection = (IFileDataSourceConnection)Connection;
            // Tables left unfinished by Open are loaded in full before any query. The returned
            // list replaces the connection's, so later commands skip this step.
            if (connection.FileDataTables.Any(t => !t.Finished))
            {
                connection.FileDataTables = GetFullyLoadedFileDataTables(connection.FileDataTables);
            }
            return connection.FileDataTables.FindTable(select.TableOrSubquery.Name);
        }

        /// <summary>
        /// By default the tables are returned as Open left them. A source that loads in part
        /// overrides this method.
        /// </summary>
        protected virtual List<FileDataTable> GetFullyLoadedFileDataTables(List<FileDataTable> fileDataTablesInitByOpen)
        {
            return fileDataTablesInitByOpen;
        }

        /// <summary>
        /// Every Support method returns false, so columns, WHERE, GROUP BY, ORDER BY and LIMIT all
        /// run in the in-memory executor over the whole table.
        /// </summary>
        protected override bool SupportColumnExpression(ColumnExpression column) => false;

        protected override bool SupportOrderBy(IList<OrderbyColumn> orderby) => false;

        protected override bool SupportGroupBy(GroupbyClause groupby) => false;

        protected override bool SupportWhere(IExpression where) => false;

        protected override bool SupportLimit(int? limit, int? offset) => false;
    }
}
