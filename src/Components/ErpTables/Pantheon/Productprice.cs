/*
 * Shows a paged, sortable and filterable grid of product price rows, with an Excel export button.
 * A Syncfusion UrlAdaptor loads the rows from a configured API endpoint. OnInitializedAsync builds
 * the endpoint URL, requests an access token, stores it as a bearer Authorization header, and only
 * then sets tokenRequested. BuildRenderTree draws nothing until that flag is set, so the data
 * manager is never created without its URL. The grid reference captured while rendering is what
 * ToolbarClick uses to start the export.
 */
using System;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using B2BAdmin50.Localization;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class Productprice : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree and stays null until the grid has
        /// rendered once; ToolbarClick calls the export through it.
        /// </summary>
        SfGrid<Pantheon_ProductpriceModel>ProductpriceGrid;

        /// <summary>
        /// Emitted as raw markup after the grid; the selector matches every Syncfusion grid header
        /// on the page, keeping it pinned 56px below the top while scrolling.
        /// </summary>
        private const string StickyHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders once when OnInitializedAsync first awaits the token request;
            // returning here keeps that render empty instead of building a data manager with no
            // URL or header.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_ProductpriceModel>>(0);
            builder.AddAttribute(1, "ID", "ProductpriceGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowReordering", true);
            builder.AddAttribute(5, "AllowFiltering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // The built-in ExcelExport item takes its id from the grid ID, giving
            // "ProductpriceGrid_excelexport", which is the value ToolbarClick compares against.
            builder.AddAttribute(8, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_ProductpriceModel>>(25);
                gridContent.AddAttribute(26, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                // true shows the page-size dropdown, and each page starts at 50 rows.
                gridContent.AddAttribute(15, "PageSizes", (object)true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(17);
                // The same dictionary instance is handed over on every render. OnInitializedAsync
                // fills it after the token request returns, and the grid is only built after that,
                // so its first request already carries the header.
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                // With UrlAdaptor, paging, sorting and filtering requests are posted to the
                // server, so the grid holds only the current page.
                gridContent.AddAttribute(20, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(21);
                // Each name becomes both the bound field and the header text, so it has to match a
                // Pantheon_ProductpriceModel property exactly.
                gridContent.AddAttribute(22, "ChildContent", RequiredColumns("Id", "PriceGroupId", "CurrencyIso", "ProductId", "Price"));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(23, value => ProductpriceGrid = (SfGrid<Pantheon_ProductpriceModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(24, StickyHeaderStyle);
        }

        /// <summary>
        /// Turns each name into a required, 150px-wide column headed by the raw field name;
        /// sequence numbers 0 to 4 repeat on every iteration, the usual way to key loop-generated
        /// content.
        /// </summary>
        private static RenderFragment RequiredColumns(params string[] fields) => columns =>
        {
            foreach (var field in fields)
            {
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "Field", field);
                columns.AddAttribute(2, "HeaderText", field);
                columns.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
                columns.AddAttribute(4, "Width", "150");
                columns.CloseComponent();
            }
        };

        #region RPH
        [Inject]
        private IConfiguration Configuration { get; set; }
        public string ApiAddNewSettingsUrl { get; set; }
        private string tokenString = "";
        private bool tokenRequested;
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Only the export item is handled; this id is derived from the grid ID, so it must
            // change together with the ID attribute set in BuildRenderTree.
            if (args.Item.Id == "ProductpriceGrid_excelexport")
            {
                await this.ProductpriceGrid.ExportToExcelAsync();
            }
        }
        protected override async Task OnInitializedAsync()
        {
            // BasePath is used as is, so it needs a trailing slash: "/erp/" gives
            // "/erp/api/GetPantheonProductPrice", while a missing key leaves the relative
            // "api/GetPantheonProductPrice".
            ApiAddNewSettingsUrl = $"{Configuration["BasePath"]}api/GetPantheonProductPrice";
            var accessToken = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // When no token is available the header is never added, yet the flag below is still
            // set, so the grid renders and its requests go out without Authorization.
            if (accessToken.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set only after the await completes, so the render Blazor performs when
            // OnInitializedAsync finishes is the one that builds the grid.
            tokenRequested = true;
        }
        #endregion
    }
}
