using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlParse
{
    /// <summary>
    /// Turns SQL text into a statement tree.
    /// </summary>
    public interface ISqlParser
    {
        ISQLStatement Parse(string sql);
    }
}
