/*
 * Shows client movement records in a Syncfusion grid that loads its data from a server endpoint
 * and supports paging, menu filtering, sorting, column reordering and Excel export. The render
 * tree is built in code rather than in markup. On initialization the component builds the endpoint
 * URL from the BasePath setting and requests an access token. If a token is granted, it goes into
 * a bearer Authorization header that the grid's data manager sends. Rendering yields nothing until
 * that request has finished. The export toolbar button is routed through the grid events to
 * ToolbarClick, which calls the captured grid reference.
 */
using B2BAdmin50.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using System.Collections.Generic;
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Charts;
using System.Threading.Tasks;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using static Syncfusion.Blazor.Grids.FilterSettings;
using System.Security.Claims;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{ 
[Microsoft.AspNetCore.Authorization.Authorize]
    public class ClientMovements : ComponentBase
    {
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        private string tokenString = "";
        /// <summary>
        /// Becomes true only at the end of OnInitializedAsync, whether or not a token was obtained,
        /// and gates all rendering.
        /// </summary>
        private bool tokenRequested;
        public string ApiAddNewSettingsUrl { get; set; }
        protected SfGrid<Pantheon_ClientMovementsModel> ClientMovementsGrid;
        /// <summary>
        /// Stays empty when no token is granted; the grid then still renders but sends its requests
        /// without an Authorization header.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Pantheon_ClientMovementsModel>>(0);
            builder.AddAttribute(1, "ID", "ClientMovementsGrid");
            builder.AddAttribute(2, "AllowPaging", true);
            builder.AddAttribute(3, "AllowFiltering", true);
            builder.AddAttribute(4, "AllowReordering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            // Pins the first three columns (Id, DocumentId, ClientId) while the rest scroll
            // horizontally.
            builder.AddAttribute(6, "FrozenColumns", 3);
            builder.AddAttribute(7, "AllowSorting", true);
            // ToolbarClick matches this item by the id "ClientMovementsGrid_excelexport", which
            // joins the grid ID above with the item name, so renaming the grid ID requires
            // changing that check.
            builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Height", "550");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Pantheon_ClientMovementsModel>>(35);
                gridContent.AddAttribute(36, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                // Shows a page-size selector, while PageSize sets the initial page of 50 rows.
                gridContent.AddAttribute(15, "PageSizes", (object)true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(17);
                // The same dictionary instance is passed on every render; the grid is only built
                // after the token request, so its first request already carries the header.
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                // With UrlAdaptor the grid sends its paging, sorting and filtering query to the
                // Url, and the server applies it.
                gridContent.AddAttribute(20, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(21);
                gridContent.AddAttribute(22, "ChildContent", (RenderFragment)(columns =>
                {
                    // Each call gets its own outer sequence number, and the helper wraps its
                    // column in a region, so the helper's fixed inner numbers never collide.
                    AddRequiredColumn(columns, 23, "Id", "ID");
                    AddRequiredColumn(columns, 24, "DocumentId", "DocumentId");
                    AddRequiredColumn(columns, 25, "ClientId", "ClientId");
                    AddRequiredColumn(columns, 26, "DocumentDate", "DocumentDate");
                    AddRequiredColumn(columns, 27, "DocumentDueDate", "DocumentDueDate");
                    AddRequiredColumn(columns, 28, "DocumentNumber", "DocumentNumber");
                    AddRequiredColumn(columns, 29, "Currency", "Currency");
                    AddRequiredColumn(columns, 30, "Credit", "Credit");
                    AddRequiredColumn(columns, 31, "Debit", "Debit");
                    AddRequiredColumn(columns, 32, "Balance", "Balance");
                }));
                gridContent.CloseComponent();
            }));
            // Stores the grid instance once it is rendered; ToolbarClick depends on this reference
            // being set.
            builder.AddComponentReferenceCapture(33, value =>
            {
                ClientMovementsGrid = (SfGrid<Pantheon_ClientMovementsModel>)value;
            });
            builder.CloseComponent();
            // Makes the grid header sticky below a 56px top bar.
            builder.AddMarkupContent(34, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        /// <summary>
        /// Adds one 150-wide column whose field and header text are given, marked as required. The
        /// region gives the column its own sequence scope.
        /// </summary>
        private static void AddRequiredColumn(RenderTreeBuilder builder, int sequence, string field, string headerText)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true });
            builder.AddAttribute(4, "Width", "150");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            if (args.Item.Id == "ClientMovementsGrid_excelexport")
            {
                await this.ClientMovementsGrid.ExportToExcelAsync();
            }
        }
        protected override async Task OnInitializedAsync()
        {           
            // Plain concatenation, so BasePath must end with a slash: "/" gives
            // "/api/GetPantheonClientMovements". A missing setting is null, which gives the
            // relative "api/GetPantheonClientMovements".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonClientMovements";
            
            // A render can happen during this await, but the grid is only built after it completes.
            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = "";
            // When no token can be obtained, tokenString stays empty and no header is added.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key. It runs only here, and initialization
                // runs once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set after the header is filled, so the render that follows initialization builds the
            // grid with the header already present.
            tokenRequested = true;
        }
    }
}
