/*
 * Shows authorized users a paged, filterable, sortable grid of Pantheon document head records,
 * read over OData v4 from the configured API, with an Excel export button on the toolbar.
 * OnInitializedAsync first requests an access token and puts it in the shared header dictionary,
 * and only then sets the URL. BuildRenderTree renders nothing while the URL is null, then nests
 * BuildGridContent, which nests BuildColumns. The grid reference captured during rendering is what
 * ToolbarClick uses to run the export.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Navigations;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class PantheonDocumentHead : ComponentBase
    {
        /// <summary>
        /// BuildColumns makes one grid column per tuple, in this order, using Field as both the
        /// bound property and the header text and passing Width through as a string.
        /// </summary>
        private static readonly (string Field, string Width)[] Columns =
        {
            ("Id", "70"),
            ("Doc", "150"),
            ("ClientId", "150"),
            ("Type", "150"),
            ("ClientGoodReceiver", "150"),
            ("Discount", "150"),
            ("DocumentDate", "150"),
            ("DocumentDueDate", "150"),
            ("VAT", "150"),
            ("DocumentName", "150"),
            ("SalesPerson", "150"),
            ("Value", "150"),
            ("ValueVat", "150"),
            ("WarehouseId", "15")
        };

        /// <summary>
        /// Added as raw markup after the grid so that the header row stays pinned below the 56px
        /// top bar while the page scrolls.
        /// </summary>
        private const string GridHeaderStyle =
            "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the grid has
        /// rendered once.
        /// </summary>
        private SfGrid<Pantheon_PantheonDokumentiHeadModel> PanteonDocumentHeadGrid;

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }
        public string ApiAddNewSettingsUrl { get; set; }
        string tokenString = "";
        /// <summary>
        /// BuildGridContent hands this same instance to SfDataManager; it stays empty if no token
        /// is obtained.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until OnInitializedAsync assigns the URL, the component renders nothing; once the
            // await finishes, Blazor renders again and the grid appears.
            if (ApiAddNewSettingsUrl == null)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_PantheonDokumentiHeadModel>>(0);
            // ToolbarClick matches the export button by this ID followed by "_excelexport", so
            // renaming the ID means changing both.
            builder.AddAttribute(1, "ID", "PanteonDocumentHeadGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowReordering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            // Keeps the first three entries of Columns (Id, Doc, ClientId) in place during
            // horizontal scrolling.
            builder.AddAttribute(7, "FrozenColumns", 3);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(13, value =>
                PanteonDocumentHeadGrid = (SfGrid<Pantheon_PantheonDokumentiHeadModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n\n");
            builder.AddMarkupContent(15, GridHeaderStyle);
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<Pantheon_PantheonDokumentiHeadModel>>(16);
            builder.AddAttribute(17, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
            builder.CloseComponent();
            builder.OpenComponent<GridFilterSettings>(0);
            builder.AddAttribute(1, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(2);
            // Passing true shows a page-size dropdown, and PageSize sets 50 rows as the starting
            // size.
            builder.AddAttribute(3, "PageSizes", (object)true);
            builder.AddAttribute(4, "PageSize", 50);
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(5);
            builder.AddAttribute(6, "Headers", HeaderData);
            builder.AddAttribute(7, "Url", ApiAddNewSettingsUrl);
            // With the OData v4 adaptor, paging, filtering and sorting are sent to the server as
            // query options instead of being done in the browser.
            builder.AddAttribute(8, "Adaptor", Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private static void BuildColumns(RenderTreeBuilder builder)
        {
            foreach (var column in Columns)
            {
                builder.OpenComponent<GridColumn>(0);
                builder.AddAttribute(1, "Field", column.Field);
                builder.AddAttribute(2, "HeaderText", column.Field);
                builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
                builder.AddAttribute(4, "Width", column.Width);
                builder.CloseComponent();
            }
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Any other toolbar item is ignored.
            if (args.Item.Id == "PanteonDocumentHeadGrid_excelexport")
            {
                await this.PanteonDocumentHeadGrid.ExportToExcelAsync();
            }
        }
        /// <summary>
        /// The URL is set after the token request, so the grid is not rendered and sends no request
        /// until the header is in place.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var result = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;
            // If no token is available, the header stays empty but the URL below is still set, so
            // the grid requests data without an Authorization header.
            if (result.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);

            }

            // Joined without a separator, so BasePath must end in a slash; for example, "/erp/"
            // gives "/erp/api/GetPantheonDokumentiHead". A missing key yields just the relative
            // "api/GetPantheonDokumentiHead".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonDokumentiHead";
        }
    }
}
