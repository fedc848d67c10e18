/*
 * Expression node carrying a literal as a string Value plus its LiteralValueType, with a freely
 * settable SubExpressions list.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class LiteralValueExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.LiteralValue;
			}
		}

		public LiteralValueType ValueType { get; set; }

		public string Value { get; set; }

		public IList<IExpression> SubExpressions
		{
			get;
			set;
		}
	}
}
