/*
 * Two authorized Blazor components each render a Syncfusion grid whose paging, filtering and
 * sorting are served by an OData v4 endpoint under the configured BasePath. On initialization each
 * component builds its endpoint URL and requests an access token; a granted token becomes a bearer
 * Authorization header that the data manager sends with its requests. Rendering is held back until
 * that request finishes, then the grid is drawn with one column per entry of a static field list.
 * A toolbar button exports the grid to Excel through the component reference captured while
 * rendering, and a sticky-header style block follows the grid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin.Models;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using B2BAdmin.ViewModels;
using System.Net.Http.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    /// <summary>
    /// Grid over InFormo_RobaModel rows from api/GetInFormoRoba, with the first three columns
    /// frozen.
    /// </summary>
    [Authorize]
    public class Roba : ComponentBase
    {

        string tokenString = "";
        /// <summary>
        /// Stays false until OnInitializedAsync has finished the token request, so BuildRenderTree
        /// emits nothing before the header dictionary and URL are ready; it is set even when no
        /// token was granted.
        /// </summary>
        private bool tokenRequested;
        /// <summary>
        /// Filled in OnInitializedAsync and handed to the data manager as its Url.
        /// </summary>
        public string ApiAddNewSettingsUrl { get; set; }


        //grid
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        /// <summary>
        /// Set by the reference capture during rendering; it stays null until the first render
        /// after tokenRequested is true.
        /// </summary>
        private SfGrid<InFormo_RobaModel>? RobaGrid ;
        [Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Array order is column order; each name is used both as the bound field and as the header
        /// text.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "id", "unique_id", "name", "barcode", "category_id", "price", "status", "stock", "unit", "unitWeight"
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_RobaModel>>(0);
            builder.AddAttribute(1, "ID", "RobaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            // With the current field order this freezes id, unique_id and name.
            builder.AddAttribute(5, "FrozenColumns", 3);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "AllowReordering", true);
            builder.AddAttribute(8, "AllowSorting", true);
            // Syncfusion gives this item the ID "<grid ID>_excelexport", which is the string
            // ToolbarClick compares against, so renaming the grid ID requires changing that
            // comparison too.
            builder.AddAttribute(9, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_RobaModel>>(13);
                gridContent.AddAttribute(14, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(15);
                gridContent.AddAttribute(16, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(17);
                // Shows the page-size selector; the grid starts at 50 rows per page.
                gridContent.AddAttribute(18, "PageSizes", (object)true);
                gridContent.AddAttribute(19, "PageSize", 50);
                gridContent.CloseComponent();

                // The ODataV4Adaptor turns the grid's paging, filtering and sorting into OData
                // query options, so the server does that work rather than the browser.
                gridContent.OpenComponent<SfDataManager>(20);
                gridContent.AddAttribute(21, "Headers", HeaderData);
                gridContent.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(23, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
                {
                    // Every column reuses sequence numbers 26 to 30; the diff tells the loop's
                    // columns apart by their order.
                    foreach (var field in ColumnFields)
                    {
                        columns.OpenComponent<GridColumn>(26);
                        columns.AddAttribute(27, "Field", field);
                        columns.AddAttribute(28, "HeaderText", field);
                        columns.AddAttribute(29, "ValidationRules", new ValidationRules { Required = true });
                        columns.AddAttribute(30, "Width", "150");
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // The capture must come before CloseComponent so it attaches to the grid just opened.
            builder.AddComponentReferenceCapture(31, component => RobaGrid = (SfGrid<InFormo_RobaModel>)component);
            builder.CloseComponent();
            // Emitted after the grid so the header rows stick 56 pixels below the top of the page
            // while scrolling.
            builder.AddMarkupContent(32, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        /// <summary>
        /// Handles every toolbar click but acts only on the Excel export item; other items are
        /// ignored.
        /// </summary>
        public async Task ToolbarClick(ClickEventArgs args)
        {
            if (args.Item.Id == "RobaGrid_excelexport")
            {
                // A click can only come from a rendered grid, so the captured reference is already
                // set here.
                await RobaGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Plain concatenation, so BasePath must end in "/"; a BasePath ending in "/" yields
            // that path followed by "api/GetInFormoRoba".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoRoba";

            var tokenResult = await TokenProvider.RequestAccessToken();
            // Reset before the lookup so a refused token leaves an empty string rather than an
            // earlier value.
            tokenString = string.Empty;
            // If no token is granted no header is added and the grid still renders, sending its
            // requests without Authorization.
            if (tokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Flipping this after awaiting lets the render that follows the completed task draw
            // the grid with the header already in place.
            tokenRequested = true;
        }
    }   
    /// <summary>
    /// Same structure as Roba, but reads InFormo_RobaKompozitniModel rows from
    /// api/GetInFormoRobaKompozitni and freezes no columns, so its sequence numbers run one lower
    /// from the export setting onwards.
    /// </summary>
    [Authorize]
    public class RobaKompozitni : ComponentBase
    {

        string tokenString = "";
        private bool tokenRequested;
        public string ApiAddNewSettingsUrl { get; set; }


        //grid
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        private SfGrid<InFormo_RobaKompozitniModel>? RobaKompozitniGrid ;
        [Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Four columns, in this order, each titled by its field name.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "pozicija", "opis", "vr_opis", "vr_sifra"
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_RobaKompozitniModel>>(0);
            builder.AddAttribute(1, "ID", "RobaKompozitniGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_RobaKompozitniModel>>(12);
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
                    foreach (var field in ColumnFields)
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
            builder.AddComponentReferenceCapture(30, component => RobaKompozitniGrid = (SfGrid<InFormo_RobaKompozitniModel>)component);
            builder.CloseComponent();
            builder.AddMarkupContent(31, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Must match the grid ID "RobaKompozitniGrid" plus the "_excelexport" suffix.
            if (args.Item.Id == "RobaKompozitniGrid_excelexport")
            {
                await RobaKompozitniGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Same concatenation rule as Roba: BasePath needs a trailing "/".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoRobaKompozitni";

            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            if (tokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                // Added once per component instance, since OnInitializedAsync runs once for it.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Unblocks rendering whether or not a token was obtained.
            tokenRequested = true;
        }
    }   
}
