using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.CodeGenerated
{
    internal static class TupleArrayUtility
    {
        /// <summary>
        /// One function a cell: the selector applies each to the row and returns the cells in order.
        /// </summary>
        public static Func<object, object[]> MakeFuncsToArraySelector(List<Func<object, object>> funcs)
        {
            var array = funcs.ToArray();
            return row =>
            {
                var result = new object[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    result[i] = array[i](row);
                }
                return result;
            };
        }
    }
}
