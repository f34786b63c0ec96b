/*
 * Displays product stock rows per warehouse in a paged, sortable, filterable grid that can be
 * exported to Excel. The rows come from a configured API endpoint through a Syncfusion UrlAdaptor.
 * OnInitializedAsync composes the URL and fetches an access token, puts it in a bearer
 * Authorization header, then raises tokenRequested. Until that flag is raised BuildRenderTree
 * renders nothing, so the data manager always starts with its URL in place. ToolbarClick exports
 * through the grid reference captured during rendering.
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
    public class Productstock : ComponentBase
    {
        /// <summary>
        /// Filled by the component reference capture; null until the grid's first render, and the
        /// export in ToolbarClick depends on it.
        /// </summary>
        SfGrid<Pantheon_ProductstockModel>ProductstockGrid;

        /// <summary>
        /// Added after the grid as raw markup; it applies to every Syncfusion grid header on the
        /// page, pinning it 56px from the top while scrolling.
        /// </summary>
        private const string StickyHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first render happens while OnInitializedAsync is still awaiting the token, and
            // returning here keeps that render from creating a grid with no endpoint or header.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_ProductstockModel>>(0);
            builder.AddAttribute(1, "ID", "ProductstockGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            // The ExcelExport item's id is built from the grid ID as
            // "ProductstockGrid_excelexport", which ToolbarClick matches.
            builder.AddAttribute(7, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "Height", "550");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_ProductstockModel>>(24);
                gridContent.AddAttribute(25, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(11);
                gridContent.AddAttribute(12, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(13);
                // true adds a page-size selector, and the default page holds 50 rows.
                gridContent.AddAttribute(14, "PageSizes", (object)true);
                gridContent.AddAttribute(15, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(16);
                // OnInitializedAsync fills this dictionary after an await; the grid is only built
                // once that await has completed, so even its first request has the header and Url.
                gridContent.AddAttribute(17, "Headers", HeaderData);
                gridContent.AddAttribute(18, "Url", ApiAddNewSettingsUrl);
                // UrlAdaptor posts paging, sorting and filtering to the endpoint, so only the
                // current page is held in the grid.
                gridContent.AddAttribute(19, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(20);
                // Names serve as both field binding and header text, so each must match a
                // Pantheon_ProductstockModel property exactly.
                gridContent.AddAttribute(21, "ChildContent", RequiredColumns("WarehouseId", "ProductId", "Stock", "Available"));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(22, value => ProductstockGrid = (SfGrid<Pantheon_ProductstockModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(23, StickyHeaderStyle);
        }

        /// <summary>
        /// Each name becomes a required column 150px wide, headed by the field name itself;
        /// sequence numbers 0 to 4 repeat per iteration, as loop-built content usually is keyed.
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
            // Any other toolbar item is ignored; the compared id follows from the grid ID and must
            // be kept in step with it.
            if (args.Item.Id == "ProductstockGrid_excelexport")
            {
                await this.ProductstockGrid.ExportToExcelAsync();
            }
        }
        protected override async Task OnInitializedAsync()
        {
            // BasePath is concatenated directly, so it needs a trailing slash: "/erp/" yields
            // "/erp/api/GetPantheonProductStock", and a missing key leaves the relative
            // "api/GetPantheonProductStock".
            ApiAddNewSettingsUrl = $"{Configuration["BasePath"]}api/GetPantheonProductStock";
            var accessToken = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // Without a token the dictionary stays empty, but the flag is still raised, so the
            // grid loads and sends its requests with no Authorization header.
            if (accessToken.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Raised after the await so that the render following OnInitializedAsync's completion
            // is the first to build the grid.
            tokenRequested = true;
        }
        #endregion
    }
}
