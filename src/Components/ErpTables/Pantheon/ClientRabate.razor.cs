/*
 * Code-behind for an authorized Blazor page showing client rebate rows in a Syncfusion grid. On
 * initialization it builds the endpoint address from the configured BasePath and requests an
 * access token. When a token is granted, it stores it as an Authorization header in HeaderData. A
 * toolbar handler exports the grid to Excel.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.XlsIO;
using Syncfusion.Blazor.Popups;
using B2BAdmin.Models;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;
using System.Security.Claims;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.DropDowns;
using System.Web;
using Microsoft.AspNetCore.SignalR.Client;
using BlazorMonaco.Editor;
using Microsoft.PowerBI.Api;
using static Syncfusion.Blazor.Notifications.ToastPosition;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using Syncfusion.Blazor.Charts;
using System.Collections.Concurrent;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.ErpTables.Pantheon
{
    [Authorize]
    public partial class ClientRabate
    {

        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }
        /// <summary>
        /// Stays empty when no token is granted.
        /// </summary>
        string tokenString = "";

        /// <summary>
        /// Formed as BasePath plus "api/GetPantheonClientRabate" with no separator added, so
        /// BasePath must end with a slash: "/b2b/" gives "/b2b/api/GetPantheonClientRabate".
        /// </summary>
        public string ApiAddNewSettingsUrl { get; set; }


        /// <summary>
        /// Holds at most the Authorization entry, and only after a token is obtained.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();


        //excel grid
        private SfGrid<Pantheon_ClientRabateModel> ClientRabateGrid;

        //grid button start
        public async Task ToolbarClick(ClickEventArgs args)
        {
            // The id is the grid's ID followed by "_excelexport", so this matches only while the
            // grid keeps the ID ClientRabateGrid.
            if (args.Item.Id == "ClientRabateGrid_excelexport")
            {
                await ClientRabateGrid.ExportToExcelAsync();
            }
        }
        //grid button end
        protected override async Task OnInitializedAsync()
        {
            var baseRequestUri = Configuration["BasePath"];
            ApiAddNewSettingsUrl = baseRequestUri + "api/GetPantheonClientRabate";

            var tokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            // Without a token, HeaderData stays empty and no Authorization header is added.
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
                // Dictionary.Add throws on a duplicate key; it is safe here because initialization
                // runs once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
        }
    }
}
