/*
 * Builds the site-settings grid's API addresses from the configured base path during
 * initialization, setting the inherited ApiUrl and a second applications address.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public partial class SiteSettingsGrid : BaseGridComponent<SiteSettingsModel>
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        private string ApiUrlAspnetApplications = null!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // BasePath is joined with no separator, so it needs its own trailing slash; a missing
            // key leaves just the relative path.
            ApiUrl = Configuration["BasePath"] + "api/SiteSettings";
            ApiUrlAspnetApplications = Configuration["BasePath"] + "api/GetAspnetApplications/";
        }

    }
}
