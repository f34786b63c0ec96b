/*
 * Sets up an authorized component that shows Pantheon warehouses in a Syncfusion grid and can
 * export them to Excel. On initialization it builds the endpoint address from configuration and,
 * when an access token is available, stores it as a bearer header in HeaderData.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using System.Collections;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.DropDowns;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public partial class Warehouses
    {
        private SfGrid<Pantheon_WarehousesModel> WarehousesGrid;
        private string tokenString = "";
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        /// <summary>
        /// Filled once during initialization; Dictionary.Add throws if the key already exists.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>() { };
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        public string ApiAddNewSettingsUrl { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Only the toolbar item with this id starts an export; other items do nothing here.
            if (args.Item.Id == "WarehousesGrid_excelexport")
            {
                await WarehousesGrid.ExportToExcelAsync();

            }
        }
        protected override async Task OnInitializedAsync()
        {

            // BasePath is joined without a separator, so it must end with a slash: "/b2b/" gives
            // "/b2b/api/GetPantheonWarehouses".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetPantheonWarehouses";
            var token = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;

            // If no token is obtained, tokenString stays empty and no Authorization header is
            // added.
            if (token.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value; HeaderData.Add("Authorization", "bearer " + tokenString);
            }

        }
    }
}
