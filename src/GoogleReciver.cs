/*
 * Runs a local HTTP listener that waits for Google's sign-in redirect, trades the returned code
 * for an access token, and looks up the account's e-mail. The e-mail is stored in the registry and
 * on the PopLogin dialog. ThreadProg takes the redirect address, client id and state from the
 * address Google_Auth builds, and listens on that redirect's host and port. It calls Get_email
 * only when a code arrives with the same state.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GUICTLIB
{
    /// <summary>
    /// Receives Google's redirect on the local address that Google_Auth.Google_Uri sends, and
    /// stores the signed-in e-mail as PopLogin does for the others.
    /// </summary>
    public class GoogleReciver
    {
        public HttpListener hl = new HttpListener();

        public void ThreadProg(object Dlg)
        {
            PopLogin Pop = (PopLogin)Dlg;
            // Google_Uri is built again here; a Google_Auth keeps one state per object, so it
            // matches what the browser was sent only while it is the same Google_Obj.
            NameValueCollection Sent = HttpUtility.ParseQueryString(new Uri(Pop.Google_Obj.Google_Uri()).Query);
            try
            {
                hl.Prefixes.Add(new Uri(Sent["redirect_uri"]).GetLeftPart(UriPartial.Authority) + "/");
                hl.Start();
                HttpListenerContext Ctx = hl.GetContext();
                // A request for any other path is closed unanswered and the wait goes on.
                while (Ctx.Request.Url.AbsolutePath != "/Login.xml")
                {
                    Ctx.Response.Close();
                    Ctx = hl.GetContext();
                }
                AuthResult Result = new AuthResult(Ctx.Request.Url);
                // On an error redirect or a state mismatch nothing is stored, yet the browser
                // still receives the page below.
                if (Result.AuthorizeCode != null && Ctx.Request.QueryString["state"] == Sent["state"])
                {
                    string Email = Get_email(Result.AuthorizeCode, Sent);
                    Pop.Google_Obj.Set_Reg_KeyValue("email", Email);
                    Pop.Google_Obj.Set_Reg_KeyValue("LoginBy", "1");
                    Pop.email = Email;
                }
                // The browser is answered only now, because the window closes once it shows
                // this address.
                byte[] Page = Encoding.UTF8.GetBytes("<html><body>Login finished.</body></html>");
                Ctx.Response.OutputStream.Write(Page, 0, Page.Length);
                Ctx.Response.Close();
            }
            catch (HttpListenerException)
            {
                // hl was stopped because the window closed.
            }
        }

        string Get_email(string Code, NameValueCollection Sent)
        {
            using (WebClient Wc = new WebClient())
            {
                // The redirect_uri must equal the one in the authorization request, so it is taken
                // from the same parsed address.
                JObject Token = JObject.Parse(Encoding.UTF8.GetString(Wc.UploadValues("https://accounts.google.com/o/oauth2/token", new NameValueCollection
                {
                    { "code", Code },
                    { "client_id", Sent["client_id"] },
                    { "client_secret", "YOUR_GOOGLE_CLIENT_SECRET" },
                    { "redirect_uri", Sent["redirect_uri"] },
                    { "grant_type", "authorization_code" }
                })));
                // The userinfo reply's email field is the result.
                JObject User = JObject.Parse(Wc.DownloadString("https://www.googleapis.com/oauth2/v3/userinfo?access_token=" + Uri.EscapeDataString((string)Token["access_token"])));
                return (string)User["email"];
            }
        }
    }
}
