/*
 * Shows the sales item category grid, filtered by the optional parent group id from the route, and
 * sets a breadcrumb trail. The special name "AllCategories" yields a single crumb. Any other name
 * adds a second crumb for that group, whose label is looked up through the localizer using the
 * group name as the key.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Components.SalesItems;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/SalesItemGroups/{SalesItemGroupName}/{ParentSalesItemGroupUid:guid?}")]
    public class SalesItemGroups : BaseComponent
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; } = null!;

        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        [Parameter]
        public Guid? ParentSalesItemGroupUid { get; set; }

        [Parameter] public string SalesItemGroupName { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only the parent id is passed on; the group name is used for the breadcrumb alone.
            builder.OpenComponent<SalesItemGroupGrid>(0);
            builder.AddAttribute(1, "ParentSalesItemGroupUid", ParentSalesItemGroupUid);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Exact, case-sensitive match, so "allcategories" takes the two-crumb branch.
            if (SalesItemGroupName == "AllCategories")
            {
                BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
                {
                    new BreadcrumbPages
                    {
                        Name = Local["Breadcrumb_SalesItemsCategories"],
                        Uri = $"/Settings/SalesItemGroups/AllCategories"
                    }
                });
            }
            else
            {
                BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
                {
                    new BreadcrumbPages
                    {
                        Name = Local["Breadcrumb_SalesItemsCategories"],
                        Uri = $"/Settings/SalesItemGroups/AllCategories"
                    },
                    new BreadcrumbPages
                    {
                        Name = Local[SalesItemGroupName],
                        Uri = $"/Settings/SalesItemGroups/{SalesItemGroupName}/{ParentSalesItemGroupUid}"
                    }
                });
            }
        }
    }
}
