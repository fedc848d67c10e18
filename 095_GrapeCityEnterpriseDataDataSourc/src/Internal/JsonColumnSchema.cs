/*
 * Column schema extended with the JSON path, reported as the Path column of the columns schema.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    public class JsonColumnSchema : ColumnSchema
    {
        public string JSONPath { get; set; }
    }
}
