/*
 * Serves /authentication/{action} by passing the route's action segment to
 * RemoteAuthenticatorView, which runs the sign-in, sign-out and callback steps. AllowAnonymous
 * lets users who are not yet signed in reach the page despite Authorize, and BlankLayout keeps the
 * main layout off it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Pages;

[Authorize]
[AllowAnonymous]
[Layout(typeof(Shared.BlankLayout))]
[Route("/authentication/{action}")]
public class Authentication : ComponentBase
{

    [Parameter] public string Action { get; set; }

    [Inject]
    private IStringLocalizer<Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RemoteAuthenticatorView>(0);
        builder.AddAttribute(1, "Action", Action);
        builder.CloseComponent();
    }

}
