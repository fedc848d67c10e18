using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// Two arrays are equal when they hold equal items in the same order.
    /// </summary>
    internal class ArrayComparer<T> : IEqualityComparer<T[]>
    {
        public bool Equals(T[] x, T[] y)
        {
            if (x == null || y == null)
            {
                return x == y;
            }
            return x.SequenceEqual(y);
        }

        public int GetHashCode(T[] obj)
        {
            int hash = 17;
            foreach (var item in obj)
            {
                hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
            }
            return hash;
        }
    }
}
