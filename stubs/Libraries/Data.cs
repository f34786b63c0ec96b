// Stand-in for Syncfusion.Blazor.Data (not served by any registry): the query, the data manager
// that the app's grids and dropdowns name, and the one place where they get and save their rows
// (a DataSource here, a data manager's Url through DataRemote.cs), written from their callers.
using System.Collections;
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Data
{
    public class WhereFilter
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public object value { get; set; }
        public bool IgnoreCase { get; set; }
        public bool IgnoreAccent { get; set; }
        public string Condition { get; set; }
        public bool IsComplex { get; set; }
        public List<WhereFilter> predicates { get; set; }
    }

    public class Sort
    {
        public string Name { get; set; }
        public string Direction { get; set; }
    }

    /// <summary>The request that a query describes.</summary>
    public class DataManagerRequest
    {
        public List<WhereFilter> Where { get; set; } = new();
        public List<Sort> Sorted { get; set; } = new();
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequiresCounts { get; set; }
        public List<string> Select { get; set; }
        public IDictionary<string, object> Params { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A chain of filters, sorts and parameters added to a data request.</summary>
    public class Query
    {
        public DataManagerRequest Queries { get; set; } = new();

        public Query Where(string field, string op, object value) => Where(field, op, value, false, false);
        public Query Where(string field, string op, object value, bool ignoreCase) => Where(field, op, value, ignoreCase, false);
        public Query Where(string field, string op, object value, bool ignoreCase, bool ignoreAccent)
        {
            Queries.Where.Add(new WhereFilter { Field = field, Operator = op, value = value, IgnoreCase = ignoreCase, IgnoreAccent = ignoreAccent });
            return this;
        }
        public Query Where(List<WhereFilter> predicates)
        {
            Queries.Where.AddRange(predicates);
            return this;
        }
        public Query Sort(string field, string direction)
        {
            Queries.Sorted.Add(new Sort { Name = field, Direction = direction });
            return this;
        }
        public Query Take(int count) { Queries.Take = count; return this; }
        public Query Skip(int count) { Queries.Skip = count; return this; }
        public Query Select(List<string> fields) { Queries.Select = fields; return this; }
        public Query RequiresCount() { Queries.RequiresCounts = true; return this; }
        public Query AddParams(string key, object value) { Queries.Params[key] = value; return this; }

        /// <summary>Whether two queries ask for the same rows: a query written anew at each render is the same query.</summary>
        public static bool Same(Query a, Query b) => ReferenceEquals(a, b)
            || a != null && b != null && System.Text.Json.JsonSerializer.Serialize(a.Queries) == System.Text.Json.JsonSerializer.Serialize(b.Queries);
    }

    public class RemoteOptions
    {
        public string Url { get; set; }
        public HttpMethod UpdateType { get; set; } = HttpMethod.Patch;
    }

    /// <summary>How a data manager talks to its URL.</summary>
    public class DataAdaptor
    {
        public RemoteOptions Options { get; set; } = new();
    }

    public class ODataAdaptor : DataAdaptor { }
    public class ODataV4Adaptor : ODataAdaptor { }
    public class UrlAdaptor : DataAdaptor { }
    public class WebApiAdaptor : ODataAdaptor { }

    /// <summary>Names the URL, adaptor and headers that its parent component reads data with.</summary>
    public class SfDataManager : ComponentBase
    {
        [Inject] private IServiceProvider Services { get; set; }
        [CascadingParameter] public IComponent Parent { get; set; }
        [Parameter] public string Url { get; set; }
        [Parameter] public Adaptors Adaptor { get; set; }
        [Parameter] public IDictionary<string, string> Headers { get; set; }
        [Parameter] public bool CrossDomain { get; set; }

        public DataAdaptor DataAdaptor { get; private set; }
        /// <summary>The app's HttpClient (null when none is registered).</summary>
        internal HttpClient Http => Services?.GetService(typeof(HttpClient)) as HttpClient;

        private bool told;
        private string toldUrl, toldHeaders;

        /// <summary>Tells its parent about itself the first time and whenever its Url or its Headers' content changes (a header
        /// the page adds after setting the Url); the parent reads again.</summary>
        protected override void OnParametersSet()
        {
            var headers = string.Join("\n", (Headers ?? new Dictionary<string, string>()).Select(h => h.Key + ":" + h.Value));
            if (DataAdaptor == null)
            {
                DataAdaptor = Adaptor switch
                {
                    Adaptors.ODataV4Adaptor => new ODataV4Adaptor(),
                    Adaptors.ODataAdaptor => new ODataAdaptor(),
                    Adaptors.WebApiAdaptor => new WebApiAdaptor(),
                    _ => new UrlAdaptor(),
                };
            }
            DataAdaptor.Options.Url = Url;
            if (told && toldUrl == Url && toldHeaders == headers) return;
            told = true;
            toldUrl = Url;
            toldHeaders = headers;
            (Parent as IDataBound)?.SetDataManager(this);
        }
    }

    /// <summary>A component that reads its rows through a data manager; told again (and reads again) when its Url changes.</summary>
    public interface IDataBound
    {
        void SetDataManager(SfDataManager manager);
    }

    /// <summary>One page of rows and the count of all rows that match.</summary>
    internal sealed class DataResult<T>
    {
        public List<T> Items { get; init; } = new();
        public int Count { get; init; }
    }

    /// <summary>
    /// The one place where a grid, a dropdown or a list gets and saves its rows: from its DataSource, or,
    /// when its data manager has a Url, from that Url (see DataRemote.cs).
    /// </summary>
    internal static class DataAccess
    {
        private static bool IsRemote(SfDataManager manager) => !string.IsNullOrEmpty(manager?.Url);

        /// <summary>A request with everything a query holds: filters, sorts, skip/take, select and parameters.</summary>
        public static DataManagerRequest Request(Query query)
        {
            var request = new DataManagerRequest();
            if (query == null) return request;
            var q = query.Queries;
            request.Where.AddRange(q.Where ?? new());
            request.Sorted.AddRange(q.Sorted ?? new());
            request.Skip = q.Skip;
            request.Take = q.Take;
            request.Select = q.Select;
            foreach (var (key, value) in q.Params ?? new Dictionary<string, object>()) request.Params[key] = value;
            return request;
        }

        public static Task<DataResult<T>> ReadAsync<T>(IEnumerable<T> dataSource, SfDataManager manager, DataManagerRequest request)
        {
            if (IsRemote(manager)) return Remote.ReadAsync<T>(manager, request);
            IEnumerable<T> rows = dataSource ?? Enumerable.Empty<T>();
            rows = rows.Where(row => request.Where.All(filter => Matches(row, filter)));
            IOrderedEnumerable<T> sorted = null;
            foreach (var sort in request.Sorted)
            {
                Func<T, object> key = row => FieldValue.Get(row, sort.Name);
                var descending = string.Equals(sort.Direction, "Descending", StringComparison.OrdinalIgnoreCase);
                sorted = sorted == null
                    ? (descending ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default))
                    : (descending ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
            }
            var all = (sorted ?? rows).ToList();
            IEnumerable<T> page = all.Skip(request.Skip);
            if (request.Take > 0) page = page.Take(request.Take);
            return Task.FromResult(new DataResult<T> { Items = page.ToList(), Count = all.Count });
        }

        /// <summary>Remote: POST url with the row.</summary>
        public static Task InsertAsync<T>(IEnumerable<T> dataSource, SfDataManager manager, T item)
        {
            if (IsRemote(manager)) return Remote.SaveAsync(manager, HttpMethod.Post, null, item);
            if (dataSource is IList<T> list && !list.IsReadOnly) list.Add(item);
            return Task.CompletedTask;
        }

        /// <summary>Remote: the adaptor's UpdateType (PATCH unless the app sets PUT) to url(key of the original row).</summary>
        public static Task UpdateAsync<T>(IEnumerable<T> dataSource, SfDataManager manager, string keyField, T original, T item)
        {
            if (IsRemote(manager)) return Remote.SaveAsync(manager, manager.DataAdaptor?.Options.UpdateType ?? HttpMethod.Patch, Key(original ?? item, keyField), item);
            if (dataSource is IList<T> list && !list.IsReadOnly)
            {
                var index = list.IndexOf(original);
                if (index >= 0) list[index] = item;
            }
            return Task.CompletedTask;
        }

        /// <summary>Remote: DELETE url(key).</summary>
        public static Task RemoveAsync<T>(IEnumerable<T> dataSource, SfDataManager manager, string keyField, T item)
        {
            if (IsRemote(manager)) return Remote.SaveAsync(manager, HttpMethod.Delete, Key(item, keyField), null);
            if (dataSource is IList<T> list && !list.IsReadOnly) list.Remove(item);
            return Task.CompletedTask;
        }

        /// <summary>The row's key: its primary-key column's field, else a property named Uid or Id.</summary>
        private static object Key(object row, string keyField)
            => FieldValue.Get(row, keyField ?? row?.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals("uid", StringComparison.OrdinalIgnoreCase) || p.Name.Equals("id", StringComparison.OrdinalIgnoreCase))?.Name);

        /// <summary>Whether a row passes a filter (equal, notequal, contains, startswith, endswith, greaterthan...).</summary>
        public static bool Matches(object row, WhereFilter filter)
        {
            if (filter.IsComplex || filter.predicates?.Count > 0)
            {
                var parts = filter.predicates ?? new List<WhereFilter>();
                return string.Equals(filter.Condition, "or", StringComparison.OrdinalIgnoreCase) ? parts.Any(p => Matches(row, p)) : parts.All(p => Matches(row, p));
            }
            var actual = FieldValue.Get(row, filter.Field);
            var expected = filter.value;
            var op = (filter.Operator ?? "equal").ToLowerInvariant();
            if (op is "contains" or "startswith" or "endswith" or "like")
            {
                var text = Convert.ToString(actual, CultureInfo.CurrentCulture) ?? "";
                var part = Convert.ToString(expected, CultureInfo.CurrentCulture) ?? "";
                return op switch
                {
                    "startswith" => text.StartsWith(part, StringComparison.OrdinalIgnoreCase),
                    "endswith" => text.EndsWith(part, StringComparison.OrdinalIgnoreCase),
                    _ => text.Contains(part, StringComparison.OrdinalIgnoreCase),
                };
            }
            int? order = Compare(actual, expected);
            return op switch
            {
                "notequal" => order != 0,
                "greaterthan" => order > 0,
                "greaterthanorequal" => order >= 0,
                "lessthan" => order < 0,
                "lessthanorequal" => order <= 0,
                _ => order == 0,
            };
        }

        private static int? Compare(object actual, object expected)
        {
            if (actual == null || expected == null) return actual == null && expected == null ? 0 : null;
            try
            {
                var converted = FieldValue.ConvertTo(expected, actual.GetType());
                if (actual is IComparable comparable && converted != null && converted.GetType() == actual.GetType()) return comparable.CompareTo(converted);
            }
            catch (Exception) { }
            return string.Compare(Convert.ToString(actual, CultureInfo.InvariantCulture), Convert.ToString(expected, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }
    }
}
