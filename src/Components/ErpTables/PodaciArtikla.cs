/*
 * Shows article records in a Syncfusion grid that loads its rows from a server endpoint and sends
 * a bearer token with each request. OnInitializedAsync builds the endpoint URL and the
 * Authorization header, then sets tokenRequested. Until that flag is set, BuildRenderTree draws
 * nothing, so the data manager never starts with an empty URL or missing headers. The grid's
 * toolbar has an Excel export button, and ToolbarClick handles it through the grid reference
 * captured during rendering.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.ErpTables
{
    [Authorize]
    public class PodaciArtikla : ComponentBase
    {
        /// <summary>
        /// Each tuple becomes one GridColumn, in array order. nameof keeps Field tied to the model
        /// property it binds to. Order matters because FrozenColumns is 3, so the first three
        /// entries (ID, Identifer, Name) stay pinned while the rest scroll.
        /// </summary>
        private static readonly (string Field, string HeaderText, string Width)[] Columns =
        {
            (nameof(Calculus_PodaciArtiklaModel.ID), "ID", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Identifer), "Identifer", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Name), "Name", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Barcode), "Barcode", "150"),
            (nameof(Calculus_PodaciArtiklaModel.MeasureUnit), "MeasureUnit", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Package), "Package", "150"),
            (nameof(Calculus_PodaciArtiklaModel.PackageMeasureUnit), "PackageMeasureUnit", "150"),
            (nameof(Calculus_PodaciArtiklaModel.VAT), "VAT", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Author), "Author", "150"),
            (nameof(Calculus_PodaciArtiklaModel.NetWeight), "NetWeight", "150"),
            (nameof(Calculus_PodaciArtiklaModel.GrossWeight), "GrossWeight", "150"),
            (nameof(Calculus_PodaciArtiklaModel.TransportWeight), "TransportWeight", "150"),
            (nameof(Calculus_PodaciArtiklaModel.WeightMeasure), "WeightMeasure", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Importer), "NaImporterme", "15"),
            (nameof(Calculus_PodaciArtiklaModel.CountryOfOrigin), "CountryOfOrigin", "150"),
            (nameof(Calculus_PodaciArtiklaModel.CountryOfImport), "CountryOfImport", "150"),
            (nameof(Calculus_PodaciArtiklaModel.CatalogNumber), "CatalogNumber", "15"),
            (nameof(Calculus_PodaciArtiklaModel.Location), "Location", "150"),
            (nameof(Calculus_PodaciArtiklaModel.WarrantyPeriod), "WarrantyPeriod", "150"),
            (nameof(Calculus_PodaciArtiklaModel.GroupID), "GroupID", "150"),
            (nameof(Calculus_PodaciArtiklaModel.GroupIdentifer), "GroupIdentifer", "150"),
            (nameof(Calculus_PodaciArtiklaModel.GroupName), "GroupName", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Varioation), "Varioation", "150"),
            (nameof(Calculus_PodaciArtiklaModel.LifeTime), "LifeTime", "150"),
            (nameof(Calculus_PodaciArtiklaModel.OnAction), "OnAction", "150"),
            (nameof(Calculus_PodaciArtiklaModel.ActionPriceList), "ActionPriceList", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Description), "Description", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Volume), "Volume", "150"),
            (nameof(Calculus_PodaciArtiklaModel.VolumeUM), "VolumeUM", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Weight), "Weight", "150"),
            (nameof(Calculus_PodaciArtiklaModel.WeightUM), "WeightUM", "150"),
            (nameof(Calculus_PodaciArtiklaModel.Author), "Author", "150"),
        };

        /// <summary>
        /// Assigned by the component reference capture once the grid has rendered. It stays null
        /// before that, so ToolbarClick can only work after the first render that includes the
        /// grid.
        /// </summary>
        SfGrid<Calculus_PodaciArtiklaModel> PodaciArtiklaGrid;
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Cleared again in OnInitializedAsync and holds the token value only when one was
        /// obtained.
        /// </summary>
        private string tokenString = "";
        private bool tokenRequested;
        /// <summary>
        /// Passed to SfDataManager as request headers. It holds an Authorization entry only when
        /// TryGetToken succeeded; otherwise it stays empty and data requests carry no token.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        public string ApiAddNewSettingsUrl { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders again once OnInitializedAsync completes, and by then the flag is
            // true. Until then this returns an empty tree, so the grid is never created before its
            // URL and headers exist.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Calculus_PodaciArtiklaModel>>(0);
            builder.AddAttribute(1, "ID", "PodaciArtiklaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            // Pins the first three entries of Columns.
            builder.AddAttribute(6, "FrozenColumns", 3);
            builder.AddAttribute(7, "AllowReordering", true);
            builder.AddAttribute(8, "AllowSorting", true);
            // Syncfusion's built-in ExcelExport item, whose click id is matched in ToolbarClick.
            builder.AddAttribute(9, "Toolbar", new List<string>() { "ExcelExport" });
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Height", "550");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Calculus_PodaciArtiklaModel>>(0);
                gridContent.AddAttribute(1, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(2);
                gridContent.AddAttribute(3, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(4);
                // True shows the grid's default page-size dropdown, and PageSize 50 sets the
                // starting page size.
                gridContent.AddAttribute(5, "PageSizes", (object)true);
                gridContent.AddAttribute(6, "PageSize", 50);
                gridContent.CloseComponent();

                // With UrlAdaptor, the grid posts its paging, sorting and filtering query to Url,
                // and the server does that work and returns the rows and the total count.
                gridContent.OpenComponent<SfDataManager>(7);
                gridContent.AddAttribute(8, "Headers", HeaderData);
                gridContent.AddAttribute(9, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(10, "Adaptor", Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(11);
                gridContent.AddAttribute(12, "ChildContent", (RenderFragment)(columnsContent =>
                {
                    // Each pass reuses sequence numbers 0 to 4, so Blazor's diff treats each
                    // column as one more repetition of the same frame shape.
                    foreach (var column in Columns)
                    {
                        columnsContent.OpenComponent<GridColumn>(0);
                        columnsContent.AddAttribute(1, "Field", column.Field);
                        columnsContent.AddAttribute(2, "HeaderText", column.HeaderText);
                        // Every column gets the same required-value validation rule.
                        columnsContent.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
                        columnsContent.AddAttribute(4, "Width", column.Width);
                        columnsContent.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid so ToolbarClick can call export on it.
            builder.AddComponentReferenceCapture(13, grid => PodaciArtiklaGrid = (SfGrid<Calculus_PodaciArtiklaModel>)grid);
            builder.CloseComponent();

            // Makes the grid header stick below the top menu as the page scrolls, so column titles
            // stay visible in the 550-pixel grid.
            builder.AddMarkupContent(14, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Syncfusion gives toolbar items the id of the grid, then an underscore, then the
            // lowercase item name, so this string depends on the grid ID set in BuildRenderTree.
            if (args.Item.Id == "PodaciArtiklaGrid_excelexport")
            {
                // Exports the grid's data to an Excel file downloaded by the browser.
                await this.PodaciArtiklaGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // The two strings are joined without a separator, so BasePath must end with a slash.
            // For example, "/app/" gives "/app/api/GetCalculusPodaciArtikla". If the key is
            // absent, the null concatenates as empty, which leaves the relative
            // "api/GetCalculusPodaciArtikla".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusPodaciArtikla";
            //TOKEN
            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // If no token is available, the header is left out and rendering still goes ahead.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // The header value is the scheme word "bearer", a space, then the raw token.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set whether or not a token was obtained, because it only means the token attempt has
            // finished.
            tokenRequested = true;
        }
    }
}
