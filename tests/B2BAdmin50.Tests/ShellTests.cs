/*
 * Tests the admin shell's components with bUnit on the shared AppTestContext: start-page redirect
 * and sign-out, the route view's authorization split, dashboard tiles driving the sidebar, client
 * selection, the notification bell and the header's clear-cache dialog. Each test renders
 * components, drives them through Act and DOM events, and waits with the context's Wait for
 * asynchronous loads. It then checks markup, the navigation URI, LocalState, or the Store's
 * recorded data and calls. Components rendered in one test share that test's services, so the menu
 * follows a dashboard click and a second LoginDisplay sees the client chosen earlier.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Components.Authentication;
using B2BAdmin50.Pages;
using B2BAdmin50.Shared;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The shell's jobs: start and sign-in, dashboard and menu, client, bell, admin tools.</summary>
public class ShellTests : AppTestContext
{
    /// <summary>
    /// NorthwindId is the client id expected under the user after choosing "Northwind Market";
    /// WebShopId is the only id expected in the RemoveCache call after ticking "B2B Web Shop".
    /// </summary>
    private static readonly Guid NorthwindId = Guid.Parse("22222222-2222-4222-8222-222222222222");
    private static readonly Guid WebShopId = Guid.Parse("aaaaaaaa-0000-4000-8000-000000000001");
    /// <summary>
    /// Matches the checkbox inside a div directly under the modal body, the confirmation that gates
    /// the send button.
    /// </summary>
    private const string Confirmation = ".modal-body > div > input[type=checkbox]";
    /// <summary>
    /// Resolved on each access so every read sees the current Uri after a click has navigated.
    /// </summary>
    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>The bell, telling when its loads at start (OnInitializedAsync, then OnParametersSetAsync) are done.</summary>
    private sealed class LoadedNotify : Notify
    {
        /// <summary>
        /// Written after the bell's parameter load and read by the test's wait predicate; volatile
        /// keeps that write visible to the reader.
        /// </summary>
        public volatile bool Loaded;

        protected override async Task OnParametersSetAsync()
        {
            // Awaiting the base first means Loaded turns true only after Notify's own
            // OnParametersSetAsync has finished.
            await base.OnParametersSetAsync();
            Loaded = true;
        }
    }

    [Fact]
    public void SignedInUserAtStartGoesToDashboardAndLogoutSignsOut()
    {
        // With the default signed-in user, rendering Login alone is enough to navigate to the
        // dashboard.
        Render<Login>();
        Assert.EndsWith("/dashboard", Navigation.Uri);

        var display = Render<LoginDisplay>();
        display.WaitForAssertion(() => Assert.Contains("Ana Admin", display.Markup), Wait);
        // Single fails if the dropdown has no Logout item or more than one.
        Act(() => display.FindAll("a.dropdown-item").Single(a => a.TextContent.Contains("Logout")).Click());
        Assert.EndsWith("/authentication/logout", Navigation.Uri);
    }

    [Fact]
    public void RouteViewRendersPageForSignedInUserAndNotAuthorizedForAnonymous()
    {
        // Writes a plain "denied" marker so the NotAuthorized branch can be told apart from the
        // routed page.
        RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState> denied = _ => b => b.AddContent(0, "denied");
        Action<ComponentParameterCollectionBuilder<CustomAuthorizeRouteView>> parameters = p => p
            .Add(v => v.RouteData, new RouteData(typeof(Login), new Dictionary<string, object>()))
            .Add(v => v.DefaultLayout, typeof(BlankLayout))
            .Add(v => v.NotAuthorized, denied);

        // The first render uses the signed-in user and shows Login in BlankLayout;
        // SetNotAuthorized then makes the same parameters hit the NotAuthorized fragment.
        Assert.DoesNotContain("denied", Render<CustomAuthorizeRouteView>(parameters).Markup);
        Auth.SetNotAuthorized();
        Assert.Contains("denied", Render<CustomAuthorizeRouteView>(parameters).Markup);
    }

    [Fact]
    public void DashboardTileSwitchesTheSidebarSection()
    {
        // The menu is rendered before the dashboard so it is already live when the tile click
        // happens.
        var menu = Render<NavMenu>();
        var dashboard = Render<B2BAdmin50.Pages.Index>();
        dashboard.WaitForAssertion(() => Assert.Equal(5, dashboard.FindAll("h5").Count), Wait);
        Assert.Equal(new[] { "MENU_SECION_General_Name", "MENU_SECION_Settings_Name", "MENU_SECION_Content_Name", "MENU_SECION_Analitic_Name", "MENU_SECION_Sync_Name" },
            dashboard.FindAll("h5").Select(h => h.TextContent));
        Assert.Contains("MENU_ITEM_Clients_AllClients", menu.Markup);

        // Clicking the Settings tile replaces the sidebar items: the warehouses item appears and
        // the clients item goes.
        Act(() => dashboard.FindAll("a").Single(a => a.TextContent.Contains("MENU_SECION_Settings_Name")).Click());
        menu.WaitForAssertion(() => Assert.Contains("MENU_ITEM_Warehouses", menu.Markup), Wait);
        Assert.DoesNotContain("MENU_ITEM_Clients_AllClients", menu.Markup);
    }

    [Fact]
    public void ChoosingAClientChangesTheHeadersClientAfterReload()
    {
        var display = Render<LoginDisplay>();
        // The header starts on Demo Trade d.o.o., so a later change to Northwind Market is
        // visible.
        display.WaitForAssertion(() => Assert.Contains("Demo Trade d.o.o.", display.Markup), Wait);

        var select = Render<SelectClient>();
        select.WaitForAssertion(() => Assert.Equal(2, select.FindAll("tbody tr").Count), Wait);
        Act(() => select.FindAll("tbody tr").Single(r => r.TextContent.Contains("Northwind Market")).QuerySelector("button").Click());
        // Store.SelectedClients is keyed by the signed-in user's id.
        select.WaitForAssertion(() => Assert.Equal(NorthwindId, Store.SelectedClients[Guid.Parse(UserId)]), Wait);
        // The choice is kept in LocalState once the post is answered, and the forced reload comes last.
        select.WaitForState(() => Services.GetRequiredService<BunitNavigationManager>().History.Any(h => h.Options.ForceLoad), Wait);
        Assert.Equal("Northwind Market", Services.GetRequiredService<LocalState>().SelectedClientName);

        // A fresh LoginDisplay stands in for the page after the forced reload and must read the
        // new client.
        var reloaded = Render<LoginDisplay>();
        reloaded.WaitForAssertion(() => Assert.Contains("Northwind Market", reloaded.Markup), Wait);
    }

    [Fact]
    public void BellShowsNotificationsAndReadAllEmptiesIt()
    {
        var bell = Render<LoadedNotify>();
        // The badge and the list are checked against the number of notifications the Store holds.
        var count = Store["notifications"].Count;
        // Read all must come after the bell's second load at start, or that load's answer brings the list back.
        bell.WaitForState(() => bell.Instance.Loaded, Wait);
        bell.WaitForAssertion(() => Assert.Equal(count.ToString(), bell.Find(".badge-up").TextContent), Wait);
        Assert.Equal(count, bell.FindAll(".media-heading").Count);

        Act(() => bell.FindAll("span.cursor-pointer").Single(s => s.TextContent == "NOTIFY_ReadAll").Click());
        bell.WaitForAssertion(() => Assert.Empty(bell.FindAll(".media-heading")), Wait);
        Assert.Empty(bell.FindAll(".badge-up"));
    }

    [Fact]
    public void ClearCacheSendsTheChosenApplicationsOnceConfirmed()
    {
        var header = Render<Header>();
        // The brush is clicked only after the header has its ModalRemoveCache reference.
        header.WaitForAssertion(() => Assert.NotNull(header.Instance.ModalRemoveCache), Wait);
        Act(() => header.Find("li:has(i.bx-brush)").Click());
        header.WaitForAssertion(() => Assert.Equal(2, header.FindAll(".e-multiselect input").Count), Wait);
        // Both the send button and the confirmation start disabled.
        Assert.True(header.Find(".modal-footer button").HasAttribute("disabled"));
        Assert.True(header.Find(Confirmation).HasAttribute("disabled"));

        // Ticking an application enables only the confirmation; ticking the confirmation then
        // enables the send button.
        Act(() => header.FindAll(".e-multiselect label").Single(l => l.TextContent.Contains("B2B Web Shop")).QuerySelector("input").Change(true));
        header.WaitForAssertion(() => Assert.False(header.Find(Confirmation).HasAttribute("disabled")), Wait);
        Assert.True(header.Find(".modal-footer button").HasAttribute("disabled"));
        Act(() => header.Find(Confirmation).Change(true));
        header.WaitForAssertion(() => Assert.False(header.Find(".modal-footer button").HasAttribute("disabled")), Wait);
        Act(() => header.Find(".modal-footer button").Click());

        header.WaitForAssertion(() => Assert.Contains("Successful", header.Markup), Wait);
        // Only the ticked application's id reaches RemoveCache.
        Assert.Equal(new[] { WebShopId }, Store.LastCalls["RemoveCache"]);
    }
}
