/*
 * Serves the /ERP/Calculus/Dashboard route to authorized users only and builds its render tree by
 * hand, emitting one static heading with no data loading or interaction.
 */
using B2BAdmin50.Localization;
using B2BAdmin50.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace B2BAdmin50.Pages.ErpCalulus
{
    [Authorize]

    [Route("/ERP/Calculus/Dashboard")]
    public class Dashboard : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The heading goes in as a single raw markup frame, so its text is fixed rather than
            // localized.
            builder.AddMarkupContent(0, "<h3>Calculus Dashboard</h3>");
        }
    }
}
