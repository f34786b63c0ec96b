/*
 * Test page at the route with a GUID segment. It renders a heading and the SalesItemId taken from
 * the URL.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using System;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/newtestpage/{SalesItemId:guid}")]
    public class NewTestPage : ComponentBase
    {
        /// <summary>
        /// Bound from the {SalesItemId:guid} segment; a path whose segment is not a GUID does not
        /// match this route at all.
        /// </summary>
        [Parameter] public Guid SalesItemId { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>NewTestPage</h3>\n");
            builder.OpenElement(1, "div");
            builder.AddMarkupContent(3, "<span>ID</span>\n");
            builder.OpenElement(4, "span");
            builder.AddContent(5, SalesItemId);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
