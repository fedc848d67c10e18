/*
 * Flattens each selected JSON token into a dictionary keyed by underscore-joined names and then
 * lays the values out in column-schema order. JsonCommandImpl uses it to load the rows after those
 * read at open. Nested property names are joined with "_", array elements get an "_index" suffix,
 * names missing from a row become null, and names not in the schema are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    class JsonDataExtractor
    {
        private IEnumerable<JToken> _tokens;
        private IEnumerable<JsonColumnSchema> _columnSchemas;

        public JsonDataExtractor(IEnumerable<JsonColumnSchema> colSchemas, IEnumerable<JToken> tokens)
        {
            _columnSchemas = colSchemas;
            _tokens = tokens;
        }

        /// <summary>
        /// Joins only the non-empty parts. ("a","b","_") gives "a_b", ("", "b") gives "b", ("a",
        /// null) gives "a", and two empty parts give "".
        /// </summary>
        private string CombineString(string parent, string child, string connector)
        {
            if (!string.IsNullOrEmpty(parent))
            {
                if (!string.IsNullOrEmpty(child))
                {
                    return $"{parent}{connector}{child}";
                }
                else
                {
                    return parent;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(child))
                {
                    return child;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Walks the token recursively, adding one entry per scalar leaf. Keys must be unique
        /// within a row, because Dictionary.Add throws ArgumentException when two paths flatten to
        /// the same name, such as a property "a_b" next to a nested a.b.
        /// </summary>
        internal void FillDataRow(Dictionary<string, object> currentRow, JToken node, string parentName = null)
        {
            switch (node.Type)
            {
                case JTokenType.Property:
                    {
                        var prop = node as JProperty;
                        // For example, {"a":{"b":1}} flattens to the key "a_b" with the value 1.
                        var name = CombineString(parentName, prop.Name, "_");
                        var value = prop.Value;
                        if (value == null)
                        {
                            currentRow.Add(name, null);
                        }
                        else
                        {
                            switch (value.Type)
                            {
                                case JTokenType.Property:
                                case JTokenType.Object:
                                case JTokenType.Array:
                                    // A nested value recurses with the combined name as its
                                    // prefix, so deeper levels keep extending it.
                                    FillDataRow(currentRow, value, name);
                                    break;
                                default:
                                    // Select JValue
                                    currentRow.Add(name, (value as JValue).Value);
                                    break;
                            }
                        }
                    }
                    break;
                case JTokenType.Object:
                    {
                        var objProp = node.Children<JProperty>();
                        foreach (var p in objProp)
                        {
                            // The parent name is passed unchanged, so each property is prefixed by
                            // the name of the property holding the object.
                            FillDataRow(currentRow, p, parentName);
                        }

                    }
                    break;
                case JTokenType.Array:
                    {
                        // A top-level array borrows the name of its enclosing property.
                        // {"tags":[{"n":1},2]} yields the keys "tags_0_n" and "tags_1".
                        var arrayName = string.IsNullOrEmpty(parentName) ? (node.Parent as JProperty).Name : parentName;
                        var aryProp = node.Children();
                        var countAry = aryProp.Count();
                        for (int i = 0; i < countAry; i++)
                        {
                            var aryName = JsonCustomerFormater.FormatNodeName(arrayName, i);
                            var child = aryProp.ElementAt(i);
                            FillDataRow(currentRow, child, aryName);
                        }
                    }
                    break;
                default:
                    // Select JValue
                    var jItem = node as JValue;
                    // A scalar selected directly has no prefix, so its name is taken from the
                    // nearest JProperty ancestor. Selecting $.items[*] on {"items":[1,2]} gives
                    // each row the key "items". The loop relies on such an ancestor existing.
                    var parentName1 = parentName;
                    if (string.IsNullOrEmpty(parentName1))
                    {
                        var parent = jItem.Parent;
                        while (true)
                        {
                            if (parent is JProperty jPro)
                            {
                                parentName1 = jPro.Name;
                                break;
                            }
                            parent = parent.Parent;
                        }
                    }
                    currentRow.Add(parentName1, jItem.Value);
                    break;
            }
        }

        private void FillDataTable(List<IDictionary<string, object>> dataTable, int startPos)
        {
            var count = 0;
            foreach (var token in _tokens)
            {
                // The post-increment skips exactly startPos tokens. With startPos 2, tokens 0 and
                // 1 are skipped and token 2 onward are kept.
                if (count++ >= startPos)
                {
                    var currentRow = new Dictionary<string, object>();
                    FillDataRow(currentRow, token);
                    dataTable.Add(currentRow);
                }
            }
        }

        /// <summary>
        /// The default start position of 0 extracts every token.
        /// </summary>
        public List<IList<object>> Extract(int startPos=0)
        {
            var jTokenRows = new List<IDictionary<string, object>>();
            FillDataTable(jTokenRows, startPos);

            // convert to object
            var result = new List<IList<object>>();
            foreach (var node in jTokenRows)
            {
                var r = new List<object>();
                foreach (var c in _columnSchemas)
                {
                    // A name absent from the row becomes null, so each result list has one entry
                    // per schema column.
                    if (node.Keys.Contains(c.ColumnName))
                    {
                        r.Add(node[c.ColumnName]);
                    }
                    else
                    {
                        r.Add(null);
                    }
                }
                result.Add(r);
            }

            return result;
        }
    }
}
