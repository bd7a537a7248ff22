using System;
using Aspose.Email.Clients;

namespace MacMBoxExport
{
    /// <summary>
    /// Hands the Graph client of the source mailbox the access token of the source account's
    /// sign-in (ConstantsDll.result), for the application named by the AccessParameters.
    /// </summary>
    public class GraphTokenProvider : ITokenProvider
    {
        protected readonly AccessParameters accessParameters;

        public GraphTokenProvider(AccessParameters accessParameters)
        {
            this.accessParameters = accessParameters;
        }

        protected virtual Microsoft.Identity.Client.AuthenticationResult SignIn
        {
            get { return ConstantsDll.result; }
        }

        public OAuthToken GetAccessToken()
        {
            return GetAccessToken(false);
        }

        public OAuthToken GetAccessToken(bool ignoreExistingToken)
        {
            return new OAuthToken(SignIn.AccessToken);
        }

        public string GetRefreshAccessTokenAsync()
        {
            return GetAccessToken(true).Token;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The same for the target mailbox, over the target account's sign-in (ConstantsDll.resultTar).</summary>
    public class GraphTokenProviderTar : GraphTokenProvider
    {
        public GraphTokenProviderTar(AccessParameters accessParameters) : base(accessParameters)
        {
        }

        protected override Microsoft.Identity.Client.AuthenticationResult SignIn
        {
            get { return ConstantsDll.resultTar; }
        }
    }
}
