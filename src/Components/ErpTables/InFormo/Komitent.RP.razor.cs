/*
 * Shows InFormo_KomitentModel records in a Syncfusion grid that loads its data over OData v4 from
 * an endpoint under the configured base path, sending a bearer token with each request.
 * OnInitializedAsync builds the endpoint URL, requests an access token, fills HeaderData and then
 * sets tokenRequested. Until that flag is set, BuildRenderTree renders nothing. After it, the grid
 * is built with HeaderData and the URL passed to its data manager. The grid reference captured
 * during rendering lets ToolbarClick run the Excel export.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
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
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
	public class Komitent : ComponentBase
    {
        [Inject] 
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        string tokenString = "";
        private bool tokenRequested;

        public string ApiAddNewSettingsUrl { get; set; }

        /// <summary>
        /// Passed to the SfDataManager as its Headers, so the Authorization entry added during
        /// initialization travels with every data request.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        SfGrid<InFormo_KomitentModel> KomitentGrid;

        /// <summary>
        /// Array order sets the column order. Because FrozenColumns is 2, Id and Naziv, the first
        /// two entries, stay pinned while the rest scroll.
        /// </summary>
        private static readonly string[] KomitentColumns =
        {
            nameof(InFormo_KomitentModel.Id),
            nameof(InFormo_KomitentModel.Naziv),
            nameof(InFormo_KomitentModel.PartnerId),
            nameof(InFormo_KomitentModel.Adresa),
            nameof(InFormo_KomitentModel.Grad),
            nameof(InFormo_KomitentModel.Baza),
            nameof(InFormo_KomitentModel.CarBr),
            nameof(InFormo_KomitentModel.DANA_VALUTE),
            nameof(InFormo_KomitentModel.DatumObrade),
            nameof(InFormo_KomitentModel.Delatnost),
            nameof(InFormo_KomitentModel.DRZAVA),
            nameof(InFormo_KomitentModel.Email),
            nameof(InFormo_KomitentModel.PDV),
            nameof(InFormo_KomitentModel.PostanskiBroj),
            nameof(InFormo_KomitentModel.PozivNaBroj),
            nameof(InFormo_KomitentModel.RegBroj),
            nameof(InFormo_KomitentModel.Sifoperat),
            nameof(InFormo_KomitentModel.Sifra),
            nameof(InFormo_KomitentModel.SifraDelatnosti),
            nameof(InFormo_KomitentModel.Tel),
            nameof(InFormo_KomitentModel.Veza),
            nameof(InFormo_KomitentModel.VlasnikSifra),
            nameof(InFormo_KomitentModel.VrstaSvojine),
            nameof(InFormo_KomitentModel.Ziroracun),
            nameof(InFormo_KomitentModel.Ziroracun1)
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders before OnInitializedAsync finishes, so rendering nothing here keeps
            // the data manager from starting with no URL and no Authorization header. The grid
            // first appears on the re-render after initialization completes.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<InFormo_KomitentModel>>(0);
            builder.AddAttribute(1, "ID", "KomitentGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "FrozenColumns", 2);
            builder.AddAttribute(7, "AllowReordering", true);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<InFormo_KomitentModel>>(179);
                gridBuilder.AddAttribute(180, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridFilterSettings>(13);
                gridBuilder.AddAttribute(14, "Type", FilterType.Menu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(16);
                // True shows the page-size dropdown with its default choices, while PageSize sets
                // the starting size to 50.
                gridBuilder.AddAttribute(17, "PageSizes", (object)true);
                gridBuilder.AddAttribute(18, "PageSize", 50);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<SfDataManager>(20);
                gridBuilder.AddAttribute(21, "Headers", HeaderData);
                gridBuilder.AddAttribute(22, "Url", ApiAddNewSettingsUrl);
                // The OData v4 adaptor sends paging, filtering and sorting to the server as query
                // options on the URL, so the server does that work instead of the browser.
                gridBuilder.AddAttribute(23, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(25);
                gridBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    foreach (var field in KomitentColumns)
                    {
                        // Every column shares sequence numbers 27–31 because they come from the
                        // same place in the code, which is what Blazor's diffing expects for loop
                        // output.
                        columnsBuilder.OpenComponent<GridColumn>(27);
                        columnsBuilder.AddAttribute(28, "Field", field);
                        // The raw property name is used as the header text.
                        columnsBuilder.AddAttribute(29, "HeaderText", field);
                        columnsBuilder.AddAttribute(30, "ValidationRules", new ValidationRules { Required = true });
                        columnsBuilder.AddAttribute(31, "Width", "150");
                        columnsBuilder.CloseComponent();
                    }
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid for ToolbarClick. It stays null until the first render
            // after the token request.
            builder.AddComponentReferenceCapture(176, value => KomitentGrid = (SfGrid<InFormo_KomitentModel>)value);
            builder.CloseComponent();

            // Keeps the grid header visible while scrolling, offset 56px below the top nav menu.
            builder.AddMarkupContent(178, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // The toolbar item id combines the grid ID "KomitentGrid" with the item's name, so it
            // must change if the grid ID changes.
            if (args.Item.Id == "KomitentGrid_excelexport")
                await KomitentGrid.ExportToExcelAsync();
        }


        protected override async Task OnInitializedAsync()
        {
            // BasePath is joined directly to the path with no separator added, so it must end with
            // a slash. If the key is missing, null adds nothing and the URL becomes relative.
            this.ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoKomitent";

            AccessTokenResult response = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;

            // If no token is obtained, no header is added, but the grid still renders and its
            // requests go out without Authorization.
            if (response.TryGetToken(out AccessToken token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key. Initialization runs once per component
                // instance, so the key is added only once.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set whether or not a token was obtained, so the grid always renders once the request
            // has finished.
            tokenRequested = true;

        }
    }
}
