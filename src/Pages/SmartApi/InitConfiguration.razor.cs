/*
 * Serves the authorized route /SmartApi/InitConfiguration and renders one static div whose text is
 * the route path, with no data loading or interaction.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Pages.SmartApi
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/SmartApi/InitConfiguration")]
    public class InitConfiguration : ComponentBase
    {
        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Fixed markup at sequence 0, so every render produces the same output.
            builder.AddMarkupContent(0, "<div>/SmartApi/InitConfiguration</div>");
        }
    }
}
