/*
 * Tags whether a compiled function yields a single value or several.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal enum CompiledFunctionOutputType
    {
        SingleValue,
        MultipleValues
    }
}
