/*
 * Shows client price-group rows in a Syncfusion grid that is built in code rather than from Razor
 * markup, and the page requires an authorized user. On initialization it sets the API endpoint and
 * requests an access token. If a token is granted, it is stored as a bearer Authorization header
 * that the grid's data manager sends with its requests. Nothing renders until the token request
 * finishes. The grid then supports paging, filtering and sorting, and has an Excel export button
 * whose handler uses the captured grid reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Collections.Generic;
using System.Net;
using Syncfusion.Blazor.Navigations;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin.Models;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class ClientPricegroup : ComponentBase
    {
        public string ApiAddNewSettingsUrl { get; set; }
        private SfGrid<Pantheon_ClientPricegroupModel> ClientPricegroupGrid { get; set; }
        private string tokenString = "";
        private bool tokenRequested;

        /// <summary>
        /// The data manager receives this same dictionary instance. It holds no entries when no
        /// token was obtained.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        /// <summary>
        /// The order here sets the column order. Each name is used as both the bound field and the
        /// header text.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "ClientId", "ProductId", "CurrencyId", "Price", "Rabat1", "Rabat2", "Rabat3"
        };

        private const string StickyHeaderStyle =
            "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This skips rendering until OnInitializedAsync finishes, so the grid never starts
            // loading data before the header exists.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_ClientPricegroupModel>>(0);
            builder.AddAttribute(1, "ID", "ClientPricegroupGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            // Given the order of ColumnFields, the three frozen columns are ClientId, ProductId
            // and CurrencyId.
            builder.AddAttribute(7, "FrozenColumns", 3);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridContent);
            // ToolbarClick needs this reference to run the export. It stays null until the grid
            // has rendered.
            builder.AddComponentReferenceCapture(13, grid => ClientPricegroupGrid = (SfGrid<Pantheon_ClientPricegroupModel>)grid);
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n\n");
            builder.AddMarkupContent(15, StickyHeaderStyle);
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<Pantheon_ClientPricegroupModel>>(16);
            builder.AddAttribute(17, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
            builder.CloseComponent();
            builder.OpenComponent<GridFilterSettings>(0);
            builder.AddAttribute(1, "Type", FilterType.Excel);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(2);
            builder.AddAttribute(3, "PageSizes", (object)true);
            builder.AddAttribute(4, "PageSize", 50);
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(5);
            builder.AddAttribute(6, "Headers", HeaderData);
            builder.AddAttribute(7, "Url", ApiAddNewSettingsUrl);
            // With UrlAdaptor, the grid posts its paging, filtering and sorting state to the URL,
            // and the server returns only the requested page.
            builder.AddAttribute(8, "Adaptor", Adaptors.UrlAdaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            // Every pass reuses sequence numbers 0 to 4. Blazor expects this inside a loop,
            // because the numbers identify a code location rather than an item.
            foreach (var field in ColumnFields)
            {
                builder.OpenComponent<GridColumn>(0);
                builder.AddAttribute(1, "Field", field);
                builder.AddAttribute(2, "HeaderText", field);
                builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
                builder.AddAttribute(4, "Width", "150");
                builder.CloseComponent();
            }
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // The toolbar item id is the grid ID set in BuildRenderTree followed by
            // "_excelexport". If that ID changes, this check stops matching.
            if (args.Item.Id == "ClientPricegroupGrid_excelexport")
            {
                await this.ClientPricegroupGrid.ExportToExcelAsync();

            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Set before the token await. Blazor renders once while that await is pending, but the
            // grid and its data manager are only built after it completes.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonClientPricegroup";

            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // If no token is available, no header is added. The grid still renders and sends its
            // requests without Authorization.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);

            }
            // This flag is set last, so the first render of the grid already sees both the URL and
            // any header.
            tokenRequested = true;

        }
    }
}
