// Stand-in for Syncfusion.Blazor.DropDowns (not served by any registry): dropdown list, combo box,
// auto-complete, multi-select and list box as plain HTML choices over their rows (DataSource or
// data manager, read through Syncfusion.Blazor.Data.DataAccess; a combo box or auto-complete over
// a data manager reads again with the typed text) with the field settings' Text/Value, bound both
// ways and raising their change events; written from the app's callers.
using System.Collections;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.DropDowns
{
    public enum VisualMode { Default, Box, Delimiter, CheckBox }
    /// <summary>The filter type a dropdown names: a value of the one FilterType enum (see Names.cs).</summary>
    public static class FilterType
    {
        public const Grids.FilterType StartsWith = Grids.FilterType.StartsWith;
    }

    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TValue PreviousValue { get; set; }
        public TItem ItemData { get; set; }
        public bool IsInteracted { get; set; }
    }

    public class MultiSelectChangeEventArgs<TValue>
    {
        public TValue Value { get; set; }
        public TValue OldValue { get; set; }
    }

    public class ListBoxChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public IEnumerable<TItem> Items { get; set; }
    }

    /// <summary>What field settings and event children hand to the dropdown they sit in.</summary>
    internal interface IDropDown
    {
        void SetFields(string text, string value);
    }

    /// <summary>Shared parts of the dropdown components: rows, field settings, the bound value and the change event.</summary>
    public abstract class DropDownBase<TValue, TItem> : SfInputBase<TValue>, IDropDown, IDataBound
    {
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool AllowFiltering { get; set; }
        /// <summary>
        /// Has no effect in this stub, where every row read is rendered, unlike Syncfusion, which
        /// renders only the rows in view and loads more as the popup scrolls.
        /// </summary>
        [Parameter] public bool EnableVirtualization { get; set; }
        /// <summary>
        /// Has no effect in this stub, where the placeholder stays a plain placeholder, unlike
        /// Syncfusion, which floats it above the input as a label.
        /// </summary>
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        /// <summary>
        /// PopupHeight and PopupWidth have no effect in this stub, since the choices render inline
        /// with no popup, unlike Syncfusion, which sizes its popup by them.
        /// </summary>
        [Parameter] public string PopupHeight { get; set; }
        [Parameter] public string PopupWidth { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal string TextField { get; set; }
        internal string ValueField { get; set; }
        /// <summary>Raised after the value changed (value, previous value, chosen item), set by the events child.</summary>
        internal Func<TValue, TValue, TItem, Task> Changed { get; set; }

        private SfDataManager manager;
        protected List<TItem> Items { get; private set; } = new();

        public void SetFields(string text, string value)
        {
            if (TextField == text && ValueField == value) return;
            TextField = text;
            ValueField = value;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>Told when the data manager comes and whenever its Url changes: reads again.</summary>
        public void SetDataManager(SfDataManager dataManager)
        {
            manager = dataManager;
            _ = InvokeAsync(async () => { await LoadAsync(); StateHasChanged(); });
        }

        private object loadedSource, loadedQuery;
        private bool loaded;
        private int loads;
        /// <summary>The text typed into a combo box or auto-complete, and how it matches the Text field.</summary>
        private string typed, typedOperator;
        private bool typedIgnoreCase;

        /// <summary>Local rows are read at every render; through a data manager, again when Query is another object.</summary>
        protected override Task OnParametersSetAsync()
        {
            if (loaded && manager != null && ReferenceEquals(loadedSource, DataSource) && ReferenceEquals(loadedQuery, Query)) return Task.CompletedTask;
            loaded = true;
            loadedSource = DataSource;
            loadedQuery = Query;
            return LoadAsync();
        }

        /// <summary>
        /// Reads the rows through DataAccess with the component's query (and the typed text); over a data manager, a
        /// value not among the rows read is read by itself, so that its text shows. Of reads that overlap, the last one shows.
        /// </summary>
        private async Task LoadAsync()
        {
            var load = ++loads;
            var request = DataAccess.Request(Query);
            if (!string.IsNullOrEmpty(typed))
                request.Where.Add(new WhereFilter { Field = TextField ?? ValueField, Operator = typedOperator, value = typed, IgnoreCase = typedIgnoreCase });
            List<TItem> items;
            try
            {
                items = (await DataAccess.ReadAsync(DataSource, manager, request)).Items;
                if (!string.IsNullOrEmpty(manager?.Url) && ValueField != null && Value is { } value && !(value is IEnumerable and not string)
                    && !Equals(value, default(TValue)) && !items.Any(i => IsValue(i, value)))
                {
                    var own = DataAccess.Request(null);
                    own.Where.Add(new WhereFilter { Field = ValueField, Operator = "equal", value = value });
                    items.AddRange((await DataAccess.ReadAsync(DataSource, manager, own)).Items);
                }
            }
            catch (Exception) when (manager != null) { items = new(); }   // an unreachable Url shows no choices
            if (load == loads) Items = items;
        }

        /// <summary>Reads the rows whose Text field matches what the user typed, then applies the query (its Take).</summary>
        protected async Task TypedAsync(string text, string op, bool ignoreCase)
        {
            if (text == typed) return;
            (typed, typedOperator, typedIgnoreCase) = (text, op, ignoreCase);
            await LoadAsync();
            StateHasChanged();
        }

        protected string ItemText(TItem item) => FieldValue.Text(item, TextField ?? ValueField);
        protected object ItemValue(TItem item) => FieldValue.Get(item, ValueField);
        protected static T Convert<T>(object value) => value == null ? default : (T)FieldValue.ConvertTo(value, typeof(T));
        protected bool IsValue(TItem item, object value) => value != null && System.Convert.ToString(ItemValue(item), CultureInfo.InvariantCulture) == System.Convert.ToString(value is TItem entry ? ItemValue(entry) : value, CultureInfo.InvariantCulture);
        protected TItem SelectedItem => Items.FirstOrDefault(i => IsValue(i, Value));

        /// <summary>Sets the value chosen by the user and raises the change event.</summary>
        protected async Task ChooseAsync(TValue value, TItem item)
        {
            var previous = Value;
            await SetValueAsync(value);
            if (Changed != null) await Changed(value, previous, item);
        }

        protected Task ChooseItemAsync(TItem item) => ChooseAsync(item == null ? default : Convert<TValue>(ItemValue(item)), item);

        /// <summary>Renders the children (field settings, events, data manager) with this dropdown cascaded to them.</summary>
        protected void RenderChildren(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<DropDownBase<TValue, TItem>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        /// <summary>An input with a datalist of the item texts; a typed text that names an item chooses it.</summary>
        protected void RenderTextChoice(RenderTreeBuilder builder, string css, Func<string, Task> onText, Func<string, Task> onTyped = null)
        {
            var listId = "dl-" + GetHashCode().ToString(CultureInfo.InvariantCulture);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "id", ID);
            builder.AddAttribute(2, "class", $"e-input form-control {css} {CssClass}");
            builder.AddAttribute(3, "list", listId);
            builder.AddAttribute(4, "placeholder", Placeholder);
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "style", Width == null ? null : $"width:{Width}");
            builder.AddAttribute(7, "value", SelectedItem is { } selected ? ItemText(selected) : Equals(Value, default(TValue)) ? "" : ValueText);
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => onText(e.Value as string)));
            if (onTyped != null) builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => onTyped(e.Value as string)));
            builder.CloseElement();
            builder.OpenElement(10, "datalist");
            builder.AddAttribute(11, "id", listId);
            foreach (var item in Items)
            {
                builder.OpenElement(12, "option");
                builder.AddAttribute(13, "value", ItemText(item));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected TItem ItemByText(string text) => Items.FirstOrDefault(i => string.Equals(ItemText(i), text, StringComparison.CurrentCultureIgnoreCase));
    }

    public class SfDropDownList<TValue, TItem> : DropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Has no effect in this stub, and a dropdown list shows no filter box even with
        /// AllowFiltering, unlike Syncfusion, which shows a filter bar in the popup and matches the
        /// typed text by this type.
        /// </summary>
        [Parameter] public Grids.FilterType FilterType { get; set; }
        [Parameter] public int? Index { get; set; }
        [Parameter] public EventCallback<int?> IndexChanged { get; set; }

        public async Task ClearAsync()
        {
            Index = null;
            await IndexChanged.InvokeAsync(null);
            await ChooseAsync(default, default);
        }

        private async Task OnSelect(string option)
        {
            var index = int.TryParse(option, out var i) && i >= 0 && i < Items.Count ? i : (int?)null;
            Index = index;
            await IndexChanged.InvokeAsync(index);
            await ChooseItemAsync(index == null ? default : Items[index.Value]);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderChildren(builder);
            var selected = Items.FindIndex(i => IsValue(i, Value));
            if (selected < 0 && Index is { } index && (Value == null || Equals(Value, default(TValue)))) selected = index;
            builder.OpenElement(4, "select");
            builder.AddAttribute(5, "id", ID);
            builder.AddAttribute(6, "class", "e-dropdownlist form-control " + CssClass);
            builder.AddAttribute(7, "disabled", !Enabled);
            builder.AddAttribute(8, "style", Width == null ? null : $"width:{Width}");
            builder.AddAttribute(9, "value", selected.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnSelect(e.Value as string)));
            builder.OpenElement(11, "option");
            builder.AddAttribute(12, "value", "-1");
            builder.AddContent(13, Placeholder);
            builder.CloseElement();
            for (var i = 0; i < Items.Count; i++)
            {
                builder.OpenElement(14, "option");
                builder.AddAttribute(15, "value", i.ToString(CultureInfo.InvariantCulture));
                builder.AddAttribute(16, "selected", i == selected);
                builder.AddContent(17, ItemText(Items[i]));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class SfComboBox<TValue, TItem> : DropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Has no effect in this stub, whose filter compares accented letters as they are, unlike
        /// Syncfusion, which drops diacritics when matching.
        /// </summary>
        [Parameter] public bool IgnoreAccent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderChildren(builder);
            RenderTextChoice(builder, "e-combobox", text => ChooseItemAsync(ItemByText(text)),
                AllowFiltering ? text => TypedAsync(text, "startswith", true) : null);
        }
    }

    public class SfAutoComplete<TValue, TItem> : DropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Has no effect in this stub, unlike Syncfusion, which completes the first matching item
        /// inline in the input while the user types.
        /// </summary>
        [Parameter] public bool Autofill { get; set; }
        [Parameter] public bool IgnoreCase { get; set; } = true;
        [Parameter] public int? Index { get; set; }
        [Parameter] public EventCallback<int?> IndexChanged { get; set; }
        [Parameter] public TItem Item { get; set; }
        [Parameter] public EventCallback<TItem> ItemChanged { get; set; }

        /// <summary>A typed text that names an item chooses it; any other text is the value itself.</summary>
        private async Task OnText(string text)
        {
            var item = ItemByText(text);
            var index = item == null ? (int?)null : Items.IndexOf(item);
            Index = index;
            Item = item;
            await IndexChanged.InvokeAsync(index);
            await ItemChanged.InvokeAsync(item);
            if (item != null) await ChooseItemAsync(item);
            else await ChooseAsync(typeof(TValue) == typeof(string) ? (TValue)(object)text : default, default);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderChildren(builder);
            RenderTextChoice(builder, "e-autocomplete", OnText, text => TypedAsync(text, "contains", IgnoreCase));
        }
    }

    /// <summary>A list of check boxes; the value is a list or array of the items or of their Value field.</summary>
    public abstract class MultiChoiceBase<TValue, TItem> : DropDownBase<TValue, TItem>
    {
        [Parameter] public string FilterBarPlaceholder { get; set; }

        /// <summary>The value's element type, or null when the value is a single item (list box).</summary>
        private static Type Element => FieldValue.ElementType(typeof(TValue));

        private object Key(TItem item) => Element.IsAssignableFrom(typeof(TItem)) ? item : FieldValue.ConvertTo(ItemValue(item), Element);

        protected bool IsSelected(TItem item)
            => Element == null ? IsValue(item, Value) : Value is IEnumerable selected && selected.Cast<object>().Any(entry => IsValue(item, entry));

        protected async Task Toggle(TItem item, bool on)
        {
            var previous = Value;
            if (Element == null)
            {
                await ChooseItemAsync(on ? item : default);
                return;
            }
            var keys = Items.Where(i => Equals(i, item) ? on : IsSelected(i)).Select(Key).ToList();
            IList value = typeof(TValue).IsArray ? Array.CreateInstance(Element, keys.Count) : (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Element));
            for (var i = 0; i < keys.Count; i++)
            {
                if (value.IsFixedSize) value[i] = keys[i];
                else value.Add(keys[i]);
            }
            await SetValueAsync((TValue)value);
            if (Changed != null) await Changed(Value, previous, item);
        }

        protected void RenderChoices(RenderTreeBuilder builder, string css)
        {
            RenderChildren(builder);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", $"{css} {CssClass}");
            builder.AddAttribute(6, "id", ID);
            builder.AddAttribute(7, "title", Placeholder ?? FilterBarPlaceholder);
            builder.AddAttribute(8, "style", Width == null ? null : $"width:{Width}");
            foreach (var item in Items)
            {
                builder.OpenElement(9, "label");
                builder.AddAttribute(10, "class", "e-list-item d-block");
                builder.OpenElement(11, "input");
                builder.AddAttribute(12, "type", Element == null ? "radio" : "checkbox");
                builder.AddAttribute(13, "checked", IsSelected(item));
                builder.AddAttribute(14, "disabled", !Enabled);
                builder.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Toggle(item, e.Value is true || "true".Equals(e.Value as string, StringComparison.OrdinalIgnoreCase) || "on".Equals(e.Value as string))));
                builder.CloseElement();
                builder.AddContent(16, " " + ItemText(item));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class SfMultiSelect<TValue, TItem> : MultiChoiceBase<TValue, TItem>
    {
        /// <summary>
        /// Has no effect in this stub, which always renders a check box per item, unlike
        /// Syncfusion, which shows chips, delimited text or a check box popup by mode.
        /// </summary>
        [Parameter] public VisualMode Mode { get; set; }
        /// <summary>
        /// Has no effect in this stub, whose value is lost on reload, unlike Syncfusion, which
        /// keeps it in the browser's local storage.
        /// </summary>
        [Parameter] public bool EnablePersistence { get; set; }
        /// <summary>
        /// Has no effect in this stub, unlike Syncfusion, which adds a select-all check box in
        /// check box mode.
        /// </summary>
        [Parameter] public bool ShowSelectAll { get; set; }
        [Parameter] public bool AllowCustomValue { get; set; }
        [Parameter] public bool EnableChangeOnBlur { get; set; }
        [Parameter] public bool EnableGroupCheckBox { get; set; }
        [Parameter] public bool EnableSelectionOrder { get; set; }
        [Parameter] public bool ShowDropDownIcon { get; set; }
        /// <summary>
        /// Has no effect in this stub, where any number of items can be checked, unlike Syncfusion,
        /// which stops further selection once this count is reached.
        /// </summary>
        [Parameter] public int MaximumSelectionLength { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderChoices(builder, "e-multiselect");
    }

    public class SfListBox<TValue, TItem> : MultiChoiceBase<TValue, TItem>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderChoices(builder, "e-listbox");
    }

    /// <summary>Hands the Text and Value field names to the dropdown it sits in.</summary>
    public abstract class FieldSettingsBase : ComponentBase
    {
        [CascadingParameter] private IComponent Parent { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }

        protected override void OnParametersSet() => (Parent as IDropDown)?.SetFields(Text, Value);
    }

    public class DropDownListFieldSettings : FieldSettingsBase { }
    public class ComboBoxFieldSettings : FieldSettingsBase { }
    public class AutoCompleteFieldSettings : FieldSettingsBase { }
    public class ListBoxFieldSettings : FieldSettingsBase { }

    public class MultiSelectFieldSettings : FieldSettingsBase
    {
        /// <summary>
        /// Has no effect in this stub, which lists items flat, unlike Syncfusion, which groups them
        /// under headers by this field.
        /// </summary>
        [Parameter] public string GroupBy { get; set; }
    }

    /// <summary>Hands a change handler to the dropdown it sits in.</summary>
    public abstract class DropDownEventsBase<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] private DropDownBase<TValue, TItem> Parent { get; set; }

        protected abstract Task OnChanged(TValue value, TValue previous, TItem item);

        protected override void OnInitialized()
        {
            if (Parent != null) Parent.Changed = OnChanged;
        }
    }

    public class DropDownListEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        protected override Task OnChanged(TValue value, TValue previous, TItem item)
            => ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value, PreviousValue = previous, ItemData = item, IsInteracted = true });
    }

    public class AutoCompleteEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        protected override Task OnChanged(TValue value, TValue previous, TItem item)
            => ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value, PreviousValue = previous, ItemData = item, IsInteracted = true });
    }

    public class MultiSelectEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<MultiSelectChangeEventArgs<TValue>> ValueChange { get; set; }
        protected override Task OnChanged(TValue value, TValue previous, TItem item)
            => ValueChange.InvokeAsync(new MultiSelectChangeEventArgs<TValue> { Value = value, OldValue = previous });
    }

    public class ListBoxEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<ListBoxChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        protected override Task OnChanged(TValue value, TValue previous, TItem item)
            => ValueChange.InvokeAsync(new ListBoxChangeEventArgs<TValue, TItem> { Value = value, Items = item == null ? Array.Empty<TItem>() : new[] { item } });
    }
}
