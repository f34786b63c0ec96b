// Stand-in for Syncfusion.Blazor.Notifications (not served by any registry): a toast that shows
// its title and content while visible, written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Notifications
{
    public class SfToast : ComponentBase
    {
        [Parameter] public string ID { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public string CssClass { get; set; }
        /// <summary>
        /// Icon, Height and Width are never read by this stub, while Syncfusion's toast applies
        /// them to what it shows.
        /// </summary>
        [Parameter] public string Icon { get; set; }
        [Parameter] public int Timeout { get; set; } = 5000;
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private readonly List<(string Title, string Content, string CssClass)> shown = new();

        /// <summary>Shows the toast's current title and content until its timeout ends.</summary>
        public async Task ShowAsync()
        {
            var entry = (Title, Content, CssClass);
            shown.Add(entry);
            await InvokeAsync(StateHasChanged);
            if (Timeout > 0)
            {
                _ = Task.Delay(Timeout).ContinueWith(_ => InvokeAsync(() => { shown.Remove(entry); StateHasChanged(); }));
            }
        }

        public Task HideAsync()
        {
            shown.Clear();
            return InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", ID);
            builder.AddAttribute(2, "class", "e-toast-container");
            builder.AddContent(3, ChildContent);
            foreach (var toast in shown)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "e-toast " + toast.CssClass);
                builder.AddAttribute(6, "role", "alert");
                if (!string.IsNullOrEmpty(toast.Title))
                {
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "e-toast-title");
                    builder.AddContent(9, toast.Title);
                    builder.CloseElement();
                }
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "e-toast-content");
                builder.AddContent(12, toast.Content);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    /// <summary>Where the toast shows; kept for the markup that sets it.</summary>
    public class ToastPosition : ComponentBase
    {
        /// <summary>
        /// X and Y are never passed to the toast here, so every toast renders in place inside its
        /// container; Syncfusion's toast positions itself by these values.
        /// </summary>
        [Parameter] public string X { get; set; }
        [Parameter] public string Y { get; set; }
    }
}
