/*
 * Builds an array element's column-name part by appending "_" and the index, e.g. ("tags", 2)
 * gives "tags_2".
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    class JsonCustomerFormater
    {
        public static string FormatNodeName(string nodeName, int idx)
        {
           return $"{nodeName}_{idx}";
        }

    }

}
