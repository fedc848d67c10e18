using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common
{
    /// <summary>
    /// A CLR type registered in GcDataTypes, with its type code, comparer and converter.
    /// </summary>
    public interface IGcDataType
    {
        Type DataType { get; }
        int TypeCode { get; }
        IComparer<object> ComparerWrapper { get; }
        Func<object, object> EnsureChangeType { get; }
    }
}
