/*
 * Compares values by converting only the left value and comparing it with the right value exactly
 * as given. DBNull equals only DBNull.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    internal class EqualityComparerConvertingLeftSide : IEqualityComparer<object>
    {
        private Func<object, object> _leftConverter;

        public EqualityComparerConvertingLeftSide(Func<object,object> leftConverter)
        {
            _leftConverter = leftConverter;
        }

        public bool Equals(object x, object y)
        {
            if (x != DBNull.Value)
                return _leftConverter(x).Equals(y);
            return y == DBNull.Value;
        }

        public int GetHashCode(object obj)
        {
            // DBNull hashes to 0. Other values are hashed through the left converter.
            return obj == DBNull.Value ? 0 : _leftConverter(obj).GetHashCode();
        }
    }
}
