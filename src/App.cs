/*
 * Builds the app's root render tree by hand: a CascadingAuthenticationState wraps a Router that
 * finds pages in the Program assembly. A matched route renders through CustomAuthorizeRouteView,
 * with MainLayout given as DefaultLayout and BlankLayout as NotAuthorizedLayout, followed by
 * FocusOnNavigate. When access is refused, anonymous users are redirected to login and signed-in
 * users see a localized not-authorized card. Unmatched addresses show a fixed message inside
 * BlankLayout.
 */
using B2BAdmin50.Components.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50;

[Authorize]
public class App : ComponentBase
{

    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The cascading state must wrap the Router so the route view and the NotAuthorized
        // fragment can read the current user.
        builder.OpenComponent<CascadingAuthenticationState>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderRouter);
        builder.CloseComponent();
    }

    private void RenderRouter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(2);
        builder.AddAttribute(3, "AppAssembly", typeof(Program).Assembly);
        // The Found fragment is curried: the router supplies RouteData first, and the returned
        // fragment then receives the builder, so RenderFound gets both.
        builder.AddAttribute(4, "Found", (RenderFragment<RouteData>)(routeData => found => RenderFound(found, routeData)));
        builder.AddAttribute(24, "NotFound", (RenderFragment)RenderNotFound);
        builder.CloseComponent();
    }

    private void RenderFound(RenderTreeBuilder builder, RouteData routeData)
    {
        builder.OpenComponent<CustomAuthorizeRouteView>(5);
        builder.AddAttribute(6, "RouteData", routeData);
        builder.AddAttribute(7, "DefaultLayout", typeof(Shared.MainLayout));
        builder.AddAttribute(8, "NotAuthorizedLayout", typeof(Shared.BlankLayout));
        // Same curried shape: the AuthenticationState comes first, then the builder, so the branch
        // below can inspect the user.
        builder.AddAttribute(9, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => RenderNotAuthorized(notAuthorized, context)));
        builder.CloseComponent();

        // After each navigation, focus moves to the first h1 matching the selector.
        builder.OpenComponent<FocusOnNavigate>(21);
        builder.AddAttribute(22, "RouteData", routeData);
        builder.AddAttribute(23, "Selector", "h1");
        builder.CloseComponent();
    }

    private void RenderNotAuthorized(RenderTreeBuilder builder, AuthenticationState context)
    {
        // Only anonymous users are sent to login. A signed-in user who lacks permission gets the
        // card instead of being redirected to login again.
        if (!context.User.Identity.IsAuthenticated)
        {
            builder.OpenComponent<Shared.RedirectToLogin>(10);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body text-center bg-transparent miscellaneous");
            builder.AddMarkupContent(13, "<img src=\"/app-assets/images/pages/not-authorized.png\" class=\"img-fluid\" alt=\"not authorized\" width=\"400\">");
            builder.OpenElement(14, "h1");
            builder.AddAttribute(15, "class", "my-2 error-title");
            builder.AddContent(16, Local["NotAuthorized"].Value);
            builder.CloseElement();
            builder.OpenElement(18, "p");
            builder.AddContent(19, Local["NotAuthorizedDescription"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void RenderNotFound(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LayoutView>(25);
        builder.AddAttribute(26, "Layout", typeof(Shared.BlankLayout));
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(28, "<p>Sorry, there's nothing at this address.</p>")));
        builder.CloseComponent();
    }

}
