/*
 * Table reference made of a table Name and its Database.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class QualifiedTableName
	{
		public string Name { get; set; }

		public string Database { get; set; }
	}
}
