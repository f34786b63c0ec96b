/*
 * Shows Pantheon category definitions in a Syncfusion grid that reads its rows through an OData v4
 * data manager from BasePath plus api/GetPantheonCategoryDefinition, passing a bearer token as a
 * request header. The flow has two stages. OnInitializedAsync sets the URL, awaits an access
 * token, stores it in HeaderData and finally sets tokenRequested. BuildRenderTree returns early
 * until then, so the grid and its data manager are built only after the headers are ready.
 * Clicking the toolbar's Excel export item calls ToolbarClick, which exports through the grid
 * reference captured at render time.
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
    public class CategoryDefinition : ComponentBase
    {
        /// <summary>
        /// CSS emitted as raw markup after the grid; it pins the grid header 56px below the top of
        /// the page while the user scrolls.
        /// </summary>
        private const string GridHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        /// <summary>
        /// Column order follows this array, and each name serves as both the model field binding
        /// and the visible header.
        /// </summary>
        private static readonly string[] ColumnFields = { "ID", "Name", "Description", "ParentCategory", "Tip" };

        /// <summary>
        /// Assigned by AddComponentReferenceCapture once the grid has rendered; ToolbarClick relies
        /// on it, and the toolbar only exists after that render.
        /// </summary>
        private SfGrid<Pantheon_CategoryDefinitionModel> CategoryDefinitionGrid;
        
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        private string tokenString = "";
        /// <summary>
        /// Set at the end of OnInitializedAsync even when no token was obtained, so the grid still
        /// appears without authentication headers.
        /// </summary>
        private bool tokenRequested;
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        public string ApiAddNewSettingsUrl { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The component renders once while the token request is pending; that render is left
            // empty so the data manager never starts without its headers.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_CategoryDefinitionModel>>(0);
            builder.AddAttribute(1, "ID", "CategoryDefinitionGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // Adds the stock Excel export button; its click arrives in ToolbarClick with an id
            // derived from the grid ID at sequence 1.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Hooks the grid's toolbar click event to ToolbarClick on this component.
                gridContent.OpenComponent<GridEvents<Pantheon_CategoryDefinitionModel>>(25);
                gridContent.AddAttribute(26, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                // PageSizes shows the page-size selector in the pager, and 50 is the starting page
                // size.
                gridContent.AddAttribute(15, "PageSizes", true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(17);
                // The grid gets this dictionary only after the token request has finished, so it
                // already holds the Authorization entry if a token was obtained.
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                // The OData v4 adaptor turns paging, sorting and filtering into server-side query
                // options, so only the current page is requested.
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
            builder.AddComponentReferenceCapture(23, reference => CategoryDefinitionGrid = (SfGrid<Pantheon_CategoryDefinitionModel>)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(24, GridHeaderStyle);
        }

        /// <summary>
        /// Called once per entry in ColumnFields. Reusing sequence numbers 0 to 4 for each column
        /// is valid because the calls come from the same loop position. Every column is Required
        /// and 150px wide.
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
            // The id is the grid ID followed by "_excelexport". Changing the ID attribute without
            // changing this string leaves the export button with no effect.
            if (args.Item.Id == "CategoryDefinitionGrid_excelexport")
            {
                await this.CategoryDefinitionGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // The URL is assigned before awaiting the token, and the grid first renders once the
            // token request has finished.
            // BasePath needs a trailing slash, because "api/..." is appended directly.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonCategoryDefinition";
            var tokenResult = await TokenProvider.RequestAccessToken();

            // Reset before the lookup, so it stays empty if TryGetToken fails.
            tokenString = string.Empty;

            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // The scheme prefix is sent in lowercase ("bearer "). Add would throw on a second
                // Authorization key, but initialization runs once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            tokenRequested = true;

        } 
    }
}
