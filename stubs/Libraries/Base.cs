// Stand-in for Syncfusion.Blazor (not served by any registry): the shared enums, the base of the
// bound inputs and the helpers that the app's files name, written from their callers.
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Syncfusion.Blazor
{
    /// <summary>The data manager adaptors the app names.</summary>
    public enum Adaptors { JsonAdaptor, UrlAdaptor, ODataAdaptor, ODataV4Adaptor, WebApiAdaptor, RemoteSaveAdaptor, CustomAdaptor, GraphQLAdaptor }

    /// <summary>Filter operators of a column's FilterSettings; (Operator)5, which the app casts, is Contains.</summary>
    public enum Operator { None, Equal, NotEqual, StartsWith, EndsWith, Contains, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual }

    /// <summary>
    /// Shared base of the inputs bound with @bind-Value: sets the value, raises ValueChanged and tells
    /// a surrounding EditForm that the field changed.
    /// </summary>
    public abstract class SfInputBase<TValue> : ComponentBase
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        /// <summary>The value as the text of an HTML input.</summary>
        protected string ValueText => Value == null ? "" : Convert.ToString(BindConverter.FormatValue(Value), CultureInfo.InvariantCulture);

        protected async Task SetValueAsync(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (EditContext != null && ValueExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }

        /// <summary>Sets the value from the text of an HTML input, when it converts.</summary>
        protected Task SetValueTextAsync(string text)
        {
            if (string.IsNullOrEmpty(text)) return SetValueAsync(default);
            return BindConverter.TryConvertTo<TValue>(text, CultureInfo.InvariantCulture, out var value) ? SetValueAsync(value) : Task.CompletedTask;
        }
    }

    /// <summary>Reads and converts the field values that field settings and columns name.</summary>
    public static class FieldValue
    {
        public static object Get(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return item;
            object current = item;
            foreach (var part in field.Split('.'))
            {
                if (current == null) return null;
                if (current is IDictionary<string, object> dict)
                {
                    current = dict.TryGetValue(part, out var v) ? v : null;
                    continue;
                }
                var prop = current.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                current = prop?.GetValue(current);
            }
            return current;
        }

        public static string Text(object item, string field) => Convert.ToString(Get(item, field), CultureInfo.CurrentCulture);

        public static void Set(object item, string field, object value)
        {
            if (item == null || string.IsNullOrEmpty(field)) return;
            var parts = field.Split('.');
            var owner = parts.Length > 1 ? Get(item, string.Join('.', parts[..^1])) : item;
            var prop = owner?.GetType().GetProperty(parts[^1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (prop?.CanWrite == true) prop.SetValue(owner, ConvertTo(value, prop.PropertyType));
        }

        /// <summary>The type of the property that a field names on a type, or null.</summary>
        public static Type FieldType(Type type, string field)
        {
            foreach (var part in (field ?? "").Split('.'))
            {
                var prop = type?.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (prop == null) return null;
                type = prop.PropertyType;
            }
            return type;
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null || (value is string text && text.Length == 0 && type != typeof(string))) return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(Guid)) return Guid.Parse(value.ToString());
            if (target.IsEnum) return Enum.Parse(target, value.ToString(), true);
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>The element type of a list or array type, or null.</summary>
        public static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string)) return type.GetGenericArguments()[0];
            return null;
        }
    }
}
