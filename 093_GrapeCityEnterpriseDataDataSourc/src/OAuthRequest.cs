/*
 * Fetches a resource stream with an OAuth bearer token, getting a token through a password grant
 * when none is held, and can also trade a refresh token for a new access token. Both token paths
 * post a form-encoded body to the settings' token endpoint through RequestOauth and read fields
 * from the parsed JSON reply. Tokens are passed by ref, so a token fetched once is handed back to
 * the caller for later calls. Every HTTP call blocks on its task with Result.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using GrapeCity.Enterprise.Data.DataSource.Common.Authentication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Network
{
	public static class OAuthRequest
	{
		private const string access_token = "access_token";
		private const string refresh_token = "refresh_token";
		/// <summary>
		/// 请求流
		/// </summary>
		public static Stream RequstStream(string uri, AuthenticationSettings settings, ref OAuthTokens tokens)
		{
			var client = new HttpClient();

			if (settings != null)
			{
				// A token is requested only when none is held; a held token is reused as is, and
				// its expiry is not checked here.
				if (tokens == null || string.IsNullOrEmpty(tokens.AccessToken))
					tokens = GetToken(settings);
				client.DefaultRequestHeaders.Authorization =
					new AuthenticationHeaderValue("Bearer", tokens.AccessToken);

			}
			// Without settings, the request goes out with no Authorization header.
			return client.GetStreamAsync(uri).Result;
		}
		/// <summary>
		/// 认证token
		/// </summary>
		static OAuthTokens GetToken(AuthenticationSettings settings)
		{
			// User name and password are escaped so that characters such as & or = cannot break
			// the form fields.
			string grantString = $"grant_type=password&username={Uri.EscapeDataString(settings.UserName ?? string.Empty)}&password={Uri.EscapeDataString(settings.Password ?? string.Empty)}";
			// The client id and secret travel separately, in a Basic header rather than in the
			// body.
			String appDetail = String.Format("{0}:{1}", settings.ClientId, settings.ClientSecret);
			byte[] appDetailBytes = Encoding.ASCII.GetBytes(appDetail);
			var encodedClient = Convert.ToBase64String(appDetailBytes);
			AuthenticationHeaderValue authenticationHeader = new AuthenticationHeaderValue("Basic", encodedClient);
			var postResponseObj = RequestOauth(settings.TokenEndpoint, grantString, authenticationHeader);
			string access_token = postResponseObj.GetValue(OAuthRequest.access_token).Value<string>();
			// The refresh token is optional in the reply and stays null when the field is absent.
			string refresh_token = postResponseObj.GetValue(OAuthRequest.refresh_token)?.Value<string>();
			return new OAuthTokens() { AccessToken = access_token, RefreshToken = refresh_token };
		}
		/// <summary>
		/// 刷新token
		/// </summary>
		public static string RefreshToken(AuthenticationSettings settings, string refreshtoken)
		{
			// Unlike the password grant, this grant puts the client credentials in the form body
			// and sends no Basic header.
			string refreshGrantString = $"grant_type=refresh_token&refresh_token={Uri.EscapeDataString(refreshtoken ?? string.Empty)}&client_id={Uri.EscapeDataString(settings.ClientId ?? string.Empty)}&client_secret={Uri.EscapeDataString(settings.ClientSecret ?? string.Empty)}";

			var reset = RequestOauth(settings.TokenEndpoint, refreshGrantString);
			return reset.GetValue(OAuthRequest.access_token).Value<string>();
		}
		static JObject RequestOauth(string tokenEndpoint, string grantString, AuthenticationHeaderValue authenticationHeader = null)
		{
			var http = new HttpClient();
			if(authenticationHeader!=null)
				http.DefaultRequestHeaders.Authorization = authenticationHeader;

			// The status code is not examined; the body is parsed as JSON whatever it is, so a
			// non-JSON reply makes JObject.Parse throw.
			var response = http.PostAsync(tokenEndpoint,
				new StringContent(grantString,
					UTF8Encoding.UTF8,
					"application/x-www-form-urlencoded")).Result;
			var responseResult = response.Content.ReadAsStringAsync().Result;
			var resetObj = JObject.Parse(responseResult);
			return resetObj;
		}
	}
}
