/*
 * Shows a paged, sortable, filterable Syncfusion grid of the variant sales items that belong to
 * one master item, with rows loaded from an OData v4 endpoint. BuildRenderTree wraps the grid in
 * card markup and passes BuildGridContent as its child content. BuildGridContent wires the grid
 * events, paging, the data manager and menu filtering, then adds the columns built by
 * BuildColumns. OnInitializedAsync must finish before the grid fetches data, because it sets the
 * MasterUid filter on QueryData and copies ApiGetUrl into ApiUrl, and the grid and data manager
 * read both.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using System;
using System.Threading.Tasks;
using System.Web;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.SalesItems
{
    [Authorize]
    public class SalesItemVariantsGrid : BaseGridComponent<SalesItemModel>
    {
        /// <summary>
        /// This Uid of the Item master
        /// </summary>
        [Parameter]
        public Guid SalesItemId { get; set; }

        /// <summary>
        /// The Api endpoint to receive the list from
        /// </summary>
        [Parameter]
        public string ApiGetUrl { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can match frames across renders,
            // and each one must stay unique within its builder method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            // The info panel is rendered inside the card body, above the grid.
            builder.AddContent(8, BaseComponent.InfoPanelContent);

            // Query is bound to QueryData, so the master filter added during initialization goes
            // with every data request the grid makes.
            builder.OpenComponent<SfGrid<SalesItemModel>>(10);
            builder.AddAttribute(11, "ID", "SalesItemVariantsGrid");
            builder.AddAttribute(12, "AllowSelection", false);
            builder.AddAttribute(13, "AllowResizing", true);
            builder.AddAttribute(14, "AllowPaging", true);
            builder.AddAttribute(15, "AllowFiltering", true);
            builder.AddAttribute(16, "AllowExcelExport", true);
            builder.AddAttribute(17, "AllowSorting", true);
            builder.AddAttribute(18, "Width", "100%");
            builder.AddAttribute(19, "Query", QueryData);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the rendered grid instance in the inherited Grid property once the component
            // exists, so other code can call the grid directly.
            builder.AddComponentReferenceCapture(87, value => Grid = (SfGrid<SalesItemModel>)value);
            builder.CloseComponent();

            // These four closes match the four divs opened at the top, and removing one would
            // leave the render tree unbalanced.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<SalesItemModel>>(21);
            // Failed and completed grid actions go to the inherited generic handlers, and the
            // callbacks are created with this component as their receiver.
            builder.AddAttribute(22, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<SalesItemModel>));
            builder.AddAttribute(23, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItemModel>>(this, OnGridSuccess<SalesItemModel>));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(25);
            builder.AddAttribute(26, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(27, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            // With the OData v4 adaptor, grid paging, sorting and filtering are sent as query
            // options to ApiUrl, and HeaderData is attached to each request.
            builder.OpenComponent<SfDataManager>(29);
            builder.AddAttribute(30, "Headers", HeaderData);
            builder.AddAttribute(31, "Url", ApiUrl);
            builder.AddAttribute(32, "Adaptor", Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(34);
            // Menu filtering opens a filter menu per column instead of using a filter bar.
            builder.AddAttribute(35, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(37);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            // The hidden Uid column is the primary key the grid uses to identify rows.
            builder.OpenComponent<GridColumn>(39);
            builder.AddAttribute(40, "Field", "Uid");
            builder.AddAttribute(41, "HeaderText", "Id");
            builder.AddAttribute(42, "IsPrimaryKey", true);
            builder.AddAttribute(43, "Visible", false);
            builder.AddAttribute(44, "TextAlign", TextAlign.Right);
            builder.AddAttribute(45, "Width", "50");
            builder.CloseComponent();

            // The hidden MasterUid column holds the field that the initialization filter compares
            // against SalesItemId.
            builder.OpenComponent<GridColumn>(47);
            builder.AddAttribute(48, "Width", "90");
            builder.AddAttribute(49, "Field", "MasterUid");
            builder.AddAttribute(50, "HeaderText", "Id");
            builder.AddAttribute(51, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(53);
            builder.AddAttribute(54, "Field", "Name");
            builder.AddAttribute(55, "HeaderText", (string)Local["SalesItemDetails_Variants_Name"]);
            builder.AddAttribute(56, "Width", "50");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(58);
            builder.AddAttribute(59, "Field", "GroupName");
            builder.AddAttribute(60, "HeaderText", (string)Local["SalesItemDetails_Variants_GroupName"]);
            builder.AddAttribute(61, "Width", "30");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(63);
            builder.AddAttribute(64, "Field", "AuthorName");
            builder.AddAttribute(65, "HeaderText", (string)Local["SalesItemDetails_Variants_AuthorName"]);
            builder.AddAttribute(66, "Width", "30");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(68);
            builder.AddAttribute(69, "Field", "MeasureUnitName");
            builder.AddAttribute(70, "HeaderText", (string)Local["SalesItemDetails_Variants_MeasureUnitName"]);
            builder.AddAttribute(71, "Width", "15");
            builder.CloseComponent();

            // Typing the column as Boolean and showing it as a checkbox renders IsActive as a
            // read-only tick box, not as text.
            builder.OpenComponent<GridColumn>(73);
            builder.AddAttribute(74, "HeaderText", (string)Local["SalesItemDetails_Variants_Activate"]);
            builder.AddAttribute(75, "TextAlign", TextAlign.Center);
            builder.AddAttribute(76, "DisplayAsCheckBox", true);
            builder.AddAttribute(77, "Type", ColumnType.Boolean);
            builder.AddAttribute(78, "Width", "10");
            builder.AddAttribute(79, "Field", "IsActive");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(80);
            builder.AddAttribute(81, "Width", "5");
            // Each row gets a link to its details page built from the URL-encoded name and the
            // Uid, so a variant named "Red Shirt" links to /SalesItemDetails/Red+Shirt/{Uid}.
            builder.AddAttribute(82, "Template", (RenderFragment<object>)(context => linkBuilder =>
            {
                var item = context as SalesItemModel;
                linkBuilder.OpenComponent<NavLink>(83);
                linkBuilder.AddAttribute(84, "href", $"/SalesItemDetails/{HttpUtility.UrlEncode(item.Name)}/{item.Uid}");
                linkBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(iconBuilder =>
                    iconBuilder.AddMarkupContent(86, "<i class=\"bx bx-dots-horizontal\"></i>")));
                linkBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // The base setup runs first, before this component changes the query and the URL.
            await base.OnInitializedAsync();

            // Filter for items belonging to the master
            QueryData = QueryData.Where("MasterUid", "equal", SalesItemId, false);

            // Get the data from the Api Url and Render the component
            ApiUrl = ApiGetUrl;
        }

        // inject our common resources
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Starts as an empty query, and OnInitializedAsync reassigns it with a MasterUid equal
        /// SalesItemId condition, where the false argument turns off case-insensitive matching.
        /// </summary>
        public Query QueryData = new Query();
    }
}
