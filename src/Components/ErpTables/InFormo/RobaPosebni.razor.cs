/*
 * Sets up an authorized grid component for InFormo_RobaPosebniModel rows. On initialization it
 * builds the data endpoint URL from configuration. When an access token is available, it also
 * stores a bearer Authorization header in HeaderData. A toolbar handler exports the grid's
 * contents to Excel.
 */
#pragma warning disable 1591

namespace B2BAdmin50.Components.ErpTables.InFormo
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Lists;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Navigations;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    using B2BAdmin50.Localization;
    using Microsoft.AspNetCore.Authorization;
    using B2BAdmin.ViewModels;
    using System.Dynamic;

    [Authorize]
    public partial class RobaPosebni : ComponentBase
    {

        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }

        public string ApiAddNewSettingsUrl { get; set; }

        string tokenString = "";

        protected IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        private SfGrid<InFormo_RobaPosebniModel> RobaPosebniGrid;

        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Only the Excel export item triggers an action; any other toolbar id falls through
            // and does nothing.
            if (args.Item.Id == "RobaPosebniGrid_excelexport") //Id is combination of Grid's ID and itemname
            {
                await this.RobaPosebniGrid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // No separator is inserted, so BasePath must end with a slash: "/erp/" gives
            // "/erp/api/GetInFormoRobaPosebni". A missing key yields null, which concatenation
            // treats as empty, leaving the relative "api/GetInFormoRobaPosebni".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetInFormoRobaPosebni";
            AccessTokenResult tokenResult = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;

            AccessToken accessToken = new AccessToken();
            // TryGetToken signals failure through its return value rather than throwing; the out
            // parameter replaces the AccessToken created on the line above.
            bool aa = tokenResult.TryGetToken(out accessToken);
            if (aa)
            {
                tokenString = accessToken.Value;
                // If no token is obtained, HeaderData stays empty and tokenString stays empty.
                // Dictionary.Add throws on a duplicate key, so this depends on initialization
                // running only once per component instance.
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }

        }

    }
}
