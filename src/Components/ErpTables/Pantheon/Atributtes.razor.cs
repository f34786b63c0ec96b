/*
 * Shows Pantheon_AtributtesModel rows in a Syncfusion grid that loads from a server endpoint
 * through an OData v4 data manager, with resizing, paging, sorting, menu filtering, reordering and
 * Excel export. OnInitializedAsync builds the endpoint address, asks the token provider for an
 * access token, copies any token into the request headers and then sets tokenRequested.
 * BuildRenderTree renders nothing until that flag is set, so the grid is created only once the
 * header dictionary is final. ToolbarClick uses the captured grid reference to run the export.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using B2BAdmin.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Collections.Generic;
using Syncfusion.Blazor.Navigations;
using System.Net.Http;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using System.Threading.Tasks;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class Atributtes : ComponentBase
    {
        /// <summary>
        /// As a global style element, it pins every .e-grid header on the page below the top bar
        /// while the rows scroll.
        /// </summary>
        private const string StickyHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        public string ApiAddNewSettingsUrl { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree and used by ToolbarClick; it stays null
        /// until the grid has rendered.
        /// </summary>
        private SfGrid<Pantheon_AtributtesModel> AtributtesGrid;
        private string tokenString = "";
        /// <summary>
        /// Passed to the data manager as request headers; it holds an Authorization entry only when
        /// a token was granted.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        /// <summary>
        /// False during the render Blazor performs while OnInitializedAsync awaits the token, which
        /// keeps the grid from being built before the headers are set.
        /// </summary>
        private bool tokenRequested;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_AtributtesModel>>(0);
            builder.AddAttribute(1, "ID", "AtributtesGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            // A fixed height of 550 gives the grid its own scrolling content area under the sticky
            // header.
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_AtributtesModel>>(46);
                gridContent.AddAttribute(47, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(14, "\n    ");

                gridContent.OpenComponent<GridPageSettings>(15);
                // The value true makes the pager show its default list of page-size choices, and
                // the grid starts at 50 rows per page.
                gridContent.AddAttribute(16, "PageSizes", (object)true);
                gridContent.AddAttribute(17, "PageSize", 50);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(18, "\n    ");

                gridContent.OpenComponent<SfDataManager>(19);
                gridContent.AddAttribute(20, "Headers", HeaderData);
                // The OData v4 adaptor sends paging, sorting and filtering as query options to
                // this address, with HeaderData on each request.
                gridContent.AddAttribute(21, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(22, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(23, "\n    ");

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(26);
                    // Field names must match the property names returned by the endpoint, or the
                    // column shows no values.
                    columns.AddAttribute(27, "Field", "ProductId");
                    columns.AddAttribute(28, "HeaderText", "ProductId");
                    columns.AddAttribute(29, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(30, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(31, "\n        ");

                    columns.OpenComponent<GridColumn>(32);
                    columns.AddAttribute(33, "Field", "AttributeName");
                    columns.AddAttribute(34, "HeaderText", "AttributeName");
                    columns.AddAttribute(35, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(36, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(37, "\n        ");

                    columns.OpenComponent<GridColumn>(38);
                    columns.AddAttribute(39, "Field", "AttributeValue");
                    columns.AddAttribute(40, "HeaderText", "AttributeValue");
                    columns.AddAttribute(41, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(42, "Width", "150");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(43, value => AtributtesGrid = (SfGrid<Pantheon_AtributtesModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(44, "\n\n");
            builder.AddMarkupContent(45, StickyHeaderStyle);
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Syncfusion names a toolbar item as the grid ID plus "_excelexport", so this literal
            // must follow the ID set in BuildRenderTree; renaming only one of them stops the
            // export.
            if (args.Item.Id == "AtributtesGrid_excelexport")
            {
                await AtributtesGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Set before the token await, so the address is in place when the gated render first
            // builds the grid. The same slash rule applies: a BasePath of "/" yields
            // "/api/GetPantheonAtributtes".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonAtributtes";

            // When no token is available, TryGetToken returns false, HeaderData stays empty, and
            // the grid still renders and requests data without an Authorization header.
            var accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty; 
            if (accessTokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // OnInitializedAsync runs once per component instance, so this Add, which would
                // throw on a duplicate key, inserts the key at most once.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set only after the header is in place; when this method completes, Blazor renders
            // again and the grid is built with the final headers.
            tokenRequested = true;

        }
    }
}
