/*
 * Expression node holding a keyword string. It has no children, so SubExpressions always reads
 * null and assigning it throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class KeywordExpression : IExpression
	{
		public ExpressionType Type
		{
			get
			{
				return ExpressionType.Keyword;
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

		public string Keyword { get; set; }
	}
}
