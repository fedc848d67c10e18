/*
 * Carries the parameters shared by every step of one query execution.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public class GlobalExecuteContext
    {
        public ParameterContext ParameterContext;
    }
}
