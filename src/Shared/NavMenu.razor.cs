/*
 * Builds the admin side menu in code rather than markup, as nested render fragments passed down
 * through a chain of private static helpers. On initialization it fetches a list of interface
 * names over HTTP and stores it in Interfaces; that list decides which Sync, Orders and Analytic
 * entries appear. Each top-level section, and most item groups, is wrapped in an AuthorizeView
 * keyed by a policy name, so the current user's policies filter what is rendered. Every helper
 * opens its own region, so the sequence numbers inside one helper never collide with the caller's.
 * After the first render a JavaScript function named InitNav is invoked once to set up the menu on
 * the client.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Components.NavigationMenu;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Shared
{

    /// <summary>
    /// Only authorized users get this component; the policy checks inside the menu then narrow it
    /// further per section.
    /// </summary>
    [Authorize]
    public class NavMenu : BaseComponent
    {
        /// <summary>
        /// Added as a valueless attribute on every element this class emits, so the component's
        /// scoped CSS selectors match the elements built here by hand.
        /// </summary>
        private const string CssScope = "b-exst0hmm2m";

        /// <summary>
        /// Starts true, so NavMenuCssClass yields "collapse" until ToggleNavMenu flips it.
        /// </summary>
        bool collapseNavMenu = true;

        /// <summary>
        /// Stays null until the HTTP call in OnInitializedAsync completes; every reader checks for
        /// null first, directly or through HasInterface.
        /// </summary>
        public List<string> Interfaces { get; set; }
        /// <summary>
        /// BasePath is joined with no separator, so it must end with a slash: "/admin/" gives
        /// "/admin/api/GetInterfaceDefinition".
        /// </summary>
        public string Uri => Configuration["BasePath"] + "api/GetInterfaceDefinition";

        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IJSRuntime JsRuntime { get; set; }
        [Inject] IStringLocalizer<Localization.Admin> Local { get; set; }

        /// <summary>
        /// Null instead of an empty string means the class attribute is left out entirely when the
        /// menu is expanded.
        /// </summary>
        private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }

        /// <summary>
        /// Blazor renders once while the awaited request is still pending, so the first render sees
        /// Interfaces as null and hides the interface-dependent entries; a second render follows
        /// when the task completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Interfaces = await Http.GetFromJsonAsync<List<string>>(Uri, tokenString);
            Console.WriteLine(Interfaces);
        }

        /// <summary>
        /// The firstRender check limits the InitNav call to the first render, after the menu's DOM
        /// elements exist for the script to work on.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                JsRuntime.InvokeAsync<bool>("InitNav");
            }
        }

        /// <summary>
        /// Writes out the outer menu container and a static header, then hands the NavigationMenu
        /// component a ChildContent fragment that builds all sections.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-menu menu-fixed menu-light menu-accordion menu-shadow expanded");
            builder.AddAttribute(2, "data-scroll-to-active", "true");
            // The two-argument AddAttribute overload adds a true-valued attribute, which renders
            // as a bare attribute name with no value.
            builder.AddAttribute(3, CssScope);
            builder.AddMarkupContent(4, "<div class=\"navbar-header expanded\" b-exst0hmm2m><ul class=\"nav navbar-nav flex-row\" b-exst0hmm2m><li class=\"nav-item mr-auto\" b-exst0hmm2m><a class=\"navbar-brand\" b-exst0hmm2m><div class=\"brand-logo\" b-exst0hmm2m><img class=\"logo\" src=\"https://cdn.adminportal.example/images/logo.png\" b-exst0hmm2m></div></a>\n                v2.4\n            </li></ul></div>\n");
            builder.OpenComponent<NavigationMenu>(5);
            // The method group is cast to RenderFragment so it can be passed as a component
            // parameter value.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildSections);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns false while Interfaces is null or empty, so callers can test a name before the
        /// HTTP result arrives.
        /// </summary>
        private bool HasInterface(string name)
        {
            return Interfaces != null && Interfaces.Count > 0 && Interfaces.Contains(name);
        }

        /// <summary>
        /// Every section except General sits behind its own policy; General's items are filtered
        /// per group inside BuildGeneralItems instead.
        /// </summary>
        private void BuildSections(RenderTreeBuilder menu)
        {
            AddSection(menu, 0, Local["MENU_SECION_General_Name"], "bx-menu", Local["MENU_SECION_General_Description"], "main-menu-navigation-main", BuildGeneralItems);

            AddAuthorizeView(menu, 1, "Settings", settings =>
                AddSection(settings, 0, Local["MENU_SECION_Settings_Name"], "bx-cog", Local["MENU_SECION_Settings_Description"], "main-menu-navigation-config", BuildSettingsItems));

            AddAuthorizeView(menu, 2, "Content", content =>
                AddSection(content, 0, Local["MENU_SECION_Content_Name"], "bxs-categories", Local["MENU_SECION_Content_Description"], "main-menu-navigation-config", BuildContentItems));

            // The section is left out both when the policy fails and when no interfaces have been
            // loaded, which also guarantees BuildSyncItems never reads a null list.
            AddAuthorizeView(menu, 3, "Sync", sync =>
            {
                if (Interfaces != null && Interfaces.Count > 0)
                {
                    AddSection(sync, 0, Local["MENU_SECION_Sync_Name"], "bx-sync", Local["MENU_SECION_Sync_Description"], "main-menu-navigation-config", BuildSyncItems);
                }
            });

            AddAuthorizeView(menu, 4, "Analitic", analytic =>
                AddSection(analytic, 0, Local["MENU_SECION_Analitic_Name"], "bx-line-chart", Local["MENU_SECION_Analitic_Description"], "main-menu-navigation-config", BuildAnalyticItems));
        }

        /// <summary>
        /// Each group has its own policy, so a user can see any combination of the client, order
        /// and transport groups.
        /// </summary>
        private void BuildGeneralItems(RenderTreeBuilder items)
        {
            AddAuthorizeView(items, 0, "General", BuildGeneralPolicyItems);
            AddAuthorizeView(items, 1, "Orders", BuildOrderItems);
            AddAuthorizeView(items, 2, "Transport", BuildTransportItems);
        }

        private void BuildGeneralPolicyItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, Local["MENU_SECTION_Clients_Subject"]);
            AddNavItem(items, 1, "/Clients", "bxs-contact", Local["MENU_ITEM_Clients_AllClients"]);
            AddNavItem(items, 2, "/ClientsRegistrations", "bxs-contact", Local["MENU_ITEM_Clients_NewClients"]);
            // The inline style hides this submenu and both of its links carry the "disabled"
            // class, so it renders but does not show.
            AddSubMenu(items, 3, "bx-file-blank", Local["MENU_ITEM_Clients_Communication_Subject"], sub =>
            {
                AddNavItem(sub, 0, "/Clients/Comments", "bx-right-arrow-alt", Local["MENU_ITEM_Clients_Communication_Comments"], "disabled");
                AddNavItem(sub, 1, "/Clients/Notifications", "bx-right-arrow-alt", Local["MENU_ITEM_Clients_Communication_Notifications"], "disabled");
            }, "display: none");

            AddNavHeader(items, 4, Local["MENU_SECTION_SalesItems_Subject"]);
            AddNavItem(items, 5, "/SalesItems", "bx-box", Local["MENU_ITEM_SalesItems_SalesItems"]);
            AddNavItem(items, 6, "/AllSalesItemComments", "bx-comment-dots", Local["MENU_ITEM_Comments"]);
            AddNavItem(items, 7, "/SalesLists", "bx-copy-alt", Local["MENU_ITEM_SalesItems_SalesLists"]);

            AddNavHeader(items, 8, Local["MENU_SECTION_TASKS"]);
            AddNavItem(items, 9, "/ProjectManagment/List", "bx-checkbox-checked", Local["MENU_ITEM_ALLTASKS"]);
        }

        /// <summary>
        /// The subscription link needs the MasterClient interface, and the transport link needs the
        /// TransportModule setting to equal the string "1" exactly; a value such as "true" does not
        /// match. A user who also passes the Transport policy sees the transport link again in
        /// BuildTransportItems.
        /// </summary>
        private void BuildOrderItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, Local["MENU_SECTION_DOCUMENT_HEADER"]);
            AddNavItem(items, 1, "/Documents/6", "bx-file", Local["MENU_ITEM_DOCUMENT_TYPE_ORDER"]);
            AddNavItem(items, 2, "/Documents/0", "bx-file", Local["MENU_ITEM_DOCUMENT_TYPE_INVOICE"]);
            AddNavItem(items, 3, "/Documents/1901", "bx-file", Local["MENU_ITEM_CLAIMS"]);

            if (HasInterface("MasterClient"))
            {
                AddNavItem(items, 4, "/Documents/11", "bx-file", Local["DOCUMENT_TYPE_SUBSCRIPTION"]);
            }

            if (Configuration["TransportModule"] == "1")
            {
                AddNavItem(items, 5, "/TransportDocuments", "bx-truck", Local["Breadcrumb_TransportDocuments"]);
            }
        }

        private void BuildTransportItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, "Transport");
            AddNavItem(items, 1, "/TransportDocuments", "bx-truck", Local["Breadcrumb_TransportDocuments"]);
        }

        /// <summary>
        /// Some hrefs here have no leading slash, so NavLink resolves them against the app's base
        /// URI.
        /// </summary>
        private void BuildSettingsItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, Local["MENU_SECTION_GeneralSettings"]);
            AddNavItem(items, 1, "SiteSettings", "bx-cog", Local["MENU_ITEM_SiteSettings"]);
            AddNavItem(items, 2, "/Settings/BSConfig", "bx-cog", Local["MENU_ITEM_BasicSettings"]);
            AddNavItem(items, 3, "/Settings/InterfaceConfig", "bx-cog", Local["MENU_ITEM_InterfaceConfig"]);
            AddNavItem(items, 4, "Config/ImportMedia", "bx-import", Local["MENU_ITEM_ImportMedia"]);
            AddNavItem(items, 5, "/analitic/seller/LoyaltyPoints", "bx-import", Local["Breadcrumb_LoyaltyPointsImportExport"]);
            AddNavItem(items, 6, "Config/ImportNewAccounts", "bx-import", Local["MENU_ITEM_ImportNewAccounts"]);
            AddNavItem(items, 7, "Config/ImportDiscounts", "bx-import", Local["MENU_ITEM_ImportDiscounts"]);

            AddNavHeader(items, 8, Local["MENU_SECTION_ApplicationSettings"]);
            AddNavItem(items, 9, "/Settings/Disclaimers", "bxs-file", Local["Breadcrumb_Disclaimers"]);
            AddSubMenu(items, 10, "bx-file", Local["MENU_ITEM_Documents"], sub =>
            {
                AddNavItem(sub, 0, "/Settings/DocumentTypes", "bx-right-arrow-alt", Local["MENU_ITEM_DocumentTypes"]);
                AddNavItem(sub, 1, "/Settings/DocumentStatues", "bx-right-arrow-alt", Local["MENU_ITEM_DocumentStatues"]);
            });
            AddSubMenu(items, 11, "bx-file", Local["MENU_ITEM_Comments"], sub =>
            {
                AddNavItem(sub, 0, "/Settings/CommentTypes", "bx-right-arrow-alt", Local["MENU_ITEM_CommentTypes"]);
            });
            AddNavItem(items, 12, "/Settings/SalesItemGroups/AllCategories", "bx-sitemap", Local["MENU_ITEM_ProductCategories"]);
            AddSubMenu(items, 13, "bx-detail", Local["MENU_ITEM_Attributes"], sub =>
            {
                AddNavItem(sub, 0, "/Settings/AttributeDefinitions", "bx-right-arrow-alt", Local["MENU_ITEM_AttributeDefinitions"]);
                AddNavItem(sub, 1, "/Settings/GroupAttributes", "bx-right-arrow-alt", Local["MENU_ITEM_AttributeGroups"], "disabled");
            });
            AddNavItem(items, 14, "/Settings/Filters", "bx-filter-alt", Local["MENU_ITEM_Filters"], "disabled nav-item");
            AddNavItem(items, 15, "Settings/Currency", "bx-money", Local["MENU_ITEM_Currencies"]);
            AddNavItem(items, 16, "Settings/Warehouse", "bx-buildings", Local["MENU_ITEM_Warehouses"]);
            AddNavItem(items, 17, "/Settings/Manufacturers", "bxs-factory", Local["MENU_ITEM_Authors"]);
            AddNavItem(items, 18, "/Settings/Routes", "bx-map-alt", Local["Breadcrumb_Routes"]);
            // Passing a non-empty i18n value gives the title span data-i18n="Menu Levels" instead
            // of the bare attribute.
            AddNavItem(items, 19, "/Settings/ShippingMethod", "bx-truck", Local["MENU_ITEM_ShippingMethods"], i18n: "Menu Levels");
            AddNavItem(items, 20, "/Settings/PaymentMethod", "bx-credit-card", Local["MENU_ITEM_PaymentMethods"], i18n: "Menu Levels");

            AddNavHeader(items, 21, Local["MENU_SECTION_Notifications"]);
            AddNavItem(items, 22, "NotificationServices", "bx-cog", Local["MENU_ITEM_NotificationServices"]);
            AddNavItem(items, 23, "NotificationTemplates", "bx-cog", Local["MENU_ITEM_NotificationTemplates"]);
        }

        private void BuildContentItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, "CMS");
            AddNavItem(items, 1, "/CMS/Pages", "bxs-file-html", Local["MENU_ITEM_CMS_PAGES"]);
            AddNavItem(items, 2, "/CMS/Types/0", "bx-news", Local["MENU_ITEM_CMS_NEWS"]);
            AddNavItem(items, 3, "/CMS/Types/1", "bx-image", Local["MENU_ITEM_CMS_BANERS"]);
        }

        /// <summary>
        /// Only the first match in the order Calculus, Pantheon, InFormo, SmartApi is rendered. For
        /// example, a list holding both "Pantheon" and "SmartApi" shows only the Pantheon entries.
        /// Each branch uses its own sequence numbers so that a change of interface is diffed as
        /// different content.
        /// </summary>
        private void BuildSyncItems(RenderTreeBuilder items)
        {
            if (Interfaces.Contains("Calculus"))
            {
                AddNavHeader(items, 0, "ERP Calculus");
                AddNavItem(items, 1, "ERP/Calculus/Dashboard", "bx-windows", "Dashboard");
                AddNavItem(items, 2, "ERP/Table/PodaciArtikla", "bx-table", "Tabele");
                AddNavItem(items, 3, "ERP/Calculus/Config", "bx-cog", "Podesavanja");
            }
            else if (Interfaces.Contains("Pantheon"))
            {
                AddNavHeader(items, 4, "ERP Pantheon");
                AddNavItem(items, 5, "/ERP/PantheonTable/Productdata", "bx-table", "Tabele");
            }
            else if (Interfaces.Contains("InFormo"))
            {
                AddNavHeader(items, 6, "ERP InFormo");
                AddNavItem(items, 7, "/ERP/InFormoTable/Roba", "bx-table", Local["MENU_ITEM_Tables"]);
            }
            else if (Interfaces.Contains("SmartApi"))
            {
                AddNavHeader(items, 8, "Smart API");
                AddNavItem(items, 9, "SmartApi/Dashboard", "bx-windows", "Dashboard");
                AddNavItem(items, 10, "ERP/SmartApi/Config", "bx-key", "Api Key");
            }
        }

        /// <summary>
        /// The Demo interface adds a sales overview link and two extra groups; the tracking, sales
        /// and field salesperson groups are rendered regardless.
        /// </summary>
        private void BuildAnalyticItems(RenderTreeBuilder items)
        {
            AddNavHeader(items, 0, Local["Breadcrumb_TrackingReports"]);
            AddNavItem(items, 1, "analytic/live", "bx-broadcast", Local["LiveTracking"]);
            AddNavItem(items, 2, "analitic/dailygps", "bxs-report", Local["Breadcrumb_SalespersonsDailyReport"]);

            AddNavHeader(items, 3, Local["Breadcrumb_Sales"]);
            AddNavItem(items, 4, "analitic/general/daily", "bx-calendar-event", Local["Breadcrumb_DailySalesReview"]);
            AddNavItem(items, 5, "analitic/general/BonusesPerClient", "bxs-report", Local["Breadcrumb_ClientsBonuses"]);

            // The list item is emitted either way; only the NavLink inside it depends on the Demo
            // interface.
            items.OpenElement(6, "li");
            items.AddAttribute(7, "class", "nav-item");
            items.AddAttribute(8, CssScope);
            if (HasInterface("Demo"))
            {
                items.OpenComponent<NavLink>(9);
                items.AddAttribute(10, "class", "nav-link");
                items.AddAttribute(11, "href", "analytic/sales/overview");
                items.CloseComponent();
            }
            items.CloseElement();

            if (HasInterface("Demo"))
            {
                AddNavHeader(items, 12, "Kanali prodaje");
                AddSubMenu(items, 13, "bx-briefcase", "Agenti prodaje", sub =>
                {
                    AddNavItem(sub, 0, "Analytic/SalesPerson/Overview", "bx-right-arrow-alt", "Uporedni pregled");
                    AddNavItem(sub, 1, "/Settings/DocumentStatues", "bx-right-arrow-alt", "Po agentu prodaje", "disabled");
                });
            }

            if (HasInterface("Demo"))
            {
                AddNavHeader(items, 14, "Komercijala na terenu DEMO");
                AddNavItem(items, 15, "analitic/demo/demo2", "bxs-calendar-check", Local["Breadcrumb_DailyReportReview"]);
                AddNavItem(items, 16, "analitic/demo/demo1", "bxs-map-alt", Local["Breadcrumb_VisitScenariosOverview"]);
                AddNavItem(items, 17, "analitic/demo/demo3", "bxs-user-detail", Local["Breadcrumb_BySalesperson"]);
                AddNavItem(items, 18, "analitic/demo/demo4", "bxs-report", "Dnevni izveštaj kretanja");
            }

            AddNavHeader(items, 19, Local["Breadcrumb_FieldSalespersons"]);
            AddNavItem(items, 20, "analitic/seller/SellerReviews", "bxs-calendar-check", Local["Breadcrumb_DailyReportReview"]);
            AddNavItem(items, 21, "analitic/seller/byScenario", "bxs-map-alt", Local["Breadcrumb_VisitScenariosOverview"]);
            // Built with AddNavLink rather than AddNavItem because the title is wrapped in two
            // nested menu-title spans.
            AddNavLink(items, 22, "analitic/seller/ByUser", "nav-item", link =>
            {
                link.AddMarkupContent(0, IconMarkup("bxs-user-detail"));
                AddTitleSpan(link, 1, string.Empty, outer =>
                    AddTitleSpan(outer, 0, string.Empty, inner => inner.AddContent(0, Local["Breadcrumb_BySalesperson"])));
            });
            AddNavItem(items, 23, "analitic/seller/PowerBIReports", "bxs-report", Local["Breadcrumb_PowerBIReports"]);
        }

        /// <summary>
        /// AuthorizeView's Authorized parameter expects a fragment that takes the authentication
        /// state. The lambda ignores that state and returns the same fragment, so it renders only
        /// when the named policy succeeds.
        /// </summary>
        private static void AddAuthorizeView(RenderTreeBuilder builder, int sequence, string policy, RenderFragment authorized)
        {
            // The region gives the helper a fresh sequence-number scope, so its internal numbers 0
            // to 2 never clash with the caller's.
            builder.OpenRegion(sequence);
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Policy", policy);
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps the items in a NavigationMenuSection whose body is a marker div followed by a
        /// navigation list with the given id. The items fragment runs inside that list.
        /// </summary>
        private static void AddSection(RenderTreeBuilder builder, int sequence, string name, string icon, string description, string menuId, RenderFragment items)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<NavigationMenuSection>(0);
            builder.AddAttribute(1, "Name", name);
            builder.AddAttribute(2, "Icon", icon);
            builder.AddAttribute(3, "Description", description);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, "<div id=\"menuloaded\" " + CssScope + "></div>\n");
                content.OpenElement(1, "ul");
                content.AddAttribute(2, "class", "navigation navigation-main");
                content.AddAttribute(3, "id", menuId);
                content.AddAttribute(4, "data-menu", "menu-navigation");
                content.AddAttribute(5, "data-icon-style");
                content.AddAttribute(6, CssScope);
                content.AddContent(7, items);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a non-clickable header row: a list item with the navigation-header class holding
        /// the title in a span.
        /// </summary>
        private static void AddNavHeader(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "navigation-header");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, CssScope);
            builder.AddContent(5, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// itemClass replaces the whole class attribute rather than adding to it, so passing
        /// "disabled" yields class="disabled" without "nav-item".
        /// </summary>
        private static void AddNavItem(RenderTreeBuilder builder, int sequence, string href, string icon, string title, string itemClass = "nav-item", string i18n = "")
        {
            AddNavLink(builder, sequence, href, itemClass, link => AddMenuTitle(link, 0, icon, title, i18n));
        }

        /// <summary>
        /// The NavLink renders the anchor, and childContent supplies what goes inside it, such as
        /// the icon and title.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string itemClass, RenderFragment childContent)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", itemClass);
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<NavLink>(3);
            builder.AddAttribute(4, "class", "nav-link");
            builder.AddAttribute(5, "href", href);
            builder.AddAttribute(6, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// A list item with the has-sub class that holds a title anchor followed by a nested
        /// menu-content list containing the items. The title always carries data-i18n="Menu
        /// Levels".
        /// </summary>
        private static void AddSubMenu(RenderTreeBuilder builder, int sequence, string icon, string title, RenderFragment items, string? style = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item has-sub");
            // The style attribute is added only when a value is given; the nested list's own style
            // at sequence 9 is always bare.
            if (style != null)
            {
                builder.AddAttribute(2, "style", style);
            }
            builder.AddAttribute(3, CssScope);
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, CssScope);
            AddMenuTitle(builder, 6, icon, title, "Menu Levels");
            builder.CloseElement();
            builder.OpenElement(7, "ul");
            builder.AddAttribute(8, "class", "menu-content");
            // Renders as a bare style attribute with no value.
            builder.AddAttribute(9, "style");
            builder.AddAttribute(10, CssScope);
            builder.AddContent(11, items);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits the icon markup followed by the title span; both share a region so the title's
        /// numbering stays separate.
        /// </summary>
        private static void AddMenuTitle(RenderTreeBuilder builder, int sequence, string icon, string title, string i18n)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, IconMarkup(icon));
            AddTitleSpan(builder, 1, i18n, text => text.AddContent(0, title));
            builder.CloseRegion();
        }

        private static void AddTitleSpan(RenderTreeBuilder builder, int sequence, string i18n, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "menu-title");
            // The two branches use different sequence numbers because they emit different
            // attribute frames, a bare attribute versus one with a value. An empty or null i18n
            // gives the bare form.
            if (string.IsNullOrEmpty(i18n))
            {
                builder.AddAttribute(2, "data-i18n");
            }
            else
            {
                builder.AddAttribute(3, "data-i18n", i18n);
            }
            builder.AddAttribute(4, CssScope);
            builder.AddContent(5, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The icon class is placed into raw markup without encoding; for example, "bx-cog" becomes
        /// an i element with class "bx bx-cog" followed by a newline.
        /// </summary>
        private static string IconMarkup(string icon)
        {
            return "<i class=\"bx " + icon + "\" " + CssScope + "></i>\n";
        }

    }
}
