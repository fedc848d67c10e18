using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public static class FunctionHelper
    {
        /// <summary>
        /// Null and DBNull both count as SQL NULL.
        /// </summary>
        public static bool IsNull(object value)
        {
            return value == null || value == DBNull.Value;
        }
    }
}
