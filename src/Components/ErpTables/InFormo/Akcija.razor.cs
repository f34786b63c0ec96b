/*
 * Backs a grid component that shows InFormo_AkcijaModel rows from a configured API endpoint and
 * can export them to Excel. On initialization it builds the endpoint URL from the BasePath
 * setting, requests an access token and stores it as a bearer Authorization header. Toolbar clicks
 * send the Excel export item to the grid reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Blazored.LocalStorage;
using System.Security.Policy;
using Syncfusion.Blazor.Data;

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    [Authorize]
    public partial class Akcija : ComponentBase
    {
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        public string ApiAddNewSettingsUrl { get; set; }

        private string tokenString = "";
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        protected override async Task OnInitializedAsync()
        {
            // BasePath is concatenated without a separator, so it must end with a slash to produce
            // a valid ".../api/GetInFormoAkcija" path.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoAkcija";

            var tokenResult = await this.TokenProvider.RequestAccessToken();
            this.tokenString = string.Empty;
            // When no token is obtained, tokenString stays empty and HeaderData gets no
            // Authorization entry.
            if (tokenResult.TryGetToken(out var token))
            {
                this.tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + this.tokenString);
            }
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Only this item id triggers an action; clicks on any other toolbar item are ignored.
            if (args.Item.Id == "AkcijaGrid_excelexport")
            {
                await AkcijaGrid.ExportToExcelAsync();
            }
        }
        private SfGrid<InFormo_AkcijaModel> AkcijaGrid;
    }
}
