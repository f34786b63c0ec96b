/*
 * Renders a wrapper div holding the Text parameter in a span, followed by whatever child content
 * the caller supplies.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Components.UI;

[Authorize]
public class Tooltip : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    
    [Parameter]
    public String? Text { get; set; }
    
    [Inject]
    private IStringLocalizer<Admin> Local { get; set; }
    
    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match each node across renders
        // when diffing.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tooltip-wrapper");
        builder.OpenElement(2, "span");
        // AddContent with a string writes encoded text, so any markup in Text is shown literally
        // instead of being parsed.
        builder.AddContent(3, Text);
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n    ");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
