/*
 * Diagnostic page at /AuthDetails that shows the signed-in user's name and a table of their
 * claims. Below that, it reports whether the user passes the General policy and whether they hold
 * the Admin role. Each check is its own AuthorizeView. The policy and role views get their
 * Authorized and NotAuthorized content from LocalizedDiv, which turns a resource key into a
 * fragment.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace B2BAdmin50.Pages;

[Authorize]
[Route("/AuthDetails")]
public class AuthData : ComponentBase
{

    [Inject]
    private LocalState localState { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }


    [Inject]
    private HttpClient Http { get; set; }

    [Inject]
    private SignOutSessionStateManager SignOutManager { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; }

    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>AuthData</h3>");

        builder.OpenComponent<AuthorizeView>(1);
        // Curried as in App: the view passes the AuthenticationState, then the builder, so
        // RenderClaims reads the user straight from the state.
        builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => content => RenderClaims(content, context)));
        builder.CloseComponent();

        builder.OpenComponent<AuthorizeView>(30);
        // The outcome of the General policy selects which of the two localized lines appears.
        builder.AddAttribute(31, "Policy", "General");
        builder.AddAttribute(32, "Authorized", LocalizedDiv("AuthData_GeneralPolicy"));
        builder.AddAttribute(35, "NotAuthorized", LocalizedDiv("AuthData_NoGeneralPolicy"));
        builder.CloseComponent();

        builder.OpenComponent<AuthorizeView>(39);
        // A user without the Admin role sees the NoRoleAdmin line instead.
        builder.AddAttribute(40, "Roles", "Admin");
        builder.AddAttribute(41, "Authorized", LocalizedDiv("AuthData_RoleAdmin"));
        builder.AddAttribute(44, "NotAuthorized", LocalizedDiv("AuthData_NoRoleAdmin"));
        builder.CloseComponent();

        builder.AddMarkupContent(48, "<div>----------------</div>");
    }

    /// <summary>
    /// Writes the username followed by a two-column table with one row per claim, in the order the
    /// principal yields them. Repeated claim types appear as separate rows, and a principal with no
    /// claims leaves the tbody empty.
    /// </summary>
    private void RenderClaims(RenderTreeBuilder builder, AuthenticationState context)
    {
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "content-wrapper");
        builder.AddMarkupContent(5, "<div class=\"content-header row\"></div>");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "content-body");
        builder.AddContent(8, Local["AuthData_Username"].Value);
        builder.AddContent(9, " ");
        builder.AddContent(10, context.User.Identity.Name);

        builder.OpenElement(12, "table");
        builder.AddAttribute(13, "class", "table");
        builder.OpenElement(14, "thead");
        builder.OpenElement(15, "tr");
        builder.OpenElement(16, "th");
        builder.AddContent(17, Local["AuthData_ClaimType"].Value);
        builder.CloseElement();
        builder.OpenElement(19, "th");
        builder.AddContent(20, Local["AuthData_ClaimValue"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(22, "tbody");
        // The same sequence numbers repeat on every iteration, so rows are diffed by position.
        foreach (var claim in context.User.Claims)
        {
            builder.OpenElement(23, "tr");
            builder.OpenElement(24, "td");
            builder.AddContent(25, claim.Type);
            builder.CloseElement();
            builder.OpenElement(27, "td");
            builder.AddContent(28, claim.Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment in the shape AuthorizeView expects. The auth state it receives is
    /// ignored, and only the resource key changes between the four messages.
    /// </summary>
    private RenderFragment<AuthenticationState> LocalizedDiv(string key) =>
        context => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddContent(1, Local[key].Value);
            builder.CloseElement();
        };

}
