/*
 * Shows the signed-in user's name, initials and selected client in the page header, with a
 * dropdown for choosing a client and logging out. On initialization it reads the user's oid claim,
 * requests an access token, fetches the selected client from the API and copies the result into
 * static fields, the injected LocalState and browser local storage. BuildRenderTree reads the
 * static clientName and the isDropdownOpen flag, which ToggleDropdown flips on each click.
 * BeginLogout records sign-out state before navigating to the logout route.
 */
using System.Net.Http.Json;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;


namespace B2BAdmin50.Shared
{
    [Authorize]
    public class LoginDisplay : ComponentBase
    {
        /// <summary>
        /// Static, so it is shared by every LoginDisplay and outlives each instance; it starts
        /// empty, so until a fetch completes no client name shows and only the user name can
        /// trigger the DEMO banner.
        /// </summary>
        private static string clientName = "";
        private static bool connectionString = false;

        /// <summary>
        /// Taken from the oid claim; stays null when the user has no such claim, and then no fetch
        /// is made.
        /// </summary>
        private string userId;
        /// <summary>
        /// Drives the menu's hidden attribute; false at start, so the menu begins hidden.
        /// </summary>
        private bool isDropdownOpen;

        [CascadingParameter]
        protected Task<AuthenticationState> AuthStat { get; set; }

        /// <summary>
        /// Built as BasePath + "api/GetSelectedClient/" + userId with no separator added, so
        /// BasePath needs its trailing slash: BasePath "base/" and oid "u1" give
        /// "base/api/GetSelectedClient/u1".
        /// </summary>
        public string uriSelectedClient { get; set; }

        [Inject] private ILocalStorageService localStorage { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] HttpClient Http { get; set; }

        [Inject] LocalState LocalState { get; set; }
        [Inject] SignOutSessionStateManager SignOutManager { get; set; }
        [Inject] NavigationManager Navigation { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        /// <summary>
        /// The integer arguments are the renderer's sequence numbers, used to match elements
        /// between renders; each must stay tied to its position, so add new numbers rather than
        /// renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<AuthorizeView>(0);
            __builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                // string.Contains is ordinal and case-sensitive: a client named "Demo A" shows the
                // banner, "demo a" does not.
                if (clientName.Contains("Demo") || context.User.Identity.Name.Contains("Demo"))
                {
                    authorized.AddMarkupContent(2, "<div class=\"demo-message\">DEMO</div>");
                }

                authorized.OpenElement(3, "div");
                authorized.AddAttribute(4, "class", "dropdown-toggle nav-link dropdown-user-link");
                // Each click flips isDropdownOpen; the event callback then re-renders the
                // component, which updates the menu's hidden attribute.
                authorized.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
                authorized.AddAttribute(6, "role", "button");
                authorized.AddAttribute(7, "data-toggle", "dropdown");
                authorized.AddAttribute(8, "aria-expanded", "false");

                authorized.OpenElement(9, "div");
                authorized.AddAttribute(10, "class", "user-nav d-sm-flex d-none");
                authorized.OpenElement(11, "span");
                authorized.AddAttribute(12, "class", "user-name");
                authorized.AddContent(13, context.User.Identity.Name);
                authorized.CloseElement();
                authorized.AddMarkupContent(14, "\n                ");
                authorized.OpenElement(15, "span");
                authorized.AddAttribute(16, "class", "user-status text-muted");
                authorized.AddContent(17, clientName);
                authorized.CloseElement();
                authorized.CloseElement();

                authorized.AddMarkupContent(18, "\n\n            ");
                authorized.OpenElement(19, "span");
                authorized.OpenElement(20, "div");
                authorized.AddAttribute(21, "class", "avatar bg-primary");
                authorized.OpenElement(22, "span");
                authorized.AddAttribute(23, "class", "avatar-content");
                // Takes the upper-cased first letter of each space-separated word, with repeated
                // spaces producing no empty words: "alpha  beta" gives "AB", and a one-word name
                // gives one letter.
                var initials = context.User.Identity.Name
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(x => x.Length >= 1)
                    .Select(x => char.ToUpper(x[0]));
                authorized.AddContent(24, string.Concat(initials));
                authorized.CloseElement();
                authorized.CloseElement();
                authorized.CloseElement();
                authorized.CloseElement();

                authorized.AddMarkupContent(25, "\n\n        ");
                authorized.OpenElement(26, "div");
                authorized.AddAttribute(27, "class", "dropdown-menu-client dropdown-menu-right pb-0");
                // Blazor leaves out a boolean attribute whose value is false, so hidden is present
                // only while the dropdown is closed.
                authorized.AddAttribute(28, "hidden", !isDropdownOpen);

                authorized.OpenComponent<NavLink>(29);
                authorized.AddAttribute(30, "class", "dropdown-item");
                // Relative href, resolved against the app's base URI; NavLink adds its active
                // class when the current URL matches.
                authorized.AddAttribute(31, "href", "SelectClient");
                authorized.AddAttribute(32, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddMarkupContent(33, "<i class=\"bx bx-file-blank mr-50\"></i>\n                ");
                    link.OpenElement(34, "span");
                    link.AddAttribute(35, "class", "menu-title");
                    link.AddAttribute(36, "data-i18n");
                    link.AddContent(37, Local["SelectClient_SelectCL"].Value);
                    link.CloseElement();
                }));
                authorized.CloseComponent();

