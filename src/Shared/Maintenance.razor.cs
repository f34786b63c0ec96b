/*
 * Renders a fixed maintenance notice: an image, a heading, an apology with a contact link and a
 * button back to the home route. The rendering reads no state or injected service, so every render
 * produces identical output.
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
public class Maintenance : ComponentBase
{
    [Inject] IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Inserted as one raw markup block rather than as separate elements; the image path is
        // relative and resolves against the document's base URI, while the button's "/" leads to
        // the site root.
        __builder.AddMarkupContent(0, "<section class=\"row flexbox-container\"><div class=\"col-xl-7 col-md-8 col-12\"><div class=\"card bg-transparent shadow-none\"><div class=\"card-content\"><div class=\"card-body text-center bg-transparent miscellaneous\"><img src=\"../../../app-assets/images/pages/maintenance-2.png\" class=\"img-fluid\" alt=\"under maintenance\" width=\"400\">\n                    <h1 class=\"error-title my-1\">Under Maintenance!</h1>\n                    <p class=\"px-2\">\n                        Sorry for the inconvenience but we're performing some maintenance at the moment. If you need you\n                        can always <a href=\"mailto:support@branetro.example\">contact us</a>, otherwise we'll be back online shortly!\n                    </p>\n                    <a href=\"/\" class=\"btn btn-primary round glow mt-2\">BACK TO HOME</a></div></div></div></div></section>");
    }
}
