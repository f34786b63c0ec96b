/*
 * Renders a paged, filterable, sortable grid of sync log entries loaded from an OData v4 endpoint,
 * with Excel export. Initialisation sets up the endpoint URL and a bearer header from the access
 * token, then raises tokenRequested. The render method waits for that flag before creating the
 * grid and its data manager. ToolbarClick uses the grid reference captured at render time. It
 * works like the robna grupa grid but pins no columns.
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
    public class SyncLog : ComponentBase
    {
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        string tokenString = "";
        /// <summary>
        /// Guards rendering. It becomes true only at the end of OnInitializedAsync, whether or not
        /// a token was obtained.
        /// </summary>
        private bool tokenRequested;
        public string ApiAddNewSettingsUrl { get; set; }
        /// <summary>
        /// Passed by reference to SfDataManager, so the Authorization entry added at startup goes
        /// with every data request the grid makes.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        SfGrid<InFormo_SyncLogModel> SyncLogGrid;

        /// <summary>
        /// Each entry is used both as the bound field and as its header text, in this display
        /// order.
        /// </summary>
        private static readonly string[] ColumnFields =
        {
            "uid", "create_date", "sproc", "target_table", "result"
        };

        private const string StickyHeaderStyle =
            "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returns an empty tree on the render that happens while OnInitializedAsync is still
            // awaiting the token.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_SyncLogModel>>(0);
            builder.AddAttribute(1, "ID", "SyncLogGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            // There is no FrozenColumns attribute, so the sequence numbers from here on are one
            // lower than in the robna grupa grid.
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // The export item's id is built from the grid ID "SyncLogGrid" plus "_excelexport".
            // ToolbarClick depends on that exact value.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<InFormo_SyncLogModel>>(12);
                gridContent.AddAttribute(13, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(14);
                gridContent.AddAttribute(15, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(16);
                gridContent.AddAttribute(17, "PageSizes", true);
                gridContent.AddAttribute(18, "PageSize", 50);
                gridContent.CloseComponent();

                // The OData v4 adaptor turns the grid's paging, sorting and filtering into query
                // options on Url. This makes the server do the work.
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
                        // Required validation has no visible effect here, since the grid has no
                        // editing enabled.
                        columns.AddAttribute(28, "ValidationRules", new ValidationRules { Required = true });
                        columns.AddAttribute(29, "Width", "150");
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // Holds the grid instance for export calls. It is assigned when the grid renders,
            // which happens before its toolbar can be clicked.
            builder.AddComponentReferenceCapture(30, value => SyncLogGrid = (SfGrid<InFormo_SyncLogModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(31, StickyHeaderStyle);
        }


        #region TOOLBAR CLICK
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Any toolbar item other than Excel export is ignored.
            if (args.Item.Id == "SyncLogGrid_excelexport")
            {
                await this.SyncLogGrid.ExportToExcelAsync();
            }
        }
        #endregion
        #region TOKEN
        protected async override Task OnInitializedAsync()
        {
            // Plain string concatenation, so BasePath needs a trailing slash to form a valid URL.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoSyncLog";
            var result = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // A failed token request leaves HeaderData empty. Data requests then go out
            // unauthenticated rather than being blocked.
            if (result.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Flipping this flag after the await lets the render that follows the completed
            // initialisation build the grid.
            tokenRequested = true;
        }
        #endregion

        [Inject]
        IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }
    }
}
