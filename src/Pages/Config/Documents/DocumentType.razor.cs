/*
 * Renders the document-type settings page as a two-tab layout, each tab hosting a
 * DocumentTypeGrid. The first tab passes DocumentOwner 0 and the second passes 1, so one grid
 * component serves both lists. The render tree is built by hand, and the localized headers are
 * resolved on each render. During initialization, the inherited BreadcrumbService is given a
 * one-entry path pointing back to this page.
 */
#region Usings

using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin50.Models;
using Syncfusion.Blazor.Navigations;

#endregion

namespace B2BAdmin50.Pages.Config.Documents
{
    [Authorize]
    [Route("/Settings/DocumentTypes")]
    public class DocumentType : BaseComponent
    {
        #region Injects

        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
      
        #endregion

        /// <summary>
        /// The nesting is SfTab, then TabItems, then two TabItem entries, each with a TabHeader as
        /// ChildContent and a grid as ContentTemplate. Sequence numbers 0 to 18 are fixed literals
        /// that increase in source order, so render diffing can match frames across renders, and
        /// reusing or reordering them would break that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<TabItems>(2);
                tabBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // Own document types
                    itemsBuilder.OpenComponent<TabItem>(4);
                    itemsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<TabHeader>(6);
                        // The localized string is looked up again each time this fragment renders.
                        headerBuilder.AddAttribute(7, "Text", Local["MENU_ITEM_DocumentTypes"].Value);
                        headerBuilder.CloseComponent();
                    }));
                    itemsBuilder.AddAttribute(8, "ContentTemplate", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<DocumentTypeGrid>(9);
                        // The cast makes the boxed attribute value a short instead of an int
                        // literal.
                        contentBuilder.AddAttribute(10, "DocumentOwner", (short)0);
                        contentBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.AddMarkupContent(11, "\n\n        ");

                    // External document types
                    itemsBuilder.OpenComponent<TabItem>(12);
                    itemsBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<TabHeader>(14);
                        headerBuilder.AddAttribute(15, "Text", Local["MENU_ITEM_ExternalDocumentTypes"].Value);
                        headerBuilder.CloseComponent();
                    }));
                    itemsBuilder.AddAttribute(16, "ContentTemplate", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<DocumentTypeGrid>(17);
                        contentBuilder.AddAttribute(18, "DocumentOwner", (short)1);
                        contentBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();
                }));
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Calling the base first lets BaseComponent finish its own initialization before the
            // breadcrumb is set.
            await base.OnInitializedAsync();


            // The path is replaced with a single entry whose Uri repeats the Route attribute, so
            // changing the route means updating both.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
            {
                new()
                {
                    Name = Local["MENU_ITEM_DocumentTypes"],
                    Uri = "/Settings/DocumentTypes",
                }
            });
       }
    }
}
