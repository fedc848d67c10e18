using System.Data;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Schema
{
    /// <summary>
    /// A connection whose schema collections (tables, columns, views, foreign keys) come in the
    /// standard layout of SchemaUnifierBase.
    /// </summary>
    public interface IGetUnifiedSchema
    {
        DataTable GetSchema();

        DataTable GetSchema(string collectionName);

        DataTable GetSchema(string collectionName, string[] restrictionValues);
    }
}
