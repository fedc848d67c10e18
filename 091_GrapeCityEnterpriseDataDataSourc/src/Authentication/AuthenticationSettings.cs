namespace GrapeCity.Enterprise.Data.DataSource.Common.Authentication
{
    /// <summary>
    /// Credentials for a web source, read from the connection string under these property names:
    /// AuthMode ("Basic" or "OAuth2"), UserName and Password, and for OAuth2 the TokenEndpoint,
    /// ClientId and ClientSecret of the password grant.
    /// </summary>
    public class AuthenticationSettings
    {
        public string AuthMode { get; set; }
        public string TokenEndpoint { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
