/*
 * Parses a redirect URI's query into an authorization code or an error code and description. Keys
 * other than code, error and error_description are ignored, and a repeated key keeps its last
 * value.
 */
using System;

namespace GUICTLIB
{
    //遠端回傳結果
    public class AuthResult
    {
        public AuthResult(Uri resultUri)
        {
            // Query includes the leading '?'. With no query at all the only arg is empty, nothing
            // matches, and all three properties stay null.
            var query = resultUri.Query.TrimStart(new[] { '?' });
            var args = query.Split(new[] { '&' });
            foreach (var arg in args)
            {
                var pair = arg.Split(new[] { '=' });
                switch (pair[0])
                {
                    case "code":
                        this.AuthorizeCode = pair[1];
                        break;
                    case "error":
                        this.ErrorCode = pair[1];
                        break;
                    case "error_description":
                        // Only the description is unescaped, e.g.
                        // error_description=access%20denied becomes "access denied"; code and
                        // error keep any percent-encoding.
                        this.ErrorDescription = Uri.UnescapeDataString(pair[1]);
                        break;
                }
            }
        }
        public string AuthorizeCode { get; private set; }
        public string ErrorCode { get; private set; }
        public string ErrorDescription { get; private set; }
    }
}
