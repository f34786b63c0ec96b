/*
 * Lists CMS pages in a grid inherited from BaseGridComponent, behind authorization. On
 * initialization it sets a one-entry breadcrumb and builds two API URLs from the configured
 * BasePath: the application list URL and the inherited ApiUrl. An application dropdown drives the
 * grid's ApplicationName filter, and editing a row reloads the browser at the editor route.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;
using System.Text.Json;
using B2BAdmin50.Localization;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Pages.CMS
{
    [Authorize]
    public partial class PagesAdministration : BaseGridComponent<AspnetPathModel>
    {

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private LocalState localState { get; set; } = null!;

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; } = null!;

        [Inject]
        private HttpClient Http { get; set; } = null!;

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; } = null!;

        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        private bool IsDialogDeleteVisible { get; set; } = false;

        public string uriGetApp;

        /// <summary>
        /// Item shape for the application dropdown, matching the item type that Change receives.
        /// </summary>
        public class Data
        {
            public string ApplicationName { get; set; } = null!;
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>{
                new ()
                {
                    Name = Local["Breadcrumb_Pages"],
                    Uri = "/CMS/Pages"
                }
            });
            // BasePath is joined without a separator, so it must end with a slash.
            uriGetApp = Configuration["BasePath"] + "api/GetApplications";
            ApiUrl = Configuration["BasePath"] + "api/GetAllPages";
        }

        private void OnEditContent(AspnetPathModel sdl)
        {
            // ApplicationId comes before PathId, so application 3 and path 7 give
            // "/CMS/Pages/Edit/3/7".
            var area = "/CMS/Pages/Edit/" + sdl.ApplicationId + "/" + sdl.PathId;
            // Passing true forces a full browser reload instead of client-side routing.
            NavigationManager.NavigateTo(area, true);
        }

        public async Task Change(ChangeEventArgs<string, PagesAdministration.Data> args)
        {
            // "All" clears every grid filter, not only this column's.
            if(args.Value == "All")
            {
                await this.Grid.ClearFilteringAsync();
            }
            else if (args.Value != null)
            {
                // "contains" matches substrings, so "Shop" also keeps "WebShop" rows. A null value
                // changes nothing.
                await this.Grid.FilterByColumnAsync("ApplicationName", "contains", args.Value);
            }
        }

    }
}
