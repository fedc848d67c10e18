/*
 * Tags the input a compiled function depends on: scope, row, or constant.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal enum CompiledFunctionInputType
    {
        DataScope,
        DataRow,
        Constant
    }
}
