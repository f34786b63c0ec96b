/*
 * Lists structured content headers of one type in a Syncfusion grid whose data address is built
 * from the route's TypeUid and Type. On initialization it fills the filter and sort menus, runs
 * the base initialization, sets a two-step breadcrumb, then points the grid at the API and
 * refreshes it. A header can be deleted through an authorized DELETE request, after which the grid
 * reloads.
 */
using B2BAdmin.Models;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Headers;

namespace B2BAdmin50.Pages.CMS
{
    [Authorize]
    public partial class StructureContentList : BaseGridComponent<StructuredContentHeader>
    {
        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        [Parameter]
        public Guid TypeUid { get; set; }
        [Parameter]
        public int Type { get; set; }
        [Parameter]
        public string Name { get; set; }
        protected override async Task OnInitializedAsync()
        {

            await SetFilterMenu();
            await base.OnInitializedAsync();
            // Only Type 0 or 1 sets a breadcrumb here; any other value sets none.
            if (Type == 0)
            {
                BreadcrumbService.SetBreadcrumbPath(
                    new List<BreadcrumbPages>()
                    {
                        new BreadcrumbPages() {Name = Local["Breadcrumb_News"], Uri = $"/CMS/Types/{Type}"},
                        new BreadcrumbPages() {Name = Name,
                            Uri = $"/CMS/Headers/{TypeUid}/{Type}/{Name}"
                        }
                    }
                );
            }
            else if (Type == 1)
            {
                BreadcrumbService.SetBreadcrumbPath(
                    new List<BreadcrumbPages>()
                    {
                        new BreadcrumbPages() {Name = Local["Breadcrumb_Baners"], Uri = $"/CMS/Types/{Type}"},
                        new BreadcrumbPages() {Name = Name,
                            Uri = $"/CMS/Headers/{TypeUid}/{Type}/{Name}"
                        }
                    }
                );
            }

            // BasePath is joined with no separator, so it needs a trailing slash; for Type 1 the
            // path ends in api/structuredcontentheadernew(TypeUid,1).
            ApiUrl = $"{Configuration["BasePath"]}api/structuredcontentheadernew({TypeUid},{Type})";
            Grid.DataManager.Url = ApiUrl;
            await Grid.Refresh();
        }
        public void Enter(KeyboardEventArgs e)
        {
            // Both the main Enter key and the keypad Enter start the search.
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                // SearchField is "title" by default.
                SetSearch(SearchField);
            }
        }
        private async Task SetFilterMenu()
        {
            // Each ID packs field, operator, value type and value, separated by pipes.
            FilterMenuList = new List<FilterMenu>()
            {
                new FilterMenu {Name = Local["ActiveFilter"], Category = "Status proizvoda", ID = "is_active|equal|boolean|true" },
                new FilterMenu {Name = Local["NotActiveFilter"], Category = "Status proizvoda", ID = "is_active|equal|boolean|false" }
            };
            // Each ID packs the sort field and direction; both entries sort on content_date.
            SortMenuList = new List<SortMenu>(){
                new SortMenu {Name = Local["SortDesc"], Direction = "desc", ID = "content_date|Descending" },
                new SortMenu {Name = Local["SortAsc"], Direction = "asc", ID =  "content_date|Ascending"},
            };
            StateHasChanged();
        }
        /// <summary>
        /// Deletes one header by its uid, then reloads the grid so the removed row disappears.
        /// </summary>
        async Task OnDeleteHeader(Guid ContentHeaderUid)
        {
            StartSpinner();
            try
            {
                string url = string.Format("{0}api/DeleteStructuredContent({1})", Configuration["BasePath"], ContentHeaderUid.ToString());
                var requestMessage = new HttpRequestMessage(HttpMethod.Delete, url);
                // The bearer token comes from tokenString, held by the base component.
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                using var responseMessage = await Http.SendAsync(requestMessage);
                // A non-success status throws here, so the refresh is skipped and the catch shows
                // the error instead.
                responseMessage.EnsureSuccessStatusCode();

                await Grid.Refresh();
                StopSpinner();

            }
            catch (Exception)
            {
                // Any failure, from the network or the status check, shows the localized error;
                // the spinner is stopped on both paths.
                ErrorMessage = Local["ErrorOccurred"];
                StopSpinner();
            }
        }
        private string SearchField { get; set; } = "title";

    }
}
