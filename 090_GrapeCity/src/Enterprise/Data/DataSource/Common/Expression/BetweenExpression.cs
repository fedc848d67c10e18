/*
 * Represents a BETWEEN test, reported as ExpressionType.Between. Per its summary, its operands are
 * the range bounds, held in a list that can be both read and replaced.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// Between表达式，子表达式定义范围上下限
    /// </summary>
    public class BetweenExpression : IExpression
    {
        /// <summary>
        /// 表达式类型,只读
        /// </summary>
        public ExpressionType Type
        {
            get
            {
                return ExpressionType.Between;
            }
        }

        /// <summary>
        /// Null until assigned; nothing here checks how many bounds the list holds or in what
        /// order.
        /// </summary>
        private IList<IExpression> _subExpression;
        public IList<IExpression> SubExpressions
        {
            get
            {
                return this._subExpression;
            }
            set
            {
                this._subExpression = value;
            }
        }

    }
}
