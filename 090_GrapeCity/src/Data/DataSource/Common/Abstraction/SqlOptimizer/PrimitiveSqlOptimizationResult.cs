/*
 * Result holder that pairs a SelectStatement to run in memory with TOptimizedTable values keyed by
 * string.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Data.DataSource.Common.Abstraction.SqlOptimizer
{
    public class PrimitiveSqlOptimizationResult<TOptimizedTable> where TOptimizedTable : class
    {
        public SelectStatement MemoryExecuteSelectStatement { get; set; }
        public Dictionary<string, TOptimizedTable> OptimizedTableDataDict { get; set; }
    }
}
