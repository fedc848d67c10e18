/*
 * Represents assigning a value expression to a dataset column, and reports ExpressionType.Assign.
 * Its two operands live in Column and Value, not in the generic SubExpressions list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// 为数据集字段赋值的表达式
    /// </summary>
    public class AssignExpression : IExpression
    {
        /// <summary>
        /// 表达式类型,只读
        /// </summary>
        public ExpressionType Type
        {
            get
            {
                return ExpressionType.Assign;
            }
        }
        /// <summary>
        /// 为之赋值的列表达式
        /// </summary>
        public ColumnExpression Column { get; set; }
        /// <summary>
        /// 赋值之对象表达式
        /// </summary>
        public IExpression Value { get; set; }

        /// <summary>
        /// Assignments expose no child list: reading it yields null and setting it throws
        /// NotSupportedException. Code that walks SubExpressions must check for null and read
        /// Column and Value directly.
        /// </summary>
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
}