                authorized.AddMarkupContent(38, "             \n\n            <div class=\"dropdown-divider mb-0\"></div>\n\n            ");
                authorized.OpenElement(39, "a");
                authorized.AddAttribute(40, "class", "dropdown-item");
                authorized.AddAttribute(41, "href", "#");
                // The click runs BeginLogout so that sign-out state is recorded before the logout
                // page is reached.
                authorized.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginLogout));
                authorized.AddMarkupContent(43, "<i class=\"bx bx-power-off mr-50\"></i>\n                Logout\n            ");
                authorized.CloseElement();
                authorized.CloseElement();
            }));
            // Anonymous users get an empty fragment, so this component shows nothing for them.
            __builder.AddAttribute(44, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => { }));
            __builder.CloseComponent();

            __builder.AddMarkupContent(45, "\n\n");
            // Inline styles: .demo-message pins the banner across the bottom,
            // .dropdown-menu-client places the menu under the toggle, and the nav-link rules stack
            // the name above the client.
            __builder.AddMarkupContent(46, "<style>\n    .demo-message {\n        position: fixed;\n        bottom: 0;\n        left: 260px;\n        background-color: var(--red);\n        color: white;\n        width: 100%;\n        text-align: center;\n    }\n\n    .dropdown-menu-client {\n        position: absolute;\n        top: 100%;\n        left: 0;\n        z-index: 10;\n        float: left;\n        min-width: 9.65rem;\n        padding: 0.4rem 0;\n        margin: 0.3rem 0 0;\n        font-size: 0.8rem;\n        color: #727E8C;\n        text-align: left;\n        list-style: none;\n        background-color: #FFFFFF;\n        background-clip: padding-box;\n        border: 1px solid #DFE3E7;\n        border-radius: 5px;\n    }\n\n    .navbar-expand-lg .navbar-nav .nav-link {\n        display: flex;\n    }\n\n    .navbar-expand-lg .navbar-nav .nav-link .user-nav {\n        flex-direction: column;\n    }\n\n    .navbar-expand-lg .navbar-nav .nav-link .user-nav .user-name {\n        color: var(--branetro-dark);\n    }\n\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // AuthStat is cascaded from an ancestor; if nothing supplies it, it is null and
            // awaiting it throws.
            var user = (await AuthStat).User;

            if (user.Identity.IsAuthenticated)
            {
       
                // Without an oid claim, clientName keeps whatever it already holds and no request
                // is made.
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    // FirstOrDefault cannot yield null here because Any has already found the
                    // claim; with several oid claims the first one wins.
                    userId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                    uriSelectedClient = Configuration["BasePath"] + "api/GetSelectedClient/" + userId;

                    string token = string.Empty;

                    // The result may hold no token; TryGetToken then returns false and token stays
                    // empty.
                    var t = await TokenProvider.RequestAccessToken();

                    if (t.TryGetToken(out var tokenInstance))
                    {
                        token = tokenInstance.Value;
                    }

                    // The reply's SelectedClient is read directly below, so the response must
                    // include it.
                    var result = await Http.GetFromJsonAsync<GetSelectedClientResponse>(uriSelectedClient,token);

                    clientName = result.SelectedClient.Name;
                    connectionString = result.SelectedClient.ConnectionString;

                    // LocalState carries the selection to other components that inject it;
                    // IsMaster is true only when the selected client's Id equals MasterClientId.
                    LocalState.SelectedClientName = result.SelectedClient.Name;
                    LocalState.SelectedClientId = result.SelectedClient.Id;
                    LocalState.IsMaster = result.SelectedClient.Id == result.MasterClientId;

                    // Saved in browser local storage under these two keys: the name as a raw
                    // string, the id serialized as a Guid.
                    await localStorage.SetItemAsStringAsync("selectedClientName", result.SelectedClient.Name);
                    await localStorage.SetItemAsync("selectedClientUid", (Guid)result.SelectedClient.Id);
                }



            }

            // Once this task completes, ComponentBase re-renders, so the fetched client name
            // appears.
            await base.OnInitializedAsync();
        }

        private void ToggleDropdown()
        {
            isDropdownOpen = !isDropdownOpen;
        }

        /// <summary>
        /// The authentication/logout page checks this recorded sign-out state, so it must be set
        /// before navigating there.
        /// </summary>
        private async Task BeginLogout(MouseEventArgs args)
        {
            await SignOutManager.SetSignOutState();
         Navigation.NavigateTo("authentication/logout");
        }

        private void OnLocalStateChanged()
        {
      
        }
    }
}
