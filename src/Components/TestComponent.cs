/*
 * Overrides the inherited render entirely and does not call the base, so the "Base" heading never
 * appears. It emits its own heading and then two divs: the first holds the caller's ChildContent,
 * and the second holds the inherited InfoPanelContent.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components
{

    [Authorize]
    public class TestComponent : TestBaseComponent
    {
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h5>TestComponent</h5>\n\n");
            __builder.OpenElement(1, "div");
            // If no child content is supplied, ChildContent is null and AddContent adds nothing,
            // which leaves this div empty.
            __builder.AddContent(2, ChildContent);
            __builder.CloseElement();
            __builder.AddMarkupContent(3, "\n\n");
            __builder.OpenElement(4, "div");
            __builder.AddContent(5, InfoPanelContent);
            __builder.CloseElement();
        }
    }
}
