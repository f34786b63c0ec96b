// Stand-in for Syncfusion.Blazor.Buttons (not served by any registry): a button, and check box,
// radio button and switch as HTML inputs bound both ways through Checked; written from the app's
// callers.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons
{
    public class SfButton : ComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "e-btn btn " + CssClass);
            builder.AddAttribute(3, "style", Style);
            builder.AddAttribute(4, "disabled", Disabled);
            builder.AddAttribute(5, "onclick", OnClick);
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>Shared base of the inputs bound with @bind-Checked.</summary>
    public abstract class CheckedBase<TChecked> : ComponentBase
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
        [Parameter] public string Label { get; set; }

        protected async Task SetCheckedAsync(TChecked value)
        {
            Checked = value;
            await CheckedChanged.InvokeAsync(value);
            if (EditContext != null && CheckedExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(CheckedExpression));
        }

        protected static TChecked From(object value) => value == null ? default : (TChecked)FieldValue.ConvertTo(value, typeof(TChecked));

        protected void RenderInput(RenderTreeBuilder builder, string type, string css, string name, bool isChecked, bool disabled, Func<ChangeEventArgs, Task> onChange)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", css);
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", type);
            builder.AddAttribute(4, "name", name);
            builder.AddAttribute(5, "checked", isChecked);
            builder.AddAttribute(6, "disabled", disabled);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create(this, onChange));
            builder.CloseElement();
            builder.AddContent(8, Label == null ? null : " " + Label);
            builder.CloseElement();
        }
    }

    public class SfCheckBox<TChecked> : CheckedBase<TChecked>
    {
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string Value { get; set; }

        /// <summary>
        /// Value goes into the input's name attribute and no value attribute is written;
        /// Syncfusion's SfCheckBox takes Name and Value as separate parameters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderInput(builder, "checkbox", "e-checkbox-wrapper", Value, Checked is true, Disabled, e => SetCheckedAsync(From(e.Value is true)));
    }

    public class SfSwitch<TChecked> : CheckedBase<TChecked>
    {
        /// <summary>
        /// The switch is a plain check box that is never disabled; Syncfusion's SfSwitch has a
        /// Disabled parameter and draws a sliding toggle.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderInput(builder, "checkbox", "e-switch-wrapper", null, Checked is true, false, e => SetCheckedAsync(From(e.Value is true)));
    }

    /// <summary>Checked when the bound value equals its Value; choosing it sets the bound value to Value.</summary>
    public class SfRadioButton<TChecked> : CheckedBase<TChecked>
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public string Value { get; set; }

        /// <summary>
        /// The radio input is never disabled here, unlike Syncfusion's SfRadioButton, which takes a
        /// Disabled parameter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderInput(builder, "radio", "e-radio-wrapper", Name,
                string.Equals(Convert.ToString(Checked, CultureInfo.InvariantCulture), Value, StringComparison.OrdinalIgnoreCase), false,
                _ => SetCheckedAsync(From(Value)));
    }
}
