/*
 * Shows customer price rows from an OData v4 endpoint in a Syncfusion grid that supports paging,
 * filtering, sorting and Excel export. OnInitializedAsync builds the endpoint URL from the
 * BasePath setting and requests an access token. When a token is obtained, it goes into HeaderData
 * as a bearer Authorization header. Setting tokenRequested then lets BuildRenderTree draw the
 * grid. The grid's content wires toolbar clicks, filter and page settings, the data manager that
 * carries that URL and those headers, and one column per ColumnFields entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
    public class KomitentCene : ComponentBase
    {
        /// <summary>
        /// Each name is used both as the bound field and as the header text, so it must match a
        /// property of InFormo_KomitentCeneModel. Array order is the initial column order.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "KomSifra",
            "GrupaSifra",
            "GrupaNaziv",
            "Cena",
            "CenaBodovi",
            "CenaSaRabatom",
            "DanaValute",
            "OdDatuma",
            "RabatAkcijski",
            "RabatOsnovni",
            "RobaNaziv",
            "RobaNazivKodKom",
            "RobaSifra",
            "RobaSifraKodKom"
        };

        /// <summary>
        /// Added after the grid so that the grid's header row stays pinned below the navigation bar
        /// while the page scrolls.
        /// </summary>
        private const string GridStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; } 
        string tokenString = "";
        private bool tokenRequested;
        /// <summary>
        /// Passed to SfDataManager. It stays empty if no token was obtained, and then requests are
        /// sent without an Authorization header.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        public string ApiAddNewSettingsUrl { get; set; }
        protected override async Task OnInitializedAsync()
        {
            // The two parts are joined with no separator, so BasePath must end with a slash; for
            // example "/base/" gives "/base/api/GetInFormoKomitentCene".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoKomitentCene";

            var tokenResult = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;

            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key. OnInitializedAsync runs once per
                // component instance, so the key is added at most once.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // This is set whether or not a token was obtained, so the grid still renders after a
            // failed token request.
            tokenRequested = true;
        }
        SfGrid<InFormo_KomitentCeneModel>? KomitentCeneGrid;
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Syncfusion builds toolbar item ids from the grid ID followed by "_excelexport", so
            // this string depends on the ID set in BuildRenderTree.
            if (args.Item.Id == "KomitentCeneGrid_excelexport")
            {
                await KomitentCeneGrid.ExportToExcelAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until the token request finishes, nothing is rendered. This keeps the data manager
            // from issuing its first request before the header exists.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_KomitentCeneModel>>(0);
            builder.AddAttribute(1, "ID", "KomitentCeneGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the grid instance so that ToolbarClick can call the export on it.
            builder.AddComponentReferenceCapture(12, value => KomitentCeneGrid = (SfGrid<InFormo_KomitentCeneModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(13, GridStyle);
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<InFormo_KomitentCeneModel>>(14);
            builder.AddAttribute(15, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
            builder.CloseComponent();
            builder.OpenComponent<GridFilterSettings>(0);
            builder.AddAttribute(1, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(2);
            // A value of true shows the page-size selector, and 50 rows is the starting size.
            builder.AddAttribute(3, "PageSizes", (object)true);
            builder.AddAttribute(4, "PageSize", 50);
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(5);
            builder.AddAttribute(6, "Headers", HeaderData);
            builder.AddAttribute(7, "Url", ApiAddNewSettingsUrl);
            // The OData v4 adaptor turns paging, sorting and filtering into query options on the
            // URL, so the endpoint performs them.
            builder.AddAttribute(8, "Adaptor", Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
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
    }
}
