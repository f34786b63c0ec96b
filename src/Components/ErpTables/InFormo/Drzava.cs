/*
 * Shows a Syncfusion grid of InFormo_DrzavaModel rows, loaded by an OData v4 data manager from the
 * configured BasePath plus "api/GetInFormoDrzava". OnInitializedAsync builds that URL, requests an
 * access token, and on success puts a bearer Authorization header into HeaderData. Only then does
 * it set tokenRequested, so BuildRenderTree renders nothing before that point. The toolbar's Excel
 * export button is handled by ToolbarClick, which uses the grid reference captured during
 * rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Net.Http.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using System.Collections.Generic;
using Syncfusion.Blazor.Navigations;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
    public class Drzava : ComponentBase
    {
        /// <summary>
        /// Each name becomes one 150-wide column that uses the name as both its bound field and its
        /// header text, and is marked required.
        /// </summary>
        private static readonly string[] RequiredColumns = { "Id", "Naziv", "Opis", "Sifra" };

        /// <summary>
        /// Filled by the component reference capture when the grid renders; it is null until then.
        /// </summary>
        private SfGrid<InFormo_DrzavaModel> DrzavaGrid;

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        string tokenString = "";
        /// <summary>
        /// Set at the end of OnInitializedAsync and never reset, so it gates the first real render
        /// of the grid.
        /// </summary>
        private bool tokenRequested;

        public string ApiAddNewSettingsUrl { get; set; }

        /// <summary>
        /// Handed to the data manager as request headers; it stays empty when no token is obtained.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early keeps the grid and its data manager from being built before the URL
            // and header are in place.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_DrzavaModel>>(0);
            builder.AddAttribute(1, "ID", "DrzavaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_DrzavaModel>>(12);
                gridContent.AddAttribute(13, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(14);
                gridContent.AddAttribute(15, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(16);
                gridContent.AddAttribute(17, "PageSizes", (object)true);
                gridContent.AddAttribute(18, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(19);
                gridContent.AddAttribute(20, "Headers", HeaderData);
                gridContent.AddAttribute(21, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(22, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    // The column set is fixed by RequiredColumns, so adding a name there adds a
                    // column without any other change.
                    foreach (var field in RequiredColumns)
                    {
                        columns.OpenComponent<GridColumn>(25);
                        columns.AddAttribute(26, "Field", field);
                        columns.AddAttribute(27, "HeaderText", field);
                        columns.AddAttribute(28, "ValidationRules", new ValidationRules { Required = true });
                        columns.AddAttribute(29, "Width", "150");
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // The grid sets DrzavaGrid on render, which ToolbarClick needs in order to export.
            builder.AddComponentReferenceCapture(30, reference => DrzavaGrid = (SfGrid<InFormo_DrzavaModel>)reference);
            builder.CloseComponent();
            // The header offset matches the top menu height noted inline, so the header stays
            // visible below the menu while scrolling.
            builder.AddMarkupContent(31, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Syncfusion builds the export button's id as the grid ID plus "_excelexport", so this
            // string must match the grid ID set in BuildRenderTree.
            if (args.Item.Id == "DrzavaGrid_excelexport")
            {
                await this.DrzavaGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {

            // BasePath is joined without a separator, so it must end with a slash.
            ApiAddNewSettingsUrl = this.Configuration["BasePath"] + "api/GetInFormoDrzava";

            var accessTokenResult = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;
            // If no token is returned, the header is left out, but the grid still renders and its
            // requests go without Authorization.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // This is set after the token await; Blazor re-renders once initialization finishes,
            // and that render builds the grid.
            tokenRequested = true;



        }
    }
}
