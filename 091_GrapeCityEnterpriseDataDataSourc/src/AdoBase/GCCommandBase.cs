/*
 * Runs read-only SQL for these data sources as an ADO.NET command. Setting CommandText parses it
 * at once into a statement, and that statement is cached on the connection. A primitive-SQL
 * optimizer then uses the subclass's Support* hooks to decide which parts the subclass runs itself
 * through ExecutePrimitiveSql. Anything left over is finished by an in-memory executor over the
 * returned tables, using the command's parameters. When the connection's cache is enabled,
 * ExecuteDbDataReader stores and reuses results under Key. Connection must be a GCConnectionBase
 * and must be assigned before CommandText, because the setter already reads it for the statement
 * cache.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Cache;
using GrapeCity.Enterprise.Data.DataSource.Common.Delegate;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Reader;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlOptimize;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Data.DataSource.Common.Abstraction.SqlOptimizer;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.AdoBase
{
    /// <summary>
    /// ADO.NET Command介面
    /// </summary>
    public abstract class GCCommandBase<TCommandImpl> : GCCommandBase
    {
        /// <summary>
        /// Gives the base a Serilog logger whose source context is the concrete command type, so
        /// log events name the implementing class.
        /// </summary>
        protected GCCommandBase() : base(Log.ForContext<TCommandImpl>())
        {
        }
    }

    public abstract class GCCommandBase : DbCommand
    {
        /// <summary>
        /// Leaves Logger null; the debug logging in ExecuteDbDataReader uses null-conditional calls
        /// for that case.
        /// </summary>
        protected GCCommandBase()
        {
        }
        protected GCCommandBase(ILogger logger)
        {
            Logger = logger;
        }

        protected ILogger Logger { get; private set; }

        private string _commandText = string.Empty;
        public override string CommandText
        {
            get
            {
                return _commandText;
            }
            set
            {
                _commandText = value;

                // parse command text
                _commandStatement = GetCommandStatement();
            }
        }

        /// <summary>
        /// 取得有查詢結果的Command結果的第一欄第一行
        /// </summary>
        /// <returns></returns>
        public override object ExecuteScalar()
        {
            // Runs the full query and returns the first column of the first row, or null when no
            // rows come back. For example, rows (7,"a") and (8,"b") yield 7. The reader is
            // disposed when the method returns.
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                if (reader.HasRows)
                {
                    reader.Read();
                    return reader[0];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 處理SQL
        /// </summary>
        /// <returns></returns>
        private IResultProvider ExecuteImpl()
        {
            // Bundles the overridable Support* hooks, so the optimizer can decide clause by clause
            // what is handed to ExecutePrimitiveSql. RetrieveColumns reads a table's column list
            // as (Name, Type) pairs.
            var capabilities = new ProviderCapabilities<SourceTable>
            {
                SupportColumnExpression = SupportColumnExpression,
                SupportGroupBy = SupportGroupBy,
                SupportOrderBy = SupportOrderBy,
                SupportWhere = SupportWhere,
                SupportLimit = SupportLimit,
                SupportJoin = SupportJoin,
                RetrieveData = sql =>
                {
                    try
                    {
                        return ExecutePrimitiveSql(sql);
                    }
                    catch (Exception ex)
                    {
                        // 不輸出SQL文到LOG
                        Logger.Error(ex, "An error occured when executing primitive query.");
                        // Keeps the original exception as the inner cause, so callers see one
                        // error code whatever the subclass threw.
                        throw new GcException(GcErrorCode.ExecutePrimitiveSqlFailed, ex);
                    }
                },
                RetrieveColumns = (dt) =>
                {
                    return dt.Columns.ToArray();
                }
            };

            var optimizer = new PrimitiveSqlOptimizer<SourceTable>(capabilities);
            // Only a SelectStatement is handled; any other parsed statement type reaches Optimize
            // as null.
            var optResult = optimizer.Optimize(_commandStatement as SelectStatement);
            foreach (var item in optResult.OptimizedTableDataDict)
            {
                // Names each table by its dictionary key, so the tables passed to
                // MemorySqlExecutor below carry the names they are keyed by.
                item.Value.TableName = item.Key;
            }

            // No leftover in-memory statement means the source produced the final result; exactly
            // one table must then come back and is returned unchanged. With two tables and no
            // memory statement, this throws InvalidOperationException.
            if (optResult.MemoryExecuteSelectStatement == null)
            {
                if (optResult.OptimizedTableDataDict.Count() == 1)
                {
                    return new DataResultProvider(optResult.OptimizedTableDataDict.First().Value);
                }
                else
                {
                    throw new InvalidOperationException("Optimization failure.");
                }
            }
            else
            {
                var memoryExecutor = new MemorySqlExecutor(optResult.OptimizedTableDataDict.Values);
                // Passes parameters as null when the collection was never created, that is when
                // Parameters was never read.
                return memoryExecutor.Execute(optResult.MemoryExecuteSelectStatement, _parameters?.Cast<DbParameter>());
            }
        }

        /// <summary>
        /// 查詢結果
        /// </summary>
        /// <returns></returns>
        private DbDataReader ExecuteReaderImpl()
        {
            var r = ExecuteImpl();
            return r.ToDbDataReader();
        }

        /// <summary>
        /// 查詢結果
        /// </summary>
        /// <returns></returns>
        private SourceTable ExecuteSourceTableImpl()
        {
            // The SourceTable form is what ExecuteDbDataReader stores in the cache, so later hits
            // can build a fresh reader from it.
            var r = ExecuteImpl();
            return r.ToSourceTable();
        }

        /// <summary>
        /// Hook方法，須實作以執行Primitive SQL並取得結果
        /// </summary>
        protected abstract SourceTable ExecutePrimitiveSql(SelectStatement select);

        /// <summary>
        /// Created lazily by the DbParameterCollection getter and null until then, which is why
        /// ExecuteImpl reads it with a null-conditional call.
        /// </summary>
        protected DbParameterCollection _parameters;
        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                if (_parameters == null)
                {
                    _parameters = new GCDbParameterCollection();
                }
                return _parameters;
            }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new GCDbParameter();
        }

        /// <summary>
        /// 交易內容
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Set only by the CommandText setter. Because the statement cache is keyed by text alone,
        /// commands with identical text on a shared cache may receive the same parsed instance.
        /// </summary>
        protected ISQLStatement _commandStatement { get; private set; }

        /// <summary>
        /// Built on each use, so a command whose text or parameter values change gets a new key.
        /// </summary>
        protected virtual string Key
        {
            get
            {
                // Starts from the connection's Key. Only under the CacheQueryResult policy, and
                // with non-empty text, does it append the trimmed text and each name=value pair.
                // For example, connection key "ConnectionString=X", text "select * from t " and
                // @p=5 give "ConnectionString=XCommandText=select * from t@p=5". Under other
                // policies every command on a connection shares the bare connection key.
                var conn = Connection as GCConnectionBase;
                var key = conn.Key;
                if (DataSource.Common.Cache.CachePolicy.CacheQueryResult == conn.CachePolicy && !string.IsNullOrEmpty(CommandText))
                {
                    key += string.Format("CommandText={0}", CommandText.Trim());
                    if (Parameters != null && Parameters.Count > 0)
                    {
                        foreach (DbParameter p in Parameters)
                        {
                            var v = p.Value == null ? "null" : p.Value.ToString();
                            key += string.Format("{0}={1}", p.ParameterName.Trim(), v);
                        }
                    }
                }
                return key;
            }
        }

        private ISQLStatement GetCommandStatement()
        {
            if (string.IsNullOrEmpty(CommandText))
            {
                return null;
            }

            var conn = Connection as GCConnectionBase;
            // Uses the untrimmed text and a distinct prefix, so parsed statements never collide
            // with the result keys built by Key. When caching is off, GetCache and SetCache do
            // nothing and the text is parsed on every set.
            var statementKey = string.Format("Type=StatementCache;CommandText={0}", CommandText);
            object v = conn.GetCache(statementKey);

            if (v != null)
            {
                return (ISQLStatement)v;
            }

            ISQLStatement parsedResult = new GCSqlParser(null).Parse(CommandText);
            conn.SetCache(statementKey, parsedResult);
            return parsedResult;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var conn = Connection as GCConnectionBase;

            // Key is evaluated separately for the lookup and for the store, each time from the
            // current text and parameter values.
            if (conn.CacheSettings.Enabled)
            {
                object v = null;
                if ((v = conn.GetCache(Key)) != null)
                {
                    // Each cache hit builds a new reader from the stored SourceTable rather than
                    // handing out a stored reader.
                    var result = (v as SourceTable).ToTableContext().ToDbDataReader();
                    Logger?.Debug(string.Format("Sql '{0}' execution result loaded from cache.", _commandText));
                    return result;
                }
                else
                {
                    var queryResult = ExecuteSourceTableImpl();
                    conn.SetCache(Key, queryResult);
                    var result = queryResult.ToTableContext().ToDbDataReader();
                    Logger?.Debug(string.Format("Sql '{0}' executed.", _commandText));
                    return result;
                }
            }
            else
            {
                var result = ExecuteReaderImpl();
                Logger?.Debug(string.Format("Sql '{0}' executed.", _commandText));
                return result;
            }
        }

        public override int ExecuteNonQuery()
        {
            // Non-query SQL goes straight to the subclass hook and bypasses the parser, the
            // optimizer and the cache.
            return ExecuteNonQueryCore();
        }

        /// <summary>
        /// Hook方法，須實作以執行non query sql
        /// </summary>
        /// <returns></returns>
        protected abstract int ExecuteNonQueryCore();

        /// <summary>
        /// By default every clause except joins is reported as supported; a subclass overrides a
        /// hook to decline that clause to the optimizer.
        /// </summary>
        protected virtual bool SupportColumnExpression(ColumnExpression column)
        {
            return true;
        }

        protected virtual bool SupportOrderBy(IList<OrderbyColumn> orderby)
        {
            return true;
        }

        protected virtual bool SupportGroupBy(GroupbyClause groupby)
        {
            return true;
        }

        protected virtual bool SupportWhere(IExpression @where)
        {
            return true;
        }

        protected virtual bool SupportLimit(int? limit, int? offset)
        {
            return true;
        }

        protected virtual bool SupportJoin(SelectStatement joinStatement)
        {
            return false;
        }

        /// <summary>
        /// Wraps the single table that the source returned as the final result. Every accessor
        /// reads that same table, and each ToDbDataReader call builds a new reader over it.
        /// </summary>
        private class DataResultProvider : IResultProvider
        {
            SourceTable _dt;
            public DataResultProvider(SourceTable dt)
            {
                _dt = dt;
            }

            public (string Name, Type Type)[] GetColumns()
            {
                return _dt.Columns.ToArray();
            }

            public IEnumerable<IEnumerable<object>> GetRows()
            {
                return _dt.Rows;
            }

            public SourceTable ToSourceTable()
            {
                return _dt;
            }

            public DbDataReader ToDbDataReader()
            {
                return _dt.ToTableContext().ToDbDataReader();
            }
        }
    }// End of class GCCommandBase
}
