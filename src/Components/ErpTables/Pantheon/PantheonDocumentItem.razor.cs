/*
 * Blazor component logic for an authorized page that lists Pantheon document items in a Syncfusion
 * grid. On initialization it builds the data endpoint URL from the configured BasePath, requests
 * an access token and, if one is granted, stores it as a bearer Authorization header in
 * HeaderData. Clicking the Excel export toolbar item exports the grid.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using System.Text.Json;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public partial class PantheonDocumentItem
    {
        private string tokenString = "";
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        private SfGrid<B2BAdmin.ViewModels.Pantheon_PantheonDokumentiItemModel> PanteonDocumentItemGrid;
        public string ApiAddNewSettingsUrl { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Only this exact item id triggers an export; other toolbar items do nothing here.
            if (args.Item.Id == "PanteonDocumentItemGrid_excelexport")
            {
                await this.PanteonDocumentItemGrid.ExportToExcelAsync();
            }
        }
        protected override async Task OnInitializedAsync()
        {
            // Plain concatenation, so BasePath needs a trailing slash: "/app/" yields
            // "/app/api/GetPantheonDokumentItem".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonDokumentItem";
            AccessTokenResult result = await TokenProvider.RequestAccessToken();

            this.tokenString = string.Empty;

            AccessToken token;
            // Without a token, tokenString stays empty and no Authorization header is added.
            if (result.TryGetToken(out token))
            {
                this.tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key.
                this.HeaderData.Add("Authorization", "bearer " + this.tokenString);
            }
        }
    }
}
