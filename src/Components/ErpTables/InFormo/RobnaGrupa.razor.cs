/*
 * Shows a read-only, paged, filterable and sortable grid of robna grupa rows served by an OData v4
 * endpoint. Rows can be exported to Excel. OnInitializedAsync builds the endpoint URL from
 * configuration, requests an access token, stores it as a bearer header and then sets
 * tokenRequested. BuildRenderTree renders nothing until that flag is set, so the data manager
 * never starts without its URL and headers. The grid reference captured during rendering is what
 * ToolbarClick later uses to run the export.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin50.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;


namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
    public class RobnaGrupa : ComponentBase
    {
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        string tokenString = "";
        /// <summary>
        /// Stays false until OnInitializedAsync finishes. Blazor renders once while that method is
        /// still awaiting, and this flag keeps that first render empty.
        /// </summary>
        private bool tokenRequested;
        public string ApiAddNewSettingsUrl { get; set; }
        /// <summary>
        /// The same dictionary instance is handed to SfDataManager, so the header added during
        /// initialisation is what the grid sends with its data requests.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        SfGrid<InFormo_RobnaGrupaModel> RobnaGrupaGrid;

        /// <summary>
        /// Each name becomes a column whose field binding and header text are the same string. The
        /// order here is the display order, and it decides which columns FrozenColumns pins.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "id", "sifra", "naziv", "opis", "pripada", "poreklo", "IdVlasnika", "R", "M", "POPUST"
        };

        private const string StickyHeaderStyle =
            "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Skipping the grid here keeps the data manager from being created with a null Url and
            // no Authorization header.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_RobnaGrupaModel>>(0);
            builder.AddAttribute(1, "ID", "RobnaGrupaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            // Pins the first three entries of ColumnFields, which are id, sifra and naziv, so they
            // stay visible during horizontal scrolling.
            builder.AddAttribute(6, "FrozenColumns", 3);
            builder.AddAttribute(7, "AllowReordering", true);
            builder.AddAttribute(8, "AllowSorting", true);
            // The built-in ExcelExport item gets the id "RobnaGrupaGrid_excelexport", made from
            // the grid ID above. ToolbarClick matches on that id.
            builder.AddAttribute(9, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_RobnaGrupaModel>>(13);
                gridContent.AddAttribute(14, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(15);
                gridContent.AddAttribute(16, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(17);
                // true shows the page-size selector. PageSize sets the starting size to 50 rows.
                gridContent.AddAttribute(18, "PageSizes", true);
                gridContent.AddAttribute(19, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(20);
                gridContent.AddAttribute(21, "Headers", HeaderData);
                gridContent.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(23, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
                {
                    foreach (var field in ColumnFields)
                    {
                        // Sequence numbers 26–30 repeat on every pass of the loop. Blazor allows
                        // this for loop bodies and matches the columns by position.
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
            // Fills RobnaGrupaGrid after the grid is rendered. The toolbar only exists from then
            // on, so ToolbarClick never sees a null reference.
            builder.AddComponentReferenceCapture(31, value => RobnaGrupaGrid = (SfGrid<InFormo_RobnaGrupaModel>)value);
            builder.CloseComponent();
            // The sticky-header style is emitted as raw markup after the grid. It only appears
            // once the grid itself renders.
            builder.AddMarkupContent(32, StickyHeaderStyle);
        }


        #region TOOLBAR CLICK
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Other toolbar items fall through and do nothing. If the grid ID attribute changes,
            // this string must change with it.
            if (args.Item.Id == "RobnaGrupaGrid_excelexport")
            {
                await this.RobnaGrupaGrid.ExportToExcelAsync();
            }
        }
        #endregion
        #region TOKEN
        protected async override Task OnInitializedAsync()
        {
            // BasePath must end with a slash, because the path is joined without one. A missing
            // key gives a null value, which leaves just the relative path.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoRobnaGrupa";
            var result = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // When no token is available, no header is added. The grid still renders and sends its
            // requests without authorization.
            if (result.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key. This is only safe because
                // OnInitializedAsync runs once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set after the header is in place. The render that follows the completed
            // OnInitializedAsync then builds the grid.
            tokenRequested = true;
        }
        #endregion

        [Inject]
        IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }
    }
}
