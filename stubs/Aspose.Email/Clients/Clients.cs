// Stand-in for Aspose.Email's Aspose.Email.Clients namespace (not served here): credentials, security options, token provider.
using System;
using System.Net;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        Auto,
        SSLExplicit
    }

    public class OAuthNetworkCredential : NetworkCredential
    {
        public OAuthNetworkCredential(string accessToken) : base(string.Empty, accessToken)
        {
        }

        internal string AccessToken => Password;
    }

    public class OAuthToken
    {
        public OAuthToken(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public interface ITokenProvider : IDisposable
    {
        OAuthToken GetAccessToken();
    }
}
