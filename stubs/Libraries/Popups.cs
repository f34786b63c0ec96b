// Stand-in for Syncfusion.Blazor.Popups (not served by any registry): a dialog that shows its
// content while visible, and a confirm service answered through the dialog provider.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups
{
    public class SfDialog : ComponentBase
    {
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        /// <summary>
        /// IsModal, AllowPrerender and Height are never read here: no overlay blocks the page,
        /// unlike Syncfusion's modal dialog.
        /// </summary>
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Header { get; set; }
        [Parameter] public bool AllowPrerender { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal RenderFragment HeaderTemplate { get; set; }
        internal RenderFragment ContentTemplate { get; set; }
        internal List<DialogButton> Buttons { get; } = new();

        public Task ShowAsync() => SetVisible(true);
        public Task HideAsync() => SetVisible(false);
        public void ShowDialog() => _ = SetVisible(true);

        private async Task SetVisible(bool value)
        {
            Visible = value;
            await VisibleChanged.InvokeAsync(value);
            await InvokeAsync(StateHasChanged);
        }

        internal void Refresh() => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfDialog>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenElement(4, "div");
                inner.AddAttribute(5, "class", "e-dialog " + CssClass);
                inner.AddAttribute(6, "role", "dialog");
                // Width becomes a max-width here, whereas Syncfusion's dialog sets its width to
                // it.
                inner.AddAttribute(7, "style", (Visible ? "" : "display:none;") + (Width != null ? "max-width:" + Width : ""));
                if (ShowCloseIcon)
                {
                    inner.OpenElement(8, "button");
                    inner.AddAttribute(9, "class", "e-dlg-closeicon-btn");
                    inner.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetVisible(false)));
                    inner.AddContent(11, "×");
                    inner.CloseElement();
                }
                inner.OpenElement(12, "div");
                inner.AddAttribute(13, "class", "e-dlg-header");
                inner.AddContent(14, Header);
                inner.AddContent(15, HeaderTemplate);
                inner.CloseElement();
                inner.OpenElement(16, "div");
                inner.AddAttribute(17, "class", "e-dlg-content");
                inner.AddContent(18, ChildContent);
                inner.AddContent(19, ContentTemplate);
                inner.CloseElement();
                inner.OpenElement(20, "div");
                inner.AddAttribute(21, "class", "e-footer-content");
                foreach (var button in Buttons)
                {
                    inner.OpenElement(22, "button");
                    inner.AddAttribute(23, "class", button.IsPrimary ? "e-btn e-primary" : "e-btn");
                    inner.AddAttribute(24, "onclick", button.OnClick);
                    inner.AddContent(25, button.Content);
                    inner.CloseElement();
                }
                inner.CloseElement();
                inner.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    public class DialogTemplates : ComponentBase
    {
        [CascadingParameter] public SfDialog Parent { get; set; }
        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        protected override void OnParametersSet()
        {
            var first = Parent.HeaderTemplate == null && Parent.ContentTemplate == null;
            Parent.HeaderTemplate = Header;
            Parent.ContentTemplate = Content;
            // Only the first time: the templates are new delegates at every render of the dialog.
            if (first) Parent.Refresh();
        }
    }

    /// <summary>
    /// This is an empty component here, while Syncfusion's DialogEvents carries the dialog's event
    /// callbacks, such as Opened and OnClose; none of them ever fire in this stub.
    /// </summary>
    public class DialogEvents : ComponentBase { }

    public class DialogButtons : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class DialogButton : ComponentBase
    {
        [CascadingParameter] public SfDialog Parent { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void OnInitialized()
        {
            Parent.Buttons.Add(this);
            Parent.Refresh();
        }
    }

    /// <summary>Asks a question through the page's <see cref="SfDialogProvider"/> and returns the answer.</summary>
    public class SfDialogService
    {
        internal event Action Changed;
        internal (string Content, string Title, TaskCompletionSource<bool> Answer)? Pending { get; private set; }

        /// <summary>
        /// This stub always shows fixed OK and Cancel buttons and takes no options, unlike
        /// Syncfusion's ConfirmAsync, which also accepts dialog options.
        /// </summary>
        public Task<bool> ConfirmAsync(string content, string title = null)
        {
            var answer = new TaskCompletionSource<bool>();
            Pending = (content, title, answer);
            Changed?.Invoke();
            return answer.Task;
        }

        internal void Answer(bool value)
        {
            var pending = Pending;
            Pending = null;
            Changed?.Invoke();
            pending?.Answer.TrySetResult(value);
        }
    }

    public class SfDialogProvider : ComponentBase, IDisposable
    {
        [Inject] private SfDialogService Service { get; set; }

        protected override void OnInitialized() => Service.Changed += OnChanged;
        private void OnChanged() => InvokeAsync(StateHasChanged);
        public void Dispose() => Service.Changed -= OnChanged;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Service.Pending is not { } pending) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-dialog e-confirm-dialog");
            builder.AddAttribute(2, "role", "dialog");
            // Modal, as the real one: above the page's fixed header and menu.
            builder.AddAttribute(17, "style", "position:fixed;top:30%;left:40%;z-index:2000;background:#fff;border:1px solid #888;padding:1rem");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "e-dlg-header");
            builder.AddContent(5, pending.Title);
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "e-dlg-content");
            builder.AddContent(8, pending.Content);
            builder.CloseElement();
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "class", "e-btn e-primary");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(true)));
            builder.AddContent(12, "OK");
            builder.CloseElement();
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "class", "e-btn");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(false)));
            builder.AddContent(16, "Cancel");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
