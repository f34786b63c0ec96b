/*
 * Shows sales person rows in a paged, sortable, filterable and resizable grid. The grid loads its
 * rows from a server OData endpoint and can export them to Excel. OnInitializedAsync builds the
 * endpoint address from configuration, requests an access token and puts it into the shared
 * HeaderData dictionary, then sets tokenRequested. Until that flag is set, BuildRenderTree emits
 * nothing. Once rendered, the grid's data manager sends HeaderData with each request, and the
 * captured grid reference lets ToolbarClick start the export.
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
    public class SalesPerson : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture during rendering, so it stays null until the grid has been
        /// built, which happens only after the token step.
        /// </summary>
        private SfGrid<Pantheon_SalesPersonModel> SalesPersonGrid;
        
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first render runs while OnInitializedAsync is still awaiting the token. This
            // early return keeps the grid and its first data request from existing before the
            // header is ready, and the framework renders again when initialization finishes.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_SalesPersonModel>>(0);
            builder.AddAttribute(1, "ID", "SalesPersonGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            // The built-in ExcelExport toolbar item sends its clicks to ToolbarClick with an item
            // id derived from the grid ID, which is why that id is checked there.
            builder.AddAttribute(7, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "Height", "550");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // These sequence numbers (45, 46) sit apart from the rest but only need to be
                // unique and constant within this method, because the renderer matches frames by
                // them when diffing.
                gridBuilder.OpenComponent<GridEvents<Pantheon_SalesPersonModel>>(45);
                gridBuilder.AddAttribute(46, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridFilterSettings>(11);
                gridBuilder.AddAttribute(12, "Type", FilterType.Menu);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(13, "\n    ");
                gridBuilder.OpenComponent<GridPageSettings>(14);
                // True shows the page size selector, and 50 is the starting number of rows per
                // page.
                gridBuilder.AddAttribute(15, "PageSizes", (object)true);
                gridBuilder.AddAttribute(16, "PageSize", 50);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(17, "\n    ");
                // With the OData V4 adaptor the grid turns paging, sorting and filtering into
                // query options on Url, so the server does that work. HeaderData is passed as the
                // same dictionary object, so the token added during initialization goes with each
                // request.
                gridBuilder.OpenComponent<SfDataManager>(18);
                gridBuilder.AddAttribute(19, "Headers", HeaderData);
                gridBuilder.AddAttribute(20, "Url", ApiAddNewSettingsUrl);
                gridBuilder.AddAttribute(21, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(22, "\n    ");
                gridBuilder.OpenComponent<GridColumns>(23);
                gridBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(25);
                    columnsBuilder.AddAttribute(26, "Field", "Id");
                    columnsBuilder.AddAttribute(27, "HeaderText", "Id");
                    columnsBuilder.AddAttribute(28, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(29, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(30, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(31);
                    columnsBuilder.AddAttribute(32, "Field", "Name");
                    columnsBuilder.AddAttribute(33, "HeaderText", "Name");
                    columnsBuilder.AddAttribute(34, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(35, "Width", "150");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(36, "\n        ");
                    columnsBuilder.OpenComponent<GridColumn>(37);
                    columnsBuilder.AddAttribute(38, "Field", "Email");
                    columnsBuilder.AddAttribute(39, "HeaderText", "Email");
                    columnsBuilder.AddAttribute(40, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(41, "Width", "150");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(42, value =>
            {
                SalesPersonGrid = (SfGrid<Pantheon_SalesPersonModel>)value;
            });
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\n\n");
            // A style element applies to the whole page, so this sticky header rule reaches every
            // grid shown alongside this component, not just this one.
            builder.AddMarkupContent(44, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }
        
        public string ApiAddNewSettingsUrl { get; set; }
        
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // The item id is the grid ID plus "_excelexport", so changing the ID attribute in
            // BuildRenderTree means changing this string too. Clicks on any other toolbar item do
            // nothing.
            if (args.Item.Id == "SalesPersonGrid_excelexport")
            {
                // The reference is set by now because the toolbar exists only after the grid has
                // rendered. The null and default arguments leave the export to the library's
                // default settings.
                await this.SalesPersonGrid.ExportToExcelAsync(null, default, default, default);
            }
        }
        
        protected override async Task OnInitializedAsync()
        {
            // Plain concatenation needs BasePath to end with a slash: "/" yields
            // "/api/GetPantheonSalesPerson", while a missing key gives null and leaves the
            // relative "api/GetPantheonSalesPerson".
            this.ApiAddNewSettingsUrl = this.Configuration["BasePath"] + "api/GetPantheonSalesPerson";
            
            // The grid is only built once this await completes, so its data
            // manager gets the header dictionary already filled in.
            var tokenResult = await this.TokenProvider.RequestAccessToken();
            
            tokenString = string.Empty;
            
            // If no token is available, the header is not added and the grid still renders,
            // sending its requests without Authorization.
            if (tokenResult.TryGetToken(out var token)) 
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set after the header step in both outcomes, so the grid appears whether or not a
            // token was obtained.
            tokenRequested = true;
            
        }
        
        private string tokenString = "";
        private bool tokenRequested;
        
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        
        /// <summary>
        /// Shared with the grid's data manager and filled once during initialization, before the
        /// flag lets the grid render.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        
        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        
        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
#pragma warning restore 1591
