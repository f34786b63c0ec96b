/*
 * Shows a card with a Syncfusion grid of top-level sales items, loaded over OData v4 from the
 * salesitem API. Each item flagged has_children expands into a sub-grid of its child items.
 * Checkbox ticks and unticks in either grid are reported to the parent through ItemAdded and
 * ItemRemoved. The parent's salesItems collection decides what looks selected: after each grid or
 * sub-grid binds, rows whose uid appears in it are selected again, so ticks carry across paging,
 * filtering and expanding. Sub-grids are tracked in SubGrids by their master item's uid, and
 * ApiUrl must be set in OnInitializedAsync before the first render reads it.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Syncfusion.Blazor.Grids;
using System.Collections.ObjectModel;
using Syncfusion.Blazor.Inputs;
using System.Security.Claims;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;
using System.Text.Json;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;


namespace B2BAdmin50.Components
{
    [Authorize]
    public class ProductSelectorExpandable : BaseGridComponent<SalesItem>
    {
        /// <summary>
        /// Raised once per row ticked in either grid; a header-checkbox tick raises it once for
        /// each affected row.
        /// </summary>
        [Parameter]
        public EventCallback<SalesItem> ItemAdded { get; set; }

        /// <summary>
        /// Raised once per row unticked in either grid, or once for each affected row when the
        /// header checkbox is cleared.
        /// </summary>
        [Parameter]
        public EventCallback<SalesItem> ItemRemoved { get; set; }

        /// <summary>
        /// Read but never modified here; OnDataBound and OnSubDataBound call Any on it, so it must
        /// be non-null by the time any grid binds.
        /// </summary>
        [Parameter]
        public ObservableCollection<SalesItem> salesItems { get; set; }

        public double[] TotalValue { get; set; }

        public string SelectedValue = null;

        /// <summary>
        /// Waits synchronously on the grid's async call and returns the main grid's selection only,
        /// without sub-grid ticks; Grid is null until the first render captures it.
        /// </summary>
        public List<SalesItem> SelectedItems => Grid.GetSelectedRecordsAsync().Result;

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// any new frame needs a number not used elsewhere in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Rows carrying e-nodetail, which OnRowDataBound adds, get an expand cell that ignores
            // clicks and has its arrow hidden, because their detail template renders nothing.
            builder.AddMarkupContent(0, "<style type=\"text/css\" class=\"cssStyles\">\n\n    .e-row.e-nodetail .e-detailrowcollapse {\n        pointer-events: none;\n    }\n\n        .e-row.e-nodetail .e-detailrowcollapse .e-dtdiagonalright {\n            display: none;\n        }\n</style>\n\n\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card");
            builder.AddMarkupContent(3, "<div class=\"card-header\"><h4 class=\"card-title\">Artikli za popust</h4></div>\n\n    ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "table-response");

            // main grid
            builder.OpenComponent<SfGrid<SalesItem>>(10);
            builder.AddAttribute(11, "ID", "ProductSelectorExpandableGrid");
            // Filtering on a null master uid keeps the main grid to top-level items, so child
            // items appear only inside their parent's sub-grid.
            builder.AddAttribute(12, "Query", new Query().Where("master_sales_item_uid", "equal", null));
            builder.AddAttribute(13, "AllowSelection", true);
            builder.AddAttribute(14, "AllowResizing", true);
            builder.AddAttribute(15, "AllowPaging", true);
            builder.AddAttribute(16, "AllowFiltering", true);
            builder.AddAttribute(17, "AllowExcelExport", true);
            builder.AddAttribute(18, "AllowSorting", true);
            builder.AddAttribute(19, "Toolbar", new List<string>() { "Cancel", "Update", "ExcelExport" });
            builder.AddAttribute(20, "Width", "100%");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridSelectionSettings>(22);
                // Multiple selection lets many checkboxes stay ticked at once, matching the set of
                // items salesItems can hold.
                gridBuilder.AddAttribute(23, "Type", SelectionType.Multiple);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(25);
                gridBuilder.AddAttribute(26, "PageSizes", DefaultPageSizes);
                gridBuilder.AddAttribute(27, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<SalesItem>>(29);
                // DataBound re-applies selection from salesItems, RowSelected and RowDeselecting
                // forward ticks to the parent, and RowDataBound marks childless rows.
                gridBuilder.AddAttribute(30, "DataBound", EventCallback.Factory.Create<object>(this, OnDataBound));
                gridBuilder.AddAttribute(31, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<SalesItem>>(this, OnRowSelected));
                gridBuilder.AddAttribute(32, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItem>>(this, OnGridSuccess<SalesItem>));
                gridBuilder.AddAttribute(33, "RowDeselecting", EventCallback.Factory.Create<RowDeselectEventArgs<SalesItem>>(this, OnRowDeselecting));
                gridBuilder.AddAttribute(34, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<SalesItem>>(this, OnRowDataBound));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(36);
                gridBuilder.AddAttribute(37, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                gridBuilder.AddAttribute(38, "Mode", FilterBarMode.Immediate);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<SfDataManager>(40);
                // The base component's headers go with every OData request of the main grid; the
                // sub-grid's data manager below sets only Url and Adaptor.
                gridBuilder.AddAttribute(41, "Headers", HeaderData);
                gridBuilder.AddAttribute(42, "Url", ApiUrl);
                gridBuilder.AddAttribute(43, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                // detail template with the sub grid
                gridBuilder.OpenComponent<GridTemplates>(45);
                // The row record arrives as object and is cast to SalesItem; for items without
                // children the template emits no frames at all.
                gridBuilder.AddAttribute(46, "DetailTemplate", (RenderFragment<object>)(context => detailBuilder =>
                {
                    var salesItem = context as SalesItem;
                    if (salesItem.has_children)
                    {
                        detailBuilder.OpenComponent<SfGrid<SalesItem>>(47);
                        detailBuilder.AddAttribute(48, "ID", "ProductSelectorExpandableSubGrid");
                        // Each sub-grid queries the same endpoint, filtered to the children of
                        // this row's uid.
                        detailBuilder.AddAttribute(49, "Query", new Query().Where("master_sales_item_uid", "equal", salesItem.uid));
                        detailBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(subGridBuilder =>
                        {
                            subGridBuilder.OpenComponent<SfDataManager>(51);
                            subGridBuilder.AddAttribute(52, "Url", ApiUrl);
                            subGridBuilder.AddAttribute(53, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                            subGridBuilder.CloseComponent();

                            subGridBuilder.OpenComponent<GridEvents<SalesItem>>(55);
                            subGridBuilder.AddAttribute(56, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItem>>(this, OnGridSuccess<SalesItem>));
                            // All sub-grids share the same handlers, so each handler finds its
                            // sub-grid through the master uid carried by the row data.
                            subGridBuilder.AddAttribute(57, "DataBound", EventCallback.Factory.Create<object>(this, OnSubDataBound));
                            subGridBuilder.AddAttribute(58, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<SalesItem>>(this, OnSubRowSelected));
                            subGridBuilder.AddAttribute(59, "RowDeselecting", EventCallback.Factory.Create<RowDeselectEventArgs<SalesItem>>(this, OnSubRowDeselecting));
                            subGridBuilder.AddAttribute(60, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<SalesItem>>(this, OnSubRowDataBound));
                            subGridBuilder.CloseComponent();

                            subGridBuilder.OpenComponent<GridColumns>(62);
                            subGridBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(columnsBuilder =>
                            {
                                columnsBuilder.OpenComponent<GridColumn>(64);
                                columnsBuilder.AddAttribute(65, "Type", ColumnType.CheckBox);
                                columnsBuilder.AddAttribute(66, "Width", "50");
                                columnsBuilder.CloseComponent();

                                columnsBuilder.OpenComponent<GridColumn>(68);
                                columnsBuilder.AddAttribute(69, "Field", "uid");
                                columnsBuilder.AddAttribute(70, "IsPrimaryKey", true);
                                columnsBuilder.AddAttribute(71, "Visible", false);
                                columnsBuilder.AddAttribute(72, "TextAlign", TextAlign.Right);
                                columnsBuilder.CloseComponent();

                                columnsBuilder.OpenComponent<GridColumn>(74);
                                columnsBuilder.AddAttribute(75, "Field", "name");
                                columnsBuilder.AddAttribute(76, "HeaderText", "Artikl");
                                columnsBuilder.AddAttribute(77, "Width", "50");
                                columnsBuilder.CloseComponent();

                                columnsBuilder.OpenComponent<GridColumn>(79);
                                columnsBuilder.AddAttribute(80, "Field", "identifier");
                                columnsBuilder.AddAttribute(81, "HeaderText", "Šifra");
                                columnsBuilder.AddAttribute(82, "Width", "20");
                                columnsBuilder.CloseComponent();

                                columnsBuilder.OpenComponent<GridColumn>(84);
                                columnsBuilder.AddAttribute(85, "Field", "default_group_name");
                                columnsBuilder.AddAttribute(86, "HeaderText", "Grupa");
                                columnsBuilder.AddAttribute(87, "ValidationRules", new ValidationRules { Required = false });
                                columnsBuilder.AddAttribute(88, "Width", "40");
                                columnsBuilder.CloseComponent();
                            }));
                            subGridBuilder.CloseComponent();
                        }));
                        // Stores the rendered sub-grid under its master uid through the indexer,
                        // which replaces the null placeholder OnDataBound may have added, or
                        // creates the entry if absent. OnSubRowSelected and OnSubDataBound look
                        // sub-grids up here.
                        detailBuilder.AddComponentReferenceCapture(89, value => SubGrids[salesItem.uid] = (SfGrid<SalesItem>)value);
                        detailBuilder.CloseComponent();
                    }
                }));
                gridBuilder.CloseComponent();

                // main grid columns
                gridBuilder.OpenComponent<GridColumns>(91);
                gridBuilder.AddAttribute(92, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(93);
                    columnsBuilder.AddAttribute(94, "Type", ColumnType.CheckBox);
                    columnsBuilder.AddAttribute(95, "Width", "50");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(97);
                    columnsBuilder.AddAttribute(98, "Field", "uid");
                    columnsBuilder.AddAttribute(99, "HeaderText", "SalesItemId");
                    columnsBuilder.AddAttribute(100, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(101, "Visible", false);
                    columnsBuilder.AddAttribute(102, "TextAlign", TextAlign.Right);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(104);
                    columnsBuilder.AddAttribute(105, "Field", "name");
                    columnsBuilder.AddAttribute(106, "HeaderText", "Artikl");
                    columnsBuilder.AddAttribute(107, "Width", "50");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(109);
                    columnsBuilder.AddAttribute(110, "Field", "identifier");
                    columnsBuilder.AddAttribute(111, "HeaderText", "Šifra");
                    columnsBuilder.AddAttribute(112, "Width", "20");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(114);
                    columnsBuilder.AddAttribute(115, "Field", "default_group_name");
                    columnsBuilder.AddAttribute(116, "HeaderText", "Grupa");
                    columnsBuilder.AddAttribute(117, "ValidationRules", new ValidationRules { Required = false });
                    columnsBuilder.AddAttribute(118, "Width", "40");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Fills the base component's Grid; every handler that calls Grid relies on this
            // capture from the first render.
            builder.AddComponentReferenceCapture(119, value => Grid = (SfGrid<SalesItem>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Base initialization runs first. ApiUrl is then built by plain concatenation with no
            // separator added, so with BasePath "site/" the Url becomes "site/api/salesitem".
            await base.OnInitializedAsync();

            ApiUrl = Configuration["BasePath"] + "api/salesitem";
            
        }

        // sub grid row selected event
        public async Task OnSubRowSelected(RowSelectEventArgs<SalesItem> args)
        {
            // A header tick in a sub-grid reports every record on that sub-grid's current page,
            // including rows that were already ticked.
            if (args.IsHeaderCheckboxClicked)

            {
                // The sub-grid is found through the row's master uid; the cast to Guid throws on a
                // null uid, which the sub-grid's query filter does not return.
                var subGrid = SubGrids[(Guid)args.Data.master_sales_item_uid];


                var listi = await subGrid.GetCurrentViewRecordsAsync();
                foreach (var si in listi)
                {
                    // Records come back typed as SalesItem from the grid; each one is awaited in
                    // turn, so the parent handles them in page order.
                    await ItemAdded.InvokeAsync((SalesItem)si);

                }
                
            }
            else
            {
                var si = (SalesItem)args.Data;
                Guid master_uid = (Guid)si.master_sales_item_uid;
                await ItemAdded.InvokeAsync(si);
            }
            // Re-renders after the callbacks so any state they change is reflected here.
            StateHasChanged();
        }

        //row selected event
        public async Task OnRowSelected(RowSelectEventArgs<SalesItem> args)
        {
            // A header tick on the main grid goes through the grid's selected records rather than
            // the event data.
            if (args.IsHeaderCheckboxClicked)
            {
                // The selected records hold every ticked row, including rows reported earlier, so the
                // parent can receive ItemAdded for an item it already holds.
                foreach (var item in await Grid.GetSelectedRecordsAsync())
                {
                    await ItemAdded.InvokeAsync((SalesItem)item);
                }
            }
            else
            {
                var s = (SalesItem)args.Data;
                // A single tick forwards just the clicked row's record.
                await ItemAdded.InvokeAsync(s);
                
            }

            StateHasChanged();
        }

        // sub grid row deselected event
        public async Task OnSubRowDeselecting(RowDeselectEventArgs<SalesItem> args)
        {
            // A header untick in a sub-grid uses the rows the event carries in Datas; if Datas is
            // null, the single-row branch runs on args.Data instead.
            if (args.IsHeaderCheckboxClicked && args.Datas != null)
            {
                foreach (var item in args.Datas)
                {
                    await ItemRemoved.InvokeAsync((SalesItem)item);
                }
            }
            else
            {
                var data = (SalesItem)args.Data;
                await ItemRemoved.InvokeAsync(data);
            }

            // Re-renders once after all removal callbacks have finished.
            StateHasChanged();
        }

        //row deselected event
        public async Task OnRowDeselecting(RowDeselectEventArgs<SalesItem> args)
        {
            // This runs before the deselection is applied, so the selected records still hold every row
            // the header checkbox is about to untick.
            if (args.IsHeaderCheckboxClicked)
            {
                foreach (var item in await Grid.GetSelectedRecordsAsync())
                {
                    await ItemRemoved.InvokeAsync((SalesItem)item);
                }
            }
            else
            {
                // A single untick forwards just the clicked row's record.
                var i = (SalesItem)args.Data;
                await ItemRemoved.InvokeAsync(i);
                
            }

            StateHasChanged();
        }

        // row data bound event
        public void OnRowDataBound(RowDataBoundEventArgs<SalesItem> args)
        {
            var data = args.Data;
            
            // Childless rows get e-nodetail so the style block disables their expand control; rows
            // with children keep a working expand arrow.
            if (data.has_children == false)
            {
                args.Row.AddClass(new string[] { "e-nodetail" });
            }
        }

        // sub row data bound event
        private Guid? currentSubGridUid;

        public void OnSubRowDataBound(RowDataBoundEventArgs<SalesItem> args)
        {
            var data = (SalesItem)args.Data;
            // The cast throws if the row has no master uid; all rows in one sub-grid share the
            // same master uid, so the value set by the last row is enough.
            currentSubGridUid = (Guid)data.master_sales_item_uid;
        }

        public async Task OnSubDataBound()
        {
            // When the bound page has no rows, OnSubRowDataBound never ran and no uid is set, so
            // no sub-grid is looked up.
            if (currentSubGridUid.HasValue)
            {
                var subgrid = SubGrids[currentSubGridUid.Value];
                var list = await subgrid.GetCurrentViewRecordsAsync();
                // The index counts positions within the current page. For view records A, B and C,
                // with A and C in salesItems, rows 0 and 2 are selected.
                double index = 0;
                var rowsToBeSelected = new List<double>();
                foreach (var si in list)
                {
                    if (salesItems.Any(x => x.uid == si.uid))
                        rowsToBeSelected.Add(index);
                    index++;
                }
                // The indexes are gathered as doubles and converted to int for SelectRowsAsync;
                // when nothing matches, an empty array is passed.
                await subgrid.SelectRowsAsync(rowsToBeSelected.Select(index => (int)index).ToArray());

            }
            // Cleared so that a later DataBound with no rows does not reuse an old uid.
            currentSubGridUid = null;
        }
        


        public async Task OnDataBound()
        {

            // Only the current page is scanned, so items in salesItems that sit on other pages are
            // selected when their page binds.
            var list = await Grid.GetCurrentViewRecordsAsync();
            double index = 0;
            var rowsToBeSelected = new List<double>();
            foreach (var si in list)
            {
                if (salesItems.Any(x => x.uid == si.uid))
                    rowsToBeSelected.Add(index);

                // Seeds a key for each expandable item before the detail template's capture fills
                // in the grid; the ContainsKey check keeps Add from throwing when the same page
                // binds again.
                if(si.has_children == true && SubGrids.ContainsKey(si.uid) == false)
                {
                    SubGrids.Add(si.uid, null); 
                }
                index++;
            }
            // Selection uses positions within the page, so the indexes gathered above must come
            // from this same view-record list.
            await Grid.SelectRowsAsync(rowsToBeSelected.Select(index => (int)index).ToArray());

        }



        /// <summary>
        /// Refreshes only the main grid; sub-grids inside expanded rows are not touched here.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }






        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        LocalState localState { get; set; }

        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }


        [Inject]
        HttpClient Http { get; set; }

        [Inject]
        IStringLocalizer<Localization.Admin> Local { get; set; }

        /// <summary>
        /// Read in OnInitializedAsync for BasePath, the prefix of ApiUrl.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }        

        public Dictionary<Guid, double> SelectedSubRowIndexes { get; set; } = new Dictionary<Guid, double>();

        /// <summary>
        /// Keyed by master item uid. A value can be null until the sub-grid for that item has
        /// rendered, because OnDataBound adds placeholders.
        /// </summary>
        public Dictionary<Guid, SfGrid<SalesItem>> SubGrids { get; set; } = new Dictionary<Guid, SfGrid<SalesItem>>();



    }
}
