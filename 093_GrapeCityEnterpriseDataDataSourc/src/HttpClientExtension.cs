using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using System.Net.Http;
using System.Threading.Tasks;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Network
{
	public static class HttpClientExtension
    {
        /// <summary>
        /// Tries the request up to tryCounts times; when every try fails, the last failure is
        /// thrown as the inner exception of an HttpError.
        /// </summary>
        public static async Task<HttpResponseMessage> GCGetAsync(this HttpClient client, string url, int tryCounts = 3)
        {
            int tried = 1;
            while (true)
            {
                try
                {
                    return await client.GetAsync(url);
                }
                catch (System.Exception ex)
                {
                    if (tried++ >= tryCounts)
                    {
                        throw new GcException(GcErrorCode.HttpError, ex).AddInfo("URI", client.BaseAddress?.ToString() ?? url);
                    }
                }
            }
        }
	}
}
