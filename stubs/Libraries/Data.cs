// Stand-in for Syncfusion.Blazor.Data (not served by any registry): the query builder and data
// manager that the app's grids and dropdowns name, written from their callers.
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
        [CascadingParameter] public IComponent Parent { get; set; }
        [Parameter] public string Url { get; set; }
        [Parameter] public Adaptors Adaptor { get; set; }
        [Parameter] public IDictionary<string, string> Headers { get; set; }
        [Parameter] public bool CrossDomain { get; set; }

        public DataAdaptor DataAdaptor { get; private set; }

        protected override void OnParametersSet()
        {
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
            (Parent as IDataBound)?.SetDataManager(this);
        }
    }

    /// <summary>A component that reads its rows through a data manager.</summary>
    public interface IDataBound
    {
        void SetDataManager(SfDataManager manager);
    }
}
