/*
 * Base class for authorized Blazor pages. It renders an overlay spinner, reads the signed-in
 * user's id and name from claims, and requests an access token to build an Authorization header
 * that derived components can use for HTTP calls. Derived pages show and hide the spinner with
 * StartSpinner and StopSpinner, and report messages through the static ErrorMessage and
 * InfoMessage, which InfoPanelContent renders. Those messages and LoggedUser are static, so every
 * component instance reads and writes the same values, and each OnInitializedAsync run clears the
 * messages.
 */
using Syncfusion.Blazor.Grids;
using Blazored.SessionStorage;
using Syncfusion.Blazor.Calendars;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Spinner;
using System.Collections;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Json;
using B2BAdmin50.Models;
using B2BAdmin50.Localization;
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Authorization;
using Blazored.LocalStorage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

using Newtonsoft.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using B2BAdmin50.Helpers;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class BaseComponent : ComponentBase
    {
        public string ClearSession;

        /// <summary>
        /// Bound two-way to the spinner's Visible attribute in BuildRenderTree; a change only shows
        /// when the component next renders.
        /// </summary>
        protected bool SpinnerVisible { get; set; }

        [Inject]
        ISessionStorageService sessionStorage { get; set; }
        [Inject]
        NavigationManager NavigationM { get; set; }

        [Inject]
        ILocalStorageService localStorage { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> authenticationStateTask { get; set; }
        
        [Inject]
        public IBreadcrumbService BreadcrumbService { get; set; }
        
        [Inject]
        public IMenuService MenuService { get; set; }

        [Inject]
        IAuthorizationService AuthorizationService { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        protected AccessTokenResult accessTokenResult { get; set; }
        protected string tokenString = "";
        /// <summary>
        /// Filled once in OnInitializedAsync with an Authorization entry when a token is available,
        /// and left empty otherwise.
        /// </summary>
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();

        protected string UserId { get; set; }
        protected string UserName { get; set; }

        /// <summary>
        /// Static, so a message set by one component appears in any InfoPanelContent rendered
        /// elsewhere, until the next component initializes and clears it.
        /// </summary>
        protected static string ErrorMessage { get; set; } = "";
        protected static string InfoMessage { get; set; } = "";

        protected string DefaultLanguage { get; set; }

        

        /// <summary>
        /// Static fragment that derived markup can place anywhere. It emits a red error alert and a
        /// blue info alert, each only when its message is non-empty, so both can show at once.
        /// </summary>
        public static RenderFragment InfoPanelContent = (__builder)  =>
        {
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "alert alert-danger alert-dismissible fade show");
                __builder.AddMarkupContent(9, "<strong>Greška</strong> ");
                __builder.AddContent(10, ErrorMessage);
                __builder.CloseElement();
            }
            if (!string.IsNullOrEmpty(InfoMessage))
            {
                __builder.OpenElement(11, "div");
                __builder.AddAttribute(12, "class", "alert alert-info alert-dismissible fade show");
                __builder.AddMarkupContent(13, "<strong>Info</strong> ");
                __builder.AddContent(14, InfoMessage);
                __builder.CloseElement();
            }
        };

        /// <summary>
        /// Replaces the default render so this base only outputs a container holding the overlay
        /// spinner; a derived component that overrides BuildRenderTree loses this output unless it
        /// calls the base.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "id", "container");
            __builder.OpenComponent<SfSpinner>(2);
            __builder.AddAttribute(3, "CssClass", "e-spin-overlay");
            __builder.AddAttribute(4, "ZIndex", "1000");
            __builder.AddAttribute(5, "Visible", SpinnerVisible);
            // Keeps SpinnerVisible in step when the spinner changes its own visibility.
            __builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            

            await base.OnInitializedAsync();

            // Resets the shared messages so alerts from the previous page do not carry over.
            ErrorMessage = "";
            InfoMessage = "";

            var user = (await AuthenticationStateProvider.GetAuthenticationStateAsync()).User;

            if (user.Identity.IsAuthenticated)
            {
                // Each claim is read only if present; with no "oid" or "name" claim, UserId or
                // UserName stays null.
                if (user.Claims.Any(x => x.Type == "oid"))
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                if (user.Claims.Any(x => x.Type == "name"))
                    UserName = user.Claims.Where(x => x.Type == "name").FirstOrDefault().Value;

            }

            // Requested even when the user is not authenticated; if no token is obtained,
            // tokenString stays empty and HeaderData gets no entry.
            accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            
            if (accessTokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }

           // Stored statically, so it holds the principal of the most recently initialized
           // component.
           LoggedUser = (await authenticationStateTask).User;
        }

        // Session state

        public async void Clear()
        {
            // Awaited inside an async void method, so the caller returns before the session
            // storage has been cleared.
            await this.sessionStorage.ClearAsync();
        }

        /// <summary>
        /// Only sets the flag; the spinner appears on the next render, for example after the
        /// current event handler finishes.
        /// </summary>
        protected void StartSpinner()
        {
            SpinnerVisible = true;
        }
        protected void StopSpinner()
        {
            SpinnerVisible = false;
        }

        protected static System.Security.Claims.ClaimsPrincipal LoggedUser { get; set; }

    }
}
