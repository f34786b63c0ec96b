// Stand-in for Syncfusion.Blazor.Lists (not served by any registry): a list view rendering its
// DataSource as a plain list, written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Lists
{
    public class SfListView<TValue> : ComponentBase
    {
        [Parameter] public List<TValue> DataSource { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal string TextField { get; set; }

        internal void SetFields(string text)
        {
            if (TextField == text) return;
            TextField = text;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>The item's Text field, or the item itself (a list of strings or Guids).</summary>
        private string Text(TValue item) => FieldValue.Get(item, TextField) is { } value && !ReferenceEquals(value, item) ? value.ToString() : item?.ToString();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfListView<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "ul");
            builder.AddAttribute(5, "class", "e-listview e-list-parent");
            foreach (var item in DataSource ?? new List<TValue>())
            {
                builder.OpenElement(6, "li");
                builder.AddAttribute(7, "class", "e-list-item");
                builder.AddContent(8, Text(item));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class ListViewFieldSettings<TValue> : ComponentBase
    {
        [CascadingParameter] private SfListView<TValue> ListView { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Text { get; set; }
        /// <summary>
        /// Only Text reaches the list view here; Id is ignored, unlike Syncfusion, whose field
        /// settings map the Id field as well.
        /// </summary>
        protected override void OnParametersSet() => ListView?.SetFields(Text);
    }
}
