using System;
using System.Data;
using System.Data.Common;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;
using GrapeCity.Enterprise.Data.DataSource.Json;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// The JSON provider: runs a query (second argument) over a JSON source (first argument, a
        /// connection string such as "URI=data.json;JSONPATH=$.items[*]"; default: embedded
        /// fruit), prints the rows, the unified columns with their paths, and a formula evaluated
        /// by ExpressionEvaluator.
        /// </summary>
        [Part("json")]
        private static int Json(string[] args)
        {
            // The builder quotes the embedded JSON, so its quotes and commas survive as one
            // setting. JSONPATH $.items[*] makes each item a row.
            var connectionString = args.Length > 0 ? args[0] : new DbConnectionStringBuilder
            {
                ["EmbeddedData"] = "{\"items\":[{\"id\":1,\"name\":\"apple\",\"price\":{\"eur\":1.5},\"tags\":[\"red\",\"fruit\"]}," +
                    "{\"id\":2,\"name\":\"pear\",\"price\":{\"eur\":2.25},\"tags\":[\"green\"]},{\"id\":3,\"name\":\"plum\",\"price\":{\"eur\":0.8}}]}",
                ["JSONPATH"] = "$.items[*]"
            }.ConnectionString;
            // Column names are flattened paths: price.eur becomes price_eur and tags[0] becomes
            // tags_0. With @min 1.0, plum (0.8) drops out, leaving pear and then apple.
            var query = args.Length > 1 ? args[1] : "select name, price_eur, tags_0 from DefaultTable where price_eur > @min order by price_eur desc limit 5";
            using (var connection = new GcJsonConnection(connectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = query;
                // The name keeps the @ exactly as it is written in the query.
                command.Parameters.Add(new GCDbParameter("@min", 1.0));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        Console.WriteLine(string.Join(" | ", values));
                    }
                }
                // Each column row carries ColumnName, a Type in DataType, and its JSON Path.
                foreach (DataRow row in ((IGetUnifiedSchema)connection).GetSchema("columns").Rows)
                    Console.WriteLine($"{row["ColumnName"]} ({((Type)row["DataType"]).Name}) at {row["Path"]}");
            }
            // Every variable is typed double. With a=1.25 and b=0.33 the result is 2.5 + 0.33 =
            // 2.83, which rounds to 2.8.
            var formula = new ExpressionEvaluator(name => typeof(double)).Compile("round(a * 2 + b, 1)");
            Console.WriteLine($"round(a * 2 + b, 1) with a=1.25, b=0.33: {formula.Invoke(1.25, 0.33)}");
            return 0;
        }
    }
}
