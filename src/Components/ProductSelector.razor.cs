/*
 * Shows sales items from an OData V4 endpoint in a paged, sortable, filterable Syncfusion grid
 * with a checkbox column for multi-row selection, and reports selection changes to the parent
 * through ItemAdded and ItemRemoved. The parent keeps the chosen items in salesItems. After each
 * data bind, the grid reselects the rows on the current page whose uid appears in that collection.
 * Single-row changes are reported from RowSelected and RowDeselected. Header-checkbox changes are
 * reported record by record: additions after selection, removals before deselection while the
 * records can still be read.
 */
using B2BAdmin.Models;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class ProductSelector : BaseGridComponent<SalesItem>
    {
        [Inject] LocalState localState { get; set; }

        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        public string ApiSalesItemUrl { get; set; }

        [Parameter] public EventCallback<SalesItem> ItemAdded { get; set; }
        [Parameter] public EventCallback<SalesItem> ItemRemoved { get; set; }
        public string SelectedValue;
        /// <summary>
        /// Items the parent already holds as chosen. OnDataBound matches against it by uid, so it
        /// must be non-null before the grid binds data or Any throws.
        /// </summary>
        [Parameter] public System.Collections.ObjectModel.ObservableCollection<SalesItem> salesItems { get; set; }

        /// <summary>
        /// Builds the grid in code. Each sequence number must stay unique and tied to its source
        /// position so the renderer can diff correctly, so new attributes need unused numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<SalesItem>>(0);
            builder.AddAttribute(1, "ID", "ProductSelectorGrid");
            builder.AddAttribute(2, "AllowSelection", true);
            builder.AddAttribute(3, "AllowResizing", true);
            builder.AddAttribute(4, "AllowPaging", true);
            builder.AddAttribute(5, "AllowFiltering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Selection is not persisted by the grid; OnDataBound instead rebuilds it on each
                // bind from salesItems.
                gridContent.OpenComponent<GridSelectionSettings>(10);
                gridContent.AddAttribute(11, "Type", SelectionType.Multiple);
                gridContent.AddAttribute(12, "PersistSelection", false);
                gridContent.CloseComponent();

                // Header-checkbox deselection is reported from RowDeselecting and single-row
                // deselection from RowDeselected, so both handlers are needed to report every
                // removal.
                gridContent.OpenComponent<GridEvents<SalesItem>>(13);
                gridContent.AddAttribute(14, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItem>>(this, OnGridSuccess<SalesItem>));
                gridContent.AddAttribute(15, "DataBound", EventCallback.Factory.Create<object>(this, OnDataBound));
                gridContent.AddAttribute(16, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<SalesItem>>(this, OnRowSelected));
                gridContent.AddAttribute(17, "RowDeselecting", EventCallback.Factory.Create<RowDeselectEventArgs<SalesItem>>(this, OnRowDeselecting));
                gridContent.AddAttribute(18, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<SalesItem>>(this, OnRowDeselected));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(19);
                gridContent.AddAttribute(20, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(21, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                // Reads data with the ODataV4 adaptor from ApiSalesItemUrl, sending HeaderData as
                // request headers. The URL is read at render time, so OnInitializedAsync has to
                // have set it.
                gridContent.OpenComponent<SfDataManager>(22);
                gridContent.AddAttribute(23, "Headers", HeaderData);
                gridContent.AddAttribute(24, "Url", ApiSalesItemUrl);
                gridContent.AddAttribute(25, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(26);
                gridContent.AddAttribute(27, "ChildContent", (RenderFragment)(columns =>
                {
                    // The checkbox column drives multi-row selection and the header select-all
                    // checkbox.
                    columns.OpenComponent<GridColumn>(28);
                    columns.AddAttribute(29, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(30, "Width", "10");
                    columns.CloseComponent();

                    // uid is the hidden primary key and the same key OnDataBound compares with
                    // salesItems.
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddAttribute(32, "Field", "uid");
                    columns.AddAttribute(33, "HeaderText", "SalesItemId");
                    columns.AddAttribute(34, "IsPrimaryKey", true);
                    columns.AddAttribute(35, "Visible", false);
                    columns.AddAttribute(36, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(37, "TextAlign", TextAlign.Right);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(38);
                    columns.AddAttribute(39, "Field", "name");
                    columns.AddAttribute(40, "HeaderText", "Artikl");
                    columns.AddAttribute(41, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(42, "Width", "50");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(43);
                    columns.AddAttribute(44, "Field", "identifier");
                    columns.AddAttribute(45, "HeaderText", "Šifra");
                    columns.AddAttribute(46, "ValidationRules", new ValidationRules { Required = false });
                    columns.AddAttribute(47, "Width", "20");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(48);
                    columns.AddAttribute(49, "Field", "default_group_name");
                    columns.AddAttribute(50, "HeaderText", "Grupa");
                    columns.AddAttribute(51, "ValidationRules", new ValidationRules { Required = false });
                    columns.AddAttribute(52, "Width", "40");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid in Grid, which the selection handlers, OnDataBound and
            // Refresh all call into.
            builder.AddComponentReferenceCapture(53, value => Grid = (SfGrid<SalesItem>)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Concatenates with no separator, so BasePath must end with a slash. A missing
            // BasePath gives null, and null plus the string leaves just the relative path
            // api/salesitem.
            ApiSalesItemUrl = Configuration["BasePath"] + "api/salesitem";
        }

        public List<double> SelectedRowIndexes { get; set; }
        public double[] TotalValue { get; set; }
        /// <summary>
        /// Returns the grid's current selection by waiting synchronously on the async call.
        /// </summary>
        public List<SalesItem> SelectedItems
        {
            get
            {
                return Grid.GetSelectedRecordsAsync().Result;
            }
        }

        public async Task OnRowSelected(RowSelectEventArgs<SalesItem> args)
        {
            // A header click selects every row in the view, so each currently selected record is
            // reported, not just args.Data.
            if (args.IsHeaderCheckboxClicked)
            {
                foreach (var item in await Grid.GetSelectedRecordsAsync())
                    await ItemAdded.InvokeAsync(item);
            }
            else
            {
                var data = args.Data;
                await ItemAdded.InvokeAsync(data);
            }
            StateHasChanged();
        }

        public async Task OnRowDeselected(RowDeselectEventArgs<SalesItem> args)
        {
            // Header-checkbox deselection is skipped here because OnRowDeselecting has already
            // reported those records.
            if (!args.IsHeaderCheckboxClicked)
            {
                var data = args.Data;
                await ItemRemoved.InvokeAsync(data);
            }
            StateHasChanged();
        }
        public async Task OnRowDeselecting(RowDeselectEventArgs<SalesItem> args)
        {
            // Runs before the grid clears the selection, so GetSelectedRecordsAsync still returns
            // the records being removed.
            if (args.IsHeaderCheckboxClicked)
            {
                foreach (var item in await Grid.GetSelectedRecordsAsync())
                    await ItemRemoved.InvokeAsync(item);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Makes the checkboxes match salesItems after paging, sorting or filtering by selecting
        /// the current page's rows that the parent already holds.
        /// </summary>
        public async Task OnDataBound()
        {
            var data = await Grid.GetCurrentViewRecordsAsync();
            var index = 0;
            var selectedRows = new List<double>();
            // Indexes are positions within the current view, not within the whole data set. For
            // example, view uids A, B, C with salesItems holding B and C give indexes 1 and 2.
            foreach (var si in data)
            {
                if (salesItems.Any(x => x.uid == si.uid))
                    selectedRows.Add(index);
                index++;
            }
            // Converts the collected doubles to the int indexes SelectRowsAsync takes. When
            // nothing matches, an empty array is passed.
            await Grid.SelectRowsAsync(selectedRows.Select(index => ((int)index)).ToArray());

        }
        /// <summary>
        /// Reloads the grid through the reference captured during rendering.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

    }
}
