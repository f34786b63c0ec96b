/*
 * Lists and edits a sales item's stock per warehouse in a grid inside a card. Initialization adds
 * the item's id to HeaderData, which the data managers send with each request, and leaves ApiUrl
 * set to the ApiGetUrl parameter. BuildRenderTree wraps the grid in nested divs and captures a
 * reference into Grid. BuildGridContent adds events, dialog editing, paging, the OData data
 * manager, menu filtering and the columns from BuildColumns. The warehouse column resolves names
 * through its own data manager on ApiWarehousesUrl.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Data;
namespace B2BAdmin50.Components.SalesItems
{
    [Authorize]
    public class WarehouseSalesItemGrid : BaseGridComponent<WarehouseSalesItemModel>
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// This id reaches the server as a request header, not as part of the URL.
        /// </summary>
        [Parameter]
        public Guid SalesItemId { get; set; }
        [Parameter]
        public string ApiWarehousesUrl { get; set; }
        [Parameter]
        public string ApiGetUrl { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            ApiUrl = Configuration["BasePath"] + "api/warehousesalesitem";
            // Added in OnInitializedAsync, which runs once, so a later change to SalesItemId does
            // not update the header.
            HeaderData.Add("SalesItemId", SalesItemId.ToString());
            ApiUrl = ApiGetUrl;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");

            builder.OpenComponent<SfGrid<WarehouseSalesItemModel>>(8);
            builder.AddAttribute(9, "ID", "WarehouseSalesItemGrid");
            // Toolbar items use the grid's built-in names. They start add, edit and delete through
            // the dialog set in GridEditSettings.
            builder.AddAttribute(10, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
            builder.AddAttribute(11, "AllowSelection", true);
            builder.AddAttribute(12, "AllowResizing", true);
            builder.AddAttribute(13, "AllowPaging", true);
            builder.AddAttribute(14, "AllowFiltering", true);
            builder.AddAttribute(15, "AllowExcelExport", true);
            builder.AddAttribute(16, "AllowSorting", true);
            builder.AddAttribute(17, "Width", "100%");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)BuildGridContent);
            // Captures the grid instance into Grid, so Grid stays null until the first render
            // completes.
            builder.AddComponentReferenceCapture(19, reference => Grid = (SfGrid<WarehouseSalesItemModel>)reference);
            builder.CloseComponent();

            // Closes the four divs opened above, innermost first.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<WarehouseSalesItemModel>>(0);
            // Failures go to OnGridFail and completed actions go to OnGridSuccess. Both are
            // generic base-class methods bound to this component.
            builder.AddAttribute(1, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<WarehouseSalesItemModel>));
            builder.AddAttribute(2, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<WarehouseSalesItemModel>>(this, OnGridSuccess<WarehouseSalesItemModel>));
            builder.CloseComponent();

            builder.OpenComponent<GridEditSettings>(3);
            builder.AddAttribute(4, "AllowAdding", true);
            builder.AddAttribute(5, "AllowEditing", true);
            builder.AddAttribute(6, "AllowDeleting", true);
            // Delete asks for confirmation, while add and edit open a dialog form.
            builder.AddAttribute(7, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(8, "Mode", EditMode.Dialog);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(9);
            builder.AddAttribute(10, "PageSizes", DefaultPageSizes);
            builder.AddAttribute(11, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(12);
            builder.AddAttribute(13, "Headers", HeaderData);
            // ApiUrl is read at render time, so the grid queries the value left after
            // OnInitializedAsync, which is ApiGetUrl. Paging, sorting, filtering and saved edits
            // go there through the OData V4 adaptor.
            builder.AddAttribute(14, "Url", ApiUrl);
            builder.AddAttribute(15, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(16);
            // Menu filtering opens a filter dialog per column instead of a filter bar row.
            builder.AddAttribute(17, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(18);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Uid");
            builder.AddAttribute(2, "HeaderText", "Id");
            // Hidden primary key, so edits and deletes identify rows by Uid.
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "Visible", false);
            builder.AddAttribute(5, "TextAlign", TextAlign.Right);
            builder.AddAttribute(6, "Width", "50");
            builder.CloseComponent();

            builder.OpenComponent<GridForeignColumn<WarehouseModel>>(7);
            builder.AddAttribute(8, "Field", "WarehouseUid");
            // The header text is localized. Value gives the translated string, or the key itself
            // if no translation is found.
            builder.AddAttribute(9, "HeaderText", Local["SalesItemDetails_Warehouse_Placeholder"].Value);
            // Rows store WarehouseUid, and the cell shows the Name of the warehouse whose Uid
            // matches it. For example, a row whose WarehouseUid equals a given warehouse's Uid
            // displays that warehouse's Name.
            builder.AddAttribute(10, "ForeignKeyValue", "Name");
            builder.AddAttribute(11, "ForeignKeyField", "Uid");
            builder.AddAttribute(12, "Width", "150");
            // The warehouse cannot be changed while an existing row is being edited.
            builder.AddAttribute(13, "AllowEditing", false);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildWarehouseDataManager);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(15);
            builder.AddAttribute(16, "Field", "Quantity");
            builder.AddAttribute(17, "HeaderText", Local["SalesItemDetails_Warehouse_Quantity"].Value);
            builder.AddAttribute(18, "Width", "30");
            // The required rule stops the dialog from saving without a quantity.
            builder.AddAttribute(19, "ValidationRules", new ValidationRules { Required = true });
            builder.CloseComponent();
        }

        private void BuildWarehouseDataManager(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDataManager>(0);
            builder.AddAttribute(1, "Headers", HeaderData);
            builder.AddAttribute(2, "Url", ApiWarehousesUrl);
            // CrossDomain lets this data manager request an origin other than the page's.
            builder.AddAttribute(3, "CrossDomain", true);
            builder.AddAttribute(4, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();
        }
    }
}
