using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// A node of a parsed SQL expression: its kind, and its operands where the node keeps them in
    /// SubExpressions.
    /// </summary>
    public interface IExpression
    {
        ExpressionType Type { get; }

        IList<IExpression> SubExpressions { get; set; }
    }
}
