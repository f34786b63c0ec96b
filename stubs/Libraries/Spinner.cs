// Stand-in for Syncfusion.Blazor.Spinner (not served by any registry): shows a spinner while
// Visible, written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner
{
    public class SfSpinner : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string ZIndex { get; set; }
        [Parameter] public string Label { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-spinner-pane e-spin-show " + CssClass);
            builder.AddAttribute(2, "style", "z-index:" + (ZIndex ?? "1000"));
            builder.AddAttribute(3, "role", "status");
            // Only this text is shown, where Syncfusion draws an animated spinner graphic.
            builder.AddContent(4, Label ?? "Loading...");
            builder.CloseElement();
        }
    }
}
