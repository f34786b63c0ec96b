/*
 * Points this authorized grid's ApiUrl at the bonuses-per-client endpoint under the configured
 * BasePath once the component initializes, using the injected configuration; the injected
 * localizer supplies text from the Admin resources.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public partial class BonusesPerClientGrid
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // BasePath is joined without a separator, so it must end with a slash, e.g. "/admin/"
            // gives "/admin/api/BonusesPerClient".
            ApiUrl = Configuration["BasePath"] + "api/BonusesPerClient";
        }
    }
}
