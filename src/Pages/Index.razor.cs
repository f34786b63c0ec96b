/*
 * Renders the dashboard as a grid of cards, one per menu section from MenuService, each showing
 * the section's icon, name and description. Clicking a card selects that section by its position
 * in the list. The page uses the inherited MenuService and BreadcrumbService and sets its
 * breadcrumb during initialization. It subscribes to MenuService.OnChange so the grid redraws
 * whenever the menu data changes, and it unsubscribes in Dispose.
 */
using B2BAdmin50.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Models;
using Blazored.LocalStorage;
using System.Net.Http.Json;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/dashboard")]
    public class Index : BaseComponent, IDisposable
    {
        #region INJECT
        [Inject] LocalState localState { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] SignOutSessionStateManager SignOutManager { get; set; }
        [Inject] NavigationManager Navigation { get; set; }
        [Inject] IStringLocalizer<Index> Loc { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        #endregion

        public int clientCount;

        public string uriSelectedClient { get; set; }


        public AuthenticationState authState { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row match-height");
            // A null result renders an empty row instead of failing in the foreach.
            // GetMenuSections is called again for the loop and inside each click handler, so it
            // has to return the same list each time for this check and the index to hold.
            if (MenuService.GetMenuSections() != null)
            {
                foreach (MenuSection section in MenuService.GetMenuSections())
                {
                    builder.OpenElement(2, "div");
                    builder.AddAttribute(3, "class", "col-lg-3 col-md-6 col-xs-12 kb-search-content");
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "card kb-hover-4");
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "card-body text-center");
                    builder.OpenElement(8, "a");
                    builder.AddAttribute(9, "href", "#");
                    // The lambda captures the loop's section variable, which C# creates afresh for
                    // each iteration, so every card selects its own section. IndexOf looks the
                    // section up at click time and returns the first match, so if the same section
                    // object appears twice, both cards select the first position.
                    builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => MenuService.SelectSection(MenuService.GetMenuSections().IndexOf(section))));
                    // Stays on the page: "#" would otherwise navigate to the start page and rebuild the menu.
                    builder.AddEventPreventDefaultAttribute(22, "onclick", true);
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", " mb-1");
                    builder.OpenElement(13, "i");
                    // Icon is a class name appended to the bx base class, e.g. Icon "bx-home"
                    // gives class "bx bx-home align-middle".
                    builder.AddAttribute(14, "class", "bx " + section.Icon + " align-middle");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(15, "\n                            ");
                    builder.OpenElement(16, "h5");
                    builder.AddContent(17, section.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(18, "\n                            ");
                    builder.OpenElement(19, "p");
                    builder.AddAttribute(20, "class", " text-muted");
                    builder.AddContent(21, section.Description);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Awaits the base initialization before replacing the breadcrumb with a one-entry path.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new()
            {
                new() {Name = "", Uri = ""},
            });

            // Re-renders when the menu changes. The handler is added on every initialization and
            // removed when the component is disposed.
            MenuService.OnChange += OnDataChanged;
        }

        /// <summary>
        /// Runs on each MenuService.OnChange and re-renders the grid from the current sections.
        /// </summary>
        private void OnDataChanged()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Without this removal, MenuService would keep this page reachable through the handler and
        /// call StateHasChanged on a disposed component.
        /// </summary>
        public void Dispose()
        {
            MenuService.OnChange -= OnDataChanged;
        }
    }
}
