/*
 * Expression node wrapping a nested SelectStatement. The nested query lives in Statement rather
 * than SubExpressions, which reads null and throws NotSupportedException when set.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class SubQueryExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.SubQuery;
			}
		}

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

		public SelectStatement Statement { get; set; }
	}
}
