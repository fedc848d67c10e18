namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression.Join
{
    /// <summary>
    /// One joined source of a SELECT, as a provider is asked about it.
    /// </summary>
    public class JoinSegment
    {
    }
}
