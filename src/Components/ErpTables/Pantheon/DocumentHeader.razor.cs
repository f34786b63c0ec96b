/*
 * Backs an authorized component that shows Pantheon document headers in a Syncfusion grid and can
 * export them to Excel. On initialization it builds the data endpoint from configuration and
 * requests an access token, storing it as an Authorization entry in HeaderData when one is issued.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using B2BAdmin.ViewModels;
using System.Net.Http.Headers;
using B2BAdmin.Models;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public partial class DocumentHeader : ComponentBase
    {
        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        public string ApiAddNewSettingsUrl { get; set; }
        private SfGrid<Pantheon_DocumentHeaderModel> DocumentHeaderGrid;
        private string tokenString = "";

        IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Only the toolbar item with this id starts an export; every other item is ignored
            // here.
            if (args.Item.Id == "DocumentHeaderGrid_excelexport")
            {
                await this.DocumentHeaderGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {

            // BasePath is joined without a separator, so "/app/" yields
            // "/app/api/GetPantheonDocumentHeader".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonDocumentHeader";

            //Get token
            AccessTokenResult tokenResult = await this.TokenProvider.RequestAccessToken();
            tokenString = string.Empty;

            // When no token is issued, tokenString stays empty and HeaderData gets no
            // Authorization entry.
            if ((tokenResult.TryGetToken(out var token)))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key, so this must run only once per
                // HeaderData instance.
                this.HeaderData.Add("Authorization", "bearer " + tokenString);
            }
        }
    }

}
