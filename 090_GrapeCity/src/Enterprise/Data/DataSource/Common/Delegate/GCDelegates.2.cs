/*
 * Declares generic delegate shapes whose result type is T: running a raw query string, with or
 * without a parameter object, and listing column schemas. ProviderCapabilities<T> stores the
 * parameterless query form and the column form.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression.Join;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Delegate
{
    public static class GCDelegates<T>
    {
        public delegate T ExecutePrimitiveQueryDelegate<TParam>(string query, TParam parameters);
        public delegate T ExecutePrimitiveQueryDelegate(string query);

        public delegate IList<IColumnSchema> RetrieveColumnsDelegate();
    }
}
