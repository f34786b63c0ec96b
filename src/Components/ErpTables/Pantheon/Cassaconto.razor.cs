/*
 * Renders a Syncfusion grid of Pantheon_CassascontoModel rows, loaded through an OData v4 data
 * manager from the configured BasePath plus api/GetPantheonCassasconto, with a bearer token in the
 * request headers. OnInitializedAsync builds the URL, requests an access token, fills HeaderData
 * and then sets tokenRequested. Until that flag is set, BuildRenderTree emits nothing, so the grid
 * is created only once its headers are ready. The toolbar's Excel export button reaches
 * ToolbarClick, which exports through the grid instance captured during rendering.
 */
using B2BAdmin.ViewModels;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class Cassaconto : ComponentBase
    {
        /// <summary>
        /// Raw CSS added after the grid so the grid header sticks to the top of the viewport while
        /// scrolling, 56px down to clear the top navigation.
        /// </summary>
        private const string GridHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        /// <summary>
        /// Each entry becomes one column, in this order, and the same string is used both as the
        /// bound field and as the header text.
        /// </summary>
        private static readonly string[] ColumnFields = { "Client", "Days", "Percent" };

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the grid has
        /// rendered; a toolbar click can only happen after that.
        /// </summary>
        private SfGrid<Pantheon_CassascontoModel> CassacontoGrid;
        
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        private string tokenString = "";
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        /// <summary>
        /// Becomes true when the token request has finished, whether or not a token was obtained.
        /// </summary>
        private bool tokenRequested;

        public string ApiAddNewSettingsUrl { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders once while OnInitializedAsync is still awaiting the token and again
            // after it completes, so the first render is empty.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_CassascontoModel>>(0);
            builder.AddAttribute(1, "ID", "CassacontoGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // The built-in ExcelExport item; its click reaches ToolbarClick with an item id built
            // from the grid ID set above.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_CassascontoModel>>(25);
                gridContent.AddAttribute(26, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                gridContent.AddAttribute(15, "PageSizes", true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(17);
                // This is the same dictionary instance that OnInitializedAsync fills; the grid is
                // only rendered after the token request has completed.
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                // The adaptor sends paging, sorting and filtering to the server as OData v4 query
                // options, so each page of 50 rows is fetched on demand.
                gridContent.AddAttribute(20, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(21);
                gridContent.AddAttribute(22, "ChildContent", (RenderFragment)(columns =>
                {
                    foreach (var field in ColumnFields)
                    {
                        AddColumn(columns, field);
                    }
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(23, reference => CassacontoGrid = (SfGrid<Pantheon_CassascontoModel>)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(24, GridHeaderStyle);
        }

        /// <summary>
        /// Sequence numbers restart at 0 for every column, which is valid because each call comes
        /// from the same place in the loop. Every column is marked Required and is 150px wide.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, string field)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", field);
            builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(4, "Width", "150");
            builder.CloseComponent();
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Syncfusion builds this id as the grid ID plus "_excelexport". If the ID attribute
            // changes, this check stops matching and the button does nothing.
            if (args.Item.Id == "CassacontoGrid_excelexport")
            {
                await this.CassacontoGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // When BasePath is missing, the indexer returns null and concatenation treats it as
            // empty, so the URL becomes the relative "api/GetPantheonCassasconto".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonCassasconto";
            var tokenResult = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;

            // With no token, HeaderData stays empty and the grid still renders, so its requests
            // carry no Authorization header.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Add throws on a duplicate key. OnInitializedAsync runs once per component
                // instance, so this entry is added at most once.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            tokenRequested = true;

        } 
    }
}
