/*
 * Shows log rows with Uid, CreateDate, Sproc, TargetTable and Result fields in a grid that pages,
 * sorts, filters, resizes and lets columns be reordered. Rows come from a server OData endpoint,
 * and a toolbar button exports them to Excel. OnInitializedAsync sets the endpoint address, awaits
 * an access token, stores it as a bearer header in HeaderData and then sets tokenRequested. Only
 * then does BuildRenderTree produce the grid, whose data manager reads the same HeaderData. The
 * grid reference captured while rendering is what ToolbarClick uses to run the export.
 */
#pragma warning disable 1591

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Charts;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Lists;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.RichTextEditor;
    using Syncfusion.Blazor.Spinner;
    using B2BAdmin.ViewModels;
    using Blazored.SessionStorage;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SyncLog : ComponentBase
    {
        /// <summary>
        /// Filled by the reference capture once the grid is built. ToolbarClick depends on it, so
        /// it must not be read before the first full render.
        /// </summary>
        private SfGrid<Pantheon_SyncLogModel> SyncGrid;
        
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 59 must stay unique and fixed in source order, because the
            // renderer diffs render trees by them. Adding a column means giving it new numbers
            // rather than reusing old ones.
            if (!tokenRequested)
            {
                // Renders nothing on the pass that happens while the token is still being awaited.
                // Without this check the grid would ask for data with an empty header dictionary.
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_SyncLogModel>>(0);
            builder.AddAttribute(1, "ID", "SyncGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            // Unlike the sales person grid, this one also lets users drag columns into a new
            // order.
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // The event hook takes 58 and 59, the numbers after the style block's 57. New
                // frames anywhere in this method need numbers not already used here.
                gridBuilder.OpenComponent<GridEvents<Pantheon_SyncLogModel>>(58);
                gridBuilder.AddAttribute(59, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridFilterSettings>(12);
                gridBuilder.AddAttribute(13, "Type", FilterType.Menu);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(14, "\n    ");
                gridBuilder.OpenComponent<GridPageSettings>(15);
                // Shows the page size selector with 50 rows per page at first.
                gridBuilder.AddAttribute(16, "PageSizes", (object)true);
                gridBuilder.AddAttribute(17, "PageSize", 50);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(18, "\n    ");
                // The OData V4 adaptor makes the server do paging, sorting and filtering from
                // query options sent to Url. The headers come from the HeaderData dictionary
                // filled before this point.
                gridBuilder.OpenComponent<SfDataManager>(19);
                gridBuilder.AddAttribute(20, "Headers", HeaderData);
                gridBuilder.AddAttribute(21, "Url", ApiAddNewSettingsUrl);
                gridBuilder.AddAttribute(22, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(23, "\n    ");
                gridBuilder.OpenComponent<GridColumns>(24);
                gridBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Each Field must match a property name in the returned rows, or the column
                    // stays empty. The five columns share one width of 150.
                    columnsBuilder.OpenComponent<GridColumn>(26);
                    columnsBuilder.AddAttribute(27, "Field", "Uid");
                    columnsBuilder.AddAttribute(28, "HeaderText", "Uid");
                    columnsBuilder.AddAttribute(29, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(30, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(31, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(32);
                    columnsBuilder.AddAttribute(33, "Field", "CreateDate");
                    columnsBuilder.AddAttribute(34, "HeaderText", "CreateDate");
                    columnsBuilder.AddAttribute(35, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(36, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(37, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(38);
                    columnsBuilder.AddAttribute(39, "Field", "Sproc");
                    columnsBuilder.AddAttribute(40, "HeaderText", "Sproc");
                    columnsBuilder.AddAttribute(41, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(42, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(43, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(44);
                    columnsBuilder.AddAttribute(45, "Field", "TargetTable");
                    columnsBuilder.AddAttribute(46, "HeaderText", "TargetTable");
                    columnsBuilder.AddAttribute(47, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(48, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(49, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(50);
                    columnsBuilder.AddAttribute(51, "Field", "Result");
                    columnsBuilder.AddAttribute(52, "HeaderText", "Result");
                    columnsBuilder.AddAttribute(53, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(54, "Width", "150");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Runs whenever the grid instance is produced, so SyncGrid points at the live grid
            // whenever the toolbar can be clicked.
            builder.AddComponentReferenceCapture(55, value =>
            {
                SyncGrid = (SfGrid<Pantheon_SyncLogModel>)value;
            });
            builder.CloseComponent();
            builder.AddMarkupContent(56, "\n\n");
            // A page-wide style: every grid on the page gets a sticky header offset from the top,
            // not only this log grid.
            builder.AddMarkupContent(57, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }
        
        public string ApiAddNewSettingsUrl { get; set; }
        
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Matches the id the grid builds from its own ID "SyncGrid" and the ExcelExport item,
            // so the two strings must change together. Any other toolbar item is ignored.
            if (args.Item.Id == "SyncGrid_excelexport")
            {
                // Exports with the library's default settings, since no export properties are
                // passed.
                await this.SyncGrid.ExportToExcelAsync(null, default, default, default);
            }
        }
        
        protected override async Task OnInitializedAsync()
        {
            // BasePath needs a trailing slash: with "/" the result is "/api/GetPantheonSyncLog",
            // and with the key missing it is the relative "api/GetPantheonSyncLog".
            this.ApiAddNewSettingsUrl = this.Configuration["BasePath"] + "api/GetPantheonSyncLog";
            
            // The grid is rendered only after the token is awaited here, so the header is in
            // place before the grid asks for data.
            var tokenResult = await this.TokenProvider.RequestAccessToken();
            
            tokenString = string.Empty;
            
            // When no token is returned, HeaderData stays empty and data requests go out without
            // an Authorization header.
            if (tokenResult.TryGetToken(out var token)) 
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            
            // Raised in both outcomes. The framework re-renders after this method completes, and
            // that render builds the grid.
            tokenRequested = true;
        }
        
        private string tokenString = "";
        
        private bool tokenRequested;
        
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        
        /// <summary>
        /// Handed to the data manager as the same dictionary object, so the token entry added
        /// during initialization is what each data request carries.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        
        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        
        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
#pragma warning restore 1591
