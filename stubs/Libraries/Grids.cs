// Stand-in for Syncfusion.Blazor.Grids (not served by any registry): a grid that renders its
// rows as a plain table, written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Grids
{
    public enum Action { None, Paging, Refresh, Sorting, Filtering, Searching, Grouping, BeginEdit, Add, Save, Delete, Cancel, ColumnState }
    public enum FilterType { FilterBar, Excel, Menu, CheckBox }

    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }
        public T Data { get; set; }
        public bool Cancel { get; set; }
        public string Action { get; set; }
        public string ColumnName { get; set; }
        public object Direction { get; set; }
    }

    public class FailureEventArgs
    {
        public Exception Error { get; set; }
    }

    public class SfGrid<TValue> : ComponentBase, IDataBound
    {
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object> Attributes { get; set; }

        public SfDataManager DataManager { get; private set; }
        public void SetDataManager(SfDataManager manager) => DataManager = manager;

        public Task Refresh() => InvokeAsync(StateHasChanged);
        public Task ExportToExcelAsync() => Task.CompletedTask;
        public Task CloseEditAsync() => Task.CompletedTask;
        public Task FilterByColumnAsync(string field, string filterOperator, object filterValue, string predicate = null, bool? matchCase = null, bool? ignoreAccent = null, object actualFilterValue = null, object actualOperator = null, object filterType = null)
            => Task.CompletedTask;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfGrid<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "table");
            builder.AddAttribute(5, "class", "e-grid table");
            builder.AddAttribute(6, "id", ID);
            foreach (var row in DataSource ?? Enumerable.Empty<TValue>())
            {
                builder.OpenElement(7, "tr");
                builder.OpenElement(8, "td");
                builder.AddContent(9, row?.ToString());
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
