/*
 * Holds the access and refresh tokens returned by an OAuth token endpoint.
 */
namespace GrapeCity.Enterprise.Data.DataSource.Common.Network
{
	public class OAuthTokens
    {
		public string AccessToken { set; get; }
		public string RefreshToken { set; get; }
    }
}
