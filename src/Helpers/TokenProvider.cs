/*
 * Wraps an access token result. When a token is available, it keeps the token text and a bearer
 * Authorization entry in HeaderData; otherwise TokenString stays null and HeaderData stays empty.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace B2BAdmin50.Helpers
{
    public class TokenProvider
    {
        public TokenProvider(AccessTokenResult Token)
        {
            if (Token.TryGetToken(out var token))
            {
                TokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + TokenString);
            }
            
        }
        public string TokenString { get; set; }
        public Dictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
    }
}
