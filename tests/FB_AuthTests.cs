/*
 * Checks the Facebook sign-in address FB_Auth builds and which redirect addresses
 * Check_Login_Status accepts.
 */
using System;
using Facebook;
using GUICTLIB;
using Xunit;

public class FB_AuthTests
{
    [Fact]
    public void Login_FB_asks_for_a_token_at_login_success()
    {
        string url = new FB_Auth().Login_FB().AbsoluteUri;
        Assert.Contains("client_id=YOUR_FACEBOOK_APP_ID", url);
        Assert.Contains("redirect_uri=" + Uri.EscapeDataString("https://www.facebook.com/connect/login_success.html"), url);
        Assert.Contains("response_type=token", url);
    }

    [Fact]
    public void Check_Login_Status_needs_login_success_a_token_and_an_email()
    {
        var fb = new FB_Auth();
        Assert.True(fb.Check_Login_Status(new Uri(FacebookClient.Login_Dialog("ann@example.com"))));
        Assert.Equal("ann@example.com", fb.FB_email);

        // An empty e-mail still gets a valid token but is refused, so an e-mail is required.
        Assert.False(new FB_Auth().Check_Login_Status(new Uri(FacebookClient.Login_Dialog(""))));
        // The same kind of token on a login_failed page is refused, so the page name matters.
        Assert.False(new FB_Auth().Check_Login_Status(new Uri(FacebookClient.Login_Dialog("ann@example.com").Replace("login_success", "login_failed"))));
        // A token the dialog never issued has no account behind it and is refused.
        Assert.False(new FB_Auth().Check_Login_Status(new Uri("https://www.facebook.com/connect/login_success.html#access_token=abc")));
    }
}
