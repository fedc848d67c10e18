using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Wrappers;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using Npgsql;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Tests
{
    /// <summary>
    /// DbConnectionWrap/DbCommandWrap around Npgsql, against the PostgreSQL that .ci/run starts:
    /// 127.0.0.1:5432, user postgres, password postgres.
    /// </summary>
    public class WrapperTests
    {
        public const string PostgresConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres";

        private class ListSink : ILogEventSink
        {
            public readonly List<string> Messages = new List<string>();
            public void Emit(LogEvent logEvent) => Messages.Add(logEvent.RenderMessage());
        }

        private class PgProviderInfo : ProviderInfoBase
        {
            public override string ProviderName => "PostgreSql";
            public override string DisplayName => "PostgreSql";
            public override string Category => "RDBMS";
            public override bool AllowProcedure => false;
            public override ProviderInfoDelegates.IndexedParametersRequired FuncIndexedParametersRequired => GetDefaultFunc_ParametersRequired();
            public override ProviderInfoDelegates.GetQuoteParameter FuncQuoteParameter => GetDefaultFunc_GetQuoteParameter();
            public override ProviderInfoDelegates.GetQuoteName FuncQuoteTableName => GetDefaultFunc_GetQuoteTableName();
            public override ProviderInfoDelegates.GetStrConcate FuncStrConcate => GetDefaultFunc_GetStrConcate();
            public override ProviderInfoDelegates.GetTablePreviewSql FuncGetTablePreviewSql => GetDefaultFunc_GetTablePreviewSql();
            public override ProviderInfoDelegates.GetPreviewSql FuncGetPreviewSql => null;
            public override ProviderInfoDelegates.CanImportToLocalDb FuncCanImportToLocalDb => cs => false;
            public override ProviderInfoDelegates.GetUnderlyingProviderName FuncGetUnderlyingProviderName => name => null;
        }

        internal class PgCommand : DbCommandWrap<NpgsqlConnection, NpgsqlCommand, NpgsqlParameter>
        {
            public PgCommand(PgConnection connection) : base(connection) { }
            /// <summary>
            /// This turns on array expansion, so the underlying command gets one parameter per
            /// element of ids plus min.
            /// </summary>
            protected override bool NeedArrayParameterConversion => true;
            protected override ProviderInfoBase ProviderInfo => new PgProviderInfo();
            protected override NpgsqlCommand CreateInnerCommand(NpgsqlConnection connection) => connection.CreateCommand();
            protected override NpgsqlParameter CreateInnerParameter(GCDbParameter p) => new NpgsqlParameter(p.ParameterName.TrimStart('@'), p.Value);
        }

        internal class PgConnection : DbConnectionWrap<NpgsqlConnection, NpgsqlCommand, NpgsqlParameter>
        {
            public PgConnection(string connectionString) : base(connectionString) { }
            protected override NpgsqlConnection CreateInnerConnection() => new NpgsqlConnection();
            protected override NpgsqlConnection CreateInnerConnection(string connectionString) => new NpgsqlConnection(connectionString);
            protected override DbCommandWrap<NpgsqlConnection, NpgsqlCommand, NpgsqlParameter> CreateDbCommandWrap() => new PgCommand(this);
        }

        [Fact]
        public void ExecuteReader_LogsExpandsArrayParameterAndRunsAgain()
        {
            var sink = new ListSink();
            // This replaces the global Serilog logger. Minimum level Debug keeps the wrapper's
            // lower-level messages from being filtered out before they reach the sink.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Sink(sink).CreateLogger();
            using (var connection = new PgConnection(PostgresConnectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                const string text = "select n from generate_series(1, 10) n where n in (@ids) and n > @min order by n";
                command.CommandText = text;
                command.Parameters.Add(new GCDbParameter("ids", new[] { 2, 5, 7 }));
                command.Parameters.Add(new GCDbParameter("@min", 3));
                // The second run checks that the expansion does not pile up: the text and
                // parameter count must match the first run.
                for (int run = 0; run < 2; run++)
                {
                    var values = new List<int>();
                    using (var reader = command.ExecuteReader())
                    {
                        // The wrapper hands back the provider's own reader, not a wrapped one.
                        Assert.IsType<NpgsqlDataReader>(reader);
                        while (reader.Read())
                            values.Add(reader.GetInt32(0));
                    }
                    // ids {2, 5, 7} filtered by n > 3 leaves 5 and 7.
                    Assert.Equal(new[] { 5, 7 }, values);
                    // The caller still sees the text it set, even though expanded SQL was sent.
                    Assert.Equal(text, command.CommandText);
                    // There are 3 elements of ids plus @min, which makes 4. The count also proves
                    // run two did not add more.
                    Assert.Equal(4, ((PgCommand)command).UnderlyingCommand.Parameters.Count);
                }
            }
            Assert.Contains("Invoking ExecuteDbDataReader method...", sink.Messages);
            Assert.Contains(sink.Messages, m => m.StartsWith("Command parameter names updated."));
        }
    }
}
