// Stand-in for Syncfusion.Blazor (not served by any registry): the shared enums and helpers
// that the app's files name, written from their callers.
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Syncfusion.Blazor
{
    /// <summary>The data manager adaptors the app names.</summary>
    public enum Adaptors { JsonAdaptor, UrlAdaptor, ODataAdaptor, ODataV4Adaptor, WebApiAdaptor, RemoteSaveAdaptor, CustomAdaptor, GraphQLAdaptor }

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

        public static object ConvertTo(object value, Type type)
        {
            if (value == null) return null;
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
