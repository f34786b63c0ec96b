/*
 * Renders the admin page for one client as a tabbed view, building it by hand with a
 * RenderTreeBuilder instead of Razor markup. The route gives the client's name and GUID.
 * BuildRenderTree creates the tab control, and RenderTabs adds one tab per area of client data;
 * each tab's content is a child component given the ClientId and, for several tabs, API URLs.
 * OnInitializedAsync builds those URLs from the configured base path and also sets the breadcrumb
 * trail. AddTab, CardFor and AddAnalyticsCard are shared helpers that wrap content in tab items or
 * card markup, and the analytics tab appears only for users who pass an authorization policy.
 */
using Blazored.LocalStorage;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Clients;
using B2BAdmin50.Components.Clients.Analytic;
using B2BAdmin50.Components.ConfigSettings;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using System.Net.Http.Json;
using Syncfusion.Blazor.Navigations;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// The guid constraint means the route matches only when the last segment parses as a GUID.
    /// Both segments bind to the parameters of the same names.
    /// </summary>
    [Authorize]
    [Route("/ClientDetails/{ClientName}/{ClientId:guid}")]
    public class ClientDetails : BaseComponent
    {
        [Parameter] public Guid ClientId { get; set; }

        [Parameter] public string ClientName { get; set; }

        /// <summary>
        /// Endpoint URLs handed to the child components. Each is filled once per component instance
        /// in OnInitializedAsync and stays null until then.
        /// </summary>
        public string ApiAddressUrl { get; set; }
        public string ApiAddAddressUrl { get; set; }
        public string ApiUsersUrl { get; set; }
        public string ApiInfoUrl { get; set; }
        public string ApiLastCommentsUrl { get; set; }
        public string ApiAllCommentsUrl { get; set; }
        public string ApiVisitsUrl { get; set; }
        public string ApiClientLocationsUrl { get; set; }
        public string ApiGetClientUrl { get; set; }

        public string ApiSendReplyUrl { get; set; }

        /// <summary>
        /// The tabs sit two fragments deep: SfTab's ChildContent renders TabItems, whose
        /// ChildContent is RenderTabs, so every tab item is emitted inside TabItems.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment tabItems = items =>
            {
                items.OpenComponent<TabItems>(0);
                items.AddAttribute(1, "ChildContent", new RenderFragment(RenderTabs));
                items.CloseComponent();
            };

            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "ChildContent", tabItems);
            builder.CloseComponent();
        }

        private void RenderTabs(RenderTreeBuilder tabs)
        {
            // The Authorized template receives the AuthenticationState but does not read it. It
            // returns a fragment that adds the analytics tab with sequence 0, a number local to
            // that fragment that does not clash with the numbers used below.
            RenderFragment<AuthenticationState> analytics = context =>
                analyticsTab => AddTab(analyticsTab, 0, "ClientDetails_Analytics", RenderAnalytics);

            // AuthorizeView uses sequences 0 to 2 in this builder, so the following tabs start at
            // 3. The analytics tab exists only when the user satisfies the CRMUser policy, so it
            // is the first tab for those users and absent for everyone else.
            tabs.OpenComponent<AuthorizeView>(0);
            tabs.AddAttribute(1, "Policy", "CRMUser");
            tabs.AddAttribute(2, "Authorized", analytics);
            tabs.CloseComponent();

            // Each AddTab call gets a distinct, increasing sequence number, and AddTab opens a
            // region with it so the numbers inside every tab can restart at 0.
            AddTab(tabs, 3, "ClientDetails_Dashboard", dashboard =>
            {
                dashboard.OpenComponent<ClientDashboard>(0);
                dashboard.AddAttribute(1, "ApiInfoUrl", ApiInfoUrl);
                dashboard.AddAttribute(2, "ApiLastCommentsUrl", ApiLastCommentsUrl);
                dashboard.AddAttribute(3, "ApiAllCommentsUrl", ApiAllCommentsUrl);
                dashboard.AddAttribute(4, "ApiSendReplyUrl", ApiSendReplyUrl);
                dashboard.AddAttribute(5, "ApiVisitsUrl", ApiVisitsUrl);
                dashboard.AddAttribute(6, "ClientId", ClientId);
                dashboard.CloseComponent();
            });

            // Basic Info wraps the edit component in CardFor with d-none added, which hides the
            // card's leading paragraph; the Orders, Invoices and API key tabs pass plain
            // card-text, so their paragraph stays visible.
            AddTab(tabs, 4, "ClientDetails_BasicInfo", CardFor("card-text d-none", edit =>
            {
                edit.OpenComponent<ClientEdit>(0);
                edit.AddAttribute(1, "ClientUid", ClientId);
                edit.CloseComponent();
            }));

            AddTab(tabs, 5, "ClientDetails_Comments", comments =>
            {
                comments.OpenComponent<Communications>(0);
                comments.AddAttribute(1, "ApiAllCommentsUrl", ApiAllCommentsUrl);
                comments.AddAttribute(2, "ApiSendReplyUrl", ApiSendReplyUrl);
                comments.AddAttribute(3, "ClientId", ClientId);
                comments.AddAttribute(4, "Count", 5);
                comments.AddAttribute(5, "WidgetMode", true);
                comments.CloseComponent();
            });

            AddTab(tabs, 6, "ClientDetails_Addresses", addresses =>
            {
                addresses.OpenComponent<ClientDirrectionsGrid>(0);
                addresses.AddAttribute(1, "ApiGetUrl", ApiAddressUrl);
                addresses.AddAttribute(2, "ApiAddUrl", ApiAddAddressUrl);
                addresses.AddAttribute(3, "ClientId", ClientId);
                addresses.CloseComponent();
            });

            AddTab(tabs, 7, "ClientDetails_Users", users =>
            {
                users.OpenComponent<ClientUsersGrid>(0);
                users.AddAttribute(1, "ApiGetUrl", ApiUsersUrl);
                users.AddAttribute(2, "ClientId", ClientId);
                users.CloseComponent();
            });

            // Orders and Invoices reuse DocumentList and differ only in DocumentType, 6 here and 0
            // below; both filter by DocumentClientId.
            AddTab(tabs, 8, "ClientDetails_Orders", CardFor("card-text", orders =>
            {
                orders.OpenComponent<DocumentList>(0);
                orders.AddAttribute(1, "DocumentType", 6);
                orders.AddAttribute(2, "DocumentClientId", ClientId);
                orders.CloseComponent();
            }));

            AddTab(tabs, 9, "ClientDetails_Invoices", CardFor("card-text", invoices =>
            {
                invoices.OpenComponent<DocumentList>(0);
                invoices.AddAttribute(1, "DocumentType", 0);
                invoices.AddAttribute(2, "DocumentClientId", ClientId);
                invoices.CloseComponent();
            }));

            AddTab(tabs, 10, "ClientDetails_Locations", locations =>
            {
                locations.OpenComponent<ClientLocationsGrid>(0);
                locations.AddAttribute(1, "ClientId", ClientId);
                locations.AddAttribute(2, "ApiGetUrl", ApiClientLocationsUrl);
                locations.CloseComponent();
            });

            AddTab(tabs, 11, "ClientDetails_PaymentMethods", payment =>
            {
                payment.OpenComponent<ClientPaymentMethods>(0);
                payment.AddAttribute(1, "ClientId", ClientId);
                payment.CloseComponent();
            });

            AddTab(tabs, 12, "ClientDetails_ShippingMethods", shipping =>
            {
                shipping.OpenComponent<ClientShippingMethods>(0);
                shipping.AddAttribute(1, "ClientId", ClientId);
                shipping.CloseComponent();
            });

            AddTab(tabs, 13, "ClientDetails_TargetBonuses", bonuses =>
            {
                // Like ClientEdit, this component takes the id under the name ClientUid, and it is
                // the only tab that also receives ClientName.
                bonuses.OpenComponent<ClientTargetBonusesGrid>(0);
                bonuses.AddAttribute(1, "ClientUid", ClientId);
                bonuses.AddAttribute(2, "ClientName", ClientName);
                bonuses.CloseComponent();
            });

            AddTab(tabs, 14, "ClientDetails_APIKey", CardFor("card-text", apiKeys =>
            {
                apiKeys.OpenComponent<ClientAPIKeyGrid>(0);
                apiKeys.AddAttribute(1, "ClientId", ClientId);
                apiKeys.CloseComponent();
            }));
        }

        /// <summary>
        /// Builds a row of three full-width cards. The first title is the literal YoY, while the
        /// other two come from the localizer.
        /// </summary>
        private void RenderAnalytics(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            AddAnalyticsCard(builder, 2, "YoY", review =>
            {
                review.OpenComponent<YTDReview>(0);
                review.AddAttribute(1, "ClientId", ClientId);
                review.AddAttribute(2, "Graph", true);
                review.CloseComponent();
            });

            AddAnalyticsCard(builder, 3, Local["ClientDetails_YTD"], revenue =>
            {
                revenue.OpenComponent<ThisYearRevenue>(0);
                revenue.AddAttribute(1, "ClientId", ClientId);
                revenue.AddAttribute(2, "YTDReview", false);
                revenue.AddAttribute(3, "Graph", true);
                revenue.CloseComponent();
            });

            AddAnalyticsCard(builder, 4, Local["ClientDetails_PopularProducts"], products =>
            {
                products.OpenElement(0, "div");
                products.AddAttribute(1, "class", "row");

                products.OpenElement(2, "div");
                products.AddAttribute(3, "class", "col-6");
                // Two BestSalesItemsPerClient instances sit side by side in col-6 columns and
                // differ only in Type, 0 and 1. The (short) casts make the boxed attribute values
                // shorts rather than ints.
                products.OpenComponent<BestSalesItemsPerClient>(4);
                products.AddAttribute(5, "ClientId", ClientId);
                products.AddAttribute(6, "Type", (short)0);
                products.CloseComponent();
                products.CloseElement();

                products.OpenElement(7, "div");
                products.AddAttribute(8, "class", "col-6");
                products.OpenComponent<BestSalesItemsPerClient>(9);
                products.AddAttribute(10, "ClientId", ClientId);
                products.AddAttribute(11, "Type", (short)1);
                products.CloseComponent();
                products.CloseElement();

                products.CloseElement();
            });

            builder.CloseElement();
        }

        /// <summary>
        /// Wraps one tab: the localized header goes in ChildContent and the tab body in
        /// ContentTemplate. OpenRegion gives the tab its own sequence space, so callers only need
        /// distinct outer numbers and each content fragment can number from 0.
        /// </summary>
        private void AddTab(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabItem>(0);
            builder.AddAttribute(1, "ChildContent", TabHeaderFor(headerKey));
            builder.AddAttribute(2, "ContentTemplate", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment rather than rendering directly, so the localizer lookup runs each
        /// time the header renders. Per IStringLocalizer behaviour, Value is the key itself when no
        /// resource is found.
        /// </summary>
        private RenderFragment TabHeaderFor(string key) => header =>
        {
            header.OpenComponent<TabHeader>(0);
            header.AddAttribute(1, "Text", Local[key].Value);
            header.CloseComponent();
        };

        /// <summary>
        /// Nests body inside card, card-content and card-body divs, preceded by a paragraph whose
        /// class is textClass. Because it returns a new RenderFragment, the result can be passed
        /// straight to AddTab as tab content.
        /// </summary>
        private RenderFragment CardFor(string textClass, RenderFragment body) => card =>
        {
            card.OpenElement(0, "div");
            card.AddAttribute(1, "class", "card mt-1");
            card.OpenElement(2, "div");
            card.AddAttribute(3, "class", "card-content");
            card.OpenElement(4, "div");
            card.AddAttribute(5, "class", "card-body card-dashboard");
            card.OpenElement(6, "p");
            card.AddAttribute(7, "class", textClass);
            card.AddContent(8, Local[""].Value);
            card.CloseElement();
            card.AddContent(9, body);
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
        };

        /// <summary>
        /// Emits a col-12 card with a header holding the title and a toggle icon, then a body
        /// holding an empty paragraph followed by the body fragment. The region opened at sequence
        /// lets all three cards in RenderAnalytics reuse the inner numbers 0 to 15.
        /// </summary>
        private void AddAnalyticsCard(RenderTreeBuilder builder, int sequence, string title, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-header");
            builder.OpenElement(6, "h4");
            builder.AddAttribute(7, "class", "card-title");
            builder.AddContent(8, title);
            builder.CloseElement();
            builder.AddMarkupContent(9, "<a class=\"heading-elements-toggle\"><i class=\"bx bx-dots-vertical font-medium-3\"></i></a>");
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body card-dashboard");
            builder.AddMarkupContent(14, "<p class=\"card-text\"></p>");
            builder.AddContent(15, body);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Sets the breadcrumb and the API URLs once the base initialization has completed.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // A two-level breadcrumb: the client list, then this client. With ClientName X, the
            // second Uri is /ClientDetails/X/ followed by the GUID; if ClientName is null it falls
            // back to /ClientDetails/ with no further segments.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
                new BreadcrumbPages
                {
                    Name = Local["MENU_ITEM_Clients_AllClients"],
                    Uri = "/Clients"
                },
                 new BreadcrumbPages
                {
                     Name = ClientName,
                     Uri = $"/ClientDetails/{(ClientName == null ? "" : $"{ClientName}/{ClientId.ToString()}")}"
                },
            });
            // Each URL is plain concatenation with no separator, so BasePath must end in a slash:
            // a BasePath of /base/ gives /base/api/clientdirrection.
            ApiAddressUrl = Configuration["BasePath"] + "api/clientdirrection";
            ApiAddAddressUrl = Configuration["BasePath"] + "api/addclientdirrection";
            ApiUsersUrl = Configuration["BasePath"] + "api/clientusers";
            ApiLastCommentsUrl = Configuration["BasePath"] + "api/lastclientcomments";
            ApiAllCommentsUrl = Configuration["BasePath"] + "api/allclientcomments";
            ApiInfoUrl = Configuration["BasePath"] + "api/clientinfo";
            ApiVisitsUrl = Configuration["BasePath"] + "api/clientvisitations";
            ApiClientLocationsUrl = Configuration["BasePath"] + "api/clientlocation";
            // This URL carries the client GUID as its final path segment, captured at
            // initialization. The URLs the tabs use are instead passed alongside a separate
            // ClientId attribute.
            ApiGetClientUrl = Configuration["BasePath"] + "api/getclient/" + ClientId.ToString();
            ApiSendReplyUrl = Configuration["BasePath"] + "api/sendreplycomment";

        }

        /// <summary>
        /// These services are supplied by dependency injection before OnInitializedAsync runs.
        /// Configuration provides BasePath, and Local provides the tab, card and breadcrumb texts.
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
