using System;
using System.Collections;
using System.Data.Common;
using GrapeCity.Enterprise.Data.DataSource.Common.Reader;

namespace GrapeCity.Data.DataSource.Common.Abstraction
{
    /// <summary>
    /// Wraps a provider's reader so each column is read through the accessor its type name maps
    /// to; a column whose type has no mapping is read with GetValue.
    /// </summary>
    public static class DbDataReaderConverter
    {
        public static Func<DbDataReader, DbDataReader> CreateDbDataReaderConverter<TReader>(Func<string, DbDataMap<TReader>> findMapping)
            where TReader : DbDataReader
        {
            return reader => new ConvertedDataReader<TReader>((TReader)reader, findMapping);
        }

        private class ConvertedDataReader<TReader> : GCDataReaderBase where TReader : DbDataReader
        {
            private readonly TReader _reader;
            private readonly Func<string, DbDataMap<TReader>> _findMapping;
            private DbDataMap<TReader>[] _maps;

            public ConvertedDataReader(TReader reader, Func<string, DbDataMap<TReader>> findMapping)
            {
                _reader = reader;
                _findMapping = findMapping;
                LoadMaps();
            }

            private void LoadMaps()
            {
                _maps = new DbDataMap<TReader>[_reader.FieldCount];
                for (int i = 0; i < _maps.Length; i++)
                {
                    _maps[i] = _findMapping(_reader.GetDataTypeName(i));
                }
            }

            public override object this[int ordinal] => _maps[ordinal]?.Accessor != null ? _maps[ordinal].Accessor(_reader, ordinal) : _reader.GetValue(ordinal);

            public override object this[string name] => this[GetOrdinal(name)];

            public override int FieldCount => _reader.FieldCount;

            public override int Depth => _reader.Depth;

            public override bool HasRows => _reader.HasRows;

            public override int RecordsAffected => _reader.RecordsAffected;

            public override bool IsClosed => _reader.IsClosed;

            public override int GetOrdinal(string name) => _reader.GetOrdinal(name);

            public override string GetName(int ordinal) => _reader.GetName(ordinal);

            public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);

            public override Type GetFieldType(int ordinal) => _maps[ordinal]?.ClrType ?? _reader.GetFieldType(ordinal);

            public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);

            public override IEnumerator GetEnumerator() => new DbEnumerator(this);

            public override bool Read() => _reader.Read();

            public override bool NextResult()
            {
                var next = _reader.NextResult();
                if (next)
                {
                    LoadMaps();
                }
                return next;
            }

            public override void Close() => _reader.Close();

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _reader.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
