/*
 * Public contracts for the executor: an evaluator that runs an expression with values for its
 * variables, and a result provider that returns query output as a table, a data reader, raw rows,
 * or column names and types.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public interface IEvaluator
    {
        bool IsConstantExpression { get; }
        System.Type ResultType { get; }
        IReadOnlyList<VariableInfo> VariableInfoList { get; }

        /// <summary>
        /// Invoke evaluator with its runtime variable references
        /// </summary>
        /// <param name="variableValues"></param>
        /// <returns></returns>
        object Invoke(params object[] variableValues);
    }

    public interface IResultProvider
    {
        SourceTable ToSourceTable();

        DbDataReader ToDbDataReader();

        IEnumerable<IEnumerable<object>> GetRows();

        (string Name, System.Type Type)[] GetColumns();
    }
}
