// Stand-in for Syncfusion.Blazor.Calendars (not served by any registry): a date input bound
// both ways, written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Calendars
{
    public class SfDatePicker<TValue> : ComponentBase
    {
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public string Placeholder { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "date");
            builder.AddAttribute(2, "placeholder", Placeholder);
            builder.AddAttribute(3, "value", BindConverter.FormatValue(Value as DateTime?, "yyyy-MM-dd"));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                Value = DateTime.TryParse(e.Value as string, out var date) ? (TValue)FieldValue.ConvertTo(date, typeof(TValue)) : default;
                await ValueChanged.InvokeAsync(Value);
            }));
            builder.CloseElement();
        }
    }
}
