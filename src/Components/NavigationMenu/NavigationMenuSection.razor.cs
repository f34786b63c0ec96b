/*
 * Describes one menu tab and supplies the content the parent menu shows while this tab is active.
 * It must sit inside a NavigationMenu, which supplies Parent as a cascading value, and it
 * registers itself with that parent when initialized.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components.NavigationMenu
{
    [Authorize]
    public class NavigationMenuSection : ComponentBase
    {
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        [CascadingParameter] protected internal NavigationMenu Parent { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }


        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public string Description { get; set; }

        protected override void OnInitialized()
        {
            // Outside a NavigationMenu, Parent is null and this call throws a
            // NullReferenceException.
            Parent.AddSection(this);
        }

    }
}
