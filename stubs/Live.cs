// Stand-in for the Live SDK (Microsoft.Live) and for Windows Live's sign-in, which no registry here
// serves. It keeps the codes made by Login_Page in this process; each code can be exchanged once.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Live
{
    public class LiveAuthClient
    {
        const string RedirectUrl = "https://login.live.com/oauth20_desktop.srf";

        // Code -> e-mail of the account that signed in.
        static readonly ConcurrentDictionary<string, string> Codes = new ConcurrentDictionary<string, string>();

        readonly string clientId;

        public LiveAuthClient(string clientId)
        {
            this.clientId = clientId;
        }

        public string GetLoginUrl(IEnumerable<string> scopes)
        {
            return "https://login.live.com/oauth20_authorize.srf?client_id=" + Uri.EscapeDataString(clientId)
                + "&scope=" + Uri.EscapeDataString(string.Join(" ", scopes))
                + "&response_type=code&redirect_uri=" + Uri.EscapeDataString(RedirectUrl);
        }

        /// <summary>
        /// Plays the login page: signs the account with this e-mail in and returns the redirect
        /// with its code.
        /// </summary>
        public static string Login_Page(string email)
        {
            string code = Guid.NewGuid().ToString("N");
            Codes[code] = email;
            return RedirectUrl + "?code=" + code;
        }

        public Task<LiveConnectSession> ExchangeAuthCodeAsync(string authorizationCode)
        {
            string email;
            if (!Codes.TryRemove(authorizationCode, out email))
            {
                throw new LiveAuthException("invalid_grant: unknown code");
            }
            return Task.FromResult(new LiveConnectSession { Email = email });
        }
    }

    public class LiveConnectSession
    {
        internal string Email;
    }

    public class LiveConnectClient
    {
        readonly LiveConnectSession session;

        public LiveConnectClient(LiveConnectSession session)
        {
            this.session = session;
        }

        public Task<LiveOperationResult> GetAsync(string path)
        {
            if (path != "me")
            {
                throw new LiveConnectException("resource_not_found: " + path);
            }
            var emails = new Dictionary<string, object> { { "account", session.Email } };
            return Task.FromResult(new LiveOperationResult { Result = new Dictionary<string, object> { { "emails", emails } } });
        }
    }

    public class LiveOperationResult
    {
        public IDictionary<string, object> Result { get; internal set; }
    }

    public class LiveAuthException : Exception
    {
        public LiveAuthException(string message) : base(message) { }
    }

    public class LiveConnectException : Exception
    {
        public LiveConnectException(string message) : base(message) { }
    }
}
