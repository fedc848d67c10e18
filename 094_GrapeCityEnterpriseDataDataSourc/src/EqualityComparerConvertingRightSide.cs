/*
 * Compares values by changing the right value to a fixed type with Convert.ChangeType and
 * comparing the left value with the result. DBNull equals only DBNull.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    internal class EqualityComparerConvertingRightSide : IEqualityComparer<object>
    {
        private Type _convertRightValueToType;

        public EqualityComparerConvertingRightSide(Type typeToConvertRightValueTo)
        {
            _convertRightValueToType = typeToConvertRightValueTo;
        }

        public bool Equals(object x, object y)
        {
            // Convert.ChangeType throws when y cannot be converted to the target type.
            if(y != DBNull.Value)
                return x.Equals(Convert.ChangeType(y, _convertRightValueToType));
            return x == DBNull.Value;
        }

        public int GetHashCode(object obj)
        {
            // Hashes the value after the same type change that Equals applies to y.
            return obj == DBNull.Value ? 0 : Convert.ChangeType(obj, _convertRightValueToType).GetHashCode();
        }
    }
}
