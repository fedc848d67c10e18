/*
 * Implemented by anything that can compile itself into a CompiledFunc.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal interface IMakeFunc
    {
        CompiledFunc MakeFunc();
    }

}
