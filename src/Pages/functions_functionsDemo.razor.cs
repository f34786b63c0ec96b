/*
 * Requests an access token on initialization and keeps its value in strToken, or an empty string
 * if none is granted. It then loads an array of SalesDiscount from a fixed function URL. The
 * rendered output is only a heading.
 */
using B2BAdmin.Models;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/functionsDemo")]
    public class FunctionsDemo : ComponentBase
    {
        #region INJECT
        [Inject] IAccessTokenProvider TokenProvider { get; set; }

        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }


        #endregion

        string uri = "http://localhost:7071/api/GetDiscounts";
        SalesDiscount[] discounts;

        private string strToken;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h5>Functions demo</h5>\n<br>");
        }

        protected override async Task OnInitializedAsync()
        {
            var tokenResult = await TokenProvider.RequestAccessToken();
            // TryGetToken returns false when no token could be obtained, for example when the user
            // must sign in again, and strToken is then set to empty.
            if (tokenResult.TryGetToken(out var accessToken))
            {
                strToken = accessToken.Value;
            }
            else
            {
                strToken = string.Empty;
            }

            // Runs only after the token request completes. GetFromJsonAsync throws on a
            // non-success status or invalid JSON, which makes initialization fail.
            discounts = await Http.GetFromJsonAsync<SalesDiscount[]>(uri);

        }
    }
}
