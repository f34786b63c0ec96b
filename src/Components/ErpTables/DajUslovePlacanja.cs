/*
 * Shows Calculus_DajUslovePlacanjaModel rows in a Syncfusion grid that pages, sorts and filters
 * through OData v4 requests to a server endpoint, and puts an Excel export button in its toolbar.
 * OnInitializedAsync builds the endpoint URL from configuration, and the grid's data manager then
 * receives it on render. Toolbar clicks go to the inherited ToolbarClick handler. The rendered
 * grid instance is kept in the inherited Grid property.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.ErpTables
{
    [Authorize]
    public class DajUslovePlacanja : BaseGridComponent<Calculus_DajUslovePlacanjaModel>
    {
        /// <summary>
        /// Sequence numbers are fixed per call site so that Blazor can line up frames between
        /// renders. Any new call needs a number that does not collide with the ones already used
        /// here, which run from 0 to 58.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfGrid<Calculus_DajUslovePlacanjaModel>>(0);
            __builder.AddAttribute(1, "ID", "DajUslovePlacanjaGrid");
            __builder.AddAttribute(2, "AllowResizing", true);
            __builder.AddAttribute(3, "AllowPaging", true);
            __builder.AddAttribute(4, "AllowFiltering", true);
            __builder.AddAttribute(5, "AllowExcelExport", true);
            __builder.AddAttribute(6, "AllowReordering", true);
            __builder.AddAttribute(7, "AllowSorting", true);
            // The toolbar holds a single built-in item named ExcelExport. Clicking it raises the
            // OnToolbarClick callback wired inside the grid content.
            __builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            __builder.AddAttribute(9, "Width", "100%");
            __builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Because EventCallback.Factory.Create uses this component as the receiver, Blazor
                // re-renders the component after ToolbarClick finishes. Numbers 57 and 58 are
                // above all others in the method, so they clash with none.
                gridContent.OpenComponent<GridEvents<Calculus_DajUslovePlacanjaModel>>(57);
                gridContent.AddAttribute(58, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(11);
                // Menu filtering gives each column header its own filter menu instead of a filter
                // row beneath the header.
                gridContent.AddAttribute(12, "Type", (object)FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");
                gridContent.OpenComponent<GridPageSettings>(14);
                gridContent.AddAttribute(15, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(16, "PageSize", (object)DefaultPageSize);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(17, "\n    ");
                // Through the OData v4 adaptor, paging, sorting and filtering are sent to Url as
                // query options, with HeaderData added as request headers. Only the page the
                // server returns is held in the grid.
                gridContent.OpenComponent<SfDataManager>(18);
                gridContent.AddAttribute(19, "Headers", (object)HeaderData);
                gridContent.AddAttribute(20, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(21, "Adaptor", (object)Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(22, "\n    ");
                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "ClientIdentifier");
                    columns.AddAttribute(27, "HeaderText", "ClientIdentifier");
                    // Required marks the value as mandatory for the grid's validation when a
                    // record is edited or added. It does not hide or filter rows that lack the
                    // value.
                    columns.AddAttribute(28, "ValidationRules", (object)new ValidationRules { Required = true });
                    // A bare number is read as a pixel width. Column resizing lets the user widen
                    // these narrow columns.
                    columns.AddAttribute(29, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(30, "\n        ");
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddAttribute(32, "Field", "Discount");
                    columns.AddAttribute(33, "HeaderText", "Discount");
                    columns.AddAttribute(34, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(35, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(36, "\n        ");
                    columns.OpenComponent<GridColumn>(37);
                    columns.AddAttribute(38, "Field", "GroupName");
                    columns.AddAttribute(39, "HeaderText", "GroupName");
                    columns.AddAttribute(40, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(41, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(42, "\n        ");
                    columns.OpenComponent<GridColumn>(43);
                    columns.AddAttribute(44, "Field", "DueDate");
                    columns.AddAttribute(45, "HeaderText", "DueDate");
                    columns.AddAttribute(46, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(47, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(48, "\n        ");
                    columns.OpenComponent<GridColumn>(49);
                    columns.AddAttribute(50, "Field", "SalesPriceGroupName");
                    columns.AddAttribute(51, "HeaderText", "SalesPriceGroupName");
                    columns.AddAttribute(52, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(53, "Width", "20");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Grid is assigned only after this grid has rendered, so it is null before the first
            // render completes.
            __builder.AddComponentReferenceCapture(54, value => Grid = (SfGrid<Calculus_DajUslovePlacanjaModel>)value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(55, "\n\n");
            // Pins the grid header while the page scrolls, and z-index 1 keeps it drawn above the
            // rows scrolling beneath it.
            __builder.AddMarkupContent(56, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public string ApiAddNewSettingsUrl { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // No slash is inserted, so BasePath needs a trailing one. For example, "/" yields
            // "/api/GetCalculusDajUslovePlacanja". A missing BasePath reads as null, and
            // concatenation then leaves only the relative path.
            ApiAddNewSettingsUrl = this.Configuration["BasePath"] + "api/GetCalculusDajUslovePlacanja";
        }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
