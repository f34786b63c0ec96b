/*
 * Renders a paged, sortable, filterable Syncfusion grid of Calculus_DajAkcijskiPopustModel rows
 * whose data comes from a server endpoint over OData v4. OnInitializedAsync builds the endpoint
 * URL from configuration. Each render hands that URL, the inherited HeaderData, the page sizes and
 * the filter type to an SfDataManager nested in the grid. After rendering, the grid instance is
 * stored in the inherited Grid property.
 */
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
    public class DajAkcijskiPopust : BaseGridComponent<Calculus_DajAkcijskiPopustModel>
    {
        /// <summary>
        /// The tree is built by hand. Each Open and Add call carries a sequence number that Blazor
        /// uses to match frames between renders. Every call site must therefore keep its own fixed
        /// number, and any new call needs a number not already used in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfGrid<Calculus_DajAkcijskiPopustModel>>(0);
            __builder.AddAttribute(1, "ID", "DajAkcijskiPopustGrid");
            __builder.AddAttribute(2, "AllowResizing", true);
            __builder.AddAttribute(3, "AllowPaging", true);
            __builder.AddAttribute(4, "AllowFiltering", true);
            __builder.AddAttribute(5, "AllowReordering", true);
            __builder.AddAttribute(6, "AllowExcelExport", true);
            __builder.AddAttribute(7, "AllowSorting", true);
            __builder.AddAttribute(8, "Width", "100%");
            __builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridPageSettings>(10);
                // Page size choices and the starting size come from BaseGridComponent rather than
                // from this class.
                gridContent.AddAttribute(11, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(12, "PageSize", (object)DefaultPageSize);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");
                gridContent.OpenComponent<GridFilterSettings>(14);
                gridContent.AddAttribute(15, "Type", (object)DefaultFilterMenu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(16, "\n    ");
                // With the ODataV4Adaptor, the grid does not load every row at once. It sends
                // paging, sorting and filtering to Url as OData query options and shows the rows
                // the server returns. HeaderData is added as HTTP headers on each such request.
                gridContent.OpenComponent<SfDataManager>(17);
                gridContent.AddAttribute(18, "Headers", (object)HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(20, "Adaptor", (object)Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(21, "\n    ");
                gridContent.OpenComponent<GridColumns>(22);
                gridContent.AddAttribute(23, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(24);
                    // Field must match a model property name exactly, because the grid binds cells
                    // by that name. HeaderText shows the same raw name as the caption.
                    columns.AddAttribute(25, "Field", "SalesItemIdentifier");
                    columns.AddAttribute(26, "HeaderText", "SalesItemIdentifier");
                    columns.AddAttribute(27, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(28, "\n        ");
                    columns.OpenComponent<GridColumn>(29);
                    columns.AddAttribute(30, "Field", "Discount");
                    columns.AddAttribute(31, "HeaderText", "Discount");
                    columns.AddAttribute(32, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(33, "\n        ");
                    columns.OpenComponent<GridColumn>(34);
                    columns.AddAttribute(35, "Field", "ValidFrom");
                    columns.AddAttribute(36, "HeaderText", "ValidFrom");
                    columns.AddAttribute(37, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(38, "\n        ");
                    columns.OpenComponent<GridColumn>(39);
                    columns.AddAttribute(40, "Field", "ValidTo");
                    columns.AddAttribute(41, "HeaderText", "ValidTo");
                    columns.AddAttribute(42, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(43, "\n        ");
                    columns.OpenComponent<GridColumn>(44);
                    columns.AddAttribute(45, "Field", "ClientName");
                    columns.AddAttribute(46, "HeaderText", "ClientName");
                    columns.AddAttribute(47, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(48, "\n        ");
                    columns.OpenComponent<GridColumn>(49);
                    columns.AddAttribute(50, "Field", "ActionType");
                    columns.AddAttribute(51, "HeaderText", "ActionType");
                    columns.AddAttribute(52, "Width", "150");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Blazor fills this reference only after the grid has rendered, so Grid is still null
            // during the first BuildRenderTree and throughout OnInitializedAsync.
            __builder.AddComponentReferenceCapture(53, value => Grid = (SfGrid<Calculus_DajAkcijskiPopustModel>)value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(54, "\n\n");
            // This style block is emitted after the grid. It keeps the grid header stuck in place
            // while the page scrolls, and z-index 1 draws the header above the rows passing under
            // it.
            __builder.AddMarkupContent(55, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public string ApiAddNewSettingsUrl { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Plain concatenation inserts no separator, so BasePath must end with a slash. For
            // example, "/" gives "/api/GetCalculusDajAkcijskiPopust", but "root" gives
            // "rootapi/GetCalculusDajAkcijskiPopust". A missing key reads as null, which leaves
            // just the relative "api/GetCalculusDajAkcijskiPopust".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusDajAkcijskiPopust";
        }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
