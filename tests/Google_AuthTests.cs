/*
 * Checks the Google sign-in address: scope, client id, and the URL-encoded local redirect carrying
 * the machine name. It also checks the state, which stays fixed for one Google_Auth and differs
 * between two.
 */
using System;
using System.Text.RegularExpressions;
using GUICTLIB;
using Xunit;

public class Google_AuthTests
{
    [Fact]
    public void Google_Uri_sends_scope_client_and_local_redirect()
    {
        string url = new Google_Auth().Google_Uri();
        Assert.Contains("scope=openid+email", url);
        Assert.Contains("client_id=YOUR_GOOGLE_CLIENT_ID", url);
        // The trailing & shows that the redirect ends right after the machine name.
        Assert.Contains("redirect_uri=http%3a%2f%2f127.0.0.1%3a9001%2fLogin.xml%3fType%3dGoogle%26FromDev%3dGoogle_PC" + Environment.MachineName + "&", url);
    }

    [Fact]
    public void Google_Uri_keeps_one_random_state_per_object()
    {
        var google = new Google_Auth();
        string state = Regex.Match(google.Google_Uri(), "[?&]state=([^&]*)").Groups[1].Value;
        Assert.NotEmpty(state);
        Assert.Contains("state=" + state + "&", google.Google_Uri());
        Assert.DoesNotContain("state=" + state + "&", new Google_Auth().Google_Uri());
    }
}
