/*
 * Expression node whose items are held in a settable SubExpressions list and tagged
 * ExpressionType.List.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class ListExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.List;
			}
		}

		public IList<IExpression> SubExpressions { get; set; }
	}
}
