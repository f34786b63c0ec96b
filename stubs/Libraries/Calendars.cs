// Stand-in for Syncfusion.Blazor.Calendars (not served by any registry): date and date-range
// inputs bound both ways, raising their change events; written from the app's callers.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Calendars
{
    public class ChangedEventArgs<TValue>
    {
        public TValue Value { get; set; }
    }

    public class RangePickerEventArgs<TValue>
    {
        public TValue StartDate { get; set; }
        public TValue EndDate { get; set; }
    }

    internal static class DateInput
    {
        public static string Text(object value) => value is DateTime date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;

        public static TValue Parse<TValue>(string text)
            => DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? (TValue)FieldValue.ConvertTo(date, typeof(TValue)) : default;

        /// <summary>An HTML date input showing a value and reporting the chosen date.</summary>
        public static void Render(RenderTreeBuilder builder, object receiver, string css, string placeholder, DateTime? min, bool enabled, object value, Func<string, Task> onChange)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "date");
            builder.AddAttribute(2, "class", css + " e-input form-control");
            builder.AddAttribute(3, "placeholder", placeholder);
            // Browsers show no placeholder in a date input, so the placeholder is also set as the
            // tooltip; Syncfusion shows it as text in the empty box.
            builder.AddAttribute(4, "title", placeholder);
            // A value before Min stays as it is and does not stop its form (as in Syncfusion): then no native min, which would.
            builder.AddAttribute(5, "min", value is DateTime shown && shown.Date < min?.Date ? null : Text(min));
            builder.AddAttribute(6, "disabled", !enabled);
            builder.AddAttribute(7, "value", Text(value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(receiver, e => onChange(e.Value as string)));
            builder.CloseElement();
        }
    }

    public class SfDatePicker<TValue> : SfInputBase<TValue>
    {
        [Parameter] public string Placeholder { get; set; }
        /// <summary>
        /// Format is accepted but ignored, so the browser's date input shows dates its own way;
        /// Syncfusion's picker displays them in this format.
        /// </summary>
        [Parameter] public string Format { get; set; }
        [Parameter] public DateTime? Min { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal DatePickerEvents<TValue> Events { get; set; }

        private async Task OnChange(string text)
        {
            await SetValueAsync(DateInput.Parse<TValue>(text));
            if (Events?.ValueChange.HasDelegate == true) await Events.ValueChange.InvokeAsync(new ChangedEventArgs<TValue> { Value = Value });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfDatePicker<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            DateInput.Render(builder, this, "e-datepicker", Placeholder, Min, Enabled, Value, OnChange);
        }
    }

    public class DatePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfDatePicker<TValue> Picker { get; set; }
        [Parameter] public EventCallback<ChangedEventArgs<TValue>> ValueChange { get; set; }
        protected override void OnParametersSet() { if (Picker != null) Picker.Events = this; }
    }

    /// <summary>Two date inputs, from and to.</summary>
    public class SfDateRangePicker<TValue> : ComponentBase
    {
        [Parameter] public TValue StartDate { get; set; }
        [Parameter] public EventCallback<TValue> StartDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> StartDateExpression { get; set; }
        [Parameter] public TValue EndDate { get; set; }
        [Parameter] public EventCallback<TValue> EndDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> EndDateExpression { get; set; }
        [Parameter] public DateTime? Min { get; set; }
        [Parameter] public string Placeholder { get; set; }
        /// <summary>
        /// ShowClearButton has no effect in this stub; Syncfusion draws a clear icon when it is
        /// true.
        /// </summary>
        [Parameter] public bool ShowClearButton { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal DateRangePickerEvents<TValue> Events { get; set; }

        private async Task OnChange(bool start, string text)
        {
            var value = DateInput.Parse<TValue>(text);
            if (start) { StartDate = value; await StartDateChanged.InvokeAsync(value); }
            else { EndDate = value; await EndDateChanged.InvokeAsync(value); }
            // RangeSelected fires after either input changes, so picking both dates raises it
            // twice, the first time with the other end as it was; Syncfusion raises it once a
            // range is chosen in its single popup.
            if (Events?.RangeSelected.HasDelegate == true)
                await Events.RangeSelected.InvokeAsync(new RangePickerEventArgs<TValue> { StartDate = StartDate, EndDate = EndDate });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfDateRangePicker<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-daterangepicker d-flex");
            DateInput.Render(builder, this, "e-start-date", Placeholder, Min, true, StartDate, text => OnChange(true, text));
            DateInput.Render(builder, this, "e-end-date", Placeholder, Min, true, EndDate, text => OnChange(false, text));
            builder.CloseElement();
        }
    }

    public class DateRangePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfDateRangePicker<TValue> Picker { get; set; }
        [Parameter] public EventCallback<RangePickerEventArgs<TValue>> RangeSelected { get; set; }
        protected override void OnParametersSet() { if (Picker != null) Picker.Events = this; }
    }
}
