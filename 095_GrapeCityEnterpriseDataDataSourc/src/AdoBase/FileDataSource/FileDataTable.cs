using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;

namespace GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource
{
    /// <summary>
    /// A table read from a file source. Rows are appended as they are read, each cell converted to
    /// its column's type; Finished says whether all rows of the source are in.
    /// </summary>
    public class FileDataTable : SourceTable
    {
        public FileDataTable() : base(false)
        {
            base.Rows = new List<object[]>();
        }

        public new List<object[]> Rows => (List<object[]>)base.Rows;

        public bool Finished { get; set; }

        /// <summary>
        /// A missing cell becomes DBNull when set, null otherwise.
        /// </summary>
        public bool UseDBNullAsDefaultValue { get; set; }

        public ColumnConverterFactory ConverterFactory { get; set; } = new ColumnConverterFactory();

        /// <summary>
        /// Keeps the column types and converts each cell to its column's type: by the factory's
        /// converter for that type, else by GcDataTypes.
        /// </summary>
        public void AppendRowsWithoutTypeInference(IEnumerable<IEnumerable<object>> rows)
        {
            var converters = Columns.Select(c => ConverterFactory.GetConverter(c.Type)
                ?? (GcDataTypes.Mappings.ContainsKey(c.Type) ? GcDataTypes.GetConverter(c.Type) : o => o)).ToArray();
            object missing = UseDBNullAsDefaultValue ? DBNull.Value : null;
            foreach (var row in rows)
            {
                Rows.Add(row.Select((cell, i) => cell == null || cell == DBNull.Value ? missing : converters[i](cell)).ToArray());
            }
        }

        /// <summary>
        /// Converters by the column type they produce.
        /// </summary>
        public class ColumnConverterFactory
        {
            private readonly Dictionary<Type, Func<object, object>> _converters = new Dictionary<Type, Func<object, object>>();

            public ColumnConverterFactory AddConverter<T>(Func<object, object> converter)
            {
                _converters[typeof(T)] = converter;
                return this;
            }

            public Func<object, object> GetConverter(Type type)
            {
                return _converters.TryGetValue(type, out var converter) ? converter : null;
            }
        }
    }
}
