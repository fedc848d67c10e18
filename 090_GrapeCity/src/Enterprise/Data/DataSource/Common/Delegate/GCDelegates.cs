/*
 * Declares the predicate delegates through which a provider reports whether it can handle each
 * query clause: column expressions, WHERE conditions, GROUP BY and ORDER BY columns, LIMIT/OFFSET
 * and join segments. Most of them receive both the clause text and its parsed expression.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression.Join;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Delegate
{
    /// <summary>
    /// Top-level delegate, declared outside GCDelegates, that runs one query with its parameter
    /// expression and returns the outcome as a diagnostic result.
    /// </summary>
    public delegate AbstractDiagnosticResult TestOneQueryDelegate(string query, Expression.ParameterExpression parameters);
    public static class GCDelegates
    {
        public delegate bool SupportColumnExpressionDelegate(string expressionString, ColumnExpression columnExp);
        public delegate bool SupportWhereDelegate(string conditionString, IExpression conditionExp);
        public delegate bool SupportGroupByDelegate(string columnString, ColumnExpression columnExp);
        public delegate bool SupportOrderByDelegate(string columnString, ColumnExpression columnExp);
        public delegate bool SupportLimitDelegate(int? limit, int? offset);
        public delegate bool SupportJoinDelegate(JoinSegment segment);
    }
}
