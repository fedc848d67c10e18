/*
 * Opens a response stream for a URI, adding an HTTP Basic Authorization header built from the
 * settings' user name and password when settings are given.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using GrapeCity.Enterprise.Data.DataSource.Common.Authentication;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Network {
	public class BasicAuthRequest {
		public static Stream RequestStream(string uri, AuthenticationSettings settings) {
			var webrequest = WebRequest.Create(new Uri(uri));
			if (settings != null) {
				webrequest.Headers.Add("Authorization",
					GetAuthorization(settings.UserName, settings.Password));
			}
			var response = webrequest.GetResponse();
			return response.GetResponseStream();
		}

		private static string GetAuthorization(string username, string password) {
			// For user "a" and password "b" this gives "a:b", which is UTF-8 encoded and then
			// Base64-encoded into the header "Basic YTpi".
			string authString = string.Format("{0}:{1}", username, password);
			string authorization = "Basic " +
			                       Convert.ToBase64String(Encoding.UTF8.GetBytes(authString));
			return authorization;
		}
	}
}
