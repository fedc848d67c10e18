using System;
using System.Collections.Generic;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Tests
{
    public class TypesAndErrorsTests
    {
        [Fact]
        public void GcDataTypes_ConvertAndCompareWithNullsFirst()
        {
            Assert.Equal(42, GcDataTypes.GetConverter<int>()("42"));
            // A DBNull input to the int converter yields the type's default, 0, rather than
            // throwing.
            Assert.Equal(0, GcDataTypes.GetConverter(typeof(int))(DBNull.Value));
            Assert.Null(GcDataTypes.GetConverter<string>()(null));
            var comparer = GcDataTypes.GetComparer<int>();
            Assert.True(comparer.Compare(1, 2) < 0);
            // The comparer treats null and DBNull as equal to each other and lower than any value,
            // so they sort first.
            Assert.True(comparer.Compare(DBNull.Value, 1) < 0);
            Assert.Equal(0, comparer.Compare(null, DBNull.Value));
            // Nullable types have no converter of their own, so the lookup throws instead of
            // falling back to int.
            Assert.Throws<KeyNotFoundException>(() => GcDataTypes.GetConverter(typeof(int?)));
        }

        [Fact]
        public void GcException_EveryCodeCarriesCategoryAndMessage()
        {
            foreach (GcErrorCode code in Enum.GetValues(typeof(GcErrorCode)))
            {
                var ex = new GcException(code);
                Assert.False(string.IsNullOrEmpty(ex.Message));
                Assert.Equal(code, ex.Data["_gcErrorCode"]);
            }
            var inner = new InvalidOperationException("inner");
            // AddInfo stores a null value as an empty string, as the Name check below shows.
            var error = new GcException(GcErrorCode.ConnectionIsNotOpen, inner).AddInfo("Name", null);
            Assert.Equal("The connection is not open.", error.Message);
            Assert.Equal(GcErrorCategory.Connection, error.Data["_gcErrorCategory"]);
            Assert.Same(inner, error.InnerException);
            Assert.Equal(string.Empty, error.Data["Name"]);
        }
    }
}
