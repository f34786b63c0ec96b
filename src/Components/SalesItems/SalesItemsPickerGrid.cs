/*
 * Shows sales items in a Syncfusion grid that loads its data over OData V4 from a URL built from
 * configuration, and lets the user tick several rows. Row select and deselect events add to or
 * remove from a public list of picked items, then raise the parent's callback. A parent can read
 * that list, or call GetSelectedItems to replace it with the grid's own selected records.
 * ClearSelectedItems empties both the list and the grid's selection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.SalesItems
{
    [Authorize]
    public class SalesItemsPickerGrid : BaseGridComponent<SalesItemModel>
    {
        /// <summary>
        /// Public field, appended to in the order rows are selected. GetSelectedItems swaps in a
        /// new list object, so a caller still holding the old reference keeps its old contents.
        /// </summary>
        public List<SalesItemModel> SelectedSalesItems = new();
        /// <summary>
        /// Raised with no argument after each select and deselect, so handlers receive a default
        /// (null) SalesItemModel. The parent has to read SelectedSalesItems to see what changed.
        /// </summary>
        [Parameter]
        public EventCallback<SalesItemModel> SelectDeselectProduct { get; set; }
        [Inject]
        IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }

        /// <summary>
        /// The sequence numbers are fixed constants that Blazor's diffing uses to match frames
        /// across renders. Keep them unique and unchanged, and give any new attribute or component
        /// a new number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<SalesItemModel>>(0);
            builder.AddAttribute(1, "ID", "SalesItemsPickerGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "AllowSelection", true);
            builder.AddAttribute(7, "Width", "100%");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Multiple selection with PersistSelection keeps ticks while the user pages,
                // filters or sorts. Persistence identifies rows by the column marked IsPrimaryKey.
                gridContent.OpenComponent<GridSelectionSettings>(9);
                gridContent.AddAttribute(10, "Type", SelectionType.Multiple);
                gridContent.AddAttribute(11, "PersistSelection", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEditSettings>(12);
                gridContent.AddAttribute(13, "AllowAdding", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                // The cast to object keeps the page-size collection going to AddAttribute as a
                // plain attribute value.
                gridContent.AddAttribute(15, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(16, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(17);
                gridContent.AddAttribute(18, "Type", DefaultFilterMenu);
                gridContent.AddAttribute(19, "ShowFilterBarStatus", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<SalesItemModel>>(20);
                gridContent.AddAttribute(21, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<SalesItemModel>>(this, RowSelectHandler));
                gridContent.AddAttribute(22, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<SalesItemModel>>(this, RowDeselectHandler));
                gridContent.AddAttribute(23, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<SalesItemModel>));
                gridContent.AddAttribute(24, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItemModel>>(this, OnGridSuccess<SalesItemModel>));
                gridContent.CloseComponent();

                // Paging, filtering and sorting are sent as OData V4 queries to ApiUrl with
                // HeaderData as request headers, so the server does the narrowing and returns one
                // page at a time.
                gridContent.OpenComponent<SfDataManager>(25);
                gridContent.AddAttribute(26, "Headers", HeaderData);
                gridContent.AddAttribute(27, "Url", ApiUrl);
                gridContent.AddAttribute(28, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(29);
                gridContent.AddAttribute(30, "ChildContent", (RenderFragment)(columns =>
                {
                    // The hidden Uid column is the grid's primary key. Persisted selection and
                    // record identity depend on it, so it must stay even though it is never shown.
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddAttribute(32, "Width", "80");
                    columns.AddAttribute(33, "Field", "Uid");
                    columns.AddAttribute(34, "IsPrimaryKey", true);
                    columns.AddAttribute(35, "Visible", false);
                    columns.CloseComponent();

                    // A checkbox column with no Field gives each row its tick box and is what
                    // drives the RowSelected and RowDeselected events on user clicks.
                    columns.OpenComponent<GridColumn>(36);
                    columns.AddAttribute(37, "Type", ColumnType.Checkbox);
                    columns.AddAttribute(38, "Width", "3");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(39);
                    columns.AddAttribute(40, "Field", "Identifier");
                    columns.AddAttribute(41, "Type", ColumnType.String);
                    columns.AddAttribute(42, "HeaderText", (string)Local["SalesItemList_Identifier"]);
                    columns.AddAttribute(43, "Width", "10");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(44);
                    columns.AddAttribute(45, "Field", "Name");
                    columns.AddAttribute(46, "Type", ColumnType.String);
                    columns.AddAttribute(47, "HeaderText", (string)Local["SalesItemList_ProductName"]);
                    columns.AddAttribute(48, "Width", "25");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(49);
                    columns.AddAttribute(50, "Field", "MasterName");
                    columns.AddAttribute(51, "Type", ColumnType.String);
                    columns.AddAttribute(52, "HeaderText", (string)Local["SalesItemList_MasterProductName"]);
                    columns.AddAttribute(53, "Width", "15");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(54);
                    columns.AddAttribute(55, "Field", "G1Name");
                    columns.AddAttribute(56, "Type", ColumnType.String);
                    columns.AddAttribute(57, "HeaderText", (string)Local["SalesItemList_BaseCategory"]);
                    columns.AddAttribute(58, "Width", "15");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(59);
                    columns.AddAttribute(60, "Field", "G2Name");
                    columns.AddAttribute(61, "Type", ColumnType.String);
                    columns.AddAttribute(62, "HeaderText", (string)Local["SalesItemList_Subcategory"]);
                    columns.AddAttribute(63, "Width", "15");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(64);
                    columns.AddAttribute(65, "Field", "G3Name");
                    columns.AddAttribute(66, "Type", ColumnType.String);
                    columns.AddAttribute(67, "HeaderText", (string)Local["SalesItemList_ThirdLevelCategory"]);
                    columns.AddAttribute(68, "Width", "15");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid for the selection and refresh calls below.
            // Grid is null until the first render has happened.
            builder.AddComponentReferenceCapture(69, value => Grid = (SfGrid<SalesItemModel>)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Plain concatenation adds no separator, so BasePath must end with a slash. For
            // example, "/app/" gives "/app/api/salesitemmodels". If the key is absent, the null
            // value concatenates to just "api/salesitemmodels".
            ApiUrl = Configuration["BasePath"] + "api/salesitemmodels";
        }
        public async Task RowSelectHandler(RowSelectEventArgs<SalesItemModel> args)
        {
            // A null row is not added and no callback is raised, but the component still
            // re-renders.
            if (args.Data is not null)
            {
                SelectedSalesItems.Add(args.Data);
                await  SelectDeselectProduct.InvokeAsync();
            }
            StateHasChanged();
        }

        public async Task RowDeselectHandler(RowDeselectEventArgs<SalesItemModel> args)
        {
            // List.Remove drops only the first entry equal to args.Data by Equals, and returns
            // false without error if none matches. The callback is raised either way.
            SelectedSalesItems.Remove(args.Data);
            await SelectDeselectProduct.InvokeAsync();
            StateHasChanged();
        }
        public async Task<List<SalesItemModel>> GetSelectedItems()
        {
            // Grid is dereferenced without a check, so this may only be called after the first
            // render. The grid's selected records become the tracked list, overwriting whatever
            // the select and deselect handlers had built.
            var list = await Grid.GetSelectedRecordsAsync();
            SelectedSalesItems = list;
            return SelectedSalesItems;
        }

        public async Task ClearSelectedItems()
        {
            // The local list is emptied even before the first render, when Grid is still null and
            // the grid steps are skipped.
            SelectedSalesItems.Clear();
            if (Grid is not null)
            {
                await Grid.ClearSelectionAsync();
                // After the selection is cleared, Refresh redraws the grid and reloads data
                // through the data manager, so no ticks remain on screen.
                await Grid.Refresh();
            }
        }
    }
}
