/*
 * Extension methods that return the name by which a table is referenced: the alias when it is
 * non-empty, otherwise the table name, for both a table/subquery and a column's table.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression.ExpressionExtensions
{
	public static class ExpressionExtensions
	{
		public static string TableIdentifier(this TableOrSubquery tableOrSubquery)
		{
			if (!string.IsNullOrEmpty(tableOrSubquery.Alias))
			{
				return tableOrSubquery.Alias;
			}
			return tableOrSubquery.Name;
		}

		public static string TableIdentifier(this ColumnExpression columnExpression)
		{
			if (!string.IsNullOrEmpty(columnExpression.TableAlias))
			{
				return columnExpression.TableAlias;
			}
			return columnExpression.TableName;
		}
	}
}
