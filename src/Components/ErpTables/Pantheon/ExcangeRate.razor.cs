/*
 * Shows exchange-rate records in a Syncfusion grid whose rows come from an OData v4 endpoint under
 * the configured base path, sending a bearer token in the request headers. OnInitializedAsync
 * builds the URL, asks for an access token, stores it in the shared HeaderData dictionary and then
 * sets tokenRequested. BuildRenderTree outputs nothing until that flag is set, then builds the
 * grid with filtering, paging, the data manager, a toolbar event and three columns, and captures
 * the grid instance. ToolbarClick uses that captured instance to run the Excel export.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Data;
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;
using System;
using B2BAdmin.ViewModels;
using B2BAdmin.Models;
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class ExcangeRate : ComponentBase
    {
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }
        public string ApiAddNewSettingsUrl { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// The grid ID "ExchangeRateGrid" plus "_excelexport" is the id Syncfusion gives the
        /// built-in ExcelExport toolbar item, so changing the ID in BuildRenderTree means changing
        /// this string as well.
        /// </summary>
        public async Task ToolbarClick(ClickEventArgs args)
        {
            if (args.Item.Id == "ExchangeRateGrid_excelexport")
            {
                // ExchangeRateGrid is assigned by the reference capture in BuildRenderTree, and
                // the toolbar only exists once the grid has rendered.
                await ExchangeRateGrid.ExportToExcelAsync();
            }
        }
        private string tokenString = "";
        /// <summary>
        /// Set once the token request finishes, whether or not a token was obtained, so the grid
        /// still renders with empty headers on failure.
        /// </summary>
        private bool tokenRequested;
        private SfGrid<Pantheon_ExchangeRateModel> ExchangeRateGrid;
        /// <summary>
        /// The same dictionary instance is handed to SfDataManager as Headers, so whatever it holds
        /// at render time is sent with each data request.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        protected override async Task OnInitializedAsync()
        {
            // No separator is inserted, so BasePath must end with a slash: "base/" gives
            // "base/api/GetPantheonExchangeRate".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + $"api/GetPantheonExchangeRate";
            // Blazor renders once when this await yields, so that first render can run before the
            // Authorization header is added; the grid is only built once this request completes.
            AccessTokenResult get_token = await this.TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // If no token can be provisioned, tokenString stays empty and no Authorization header
            // is added.
            if (get_token.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key, and this runs only once per component
                // instance during initialization.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set after the header is filled, so the first render that builds the grid already
            // carries the Authorization entry.
            tokenRequested = true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!tokenRequested)
            {
                return;
            }
            // Sequence numbers are fixed literals so the renderer can match frames between
            // renders, and each must stay unique within its builder.
            builder.OpenComponent<SfGrid<Pantheon_ExchangeRateModel>>(0);
            builder.AddAttribute(1, "ID", "ExchangeRateGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            // This single "ExcelExport" entry produces the toolbar item whose click ToolbarClick
            // handles.
            builder.AddAttribute(7, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "Height", "550");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridFilterSettings>(11);
                gridContent.AddAttribute(12, "Type", FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");
                gridContent.OpenComponent<GridPageSettings>(14);
                // PageSizes set to true shows the page-size selector, and PageSize starts the grid
                // at 50 rows per page.
                gridContent.AddAttribute(15, "PageSizes", (object)true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(17, "\n    ");
                gridContent.OpenComponent<SfDataManager>(18);
                gridContent.AddAttribute(19, "Headers", HeaderData);
                gridContent.AddAttribute(20, "Url", ApiAddNewSettingsUrl);
                // With the OData v4 adaptor, paging, sorting and filtering are sent to the server
                // as query options rather than applied in the browser.
                gridContent.AddAttribute(21, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(22, "\n    ");
                gridContent.OpenComponent<GridEvents<Pantheon_ExchangeRateModel>>(45);
                gridContent.AddAttribute(46, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(25);
                    // Field values bind by name to Pantheon_ExchangeRateModel properties, so they
                    // must match the model's property names exactly.
                    columns.AddAttribute(26, "Field", "CurrencyId");
                    columns.AddAttribute(27, "HeaderText", "ID");
                    columns.AddAttribute(28, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(29, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(30, "\n        ");
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddAttribute(32, "Field", "Date");
                    columns.AddAttribute(33, "HeaderText", "Identifer");
                    columns.AddAttribute(34, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(35, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(36, "\n        ");
                    columns.OpenComponent<GridColumn>(37);
                    columns.AddAttribute(38, "Field", "ExcangeRate");
                    columns.AddAttribute(39, "HeaderText", "Name");
                    columns.AddAttribute(40, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(41, "Width", "150");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance so ToolbarClick can call its export method.
            builder.AddComponentReferenceCapture(42, value => ExchangeRateGrid = (SfGrid<Pantheon_ExchangeRateModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\n\n");
            // The sticky header sits 56px from the top so it stays visible below the top
            // navigation bar while the grid scrolls.
            builder.AddMarkupContent(44, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }
    }
}
