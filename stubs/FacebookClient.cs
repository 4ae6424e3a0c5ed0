// Stand-in for the Facebook C# SDK's FacebookClient and for Facebook's sign-in service, which no
// registry here serves. It keeps the accounts signed in through Login_Dialog in this process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook
{
    public class FacebookClient
    {
        // Access token -> e-mail of the account it was made for.
        static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

        public string AppId { get; set; }
        public string AppSecret { get; set; }
        public string AccessToken { get; set; }

        /// <summary>
        /// The login dialog's address, with the parameters as its query.
        /// </summary>
        public Uri GetLoginUrl(IDictionary<string, object> parameters)
        {
            return new Uri("https://www.facebook.com/dialog/oauth?" + string.Join("&",
                parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value)))));
        }

        /// <summary>
        /// Answers "me" with the id, name and email of the account that AccessToken belongs to.
        /// </summary>
        public object Get(string path, IDictionary<string, object> parameters)
        {
            string email;
            if (path != "me" || AccessToken == null || !Tokens.TryGetValue(AccessToken, out email))
            {
                throw new InvalidOperationException("OAuthException: invalid access token or path " + path);
            }
            return JsonConvert.SerializeObject(new { id = (email.GetHashCode() & 0x7fffffff).ToString(), name = email.Split('@')[0], email = email });
        }

        /// <summary>
        /// Plays the login dialog: signs the account with this e-mail in and returns the address
        /// the dialog sends the browser to.
        /// </summary>
        public static string Login_Dialog(string email)
        {
            string token = Guid.NewGuid().ToString("N");
            Tokens[token] = email;
            return "https://www.facebook.com/connect/login_success.html#access_token=" + token + "&expires_in=3600";
        }
    }
}
