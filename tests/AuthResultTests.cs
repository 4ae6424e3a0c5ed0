/*
 * Checks that AuthResult takes the code from a successful redirect and, from a refused one, the
 * error and its URL-decoded description, leaving the other field null.
 */
using System;
using GUICTLIB;
using Xunit;

public class AuthResultTests
{
    [Fact]
    public void Reads_code_or_error_from_the_redirect()
    {
        var ok = new AuthResult(new Uri("https://login.live.com/oauth20_desktop.srf?lc=1033&code=M.abc&state=x"));
        Assert.Equal("M.abc", ok.AuthorizeCode);
        Assert.Null(ok.ErrorCode);

        // %20 in the description must come back as a space.
        var refused = new AuthResult(new Uri("http://127.0.0.1:9001/Login.xml?error=access_denied&error_description=The%20user%20denied"));
        Assert.Null(refused.AuthorizeCode);
        Assert.Equal("access_denied", refused.ErrorCode);
        Assert.Equal("The user denied", refused.ErrorDescription);
    }
}
