using System.Linq;
using GrapeCity.Data.DataSource.Common.Function;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal static class AggregationExtensions
    {
        /// <summary>
        /// True when the expression calls an aggregate anywhere inside it.
        /// </summary>
        public static bool ContainsAggregationFunc(this IExpression expression)
        {
            switch (expression)
            {
                case null:
                    return false;
                case FunctionExpression function when FunctionLibrary.Aggregates.ContainsKey(function.FunctionName):
                    return true;
                case CaseWhenExpression caseWhen:
                    // CASE parts are walked one by one rather than through SubExpressions. A
                    // missing CASE or ELSE part is null and counts as having no aggregate.
                    return caseWhen.CaseExpression.ContainsAggregationFunc() || caseWhen.ElseExpresson.ContainsAggregationFunc()
                        || caseWhen.WhenThenPairs.Any(p => p.WhenExpression.ContainsAggregationFunc() || p.ThenExpression.ContainsAggregationFunc());
                default:
                    // Null SubExpressions marks a leaf with no aggregate.
                    return expression.SubExpressions != null && expression.SubExpressions.Any(e => e.ContainsAggregationFunc());
            }
        }
    }
}
