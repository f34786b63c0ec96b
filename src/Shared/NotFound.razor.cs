/*
 * Renders a static page-not-found notice: a heading, a short message, an image and a button back
 * to the home route. Nothing in the rendering depends on state or injected services, so every
 * render emits the same markup.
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
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;

namespace B2BAdmin50.Shared;

[Authorize]
public class NotFound : ComponentBase
{
    [Inject] IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // One raw markup block inserted as is; the image path is relative and resolves against the
        // document's base URI, and the button's "/" goes to the site root.
        __builder.AddMarkupContent(0, "<section class=\"row flexbox-container\"><div class=\"col-xl-6 col-md-7 col-9\"><div class=\"card bg-transparent shadow-none\"><div class=\"card-content\"><div class=\"card-body text-center bg-transparent miscellaneous\"><h1 class=\"error-title\">Page Not Found :(</h1>\n                    <p class=\"pb-3\">\n                        we couldn't find the page you are looking for\n                    </p>\n                    <img class=\"img-fluid\" src=\"../../../app-assets/images/pages/404.png\" alt=\"404 error\">\n                    <a href=\"/\" class=\"btn btn-primary round glow mt-3\">\n                        BACK\n                        TO\n                        HOME\n                    </a></div></div></div></div></section>");
    }
}
