/*
 * Hosts the sales-items import component inside a dashboard card at /Import/SalesItems and sets a
 * two-level breadcrumb when initialized. The page class shares its simple name with the child
 * component, so the child is referred to by its full namespace.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using B2BAdmin50.Components.SalesItems;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Import/SalesItems")]
    public class ImportSalesItems : BaseGridComponent<SalesListItemModel>
    {
        #region Incoect
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "id", "basic-datatable");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-12");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card");
            builder.AddMarkupContent(8, "<div class=\"card-header\"></div>\n                ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-content");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body card-dashboard");
            builder.AddMarkupContent(13, "<p class=\"card-text\"></p>\n                        ");
            // Inside this class the bare name ImportSalesItems would mean the page itself. The
            // full name is needed to render the component from Components.SalesItems instead, and
            // no parameters are passed to it.
            builder.OpenComponent<B2BAdmin50.Components.SalesItems.ImportSalesItems>(14);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Awaits the base grid component's initialization, then replaces the breadcrumb path. The
        /// first entry points at "#" and the second at this page's own route.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new()
            {
                new() {Name = "Uvoz podataka", Uri = "#"},
                new() {Name = "Proizvodi i usluge", Uri = "/Import/SalesItems"},
            });
        }
    }
}
