using System;

namespace GrapeCity.Data.DataSource.Common.Abstraction
{
    /// <summary>
    /// A provider's type name with the CLR type its values take and the accessor that reads them.
    /// </summary>
    public class DbDataMap<TReader>
    {
        public string SqlType { get; set; }
        public Type ClrType { get; set; }
        public DataAccessor<TReader> Accessor { get; set; }
    }
}
