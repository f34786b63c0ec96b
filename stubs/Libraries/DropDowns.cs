// Stand-in for Syncfusion.Blazor.DropDowns (not served by any registry): choices over a
// DataSource with the field settings' Text/Value, written from the app's callers.
using System.Collections;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.DropDowns
{
    public enum VisualMode { Default, Box, Delimiter, CheckBox }

    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TValue PreviousValue { get; set; }
        public TItem ItemData { get; set; }
        public bool IsInteracted { get; set; }
    }

    /// <summary>Shared parts of the dropdown components: data, field settings and the bound value.</summary>
    public abstract class DropDownBase<TValue, TItem> : ComponentBase
    {
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal string TextField { get; set; }
        internal string ValueField { get; set; }

        internal void SetFields(string text, string value)
        {
            TextField = text;
            ValueField = value;
            InvokeAsync(StateHasChanged);
        }

        protected IEnumerable<TItem> Items => DataSource ?? Enumerable.Empty<TItem>();
        protected string ItemText(TItem item) => FieldValue.Text(item, TextField ?? ValueField);
        protected object ItemValue(TItem item) => FieldValue.Get(item, ValueField);

        protected void RenderFields(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<CascadingValue<DropDownBase<TValue, TItem>>>(sequence);
            builder.AddAttribute(sequence + 1, "Value", this);
            builder.AddAttribute(sequence + 2, "IsFixed", true);
            builder.AddAttribute(sequence + 3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class SfMultiSelect<TValue, TItem> : DropDownBase<TValue, TItem>
    {
        [Parameter] public VisualMode Mode { get; set; }
        [Parameter] public bool EnableVirtualization { get; set; }
        [Parameter] public bool EnablePersistence { get; set; }
        [Parameter] public bool ShowSelectAll { get; set; }

        /// <summary>The list's elements are the items themselves, or the values of their Value field.</summary>
        private Type Element => FieldValue.ElementType(typeof(TValue));

        private object Key(TItem item) => Element != null && Element.IsAssignableFrom(typeof(TItem)) ? item : FieldValue.ConvertTo(ItemValue(item), Element ?? typeof(object));

        private bool IsSelected(TItem item)
        {
            if (Value is not IEnumerable selected) return false;
            var value = Convert.ToString(ItemValue(item));
            foreach (var entry in selected)
            {
                var entryValue = entry is TItem entryItem ? ItemValue(entryItem) : entry;
                if (Convert.ToString(entryValue) == value) return true;
            }
            return false;
        }

        private async Task Toggle(TItem item, bool on)
        {
            var keys = Items.Where(i => i.Equals(item) ? on : IsSelected(i)).Select(Key).ToList();
            object value;
            if (typeof(TValue).IsArray)
            {
                var array = Array.CreateInstance(Element, keys.Count);
                for (var i = 0; i < keys.Count; i++) array.SetValue(keys[i], i);
                value = array;
            }
            else
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Element));
                foreach (var key in keys) list.Add(key);
                value = list;
            }
            Value = (TValue)value;
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFields(builder, 0);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-multiselect " + CssClass);
            builder.AddAttribute(6, "id", ID);
            builder.AddAttribute(7, "title", Placeholder);
            foreach (var item in Items)
            {
                builder.OpenElement(8, "label");
                builder.AddAttribute(9, "class", "e-list-item d-block");
                builder.OpenElement(10, "input");
                builder.AddAttribute(11, "type", "checkbox");
                builder.AddAttribute(12, "checked", IsSelected(item));
                builder.AddAttribute(13, "disabled", !Enabled);
                builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Toggle(item, e.Value is true || "true".Equals(e.Value as string, StringComparison.OrdinalIgnoreCase))));
                builder.CloseElement();
                builder.AddContent(15, " " + ItemText(item));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class MultiSelectFieldSettings : ComponentBase
    {
        [CascadingParameter] public IComponent Parent { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string GroupBy { get; set; }

        protected override void OnParametersSet() => FieldSettings.Apply(Parent, Text, Value);
    }

    internal static class FieldSettings
    {
        /// <summary>Hands the field names to whichever dropdown cascaded itself.</summary>
        public static void Apply(object parent, string text, string value)
        {
            var method = parent?.GetType().GetMethod("SetFields", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            method?.Invoke(parent, new object[] { text, value });
        }
    }
}
