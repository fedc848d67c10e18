/*
 * Compares two values after passing the left one through one converter and the right one through
 * another. DBNull equals only DBNull.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    internal class EqualityComparerConvertingBothSides : IEqualityComparer<object>
    {
        private Func<object, object> _leftConverter;
        private Func<object, object> _rightConverter;

        public EqualityComparerConvertingBothSides(Func<object, object> leftConverter, Func<object, object> rightConverter)
        {
            _leftConverter = leftConverter;
            _rightConverter = rightConverter;
        }

        public bool Equals(object x, object y)
        {
            if(x == DBNull.Value)
            {
                return y == DBNull.Value;
            }

            if(y == DBNull.Value)
            {
                return x == DBNull.Value;
            }

            return _leftConverter(x).Equals(_rightConverter(y));
        }

        public int GetHashCode(object obj)
        {
            // DBNull hashes to 0. Any other value is hashed after the left converter, the same
            // conversion Equals applies to x.
            return obj == DBNull.Value ? 0 : _leftConverter(obj).GetHashCode();
        }
    }
}
