using System;
using System.Data;
using System.IO;
using System.Reflection;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Enterprise.Data.DataSource.Extension;
using GrapeCity.Enterprise.Data.DataSource.SqlServer;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// The data sources' common layer: the SQL Server provider's description (quoted names,
        /// preview SQL), a typed converter, a coded error, and a source loaded from a connection
        /// string (default: embedded text; "URI=file" or "URI=http://..." as the first argument).
        /// With a SQL Server connection string as the second argument, it lists the server's
        /// databases and unified tables.
        /// </summary>
        [Part("datasource")]
        private static int DataSource(string[] args)
        {
            var info = typeof(GcSqlConnection).GetCustomAttribute<ProviderInfoAttributeAttribute>().ProviderInfo;
            Console.WriteLine($"{info.DisplayName}: {info.FuncQuoteTableName("dbo", "Order]s")}, parameter {info.FuncQuoteParameter("id").Item2}");
            Console.WriteLine(string.Join(Environment.NewLine, info.FuncGetTablePreviewSql("dbo", "Orders", 10)));
            Console.WriteLine(info.FuncGetPreviewSql("select * from Orders", 10)[0]);
            Console.WriteLine($"\"42\" as int: {GcDataTypes.GetConverter<int>()("42")}; compare 1, 2: {GcDataTypes.GetComparer<int>().Compare(1, 2)}");
            Console.WriteLine($"{GcErrorCode.ConnectionIsNotOpen}: {new GcException(GcErrorCode.ConnectionIsNotOpen).Message}");

            string source = args.Length > 0 ? args[0] : "EmbeddedData=Hello from an embedded source";
            var loader = SourceLoaderProvider.GetLoader(source);
            if (loader == null)
            {
                Console.WriteLine($"No loader reads the source \"{source}\".");
                return 1;
            }
            using (var reader = new StreamReader(loader.Load(source)))
            {
                Console.WriteLine($"{loader.GetDescription(source)}: {reader.ReadToEnd()}");
            }

            if (args.Length > 1)
            {
                using (var connection = new GcSqlConnection(args[1]))
                {
                    Console.WriteLine("Databases: " + string.Join(", ", connection.GetDatabases()));
                    foreach (DataRow row in ((IGetUnifiedSchema)connection).GetSchema("tables").Rows)
                        Console.WriteLine($"{row["TableSchema"]}.{row["TableName"]}");
                }
            }
            return 0;
        }
    }
}
