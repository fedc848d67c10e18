namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// How the text of a literal is read.
    /// </summary>
    public enum LiteralValueType
    {
        Null,
        Integer,
        Real,
        String,
        Boolean
    }
}
