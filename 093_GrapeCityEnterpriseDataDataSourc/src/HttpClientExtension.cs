using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using System.Net.Http;
using System.Threading.Tasks;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Network
{
	public static class HttpClientExtension
    {
        /// <summary>
        /// The task from GetAsync is returned without being awaited, so network failures only
        /// surface when the caller awaits it.
        /// </summary>
        public static Task<HttpResponseMessage> GCGetAsync(this HttpClient client, string url, int tryCounts = 3)
        {
            int tried = 1;
            try
            {
                while (tried++ <= tryCounts)
                {
                    Task<HttpResponseMessage> message = client.GetAsync(url);
                    return message;
                }
            }
            catch
            {
                // Only exceptions thrown synchronously by GetAsync reach this point.
                if (tried >= tryCounts)
                {
                    throw;
                }
            }
            throw new GcException(GcErrorCode.HttpError).AddInfo("URI", client.BaseAddress?.ToString() ?? url);
        }
	}
}
