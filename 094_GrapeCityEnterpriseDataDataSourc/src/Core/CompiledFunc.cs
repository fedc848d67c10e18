/*
 * Describes one compiled expression: a delegate from a row object to its value, the columns it
 * reads, whether its input is constant, and whether it yields one value or many of
 * ResultValueType.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal class CompiledFunc
    {
        public Func<object, object> Function { get; set; }

        public HashSet<ColumnInfo> ReferredColumns { get; set; } = new HashSet<ColumnInfo>();

        public CompiledFunctionInputType FunctionInputType { get; set; }
        public CompiledFunctionOutputType FunctionOutputType { get; set; }
        public Type ResultValueType { get; set; }

    }
}
