/*
 * Renders only a fixed "Base" heading. It also exposes ChildContent and a default InfoPanelContent
 * fragment, which derived components can place in their own markup.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class TestBaseComponent : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        /// <summary>
        /// InfoPanelContent is a public field rather than a parameter, so code holding the instance
        /// can replace it. By default it emits a single span.
        /// </summary>
        public RenderFragment InfoPanelContent = builder => builder.AddMarkupContent(1, "<span>Rendered from base</span>");

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h4>Base</h4>");
        }
    }

}
