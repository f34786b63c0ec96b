/*
 * Shows Pantheon document item rows in a Syncfusion grid that loads its data from a configured API
 * endpoint and sends a bearer token in the request headers. OnInitializedAsync builds the endpoint
 * URL from the BasePath setting, requests an access token and then sets a flag. BuildRenderTree
 * draws nothing until that flag is set, so the grid's data manager is created with its URL and
 * headers already filled. The toolbar's Excel export goes through ToolbarClick, which uses the
 * grid reference captured during rendering.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class DocumentItem : ComponentBase
    {
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        string tokenString = "";
        /// <summary>
        /// Set once the token request has finished, whether or not a token was obtained.
        /// </summary>
        private bool tokenRequested;
        public string ApiAddNewSettingsUrl { get; set; }
        /// <summary>
        /// Passed to the grid's data manager as request headers; it stays empty when no token was
        /// obtained.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        /// <summary>
        /// Null until the grid has rendered and its reference capture has run.
        /// </summary>
        private SfGrid<Pantheon_DocumentItemModel> DocumentItemGrid;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders once while OnInitializedAsync is still awaiting the token, and again
            // after it completes; this check makes the first render empty.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_DocumentItemModel>>(0);
            builder.AddAttribute(1, "ID", "DocumentItemGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowReordering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            // Keeps the first four columns fixed while scrolling: Id, DocumentId, ProductId and
            // ProductName, in the order they are added below.
            builder.AddAttribute(7, "FrozenColumns", 4);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_DocumentItemModel>>(89);
                gridContent.AddAttribute(90, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(13);
                gridContent.AddAttribute(14, "Type", FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(15, "\n    ");
                gridContent.OpenComponent<GridPageSettings>(16);
                // True shows the page-size dropdown with its default choices; PageSize sets the
                // starting page size.
                gridContent.AddAttribute(17, "PageSizes", (object)true);
                gridContent.AddAttribute(18, "PageSize", 50);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(19, "\n    ");
                gridContent.OpenComponent<SfDataManager>(20);
                gridContent.AddAttribute(21, "Headers", HeaderData);
                gridContent.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                // With UrlAdaptor the grid posts its paging, sorting and filtering state to Url
                // and expects the server to return that page of rows and a total count.
                gridContent.AddAttribute(23, "Adaptor", Adaptors.UrlAdaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(24, "\n    ");
                gridContent.OpenComponent<GridColumns>(25);
                gridContent.AddAttribute(26, "ChildContent", (RenderFragment)(columns =>
                {
                    // Each column takes five sequence numbers and the markup after it one more: Id
                    // uses 27 to 31, the markup uses 32, and DocumentId starts at 33.
                    AddRequiredColumn(columns, 27, "Id", "70");
                    columns.AddMarkupContent(32, "\n        ");
                    AddRequiredColumn(columns, 33, "DocumentId", "150");
                    columns.AddMarkupContent(38, "\n        ");
                    AddRequiredColumn(columns, 39, "ProductId", "150");
                    columns.AddMarkupContent(44, "\n        ");
                    AddRequiredColumn(columns, 45, "ProductName", "150");
                    columns.AddMarkupContent(50, "\n        ");
                    AddRequiredColumn(columns, 51, "DocumentDate", "150");
                    columns.AddMarkupContent(56, "\n        ");
                    AddRequiredColumn(columns, 57, "Qty", "150");
                    columns.AddMarkupContent(62, "\n        ");
                    AddRequiredColumn(columns, 63, "PurchaseUnitPrice", "150");
                    columns.AddMarkupContent(68, "\n        ");
                    AddRequiredColumn(columns, 69, "UnitPrice", "150");
                    columns.AddMarkupContent(74, "\n        ");
                    AddRequiredColumn(columns, 75, "TotalPrice", "150");
                    columns.AddMarkupContent(80, "\n        ");
                    AddRequiredColumn(columns, 81, "Tax", "150");
                }));
                gridContent.CloseComponent();
            }));
            // ToolbarClick needs this grid instance to start the export.
            builder.AddComponentReferenceCapture(86, value => DocumentItemGrid = (SfGrid<Pantheon_DocumentItemModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(87, "\n\n");
            builder.AddMarkupContent(88, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        /// <summary>
        /// Emits one GridColumn marked required, with the field name also used as its header, on
        /// sequence numbers sequence through sequence+4.
        /// </summary>
        private static void AddRequiredColumn(RenderTreeBuilder builder, int sequence, string field, string width)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "HeaderText", field);
            builder.AddAttribute(sequence + 3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(sequence + 4, "Width", width);
            builder.CloseComponent();
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // The toolbar item id is the grid ID followed by "_excelexport", so this match depends
            // on the ID given to the grid.
            if (args.Item.Id == "DocumentItemGrid_excelexport")
            {
                await this.DocumentItemGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // BasePath is joined without a separator, so it needs a trailing slash; "/app/" gives
            // "/app/api/GetPantheonDocumentItem".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonDocumentItem";

            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = "";
            // If no token is available, the grid still renders and its requests carry no
            // Authorization header.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Add would throw if the key were already present, and OnInitializedAsync runs
                // once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            tokenRequested = true;
        }
    }
}
