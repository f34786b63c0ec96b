/*
 * Acts as the site's root page with a blank layout; on initialization it sends an already
 * authenticated user on to the dashboard, and otherwise it leaves the user on this page.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Layout(typeof(Shared.BlankLayout))]
    [Route("/")]
    public class Login : ComponentBase
    {
        [CascadingParameter]
        protected Task<AuthenticationState> AuthStat { get; set; }

        [Inject]
        private LocalState localState { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }


        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }


        public int clientCount = 0;
        public string uriSelectedClient { get; set; }
        public AuthenticationState authState { get; set; }

        protected override async Task OnInitializedAsync()
        {

            await base.OnInitializedAsync();

            // AuthStat must be cascaded from an enclosing authentication state component, because
            // awaiting a null task here would throw before the check runs.
            if ((await AuthStat).User.Identity.IsAuthenticated)
            {
                Navigation.NavigateTo("/dashboard");
            }


        }
    }
}
