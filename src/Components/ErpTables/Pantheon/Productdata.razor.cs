/*
 * Shows Pantheon product data in a Syncfusion grid that loads from an OData v4 endpoint with a
 * bearer token, and lets the user export the grid to Excel. OnInitializedAsync sets the endpoint
 * URL, requests the access token and adds the Authorization header, then sets tokenRequested.
 * BuildRenderTree renders nothing until that flag is set, so the data manager never starts loading
 * without its URL and header. ToolbarClick uses the grid reference captured during rendering to
 * run the export.
 */
#pragma warning disable CS1591

using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public class Productdata : ComponentBase
    {
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        string tokenString = "";
        /// <summary>
        /// Becomes true once the token request finishes, whether or not a token was obtained, and
        /// from then on lets the grid render.
        /// </summary>
        private bool tokenRequested;
        /// <summary>
        /// Stays null until the grid has rendered once, because the reference capture in
        /// BuildRenderTree assigns it.
        /// </summary>
        SfGrid<Pantheon_ProductdataModel> ProductdataGrid;

        public string ApiAddNewSettingsUrl { get; set; }

        /// <summary>
        /// Handed to the data manager as its request headers; it holds Authorization only when a
        /// token was obtained, and stays empty otherwise.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        /// <summary>
        /// Each entry becomes one grid column, in this order; with FrozenColumns set to 2, Id and
        /// Name stay pinned.
        /// </summary>
        private static readonly (string Field, string HeaderText)[] ProductdataColumns =
        {
            ("Id", "ID"),
            ("Name", "Name"),
            ("Ean", "Ean"),
            ("Barcode", "Barcode"),
            ("MeasureUnit", "MeasureUnit"),
            ("Description", "Description"),
            ("MasterProductId", "MasterProductId"),
            ("CategoryId", "CategoryId"),
            ("CategoryId2", "CategoryId2"),
            ("Vrsta", "Vrsta"),
            ("KolGrupno", "KolGrupno"),
            ("JmGrupno", "JmGrupno"),
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early leaves the render tree empty, so nothing is created before the URL
            // and header are ready.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_ProductdataModel>>(0);
            // ToolbarClick compares the item ID with this ID followed by _excelexport, so a change
            // here must also be made there.
            builder.AddAttribute(1, "ID", "ProductdataGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowReordering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "FrozenColumns", 2);
            builder.AddAttribute(8, "AllowSorting", true);
            // This toolbar item raises the click that ToolbarClick handles.
            builder.AddAttribute(9, "Toolbar", new List<string>() { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_ProductdataModel>>(13);
                gridContent.AddAttribute(14, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(15);
                gridContent.AddAttribute(16, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(17);
                gridContent.AddAttribute(18, "PageSizes", true);
                gridContent.AddAttribute(19, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(20);
                gridContent.AddAttribute(21, "Headers", HeaderData);
                gridContent.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                // Paging, sorting and filtering are sent to the server as OData v4 query options
                // on the configured URL.
                gridContent.AddAttribute(23, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columnsContent =>
                {
                    foreach (var column in ProductdataColumns)
                    {
                        // Sequence numbers are the same on every pass of the loop, because render
                        // tree diffing expects one fixed number for each place in the source.
                        columnsContent.OpenComponent<GridColumn>(26);
                        columnsContent.AddAttribute(27, "Field", column.Field);
                        columnsContent.AddAttribute(28, "HeaderText", column.HeaderText);
                        // Marks every column as required for grid editing.
                        columnsContent.AddAttribute(29, "ValidationRules", new ValidationRules { Required = true });
                        columnsContent.AddAttribute(30, "Width", "150");
                        columnsContent.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(31, value => ProductdataGrid = (SfGrid<Pantheon_ProductdataModel>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(32, "\n\n");
            // Keeps the grid header visible while scrolling, placed 56px below the top of the
            // view.
            builder.AddMarkupContent(33, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async System.Threading.Tasks.Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Clicks on any other toolbar item are ignored.
            if (args.Item.Id == "ProductdataGrid_excelexport")
            {
                await ProductdataGrid.ExportToExcelAsync();
            }
        }
        protected override async Task OnInitializedAsync()
        {
            // The endpoint is set before the first await because the component renders while the
            // token request is pending; the grid itself is built only after that request completes.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonProductData";

            var accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // If no token is returned, no header is added and the grid still renders, sending its
            // requests without Authorization.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                // Add would throw on a second Authorization key; this runs once, because
                // OnInitializedAsync runs once for each component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Blazor renders again after OnInitializedAsync completes, and that render builds the
            // grid.
            tokenRequested = true;

        }

    }

}

#pragma warning restore CS1591
