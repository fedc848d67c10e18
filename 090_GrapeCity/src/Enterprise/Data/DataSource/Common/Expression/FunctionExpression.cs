/*
 * Expression node for a function call, with a FunctionName and its arguments held in a settable
 * SubExpressions list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class FunctionExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.Function;
			}
		}

		public string FunctionName { get; set; }

		public IList<IExpression> SubExpressions { get; set; }
	}
}
