/*
 * Expression node naming a query parameter by ParamName. It is a leaf, so SubExpressions reads
 * null and setting it throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class ParamExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.Param;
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

		public string ParamName { get; set; }
	}
}
