using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace B2BAdmin50.Helpers
{
    /// <summary>
    /// Turns a claim that the token holds as a JSON array (such as roles) into one claim per value,
    /// so that role checks see each role.
    /// </summary>
    public class ArrayClaimsPrincipalFactory : AccountClaimsPrincipalFactory<RemoteUserAccount>
    {
        public ArrayClaimsPrincipalFactory(IAccessTokenProviderAccessor accessor) : base(accessor) { }

        public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
        {
            var user = await base.CreateUserAsync(account, options);
            if (user.Identity is ClaimsIdentity identity && account != null)
            {
                foreach (var (name, value) in account.AdditionalProperties)
                {
                    if (value is JsonElement { ValueKind: JsonValueKind.Array } array)
                    {
                        foreach (var claim in identity.FindAll(name).ToList())
                            identity.RemoveClaim(claim);
                        foreach (var item in array.EnumerateArray())
                            identity.AddClaim(new Claim(name, item.ToString()));
                    }
                }
            }
            return user;
        }
    }
}
