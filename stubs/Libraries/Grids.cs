// Stand-in for Syncfusion.Blazor.Grids (not served by any registry): a grid that renders its
// columns and rows as a plain table, with paging, sorting, a filter row, selection, a toolbar,
// inline or dialog editing and an .xlsx export, written from the app's callers. Its rows come
// from Syncfusion.Blazor.Data.DataAccess (its DataSource, or its data manager's Url).
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public enum Action { None, Paging, Refresh, Sorting, Filtering, Searching, Grouping, BeginEdit, Add, Save, Delete, Cancel, ColumnState }
    /// <summary>Filter types of grids and dropdowns alike (see Names.cs).</summary>
    public enum FilterType { FilterBar, Excel, Menu, StartsWith }
    /// <summary>Column types; the app writes both CheckBox and Checkbox for the selection column.</summary>
    public enum ColumnType { None, String, Number, Boolean, Date, DateTime, DateOnly, CheckBox, Checkbox = CheckBox, Decimal, Long, Double }
    public enum EditMode { Normal, Dialog }
    public enum EditType { DefaultEdit, BooleanEdit, NumericEdit, DropDownEdit }
    public enum FilterBarMode { OnEnter, Immediate }
    public enum SelectionType { Single, Multiple }
    public enum SortDirection { Ascending, Descending }
    public enum TextAlign { Left, Right, Center, Justify }
    public enum CommandButtonType { None, Edit, Delete, Save, Cancel }

    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }
        public T Data { get; set; }
        public bool Cancel { get; set; }
        /// <summary>"Add", "Edit" or "Delete" for the save and delete actions.</summary>
        public string Action { get; set; }
        public string ColumnName { get; set; }
        public SortDirection Direction { get; set; }
    }

    public class RowSelectEventArgs<T>
    {
        public T Data { get; set; }
        public bool IsHeaderCheckboxClicked { get; set; }
    }

    public class RowDeselectEventArgs<T>
    {
        public T Data { get; set; }
        public List<T> Datas { get; set; }
        public bool IsHeaderCheckboxClicked { get; set; }
    }

    public class RowSelectingEventArgs<T>
    {
        public T Data { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>The rendered row of a record, as RowDataBound handlers see it.</summary>
    public class GridRowElement
    {
        internal List<string> Classes { get; } = new();
        public void AddClass(string[] classNames) => Classes.AddRange(classNames);
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; }
        public GridRowElement Row { get; set; }
    }

    public class RecordDoubleClickEventArgs<T>
    {
        public T RowData { get; set; }
    }

    public class ColumnChooserEventArgs { }

    public interface IFilterOperator
    {
        string Value { get; }
        string Text { get; }
    }

    public class FilterDialogOpeningEventArgs
    {
        public string ColumnName { get; set; }
        public List<IFilterOperator> FilterOperators { get; set; }
    }

    /// <summary>The filter template's context: the value the column is filtered by.</summary>
    public class PredicateModel<T>
    {
        public T Value { get; set; }
    }

    public class CaptionTemplateContext
    {
        public string Key { get; set; }
    }

    public class ValidationRules
    {
        public bool Required { get; set; }
    }

    /// <summary>A column's filter settings; also the target of a <c>using static</c>.</summary>
    public class FilterSettings
    {
        public Operator Operator { get; set; }
    }

    public class DialogSettings
    {
        public string Width { get; set; }
    }

    public class CommandButtonOptions
    {
        public string IconCss { get; set; }
        public string CssClass { get; set; }
    }

    /// <summary>What the grid's child components hand to the grid they sit in.</summary>
    internal interface IGrid : IComponent, IDataBound
    {
        void AddColumn(GridColumn column);
        void RemoveColumn(GridColumn column);
        void SetSettings(object settings);
        void AddSort(GridSortColumn column);
        /// <summary>Renders again (a foreign-key column has read its rows).</summary>
        void Redraw();
    }

    /// <summary>A child that registers itself with its grid and renders nothing of its own.</summary>
    public abstract class GridSettingsBase : ComponentBase
    {
        [CascadingParameter] internal IGrid Grid { get; set; }
        /// <summary>Registers once; the grid reads the current parameter values when it renders.</summary>
        protected override void OnInitialized() => Grid?.SetSettings(this);
    }

    public class SfGrid<TValue> : ComponentBase, IGrid
    {
        [Inject] private IJSRuntime JS { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public bool AllowPaging { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public bool AllowSorting { get; set; }
        /// <summary>
        /// Only stored: nothing in this stub reads AllowResizing, AllowReordering,
        /// EnablePersistence or FrozenColumns, so columns can't be resized, dragged, frozen or kept
        /// across visits. Syncfusion's grid does each of these when they are set.
        /// </summary>
        [Parameter] public bool AllowResizing { get; set; }
        [Parameter] public bool AllowReordering { get; set; }
        [Parameter] public bool AllowExcelExport { get; set; }
        [Parameter] public bool AllowSelection { get; set; } = true;
        [Parameter] public bool AllowGrouping { get; set; }
        [Parameter] public bool EnablePersistence { get; set; }
        [Parameter] public bool ShowColumnChooser { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public int FrozenColumns { get; set; }
        /// <summary>Built-in item names ("Add", "Edit", "Delete", "Update", "Cancel", "ExcelExport", "ColumnChooser") and ItemModels.</summary>
        [Parameter] public object Toolbar { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object> Attributes { get; set; }

        private readonly List<GridColumn> columns = new();
        private readonly List<WhereFilter> columnFilters = new();
        private readonly List<Sort> sorts = new();
        private readonly Dictionary<string, object> filterModels = new();
        private readonly Dictionary<object, List<string>> rowClasses = new();
        private GridPageSettings pageSettings;
        private GridFilterSettings filterSettings;
        private GridEditSettings editSettings;
        private GridSelectionSettings selectionSettings;
        private GridGroupSettings groupSettings;
        private GridTemplates templates;
        private GridEvents<TValue> events;
        private List<TValue> view = new();
        private int page = 1;
        private int pageSize;
        private bool loaded, chooserOpen;
        private TValue editOriginal, editRow;
        private bool editing, adding;
        private EditContext editContext;
        private List<string> editErrors = new();
        /// <summary>Fields whose input was cleared: a number field then holds its default, but is empty to the required rule.</summary>
        private readonly HashSet<string> clearedFields = new();
        private TValue deleting;
        private bool confirmingDelete;
        private TValue detailRow;

        public List<GridColumn> Columns => columns;
        public SfDataManager DataManager { get; private set; }
        public List<TValue> SelectedRecords { get; private set; } = new();
        public int TotalItemCount { get; private set; }

        private IEnumerable<GridColumn> VisibleColumns => columns.Where(c => c.Visible);
        private int PageSize => pageSize > 0 ? pageSize : pageSettings?.PageSize > 0 ? pageSettings.PageSize : 12;
        private GridColumn KeyColumn => columns.FirstOrDefault(c => c.IsPrimaryKey);
        private object Key(TValue row) => KeyColumn is { } key ? FieldValue.Get(row, key.Field) ?? row : row;

        void IGrid.AddColumn(GridColumn column) { if (!columns.Contains(column)) { columns.Add(column); Changed(); } }
        void IGrid.RemoveColumn(GridColumn column) { columns.Remove(column); Changed(); }
        void IGrid.Redraw() => Changed();
        void IGrid.AddSort(GridSortColumn column)
        {
            if (sorts.Any(s => s.Name == column.Field)) return;
            sorts.Add(new Sort { Name = column.Field, Direction = column.Direction.ToString() });
            _ = InvokeAsync(Reload);
        }

        void IGrid.SetSettings(object settings)
        {
            switch (settings)
            {
                case GridPageSettings s: pageSettings = s; break;
                case GridFilterSettings s: filterSettings = s; break;
                case GridEditSettings s: editSettings = s; break;
                case GridSelectionSettings s: selectionSettings = s; break;
                case GridGroupSettings s: groupSettings = s; break;
                case GridTemplates s: templates = s; break;
                case GridEvents<TValue> s: events = s; break;
            }
            _ = InvokeAsync(Reload);
        }

        /// <summary>Told when the data manager comes and whenever its Url changes: reads again.</summary>
        public void SetDataManager(SfDataManager manager)
        {
            DataManager = manager;
            _ = InvokeAsync(Reload);
        }

        private void Changed() => _ = InvokeAsync(StateHasChanged);

        private object loadedSource, loadedQuery;
        private int loads;

        /// <summary>Reads again when DataSource is another object or Query asks for other rows; a list changed in place shows after Refresh.</summary>
        protected override Task OnParametersSetAsync()
        {
            if (loaded && ReferenceEquals(loadedSource, DataSource) && Query.Same(loadedQuery as Query, Query)) return Task.CompletedTask;
            loaded = true;
            if (!ReferenceEquals(loadedSource, DataSource))
            {
                if (loadedSource is INotifyCollectionChanged before) before.CollectionChanged -= SourceChanged;
                if (DataSource is INotifyCollectionChanged observed) observed.CollectionChanged += SourceChanged;
            }
            loadedSource = DataSource;
            loadedQuery = Query;
            return LoadAsync();
        }

        /// <summary>A DataSource that reports its changes (ObservableCollection) shows them at once.</summary>
        private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e) => _ = InvokeAsync(Reload);

        /// <summary>The grid's query with its column filters and sorts; with the current page when paged (all pages for the export).</summary>
        private DataManagerRequest Request(bool paged)
        {
            var request = DataAccess.Request(Query);
            request.Where.AddRange(columnFilters);
            request.Sorted.InsertRange(0, sorts);
            if (paged && AllowPaging)
            {
                request.Skip = (page - 1) * PageSize;
                request.Take = PageSize;
            }
            return request;
        }

        /// <summary>Reads the current page through DataAccess; of reads that overlap, the last one shows.</summary>
        private async Task LoadAsync()
        {
            var load = ++loads;
            DataResult<TValue> result;
            try
            {
                result = await DataAccess.ReadAsync(DataSource, DataManager, Request(true));
            }
            catch (Exception error)
            {
                if (load == loads) await Raise(events?.OnActionFailure, new FailureEventArgs { Error = error });
                return;
            }
            if (load != loads) return;
            view = result.Items;
            TotalItemCount = result.Count;
            if (AllowPaging && view.Count == 0 && page > 1)
            {
                page = 1;
                await LoadAsync();
                return;
            }
            var keys = view.Select(Key).ToList();
            SelectedRecords = SelectedRecords.Select(s => keys.IndexOf(Key(s)) is var i && i >= 0 ? view[i] : (selectionSettings?.PersistSelection == true ? s : default))
                .Where(s => s != null).ToList();
            rowClasses.Clear();
            if (events?.RowDataBound.HasDelegate == true)
            {
                foreach (var row in view)
                {
                    var args = new RowDataBoundEventArgs<TValue> { Data = row, Row = new GridRowElement() };
                    await events.RowDataBound.InvokeAsync(args);
                    if (row != null) rowClasses[row] = args.Row.Classes;
                }
            }
            loaded = true;
            if (events?.DataBound.HasDelegate == true) await events.DataBound.InvokeAsync(null);
        }

        private static Task Raise<T>(EventCallback<T>? callback, T args) => callback is { HasDelegate: true } c ? c.InvokeAsync(args) : Task.CompletedTask;

        /// <summary>The page's own Refresh: as Syncfusion does, the selection goes (with its deselect events) unless PersistSelection.</summary>
        public async Task Refresh()
        {
            if (selectionSettings?.PersistSelection != true && SelectedRecords.Count > 0) await ClearSelectionAsync();
            await Reload();
        }

        private async Task Reload()
        {
            await LoadAsync();
            StateHasChanged();
        }

        public Task<List<TValue>> GetSelectedRecordsAsync() => Task.FromResult(SelectedRecords.ToList());
        public Task<List<TValue>> GetCurrentViewRecordsAsync() => Task.FromResult(view.ToList());

        public async Task SelectRowsAsync(int[] rowIndexes)
        {
            foreach (var index in rowIndexes.Where(i => i >= 0 && i < view.Count)) await SelectAsync(view[index], true, false);
            StateHasChanged();
        }

        public async Task ClearSelectionAsync()
        {
            foreach (var row in SelectedRecords.ToList()) await SelectAsync(row, false, false);
            StateHasChanged();
        }

        public async Task FilterByColumnAsync(string field, string filterOperator, object filterValue, string predicate = null, bool? matchCase = null, bool? ignoreAccent = null, object actualFilterValue = null, object actualOperator = null, object filterType = null)
        {
            if (!columns.Any(c => c.Field == field)) return;   // no such column: nothing to filter
            columnFilters.RemoveAll(f => f.Field == field);
            columnFilters.Add(new WhereFilter { Field = field, Operator = filterOperator, value = filterValue, IgnoreCase = matchCase != true });
            await FilteredAsync(field);
        }

        public Task ClearFilteringAsync() => ClearFilteringAsync(null);

        public async Task ClearFilteringAsync(List<string> fields)
        {
            columnFilters.RemoveAll(f => fields == null || fields.Contains(f.Field));
            await FilteredAsync(null);
        }

        private async Task FilteredAsync(string field)
        {
            page = 1;
            await Reload();
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Filtering, ColumnName = field });
        }

        public Task ShowColumns(string keys, string showBy)
        {
            foreach (var column in columns.Where(c => (showBy == "HeaderText" ? c.HeaderText : c.Field) == keys)) column.Show(true);
            StateHasChanged();
            return Task.CompletedTask;
        }

        public Task CloseEditAsync()
        {
            editing = adding = false;
            StateHasChanged();
            return Task.CompletedTask;
        }

        /// <summary>Writes the visible columns of every row (all pages) to an .xlsx and hands it to the page's saveAsFile.</summary>
        public Task ExportToExcelAsync() => ExportToExcelAsync(null, default, default, default);
        public Task ExcelExport() => ExportToExcelAsync();

        /// <summary>
        /// The four arguments are ignored. The file is always named from ID and handed to the
        /// page's saveAsFile function, while Syncfusion's export honours ExcelExportProperties,
        /// such as FileName, and starts the download itself.
        /// </summary>
        public async Task ExportToExcelAsync(object properties, bool isMultipleExport, object workbook, bool isAsync)
        {
            var rows = (await DataAccess.ReadAsync(DataSource, DataManager, Request(false))).Items;
            using var book = new XLWorkbook();
            var sheet = book.Worksheets.Add("Export");
            var exported = VisibleColumns.Where(c => !string.IsNullOrEmpty(c.Field)).ToList();
            for (var c = 0; c < exported.Count; c++)
            {
                sheet.Cell(1, c + 1).Value = exported[c].HeaderText ?? exported[c].Field;
                for (var r = 0; r < rows.Count; r++) sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(FieldValue.Get(rows[r], exported[c].Field));
            }
            using var stream = new MemoryStream();
            book.SaveAs(stream);
            await JS.InvokeVoidAsync("saveAsFile", (ID ?? "Export") + ".xlsx", Convert.ToBase64String(stream.ToArray()));
        }

        // ---- actions ----

        private async Task SelectAsync(TValue row, bool select, bool header)
        {
            var isSelected = SelectedRecords.Any(s => Equals(Key(s), Key(row)));
            if (select == isSelected) return;
            if (select)
            {
                var selecting = new RowSelectingEventArgs<TValue> { Data = row };
                await Raise(events?.RowSelecting, selecting);
                if (selecting.Cancel) return;
                if (selectionSettings?.Type != SelectionType.Multiple && !HasCheckBoxColumn)
                    foreach (var other in SelectedRecords.ToList()) await SelectAsync(other, false, header);
                SelectedRecords.Add(row);
                await Raise(events?.RowSelected, new RowSelectEventArgs<TValue> { Data = row, IsHeaderCheckboxClicked = header });
            }
            else
            {
                await Raise(events?.RowDeselecting, new RowDeselectEventArgs<TValue> { Data = row, Datas = header ? SelectedRecords.ToList() : new List<TValue> { row }, IsHeaderCheckboxClicked = header });
                SelectedRecords.RemoveAll(s => Equals(Key(s), Key(row)));
                await Raise(events?.RowDeselected, new RowDeselectEventArgs<TValue> { Data = row, IsHeaderCheckboxClicked = header });
            }
        }

        private bool HasCheckBoxColumn => columns.Any(c => c.Visible && c.Type == ColumnType.CheckBox);
        private bool IsSelected(TValue row) => SelectedRecords.Any(s => Equals(Key(s), Key(row)));

        private async Task RowClickAsync(TValue row)
        {
            if (AllowSelection && selectionSettings?.CheckboxOnly != true) await SelectAsync(row, !IsSelected(row) || selectionSettings?.Type != SelectionType.Multiple && !HasCheckBoxColumn, false);
            detailRow = Equals(detailRow, row) ? default : row;
        }

        private async Task SortAsync(GridColumn column)
        {
            var current = sorts.FirstOrDefault(s => s.Name == column.Field);
            var direction = current == null ? SortDirection.Ascending : current.Direction == "Ascending" ? SortDirection.Descending : (SortDirection?)null;
            var begin = new ActionEventArgs<TValue> { RequestType = Action.Sorting, ColumnName = column.Field, Direction = direction ?? SortDirection.Ascending };
            await Raise(events?.OnActionBegin, begin);
            if (begin.Cancel) return;
            // Clearing every sort keeps one sorted column at a time. Each click always cycles
            // ascending, descending, then none. Syncfusion can sort several columns at once, and
            // it only removes a sort when AllowUnsort is set.
            sorts.Clear();
            if (direction != null) sorts.Add(new Sort { Name = column.Field, Direction = direction.ToString() });
            await Reload();
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Sorting, ColumnName = column.Field, Direction = begin.Direction });
        }

        private async Task GoToPageAsync(int number)
        {
            var pages = Math.Max(1, (TotalItemCount + PageSize - 1) / PageSize);
            page = Math.Clamp(number, 1, pages);
            await Reload();
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Paging });
        }

        private static TValue Clone(TValue row) => row == null ? row : (TValue)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(row, null);

        private async Task AddAsync()
        {
            if (editSettings?.AllowAdding != true) return;
            var row = typeof(TValue) == typeof(string) ? default : Activator.CreateInstance<TValue>();
            foreach (var column in columns.Where(c => c.DefaultValue != null)) FieldValue.Set(row, column.Field, column.DefaultValue);
            var begin = new ActionEventArgs<TValue> { RequestType = Action.Add, Action = "Add", Data = row };
            await Raise(events?.OnActionBegin, begin);
            if (begin.Cancel) return;
            StartEdit(default, row, true);
        }

        private async Task EditAsync(TValue row)
        {
            if (editSettings?.AllowEditing != true || row == null) return;
            var copy = Clone(row);
            var begin = new ActionEventArgs<TValue> { RequestType = Action.BeginEdit, Action = "Edit", Data = copy };
            await Raise(events?.OnActionBegin, begin);
            if (begin.Cancel) return;
            StartEdit(row, copy, false);
        }

        private void StartEdit(TValue original, TValue row, bool isNew)
        {
            editOriginal = original;
            editRow = row;
            editing = true;
            adding = isNew;
            editErrors = new();
            clearedFields.Clear();
            editContext = row == null ? null : new EditContext(row);
            StateHasChanged();
        }

        private async Task SaveAsync()
        {
            if (!editing) return;
            var action = adding ? "Add" : "Edit";
            var begin = new ActionEventArgs<TValue> { RequestType = Action.Save, Action = action, Data = editRow };
            editErrors = columns.Where(c => c.ValidationRules?.Required == true && (string.IsNullOrEmpty(Convert.ToString(FieldValue.Get(editRow, c.Field))) || clearedFields.Contains(c.Field)))
                .Select(c => (c.HeaderText ?? c.Field) + ": required").ToList();
            if (EditsInForm && editContext != null && !editContext.Validate()) editErrors.AddRange(editContext.GetValidationMessages());
            if (editErrors.Count > 0) { StateHasChanged(); return; }
            await Raise(events?.OnActionBegin, begin);
            if (begin.Cancel) return;
            try
            {
                if (adding) await DataAccess.InsertAsync(DataSource, DataManager, editRow);
                else await DataAccess.UpdateAsync(DataSource, DataManager, KeyColumn?.Field, editOriginal, editRow);
            }
            catch (Exception error)
            {
                await Raise(events?.OnActionFailure, new FailureEventArgs { Error = error });
                return;
            }
            var saved = editRow;
            editing = adding = false;
            await Reload();
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Save, Action = action, Data = saved });
        }

        private async Task CancelEditAsync()
        {
            editing = adding = false;
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Cancel, Data = editRow });
            StateHasChanged();
        }

        private async Task DeleteAsync(TValue row)
        {
            if (editSettings?.AllowDeleting != true || row == null) return;
            var begin = new ActionEventArgs<TValue> { RequestType = Action.Delete, Action = "Delete", Data = row };
            await Raise(events?.OnActionBegin, begin);
            if (begin.Cancel) return;
            deleting = row;
            // The confirmation is drawn as an extra table row under the record, where Syncfusion
            // opens a dialog.
            if (editSettings.ShowDeleteConfirmDialog) { confirmingDelete = true; StateHasChanged(); }
            else await ConfirmDeleteAsync();
        }

        private async Task ConfirmDeleteAsync()
        {
            confirmingDelete = false;
            var row = deleting;
            try
            {
                await DataAccess.RemoveAsync(DataSource, DataManager, KeyColumn?.Field, row);
            }
            catch (Exception error)
            {
                await Raise(events?.OnActionFailure, new FailureEventArgs { Error = error });
                return;
            }
            SelectedRecords.RemoveAll(s => Equals(Key(s), Key(row)));
            await Reload();
            await Raise(events?.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Delete, Action = "Delete", Data = row });
        }

        private IEnumerable<object> ToolbarItems => Toolbar switch
        {
            null => Enumerable.Empty<object>(),
            string single => new object[] { single },
            System.Collections.IEnumerable items => items.Cast<object>(),
            _ => Enumerable.Empty<object>(),
        };

        private async Task ToolbarClickAsync(object item)
        {
            var model = item as ItemModel ?? new ItemModel { Id = $"{ID}_{item.ToString().ToLowerInvariant()}", Text = item.ToString() };
            var args = new ClickEventArgs { Item = model };
            await Raise(events?.OnToolbarClick, args);
            if (args.Cancel || item is not string name) return;
            switch (name)
            {
                case "Add": await AddAsync(); break;
                case "Edit": await EditAsync(SelectedRecords.FirstOrDefault()); break;
                case "Delete": await DeleteAsync(SelectedRecords.FirstOrDefault()); break;
                case "Update": await SaveAsync(); break;
                case "Cancel": await CancelEditAsync(); break;
                case "ColumnChooser": await ToggleChooserAsync(); break;
            }
        }

        private async Task ToggleChooserAsync()
        {
            if (!chooserOpen) await Raise(events?.BeforeOpenColumnChooser, new ColumnChooserEventArgs());
            chooserOpen = !chooserOpen;
        }

        private async Task CommandAsync(CommandButtonType type, TValue row)
        {
            switch (type)
            {
                case CommandButtonType.Edit: await EditAsync(row); break;
                case CommandButtonType.Delete: await DeleteAsync(row); break;
                case CommandButtonType.Save: await SaveAsync(); break;
                case CommandButtonType.Cancel: await CancelEditAsync(); break;
            }
        }

        private async Task FilterInputAsync(GridColumn column, string text)
        {
            if (string.IsNullOrEmpty(text)) { await ClearFilteringAsync(new List<string> { column.Field }); return; }
            var type = FieldValue.FieldType(typeof(TValue), column.Field);
            var op = column.FilterSettings?.Operator is { } o and not Operator.None ? o.ToString().ToLowerInvariant()
                : type == null || type == typeof(string) ? "contains" : "equal";
            await FilterByColumnAsync(column.Field, op, text);
        }

        private object FilterModel(GridColumn column)
        {
            if (!filterModels.TryGetValue(column.Field ?? "", out var model))
            {
                var type = FieldValue.FieldType(typeof(TValue), column.Field) ?? typeof(string);
                model = Activator.CreateInstance(typeof(PredicateModel<>).MakeGenericType(type));
                filterModels[column.Field ?? ""] = model;
            }
            return model;
        }

        // ---- rendering ----

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IGrid>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddMultipleAttributes(5, Attributes);
            builder.AddAttribute(6, "id", ID);
            builder.AddAttribute(7, "class", "e-grid");
            builder.AddAttribute(8, "style", $"width:{Width ?? "100%"};" + (Height != null && Height != "auto" ? $"max-height:{(Height.All(char.IsDigit) ? Height + "px" : Height)};overflow:auto;" : ""));
            RenderToolbar(builder);
            RenderEditForm(builder);
            builder.OpenElement(20, "table");
            builder.AddAttribute(21, "class", "e-table table table-sm");
            RenderHeader(builder);
            builder.OpenElement(22, "tbody");
            RenderRows(builder);
            builder.CloseElement();
            builder.CloseElement();
            if (AllowPaging) RenderPager(builder);
            builder.CloseElement();
        }

        private void Button(RenderTreeBuilder b, string text, string css, Func<Task> onClick, bool disabled = false)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "e-btn btn btn-sm " + css);
            b.AddAttribute(3, "disabled", disabled);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            b.AddContent(5, text);
            b.CloseElement();
        }

        private void RenderToolbar(RenderTreeBuilder b)
        {
            var items = ToolbarItems.ToList();
            if (items.Count == 0 && !ShowColumnChooser) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-toolbar");
            foreach (var item in items)
            {
                var model = item as ItemModel;
                var css = (model?.Id ?? $"{ID}_{item}").ToLowerInvariant();
                Button(b, model?.Text ?? model?.TooltipText ?? item.ToString(), "e-tbar-btn " + css, () => ToolbarClickAsync(item), model?.Disabled == true);
            }
            if (ShowColumnChooser && !items.Contains("ColumnChooser")) Button(b, "Columns", "e-cc", ToggleChooserAsync);
            if (chooserOpen)
            {
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "e-ccdlg");
                foreach (var column in columns.Where(c => !string.IsNullOrEmpty(c.HeaderText)))
                {
                    b.OpenElement(4, "label");
                    b.OpenElement(5, "input");
                    b.AddAttribute(6, "type", "checkbox");
                    b.AddAttribute(7, "checked", column.Visible);
                    b.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => column.Show(e.Value is true)));
                    b.CloseElement();
                    b.AddContent(9, " " + column.HeaderText + " ");
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder b)
        {
            b.OpenElement(0, "thead");
            b.OpenElement(1, "tr");
            foreach (var column in VisibleColumns)
            {
                b.OpenElement(2, "th");
                b.AddAttribute(3, "style", CellStyle(column));
                if (column.Type == ColumnType.CheckBox)
                {
                    b.OpenElement(4, "input");
                    b.AddAttribute(5, "type", "checkbox");
                    b.AddAttribute(6, "checked", view.Count > 0 && view.All(IsSelected));
                    b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
                    {
                        foreach (var row in view) await SelectAsync(row, e.Value is true, true);
                    }));
                    b.CloseElement();
                }
                else if (AllowSorting && !string.IsNullOrEmpty(column.Field))
                {
                    var sort = sorts.FirstOrDefault(s => s.Name == column.Field);
                    b.OpenElement(8, "span");
                    b.AddAttribute(9, "class", "e-headertext");
                    b.AddAttribute(10, "style", "cursor:pointer");
                    b.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortAsync(column)));
                    b.AddContent(12, column.HeaderText + (sort == null ? "" : sort.Direction == "Ascending" ? " ▲" : " ▼"));
                    b.CloseElement();
                }
                else b.AddContent(13, column.HeaderText);
                b.CloseElement();
            }
            b.CloseElement();
            if (AllowFiltering)
            {
                b.OpenElement(14, "tr");
                b.AddAttribute(15, "class", "e-filterbar");
                foreach (var column in VisibleColumns)
                {
                    b.OpenElement(16, "th");
                    if (column.FilterTemplate != null)
                    {
                        // As the filter menu's Filter button: filters the column by the template's value.
                        var model = FilterModel(column);
                        b.AddContent(17, column.FilterTemplate(model));
                        Button(b, "Filter", "btn-link e-flmenu-okbtn", () => FilterByColumnAsync(column.Field, "equal", model.GetType().GetProperty("Value").GetValue(model)));
                        Button(b, "Clear", "btn-link e-flmenu-cancelbtn", () => ClearFilteringAsync(new List<string> { column.Field }));
                    }
                    else if (column.AllowFiltering && !string.IsNullOrEmpty(column.Field) && column.Type != ColumnType.CheckBox)
                    {
                        b.OpenElement(18, "input");
                        b.AddAttribute(19, "class", "e-input form-control form-control-sm");
                        b.AddAttribute(20, "value", Convert.ToString(columnFilters.FirstOrDefault(f => f.Field == column.Field)?.value, CultureInfo.CurrentCulture));
                        b.AddAttribute(21, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FilterInputAsync(column, e.Value as string)));
                        b.CloseElement();
                    }
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderRows(RenderTreeBuilder b)
        {
            var count = VisibleColumns.Count() + 1;
            if (editing && adding && !EditsInForm) RenderEditRow(b, editRow);
            if (view.Count == 0 && loaded)
            {
                b.OpenElement(0, "tr");
                b.OpenElement(1, "td");
                b.AddAttribute(2, "colspan", count);
                b.AddContent(3, "No records to display");
                b.CloseElement();
                b.CloseElement();
            }
            // Only the first field in Columns groups the rows, where Syncfusion nests one level of
            // groups for each listed field.
            var groupField = AllowGrouping ? groupSettings?.Columns?.FirstOrDefault() : null;
            var groups = groupField == null ? new[] { view.GroupBy(_ => (object)null).FirstOrDefault() }.Where(g => g != null)
                : view.GroupBy(r => FieldValue.Get(r, groupField));
            foreach (var group in groups)
            {
                if (groupField != null)
                {
                    b.OpenElement(4, "tr");
                    b.AddAttribute(5, "class", "e-groupcaptionrow");
                    b.OpenElement(6, "td");
                    b.AddAttribute(7, "colspan", count);
                    var context = new CaptionTemplateContext { Key = Convert.ToString(group.Key, CultureInfo.CurrentCulture) };
                    if (groupSettings.CaptionTemplate != null) b.AddContent(8, groupSettings.CaptionTemplate(context));
                    else b.AddContent(9, context.Key);
                    b.CloseElement();
                    b.CloseElement();
                }
                foreach (var row in group) RenderRow(b, row, count);
            }
        }

        private void RenderRow(RenderTreeBuilder b, TValue row, int count)
        {
            if (editing && !adding && !EditsInForm && Equals(Key(row), Key(editOriginal))) { RenderEditRow(b, editRow); return; }
            b.OpenRegion(0);
            if (templates?.RowTemplate != null) b.AddContent(1, templates.RowTemplate(row));
            else
            {
                b.OpenElement(2, "tr");
                var classes = row != null && rowClasses.TryGetValue(row, out var extra) ? extra : null;
                b.AddAttribute(3, "class", "e-row" + (IsSelected(row) ? " e-active table-active" : "") + (classes == null ? "" : " " + string.Join(' ', classes)));
                b.AddAttribute(4, "aria-selected", IsSelected(row));
                b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClickAsync(row)));
                b.AddAttribute(6, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                {
                    await Raise(events?.OnRecordDoubleClick, new RecordDoubleClickEventArgs<TValue> { RowData = row });
                    await EditAsync(row);
                }));
                foreach (var column in VisibleColumns) RenderCell(b, column, row);
                b.CloseElement();
            }
            if (templates?.DetailTemplate != null && Equals(detailRow, row) && row != null)
            {
                b.OpenElement(7, "tr");
                b.AddAttribute(8, "class", "e-detailrow");
                b.OpenElement(9, "td");
                b.AddAttribute(10, "colspan", count);
                b.AddContent(11, templates.DetailTemplate(row));
                b.CloseElement();
                b.CloseElement();
            }
            if (confirmingDelete && Equals(Key(row), Key(deleting)))
            {
                b.OpenElement(12, "tr");
                b.OpenElement(13, "td");
                b.AddAttribute(14, "colspan", count);
                b.AddAttribute(15, "class", "e-confirm");
                b.AddContent(16, "Delete this record? ");
                Button(b, "OK", "btn-danger", ConfirmDeleteAsync);
                Button(b, "Cancel", "btn-secondary", () => { confirmingDelete = false; return Task.CompletedTask; });
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseRegion();
        }

        private static string CellStyle(GridColumn column)
        {
            var style = column.TextAlign == TextAlign.Left ? "" : $"text-align:{column.TextAlign.ToString().ToLowerInvariant()};";
            if (!string.IsNullOrEmpty(column.Width)) style += $"width:{(column.Width.All(char.IsDigit) ? column.Width + "px" : column.Width)};";
            return style;
        }

        private void RenderCell(RenderTreeBuilder b, GridColumn column, TValue row)
        {
            b.OpenElement(0, "td");
            b.AddMultipleAttributes(1, column.CustomAttributes);
            b.AddAttribute(2, "style", CellStyle(column));
            var value = FieldValue.Get(row, column.Field);
            if (column.Commands.Count > 0)
            {
                foreach (var command in column.Commands)
                    Button(b, command.Type.ToString(), command.ButtonOption?.CssClass + " " + command.ButtonOption?.IconCss, () => CommandAsync(command.Type, row));
            }
            else if (column.Template != null) b.AddContent(3, column.Template(row));
            else if (column.Type == ColumnType.CheckBox)
            {
                b.OpenElement(4, "input");
                b.AddAttribute(5, "type", "checkbox");
                b.AddAttribute(6, "checked", IsSelected(row));
                b.AddAttribute(7, "onclick:stopPropagation", true);
                b.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SelectAsync(row, e.Value is true, false)));
                b.CloseElement();
            }
            else if (column.DisplayAsCheckBox || value is bool)
            {
                b.OpenElement(9, "input");
                b.AddAttribute(10, "type", "checkbox");
                b.AddAttribute(11, "disabled", true);
                b.AddAttribute(12, "checked", value is true);
                b.CloseElement();
            }
            else b.AddContent(13, column.FormatValue(value));
            b.CloseElement();
        }

        private bool EditsInForm => editSettings?.Mode == EditMode.Dialog || editSettings?.Template != null;

        private void RenderEditRow(RenderTreeBuilder b, TValue row)
        {
            b.OpenElement(0, "tr");
            b.AddAttribute(1, "class", "e-editedrow");
            // As in the edit form, the editors (and a template's validators) sit inside the row's EditContext.
            b.OpenComponent<CascadingValue<EditContext>>(4);
            b.AddAttribute(5, "Value", editContext);
            b.AddAttribute(6, "ChildContent", (RenderFragment)(cells =>
            {
                foreach (var column in VisibleColumns)
                {
                    cells.OpenElement(2, "td");
                    RenderEditor(cells, column, row);
                    cells.CloseElement();
                }
            }));
            b.CloseComponent();
            b.OpenElement(3, "td");
            Button(b, "Update", "btn-primary e-update", SaveAsync);
            Button(b, "Cancel", "btn-secondary e-cancel", CancelEditAsync);
            RenderErrors(b);
            b.CloseElement();
            b.CloseElement();
        }

        private void RenderEditor(RenderTreeBuilder b, GridColumn column, TValue row)
        {
            var value = FieldValue.Get(row, column.Field);
            var type = FieldValue.FieldType(typeof(TValue), column.Field);
            var target = Nullable.GetUnderlyingType(type ?? typeof(string)) ?? type;
            if (column.EditTemplate != null) { b.AddContent(0, column.EditTemplate(row)); return; }
            if (string.IsNullOrEmpty(column.Field) || column.Type == ColumnType.CheckBox || column.Commands.Count > 0) return;
            if ((adding ? !column.AllowAdding : !column.AllowEditing || column.IsPrimaryKey) || target == null)
            {
                b.AddContent(1, column.FormatValue(value));
                return;
            }
            if (column.Choices is { } choices)
            {
                b.OpenElement(11, "select");
                b.AddAttribute(12, "name", column.Field);
                b.AddAttribute(13, "class", "e-dropdownlist form-control form-control-sm");
                b.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FieldValue.Set(row, column.Field, e.Value as string)));
                b.OpenElement(15, "option");
                b.AddAttribute(16, "value", "");
                b.CloseElement();
                foreach (var (key, text) in choices)
                {
                    var option = Convert.ToString(key, CultureInfo.InvariantCulture);
                    b.OpenElement(17, "option");
                    b.AddAttribute(18, "value", option);
                    b.AddAttribute(19, "selected", option == Convert.ToString(value, CultureInfo.InvariantCulture));
                    b.AddContent(20, text);
                    b.CloseElement();
                }
                b.CloseElement();
                return;
            }
            b.OpenElement(2, "input");
            b.AddAttribute(3, "name", column.Field);
            if (target == typeof(bool))
            {
                b.AddAttribute(4, "type", "checkbox");
                b.AddAttribute(5, "checked", value is true);
                b.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FieldValue.Set(row, column.Field, e.Value is true)));
            }
            else
            {
                var isDate = target == typeof(DateTime) || target == typeof(DateTimeOffset) || target == typeof(DateOnly);
                var isNumber = target.IsPrimitive || target == typeof(decimal);
                b.AddAttribute(7, "class", "e-input form-control form-control-sm");
                b.AddAttribute(8, "type", isDate ? "date" : isNumber ? "number" : "text");
                b.AddAttribute(9, "value", isDate && value is IFormattable date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
                b.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                {
                    if (e.Value as string == "") clearedFields.Add(column.Field); else clearedFields.Remove(column.Field);
                    try { FieldValue.Set(row, column.Field, e.Value as string); } catch (FormatException) { }
                }));
            }
            b.CloseElement();
        }

        private void RenderErrors(RenderTreeBuilder b)
        {
            foreach (var error in editErrors)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "e-error text-danger");
                b.AddContent(2, error);
                b.CloseElement();
            }
        }

        private void RenderEditForm(RenderTreeBuilder b)
        {
            if (!editing || !EditsInForm) return;
            b.OpenElement(0, "div");
            // In Dialog mode this is a plain div inside the grid, where Syncfusion shows a modal
            // popup.
            b.AddAttribute(1, "class", editSettings.Mode == EditMode.Dialog ? "e-dialog e-edit-dialog" : "e-editform");
            b.AddAttribute(2, "role", "dialog");
            if (editSettings.Dialog?.Width != null) b.AddAttribute(3, "style", $"max-width:{editSettings.Dialog.Width}");
            b.OpenComponent<CascadingValue<EditContext>>(4);
            b.AddAttribute(5, "Value", editContext);
            b.AddAttribute(6, "IsFixed", true);
            b.AddAttribute(7, "ChildContent", (RenderFragment)(inner =>
            {
                // Without a Validator the form validates the model's data annotations.
                if (editSettings.Validator != null) inner.AddContent(8, editSettings.Validator(editRow));
                else { inner.OpenComponent<DataAnnotationsValidator>(14); inner.CloseComponent(); }
                if (editSettings.Template != null) inner.AddContent(9, editSettings.Template(editRow));
                else
                {
                    foreach (var column in VisibleColumns.Where(c => !string.IsNullOrEmpty(c.Field) && c.Type != ColumnType.CheckBox))
                    {
                        inner.OpenElement(10, "div");
                        inner.SetKey(column);   // a column shown later (ShowColumns) gets its own editor, not another's
                        inner.AddAttribute(11, "class", "form-group");
                        inner.OpenElement(12, "label");
                        inner.AddContent(13, column.HeaderText);
                        inner.CloseElement();
                        RenderEditor(inner, column, editRow);
                        inner.CloseElement();
                    }
                }
            }));
            b.CloseComponent();
            RenderErrors(b);
            Button(b, "Save", "btn-primary e-update", SaveAsync);
            Button(b, "Cancel", "btn-secondary e-cancel", CancelEditAsync);
            b.CloseElement();
        }

        private void RenderPager(RenderTreeBuilder b)
        {
            var pages = Math.Max(1, (TotalItemCount + PageSize - 1) / PageSize);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-pager");
            Button(b, "‹", "e-prev", () => GoToPageAsync(page - 1), page <= 1);
            b.OpenElement(2, "span");
            b.AddAttribute(3, "class", "e-pagecountmsg");
            b.AddContent(4, $" {page} / {pages} ({TotalItemCount}) ");
            b.CloseElement();
            Button(b, "›", "e-next", () => GoToPageAsync(page + 1), page >= pages);
            var sizes = pageSettings?.PageSizes switch
            {
                int[] list => list,
                true => new[] { 5, 10, 12, 20, 50, 100 },
                _ => null,
            };
            if (sizes != null)
            {
                b.OpenElement(5, "select");
                b.AddAttribute(6, "class", "e-pagesizes");
                b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                {
                    pageSize = int.Parse((string)e.Value, CultureInfo.InvariantCulture);
                    return GoToPageAsync(1);
                }));
                foreach (var size in sizes)
                {
                    b.OpenElement(8, "option");
                    b.AddAttribute(9, "value", size);
                    b.AddAttribute(10, "selected", size == PageSize);
                    b.AddContent(11, size);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class GridColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IGrid Grid { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public ValidationRules ValidationRules { get; set; }
        /// <summary>Taken when the page declares another value, so a ShowColumns or the column chooser holds over the page's
        /// re-renders, as Syncfusion's columns keep their state.</summary>
        [Parameter] public bool Visible { get => shown; set { if (value != declaredVisible) shown = declaredVisible = value; } }
        private bool shown = true, declaredVisible = true;
        internal void Show(bool on) => shown = on;
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> EditTemplate { get; set; }
        [Parameter] public RenderFragment<object> FilterTemplate { get; set; }
        [Parameter] public bool AllowEditing { get; set; } = true;
        [Parameter] public bool AllowAdding { get; set; } = true;
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public string Format { get; set; }
        /// <summary>
        /// Read nowhere: the editor is chosen from the field's type or the column's Choices. With
        /// DropDownEdit, Syncfusion renders a dropdown.
        /// </summary>
        [Parameter] public EditType EditType { get; set; }
        [Parameter] public FilterSettings FilterSettings { get; set; }
        [Parameter] public object DefaultValue { get; set; }
        [Parameter] public Dictionary<string, object> CustomAttributes { get; set; }
        /// <summary>
        /// Read nowhere: the column is never frozen.
        /// </summary>
        [Parameter] public bool IsFrozen { get; set; }
        /// <summary>Holds the column's GridCommandColumns.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<GridCommandColumn> Commands { get; } = new();

        protected override void OnInitialized() => Grid?.AddColumn(this);

        /// <summary>The values an editor offers (a foreign-key column's rows); null for a plain input.</summary>
        internal virtual IEnumerable<(object Value, string Text)> Choices => null;

        internal virtual string FormatValue(object value)
            => value is IFormattable formattable && !string.IsNullOrEmpty(Format) ? formattable.ToString(Format, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ChildContent == null) return;
            builder.OpenComponent<CascadingValue<GridColumn>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        public void Dispose() => Grid?.RemoveColumn(this);
    }

    /// <summary>A column that shows the ForeignKeyValue of the row of its own data whose ForeignKeyField matches.</summary>
    public class GridForeignColumn<TValue> : GridColumn, IDataBound
    {
        [Parameter] public string ForeignKeyField { get; set; }
        [Parameter] public string ForeignKeyValue { get; set; }

        private List<TValue> foreignRows = new();
        private SfDataManager manager;

        /// <summary>Told when the data manager comes and whenever its Url changes: reads all its rows, then the grid shows them.</summary>
        public void SetDataManager(SfDataManager dataManager)
        {
            manager = dataManager;
            _ = InvokeAsync(LoadAsync);
        }

        private async Task LoadAsync()
        {
            try { foreignRows = (await DataAccess.ReadAsync<TValue>(null, manager, new DataManagerRequest())).Items; }
            catch (Exception) { foreignRows = new(); }   // the column then shows the bare keys
            Grid?.Redraw();
        }

        /// <summary>The key and text of each foreign row, for the editor's choice.</summary>
        internal override IEnumerable<(object Value, string Text)> Choices
            => foreignRows.Select(r => (FieldValue.Get(r, ForeignKeyField ?? Field), FieldValue.Text(r, ForeignKeyValue)));

        internal override string FormatValue(object value)
        {
            var match = foreignRows.FirstOrDefault(r => Equals(Convert.ToString(FieldValue.Get(r, ForeignKeyField ?? Field)), Convert.ToString(value)));
            return match == null ? base.FormatValue(value) : FieldValue.Text(match, ForeignKeyValue);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GridForeignColumn<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class GridCommandColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridCommandColumn : ComponentBase
    {
        [CascadingParameter] private GridColumn Column { get; set; }
        [Parameter] public CommandButtonType Type { get; set; }
        [Parameter] public CommandButtonOptions ButtonOption { get; set; }

        protected override void OnInitialized()
        {
            Column?.Commands.Add(this);
            Column?.Grid?.SetSettings(this);
        }
    }

    public class GridEvents<TValue> : GridSettingsBase
    {
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public EventCallback<FailureEventArgs> OnActionFailure { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnToolbarClick { get; set; }
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<RowSelectingEventArgs<TValue>> RowSelecting { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselecting { get; set; }
        [Parameter] public EventCallback<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }
        [Parameter] public EventCallback<RecordDoubleClickEventArgs<TValue>> OnRecordDoubleClick { get; set; }
        [Parameter] public EventCallback<object> DataBound { get; set; }
        [Parameter] public EventCallback<ColumnChooserEventArgs> BeforeOpenColumnChooser { get; set; }
        /// <summary>
        /// Never raised in this stub, since it draws no filter menu.
        /// </summary>
        [Parameter] public EventCallback<FilterDialogOpeningEventArgs> FilterDialogOpening { get; set; }
    }

    public class GridPageSettings : GridSettingsBase
    {
        [Parameter] public int PageSize { get; set; } = 12;
        /// <summary><c>true</c> for the default sizes, or an <c>int[]</c> of sizes.</summary>
        [Parameter] public object PageSizes { get; set; }
    }

    public class GridFilterSettings : GridSettingsBase
    {
        /// <summary>
        /// Read nowhere: the filter row is always a bar of inputs. The Menu and Excel dialogs that
        /// Syncfusion opens for those types are not drawn.
        /// </summary>
        [Parameter] public FilterType Type { get; set; }
        /// <summary>
        /// Read nowhere: no filter status message is shown.
        /// </summary>
        [Parameter] public bool ShowFilterBarStatus { get; set; }
        /// <summary>
        /// Read nowhere: an input filters on its change event in either mode. With Immediate,
        /// Syncfusion filters as the user types.
        /// </summary>
        [Parameter] public FilterBarMode Mode { get; set; }
    }

    public class GridEditSettings : GridSettingsBase
    {
        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public bool ShowDeleteConfirmDialog { get; set; }
        [Parameter] public EditMode Mode { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        /// <summary>Rendered inside the edit form's EditContext (e.g. a DataAnnotationsValidator).</summary>
        [Parameter] public RenderFragment<object> Validator { get; set; }
        [Parameter] public DialogSettings Dialog { get; set; }
    }

    public class GridSelectionSettings : GridSettingsBase
    {
        [Parameter] public SelectionType Type { get; set; }
        [Parameter] public bool CheckboxOnly { get; set; }
        [Parameter] public bool PersistSelection { get; set; }
        /// <summary>
        /// Read nowhere in this stub.
        /// </summary>
        [Parameter] public bool EnableSimpleMultiRowSelection { get; set; }
    }

    public class GridGroupSettings : GridSettingsBase
    {
        [Parameter] public string[] Columns { get; set; }
        /// <summary>
        /// Read nowhere: no group drop area is drawn, so grouping comes only from Columns.
        /// </summary>
        [Parameter] public bool ShowDropArea { get; set; }
        [Parameter] public RenderFragment<object> CaptionTemplate { get; set; }
    }

    public class GridTemplates : GridSettingsBase
    {
        [Parameter] public RenderFragment<object> RowTemplate { get; set; }
        [Parameter] public RenderFragment<object> DetailTemplate { get; set; }
    }

    public class GridSortSettings : ComponentBase
    {
        /// <summary>
        /// Read nowhere: a third click on a sorted header always removes its sort, even when this
        /// is false. In that case Syncfusion keeps the column sorted.
        /// </summary>
        [Parameter] public bool AllowUnsort { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridSortColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridSortColumn : ComponentBase
    {
        [CascadingParameter] internal IGrid Grid { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public SortDirection Direction { get; set; }
        protected override void OnInitialized() => Grid?.AddSort(this);
    }
}
