/*
 * Shows a sortable, filterable, paged and resizable grid of InFormo_MestoIsporukeModel rows,
 * loaded from a configured OData v4 endpoint, with an Excel export button. OnInitializedAsync
 * builds the endpoint URL and tries to get an access token, storing it as a bearer Authorization
 * header in HeaderData. Only then does BuildRenderTree output the grid, whose data manager sends
 * that header with each request. The grid reference captured while rendering is what ToolbarClick
 * uses to run the export.
 */
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using B2BAdmin.ViewModels;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
    public class MestoIsporuke : ComponentBase
    {
        private SfGrid<InFormo_MestoIsporukeModel> MestoIsporukeGrid;

        /// <summary>
        /// Each entry becomes one grid column, in this order, and serves as both the bound field
        /// name and the header text.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "Sifra", "KomitentSifra", "Ekspozitura", "Adresa", "Email",
            "Kontakt", "Mesto", "Ptt", "RadnaJedinica"
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until OnInitializedAsync finishes, nothing is rendered, so the data manager is never
            // created without its URL and header; Blazor renders again once initialization
            // completes.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_MestoIsporukeModel>>(0);
            builder.AddAttribute(1, "ID", "MestoIsporukeGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_MestoIsporukeModel>>(82);
                gridContent.AddAttribute(83, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(15);
                // Passing true turns on the page-size dropdown with the grid's default choices,
                // while PageSize sets the starting page to 50 rows.
                gridContent.AddAttribute(16, "PageSizes", (object)true);
                gridContent.AddAttribute(17, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(19);
                gridContent.AddAttribute(20, "Headers", HeaderData);
                gridContent.AddAttribute(21, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(22, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
                {
                    foreach (var field in ColumnFields)
                    {
                        columns.OpenComponent<GridColumn>(26);
                        columns.AddAttribute(27, "Field", field);
                        columns.AddAttribute(28, "HeaderText", field);
                        // Every column gets the same settings: Required validation and a width of
                        // 150.
                        columns.AddAttribute(29, "ValidationRules", new ValidationRules { Required = true });
                        columns.AddAttribute(30, "Width", "150");
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance so ToolbarClick can call its export method.
            builder.AddComponentReferenceCapture(79, value => MestoIsporukeGrid = (SfGrid<InFormo_MestoIsporukeModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(80, "\n\n");
            // Keeps the column header visible while scrolling, pinned 56px below the top of the
            // viewport.
            builder.AddMarkupContent(81, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public string ApiAddNewSettingsUrl { get; set; }
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // The toolbar item id is the grid ID followed by "_excelexport", so this check must
            // change whenever the ID set on the grid changes.
            if (args.Item.Id == "MestoIsporukeGrid_excelexport")
            {
                await this.MestoIsporukeGrid.ExportToExcelAsync();
            }
        }


        protected override async Task OnInitializedAsync()
        {
            // Plain concatenation, so BasePath needs its own trailing slash: a BasePath of "/"
            // gives "/api/GetInFormoMestoIsporuke".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoMestoIsporuke";

            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // If no token is obtained, no Authorization header is added, yet the grid is still
            // rendered and its requests carry no token.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Add throws on a duplicate key; this runs once per component instance, so the
                // header is added only once.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            tokenRequested = true;
        }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        private string tokenString = "";
        /// <summary>
        /// Set only after the token attempt, whatever its result; it is the flag that
        /// BuildRenderTree checks.
        /// </summary>
        private bool tokenRequested;
        /// <summary>
        /// Passed to the data manager as its request headers.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();

    }
}
