/*
 * Describes one column reference in a query, qualified by database, table name and table alias,
 * and optionally renamed through Alias. IsExpression marks a computed expression instead of a
 * plain field name. Unlike the assignment and case-when nodes, its SubExpressions list can be read
 * and set, so a computed column can hold child expressions there.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// 字段表达式，定义数据集中的单一字段。
    /// </summary>
    public class ColumnExpression : IExpression
    {
        /// <summary>
        /// 表达式类型,只读
        /// </summary>
        public ExpressionType Type
        {
            get
            {
                return ExpressionType.Column;
            }
        }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// 字段所属的表名称或视图名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string Database { get; set; }
        /// <summary>
        /// 表别名
        /// </summary>
        public string TableAlias { get; set; }
        /// <summary>
        /// 表达式别名
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// 布尔值，用于区分该ColumnExpression对象是一个字段名称或是一个计算表达式
        /// </summary>
        public bool IsExpression { get; set; }
        /// <summary>
        /// Stays null until set. Nothing in this class ties its contents to IsExpression or to
        /// ColumnName, so callers keep them consistent.
        /// </summary>
        private IList<IExpression> _subExpressions;
        public IList<IExpression> SubExpressions
        {
            get
            {
                return this._subExpressions;
            }
            set
            {
                this._subExpressions = value;
            }
        }
    }
}
