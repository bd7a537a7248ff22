// Stand-in for MSAL's public client (Microsoft.Identity.Client; no sign-in service here): signs in the
// account named by the login hint and returns the token "local:<address>" that the Graph stand-in reads.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public enum AzureCloudInstance
    {
        AzurePublic
    }

    public interface IAccount
    {
        string Username { get; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(IAccount account)
        {
            Account = account;
            AccessToken = "local:" + account.Username;
        }

        public string AccessToken { get; }

        public IAccount Account { get; }
    }

    public class PublicClientApplicationBuilder
    {
        private PublicClientApplicationBuilder()
        {
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            // The client id is ignored here, while MSAL uses it in every token request.
            return new PublicClientApplicationBuilder();
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithAuthority(AzureCloudInstance azureCloudInstance, string tenant, bool validateAuthority)
        {
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication();
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        private readonly PublicClientApplication app;
        private string loginHint;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app)
        {
            this.app = app;
        }

        public AcquireTokenInteractiveParameterBuilder WithLoginHint(string loginHint)
        {
            this.loginHint = loginHint;
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            // Unlike MSAL, no sign-in prompt opens: a null or blank hint fails with the error MSAL
            // gives when a user cancels, and any other hint signs in at once with no check. Each
            // call adds a new account, so GetAccountsAsync can list one address twice.
            string address = loginHint == null ? "" : loginHint.Trim();
            if (address.Length == 0)
            {
                return Task.FromException<AuthenticationResult>(
                    new MsalClientException("authentication_canceled", "User canceled authentication."));
            }
            var account = new Account(address);
            app.SignedIn.Add(account);
            return Task.FromResult(new AuthenticationResult(account));
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        private readonly IAccount account;

        internal AcquireTokenSilentParameterBuilder(IAccount account)
        {
            this.account = account;
        }

        public AcquireTokenSilentParameterBuilder WithForceRefresh(bool forceRefresh)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            // Any non-null account succeeds here, even one never signed in. MSAL throws
            // MsalUiRequiredException when it has no usable cached token for the account.
            if (account == null)
            {
                return Task.FromException<AuthenticationResult>(
                    new MsalUiRequiredException("user_null", "No account or login hint was passed to the AcquireTokenSilent call."));
            }
            return Task.FromResult(new AuthenticationResult(account));
        }
    }

    internal class Account : IAccount
    {
        public Account(string username)
        {
            Username = username;
        }

        public string Username { get; }
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        internal readonly List<IAccount> SignedIn = new List<IAccount>();

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            return Task.FromResult<IEnumerable<IAccount>>(SignedIn.ToArray());
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(account);
        }
    }
}
