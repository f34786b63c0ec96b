// Stand-in for the remote adaptors of Syncfusion.Blazor.Data (ODataV4Adaptor, ODataAdaptor, WebApiAdaptor and
// UrlAdaptor alike; not served by any registry): a data manager's Url is read with OData v4 query options
// ($count=true, $skip, $top, $filter, $orderby, $select and the query's own parameters) and saved with POST url,
// PUT/PATCH url(key) and DELETE url(key), each request carrying the data manager's Headers, through the HttpClient
// of the app's services. Rows go both ways as JSON with the model's property names as written.
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Data
{
    internal static class Remote
    {
        private static readonly JsonSerializerOptions Json = new()
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
        };

        /// <summary>GET url?$count=true&amp;$skip&amp;$top&amp;$filter&amp;$orderby&amp;$select&amp;params: one page and the count of all that match.</summary>
        public static async Task<DataResult<T>> ReadAsync<T>(SfDataManager manager, DataManagerRequest request)
        {
            var options = new List<string> { "$count=true" };
            if (request.Skip > 0) options.Add("$skip=" + request.Skip.ToString(CultureInfo.InvariantCulture));
            if (request.Take > 0) options.Add("$top=" + request.Take.ToString(CultureInfo.InvariantCulture));
            if (Filter(typeof(T), request.Where, "and") is { } filter) options.Add("$filter=" + Uri.EscapeDataString(filter));
            if (request.Sorted.Count > 0)
                options.Add("$orderby=" + Uri.EscapeDataString(string.Join(",", request.Sorted.Select(s =>
                    Path(s.Name) + (string.Equals(s.Direction, "Descending", StringComparison.OrdinalIgnoreCase) ? " desc" : "")))));
            if (request.Select?.Count > 0) options.Add("$select=" + Uri.EscapeDataString(string.Join(",", request.Select.Select(Path))));
            foreach (var (key, value) in request.Params)
                options.Add(Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value is string s ? s : Literal(value).Trim('\'')));
            var url = manager.Url + (manager.Url.Contains('?') ? "&" : "?") + string.Join("&", options);

            var text = await SendAsync(manager, HttpMethod.Get, url, null);
            var root = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
            var body = root as JsonObject;
            var rows = root as JsonArray ?? body?["value"] ?? body?["Items"] ?? body?["result"];
            var items = rows?.Deserialize<List<T>>(Json) ?? new List<T>();
            var count = body?["@odata.count"] ?? body?["Count"] ?? body?["count"];
            return new DataResult<T> { Items = items, Count = count == null ? items.Count : count.GetValue<int>() };
        }

        /// <summary>POST url (key null) or PUT/PATCH/DELETE url(key); a failure throws with the server's body as the inner message.</summary>
        public static Task SaveAsync(SfDataManager manager, HttpMethod method, object key, object row)
        {
            var url = manager.Url;
            if (method != HttpMethod.Post)
            {
                var query = url.IndexOf('?');
                var path = query < 0 ? url : url[..query];
                url = path + "(" + Uri.EscapeDataString(Literal(key)).Replace("%27", "'") + ")" + (query < 0 ? "" : url[query..]);
            }
            return SendAsync(manager, method, url, row);
        }

        private static async Task<string> SendAsync(SfDataManager manager, HttpMethod method, string url, object row)
        {
            // As with the real data manager, the request is composed once the caller's synchronous work is done (a grid whose Url
            // is set just before its Headers reads with both).
            await Task.Yield();
            var http = manager.Http ?? throw new InvalidOperationException("The data manager needs an HttpClient among the app's services.");
            using var request = new HttpRequestMessage(method, url);
            foreach (var (name, value) in manager.Headers ?? new Dictionary<string, string>()) request.Headers.TryAddWithoutValidation(name, value);
            if (row != null) request.Content = new StringContent(JsonSerializer.Serialize(row, row.GetType(), Json), Encoding.UTF8, "application/json");
            using var response = await http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).",
                    new Exception(text), response.StatusCode);
            return text;
        }

        /// <summary>The OData v4 $filter of the filters joined with "and"/"or"; null when there is none.</summary>
        public static string Filter(Type type, IEnumerable<WhereFilter> filters, string join)
        {
            var parts = (filters ?? Enumerable.Empty<WhereFilter>()).Select(f => Predicate(type, f)).Where(p => !string.IsNullOrEmpty(p)).ToList();
            return parts.Count switch { 0 => null, 1 => parts[0], _ => string.Join($" {join} ", parts.Select(p => $"({p})")) };
        }

        private static string Predicate(Type type, WhereFilter f)
        {
            if (f.IsComplex || f.predicates?.Count > 0)
                return Filter(type, f.predicates, string.Equals(f.Condition, "or", StringComparison.OrdinalIgnoreCase) ? "or" : "and");
            var op = (f.Operator ?? "equal").ToLowerInvariant();
            var path = Path(f.Field);
            if (op is "in" or "notin" && f.value is IEnumerable list and not string)
                return Filter(type, list.Cast<object>().Select(v => new WhereFilter { Field = f.Field, Operator = op == "in" ? "equal" : "notequal", value = v, IgnoreCase = f.IgnoreCase }),
                    op == "in" ? "or" : "and");
            switch (op)
            {
                case "isnull": return $"{path} eq null";
                case "isnotnull": return $"{path} ne null";
                case "isempty": return $"{path} eq ''";
                case "isnotempty": return $"{path} ne ''";
            }
            var fieldType = FieldValue.FieldType(type, f.Field);
            var isString = fieldType == null || fieldType == typeof(string);
            var text = op is "contains" or "notcontains" or "like" or "startswith" or "endswith";
            object value = text ? Convert.ToString(f.value, CultureInfo.InvariantCulture) : f.value;
            if (!text && fieldType != null && value != null)
            {
                try { value = FieldValue.ConvertTo(value, fieldType); }
                catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException) { }
            }
            var lower = f.IgnoreCase && isString && value is string;
            var field = lower ? $"tolower({path})" : path;
            var literal = Literal(lower ? ((string)value).ToLowerInvariant() : value);
            return op switch
            {
                "contains" or "like" => $"contains({field},{literal})",
                "notcontains" => $"not contains({field},{literal})",
                "startswith" => $"startswith({field},{literal})",
                "endswith" => $"endswith({field},{literal})",
                "notequal" => $"{field} ne {literal}",
                "greaterthan" => $"{field} gt {literal}",
                "greaterthanorequal" => $"{field} ge {literal}",
                "lessthan" => $"{field} lt {literal}",
                "lessthanorequal" => $"{field} le {literal}",
                _ => $"{field} eq {literal}",
            };
        }

        /// <summary>A field as an OData property path: "SalesItem.uid" is SalesItem/uid.</summary>
        private static string Path(string field) => (field ?? "").Replace('.', '/');

        /// <summary>An OData v4 literal: 'text' (quotes doubled), Guids, numbers and booleans bare, dates ISO (UTC), null.</summary>
        public static string Literal(object value) => value switch
        {
            null => "null",
            string s => "'" + s.Replace("'", "''") + "'",
            bool b => b ? "true" : "false",
            Guid g => g.ToString(),
            DateTime d => (d.Kind == DateTimeKind.Utc ? d : d.ToUniversalTime()).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture),
            DateTimeOffset d => d.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture),
            DateOnly d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            Enum e => $"{e.GetType().FullName?.Replace('+', '.')}'{e}'",
            IFormattable n => n.ToString(null, CultureInfo.InvariantCulture),
            _ => Literal(value.ToString()),
        };
    }
}
