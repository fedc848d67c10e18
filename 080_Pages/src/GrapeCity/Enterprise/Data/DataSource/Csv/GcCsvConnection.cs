using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource;

namespace GrapeCity.Enterprise.Data.DataSource.Csv
{
    /// <summary>
    /// A connection to a CSV source (URI=file or URL, or EmbeddedData=text): its first record names
    /// the columns, and Open reads the records as the table "DefaultTable". A column whose values
    /// are all integers is an Int64, all numbers a Double, else a String; an empty field is null.
    /// </summary>
    public class GcCsvConnection : FileDataSourceConnection<GcCsvConnection>
    {
        public GcCsvConnection() : base()
        {
        }

        public GcCsvConnection(string connectionString) : base(connectionString)
        {
        }

        protected override DbCommand CreateDbCommand()
        {
            if (ConnectionState.Open != _state)
            {
                throw new GcException(GcErrorCode.ConnectionIsNotOpen);
            }
            return new GcCsvCommand(this);
        }

        protected override List<FileDataTable> OpenReadFileDataTable()
        {
            List<string[]> records;
            using (var reader = new StreamReader(SourceLoader.Load(ConnectionString)))
            {
                records = ReadRecords(reader).ToList();
            }
            var header = records.Count > 0 ? records[0] : new string[0];
            var rows = records.Skip(1).Select(r => header.Select((h, i) => i < r.Length && r[i].Length > 0 ? r[i] : null).ToArray()).ToList();
            var types = header.Select((h, i) =>
            {
                var values = rows.Select(r => r[i]).Where(v => v != null).ToList();
                return values.All(v => long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)) ? typeof(long)
                    : values.All(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) ? typeof(double) : typeof(string);
            }).ToArray();
            var table = new FileDataTable
            {
                TableName = "DefaultTable",
                UseDBNullAsDefaultValue = true,
                Finished = true,
                Columns = header.Select((h, i) => ValueTuple.Create(h, types[i])).ToArray()
            };
            table.Rows.AddRange(rows.Select(r => r.Select((v, i) => v == null ? DBNull.Value
                : Convert.ChangeType(v, types[i], CultureInfo.InvariantCulture)).ToArray()));
            return new List<FileDataTable> { table };
        }

        /// <summary>
        /// Comma-separated records; a quoted field may hold commas, line breaks and doubled quotes.
        /// </summary>
        private static IEnumerable<string[]> ReadRecords(TextReader reader)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int c = reader.Read(); c >= 0; c = reader.Read())
            {
                any = true;
                if (quoted)
                {
                    if (c != '"') field.Append((char)c);
                    else if (reader.Peek() == '"') field.Append((char)reader.Read());
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
                else if (c == '\n')
                {
                    fields.Add(field.ToString().TrimEnd('\r'));
                    field.Clear();
                    yield return fields.ToArray();
                    fields.Clear();
                    any = false;
                }
                else field.Append((char)c);
            }
            if (any)
            {
                fields.Add(field.ToString().TrimEnd('\r'));
                yield return fields.ToArray();
            }
        }
    }
}
