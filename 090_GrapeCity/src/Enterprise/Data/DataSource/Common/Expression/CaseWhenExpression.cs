/*
 * Models a CASE expression as a case operand, an ordered list of WHEN/THEN pairs and an else
 * branch, each in its own property. Like AssignExpression, it returns null for SubExpressions and
 * throws NotSupportedException when that list is set.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    public class CaseWhenExpression : IExpression
    {
        /// <summary>
        /// 表达式类型,只读
        /// </summary>
        public ExpressionType Type
        {
            get { return ExpressionType.CaseWhen; }
        }

        public IExpression CaseExpression { get; set; }

        public IList<WhenThenPair> WhenThenPairs { get; set; }

        public IExpression ElseExpresson { get; set; }

        public IList<IExpression> SubExpressions
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// One WHEN condition together with the result expression paired with it.
    /// </summary>
    public class WhenThenPair
    {
        public IExpression WhenExpression { get; set; }

        public IExpression ThenExpression { get; set; }
    }
}
