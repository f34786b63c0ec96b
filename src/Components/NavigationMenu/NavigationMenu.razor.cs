/*
 * Renders a tabbed menu whose sections register themselves through a cascading value of this
 * component. Each registered section is stored locally and its name, icon and description are
 * copied to MenuService. The active section's content is rendered above a row of icon tabs. A tab
 * click or MenuService's OnChange event both lead to SetActiveSectionById, which re-renders and
 * then calls the JavaScript function InitNav after a one-second delay. On first render with no
 * active section, the first registered section is chosen.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
namespace B2BAdmin50.Components.NavigationMenu
{
    [Authorize]
    public class NavigationMenu : BaseComponent
    {
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Sections are kept in registration order, and a section's position in this list is the id
        /// passed to SetActiveSectionById and read from MenuService's selected section.
        /// </summary>
        internal protected List<NavigationMenuSection> Sections = new List<NavigationMenuSection>();
        internal protected NavigationMenuSection ActiveSection;

        /// <summary>
        /// Each section's OnInitialized calls this, and the re-render makes the new tab appear. A
        /// section that registers twice is added twice, both here and in the service.
        /// </summary>
        protected internal void AddSection(NavigationMenuSection step)
        {
            Console.WriteLine(step.Name);
            Sections.Add(step);
            MenuService.AddMenuSections(new Models.MenuSection { Name = step.Name , Icon = step.Icon, Description = step.Description});
            StateHasChanged();                

        }

        protected internal void SetActiveSection(NavigationMenuSection Section)
        {
            ActiveSection = Section;
        }

        protected internal void SetActiveSectionById(int id)
        {

            // An id that is negative or not below Sections.Count throws
            // ArgumentOutOfRangeException.
            ActiveSection = Sections[id];
            StateHasChanged();
            // The delayed task is not awaited, so this method returns before InitNav runs.
            Task.Delay(1000).ContinueWith(async t => { JSRuntime.InvokeAsync<bool>("InitNav", Array.Empty<object>()); });

        }



        protected override async Task OnInitializedAsync()
        {
            // Because no await comes before it, this finishes before the first render, when child
            // sections register. The service list therefore starts empty and is refilled in
            // registration order.
            MenuService.ClearMenuSections();
            MenuService.OnChange += OnDataChanged;
        }

        private void OnDataChanged()
        {
            // A selected index of -1 is treated as no selection and ignored.
            if (MenuService.GetSelectedSection() != -1)
            {
                SetActiveSectionById(MenuService.GetSelectedSection());

            }
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // Sections registered during the first render, so they are available by now. With
                // none registered, FirstOrDefault gives null and no section content is shown.
                if (ActiveSection == null)
                {
                    SetActiveSection(Sections.FirstOrDefault());
                }
                // The extra render shows the chosen section's content and its active tab class.
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascading this instance is how nested NavigationMenuSection components receive it as
            // Parent.
            builder.OpenComponent<CascadingValue<NavigationMenu>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(menuBuilder =>
            {
                menuBuilder.OpenElement(3, "div");
                menuBuilder.AddAttribute(4, "class", "main-menu-content");
                // The section declarations render first, followed by the active section's own
                // content.
                menuBuilder.AddContent(5, ChildContent);
                if (ActiveSection != null)
                {
                    menuBuilder.AddContent(6, ActiveSection.ChildContent);
                }
                menuBuilder.OpenElement(7, "ul");
                menuBuilder.AddAttribute(8, "class", "nav nav-tabs nav-fill nav-sections");
                menuBuilder.AddAttribute(9, "style", "margin-bottom: 0; border-bottom: 0; width: 100%; padding-top: 13px;");
                menuBuilder.AddAttribute(10, "id", "myTab");
                menuBuilder.AddAttribute(11, "role", "tablist");
                foreach (var section in Sections)
                {
                    menuBuilder.OpenElement(12, "li");
                    menuBuilder.AddAttribute(13, "class", "nav-item nav-icon mr-0 pb-0");
                    menuBuilder.OpenElement(14, "a");
                    // The index is looked up when the tab is clicked, so it reflects the section's
                    // current position in the list.
                    menuBuilder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActiveSectionById(Sections.IndexOf(section))));
                    menuBuilder.AddAttribute(16, "class", ActiveSection == section ? "nav-link active" : "nav-link");
                    if (!string.IsNullOrEmpty(section.Icon))
                    {
                        menuBuilder.OpenElement(17, "i");
                        // For example, an Icon of "bx-home" produces the class "bx bx-home
                        // align-middle".
                        menuBuilder.AddAttribute(18, "class", "bx " + section.Icon + " align-middle");
                        menuBuilder.CloseElement();
                    }
                    menuBuilder.CloseElement();
                    menuBuilder.CloseElement();
                }
                menuBuilder.CloseElement();
                menuBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

    }
}
