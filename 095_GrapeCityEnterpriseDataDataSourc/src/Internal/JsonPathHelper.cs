using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    internal static class JsonPathHelper
    {
        /// <summary>
        /// The tokens the JSON path selects. The stream is read on the first enumeration, which
        /// throws JsonException for text that is not JSON; later enumerations reuse what was read.
        /// </summary>
        public static IEnumerable<JToken> SelectJsonTokens(Stream stream, string jsonPath)
        {
            List<JToken> tokens = null;
            IEnumerable<JToken> Read()
            {
                if (tokens == null)
                {
                    using (var reader = new JsonTextReader(new StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, leaveOpen: true)))
                    {
                        tokens = JToken.ReadFrom(reader).SelectTokens(jsonPath).ToList();
                    }
                }
                return tokens;
            }
            return new DeferredTokens(Read);
        }

        private class DeferredTokens : IEnumerable<JToken>
        {
            private readonly System.Func<IEnumerable<JToken>> _read;

            public DeferredTokens(System.Func<IEnumerable<JToken>> read)
            {
                _read = read;
            }

            public IEnumerator<JToken> GetEnumerator() => _read().GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
