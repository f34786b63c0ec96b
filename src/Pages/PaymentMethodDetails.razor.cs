/*
 * Renders the settings page for one payment method as a Syncfusion tab strip, built by hand in
 * BuildRenderTree rather than from markup. The route's guid segment binds to
 * PaymentMethodDetailsUid, which the clients tab passes to PaymentMethodByClientGrid.
 * OnInitializedAsync finishes the base initialization and then sets a one-entry breadcrumb. The
 * render fragments are defined innermost first, and each later one references the earlier ones,
 * ending with the SfTab root.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using B2BAdmin.Models;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;
using B2BAdmin50.Components;
using B2BAdmin50.Components.ConfigSettings;
using B2BAdmin50.Models;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Only authenticated users reach the page, and the guid route constraint means only a
    /// guid-shaped segment matches this route.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/Settings/PaymentMethodDetails/{PaymentMethodDetailsUid:guid}")]
    public class PaymentMethod_Details : BaseGridComponent<B2BAdmin.Models.Client>
    {

        [Parameter]
        public Guid PaymentMethodDetailsUid { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Awaits the base grid component's initialization before the breadcrumb path is
            // replaced.
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
                new BreadcrumbPages {
                    Name = "PaymentMethodDetails",
                    Uri = ""
                }
            });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // One no-op fragment serves as both the header and the content template of the first
            // tab, so that tab renders with no text and no body.
            RenderFragment emptyContent = _ => { };

            // Used as the AuthorizeView's Authorized template, so this tab appears only for an
            // authorized user; the authentication state argument is not read.
            RenderFragment<AuthenticationState> authorizedTab = context => authorized =>
            {
                // Sequence numbers must stay fixed for each source position so Blazor's diff can
                // match frames between renders.
                authorized.OpenComponent<TabItem>(7);
                authorized.AddAttribute(8, "ChildContent", emptyContent);
                authorized.AddAttribute(9, "ContentTemplate", emptyContent);
                authorized.CloseComponent();
            };

            RenderFragment clientsHeader = header =>
            {
                header.OpenComponent<TabHeader>(13);
                // The header text is looked up through the injected localizer on every render.
                header.AddAttribute(14, "Text", Local["PaymentMethodDetails_PaymentClients"].Value);
                header.CloseComponent();
            };

            RenderFragment clientsContent = content =>
            {
                content.OpenComponent<PaymentMethodByClientGrid>(16);
                // The grid receives the same uid twice, as a Guid and as its string form.
                content.AddAttribute(17, "PaymentMethodClientUid", PaymentMethodDetailsUid);
                content.AddAttribute(18, "ApiPaymentMethodClientUid", PaymentMethodDetailsUid.ToString());
                content.CloseComponent();
            };

            RenderFragment tabItems = items =>
            {
                // Tab items come out in order: the authorization-gated empty tab first, then the
                // clients tab.
                items.OpenComponent<AuthorizeView>(4);
                items.AddAttribute(5, "Policy", "");
                items.AddAttribute(6, "Authorized", authorizedTab);
                items.CloseComponent();
                items.AddMarkupContent(10, "\n        ");
                items.OpenComponent<TabItem>(11);
                items.AddAttribute(12, "ChildContent", clientsHeader);
                items.AddAttribute(15, "ContentTemplate", clientsContent);
                items.CloseComponent();
            };

            RenderFragment tabContent = tabs =>
            {
                tabs.OpenComponent<TabItems>(2);
                tabs.AddAttribute(3, "ChildContent", tabItems);
                tabs.CloseComponent();
            };

            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "ChildContent", tabContent);
            builder.CloseComponent();
            // The style block is emitted as raw markup after the tab component closes.
            builder.AddMarkupContent(19, "\n\n\n");
            builder.AddMarkupContent(20, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n</style>");
        }

        [Inject] HttpClient Http { get; set; }
        [Inject] LocalState localState { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
    }
}
