/*
 * Renders a Syncfusion grid of Pantheon client records that the server pages, sorts and filters,
 * fetched with a bearer token. OnInitializedAsync builds the endpoint URL from configuration,
 * requests an access token and, when one is granted, stores it in the header dictionary, then sets
 * the flag that lets BuildRenderTree draw the grid. The grid's data manager sends its requests to
 * that URL with those headers, and its columns come from a static field/header table. Its toolbar
 * button exports the grid to Excel through the captured grid reference.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

using ClickEventArgs = Syncfusion.Blazor.Navigations.ClickEventArgs; // potrebno reci compileru koji se koristi ClickEventArgs

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]

    //Svrha: Pantheon Client data
    //Description: This page displays all Pantheon client data in a grid

    public class ClientData : ComponentBase
    {
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; } //Za dohvatit TOKEN

        //OVO RADI ZA LOKALIZACIJU
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Filled by the reference capture when the grid renders, so it is null until
        /// BuildRenderTree has drawn the grid.
        /// </summary>
        private SfGrid<B2BAdmin.ViewModels.Pantheon_ClientDataModel> ClientDataGrid;
        public string ApiAddNewSettingsUrl { get; set; }

        string tokenString = "";
        /// <summary>
        /// Stays false until the token request finishes, so neither the grid nor its first data
        /// request appears before the headers are set.
        /// </summary>
        bool tokenRequested;
        /// <summary>
        /// Handed to SfDataManager as its Headers; it holds the Authorization entry only when a
        /// token was granted, otherwise it stays empty.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Each tuple is one grid column in display order. Field must match a property of
        /// Pantheon_ClientDataModel, and Header is shown as written, without localization.
        /// </summary>
        private static readonly (string Field, string Header)[] ClientDataColumns =
        {
            ("Id", "ID"),
            ("Name", "Name"),
            ("Email", "Email"),
            ("Address", "Address"),
            ("Zip", "Zip"),
            ("City", "City"),
            ("Status", "Status"),
            ("ValutaKupca", "ValutaKupca"),
            ("BrojDana", "BrojDana"),
            ("Discount", "Discount"),
            ("OIB", "OIB"),
            ("Platitelj", "Platitelj"),
            ("PostotakPoreza", "PostotakPoreza"),
            ("SalesPersonId", "SalesPersonId")
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The render that follows OnInitializedAsync draws the grid once the flag is set.
            if (!tokenRequested) return;
            builder.OpenComponent<SfGrid<B2BAdmin.ViewModels.Pantheon_ClientDataModel>>(0);
            builder.AddAttribute(1, "ID", "ClientDataGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            // Keeps the first three entries of ClientDataColumns (Id, Name, Email) pinned while
            // scrolling sideways.
            builder.AddAttribute(7, "FrozenColumns", (object)3);
            builder.AddAttribute(8, "AllowSorting", true);
            // The grid gives this built-in item the id "ClientDataGrid_excelexport", built from
            // the ID set above, and ToolbarClick checks for that id.
            builder.AddAttribute(9, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<B2BAdmin.ViewModels.Pantheon_ClientDataModel>>(13);
                gridContent.AddAttribute(14, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(15);
                gridContent.AddAttribute(16, "Type", (object)FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(17);
                gridContent.AddAttribute(18, "PageSizes", (object)true);
                gridContent.AddAttribute(19, "PageSize", (object)50);
                gridContent.CloseComponent();

                // UrlAdaptor sends paging, sorting and filtering to the server, so the server
                // returns only the rows for the current view.
                gridContent.OpenComponent<SfDataManager>(20);
                gridContent.AddAttribute(21, "Headers", (object)HeaderData);
                gridContent.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(23, "Adaptor", (object)Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(24);
                gridContent.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
                {
                    // Adds one GridColumn per table entry, each 150 wide and marked required.
                    foreach (var column in ClientDataColumns)
                    {
                        columns.OpenComponent<GridColumn>(26);
                        columns.AddAttribute(27, "Field", column.Field);
                        columns.AddAttribute(28, "HeaderText", column.Header);
                        columns.AddAttribute(29, "ValidationRules", (object)new ValidationRules { Required = true });
                        columns.AddAttribute(30, "Width", "150");
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid in ClientDataGrid so ToolbarClick can call its export
            // method.
            builder.AddComponentReferenceCapture(31, value =>
            {
                ClientDataGrid = (SfGrid<B2BAdmin.ViewModels.Pantheon_ClientDataModel>)value;
            });
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\n\n");
            // Keeps the grid header stuck 56px from the top so it stays below the top menu while
            // the page scrolls.
            builder.AddMarkupContent(33, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async System.Threading.Tasks.Task ToolbarClick(ClickEventArgs args)
        {
            // Any other toolbar item does nothing here.
            if (args.Item.Id == "ClientDataGrid_excelexport")
            { await ClientDataGrid.ExportToExcelAsync(); }
        }

        protected override async Task OnInitializedAsync()
        {
            // The path is appended straight to BasePath, so BasePath must end with "/" to form a
            // valid route.
            ApiAddNewSettingsUrl = (Configuration["BasePath"] + "api/GetPantheonClientData");
            AccessTokenResult result = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // Without a token the grid still renders, but its data requests go out with no
            // Authorization header.
            if (result.TryGetToken(out var token))
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // This is set only after the header is in place, so the grid never renders, and so
            // never requests data, without it.
            tokenRequested = true;
        }

    }
}
