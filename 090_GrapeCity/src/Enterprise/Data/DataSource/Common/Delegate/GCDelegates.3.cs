/*
 * Declares callback signatures that each return a bool for a column expression, GROUP BY clause,
 * join statement, LIMIT/OFFSET pair, ORDER BY column list or WHERE expression.
 */
using System;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Delegate
{
	public class GCDelegates
	{
		public delegate bool SupportColumnExpressionDelegate(ColumnExpression column);

		public delegate bool SupportGroupByDelegate(GroupbyClause groupby);

		public delegate bool SupportJoinDelegate(SelectStatement joinStatement);

		public delegate bool SupportLimitDelegate(int? limit, int? offset);

		public delegate bool SupportOrderByDelegate(System.Collections.Generic.IList<OrderbyColumn> orderby);

		public delegate bool SupportWhereDelegate(IExpression where);
	}
}
