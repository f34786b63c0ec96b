/*
 * Tests the client pages against the in-process API: the client and registration lists with paging
 * and filters, activating or refusing a registration, saving the client card's basic info, and
 * adding or activating users on a client card and on the portal's own user page. Pages are cast to
 * IRenderedComponent<IComponent> so that Click, Tab and AddUser serve every page type. Click
 * retries until its element exists and is enabled, because each API answer renders the page again.
 * Each test ends by reading the stored JSON under Store.Sync, alongside the markup.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The client lists, a registration's activation, the client card's basic info and users, and the portal's users.</summary>
public class ClientsTests : AppTestContext
{
    private const string Rows = "tbody tr.e-row";
    /// <summary>
    /// Seeded client ids, used as component parameters, in expected link hrefs and to look up
    /// stored rows.
    /// </summary>
    private static readonly Guid DemoTradeId = Guid.Parse("11111111-1111-4111-8111-111111111111");
    private static readonly Guid NorthwindId = Guid.Parse("22222222-2222-4222-8222-222222222222");
    private static readonly Guid TauKafeId = Guid.Parse("08000000-0000-4000-8000-000000000401");

    /// <summary>
    /// Resolved from the test services; the registration test reads its Uri to see where a button
    /// navigated.
    /// </summary>
    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// Matches the stored uid text with the Guid's default format; Single throws if the client is
    /// not in the set.
    /// </summary>
    private JsonObject Client(Guid uid) { lock (Store.Sync) return Store["client"].Single(c => (string)c["uid"] == uid.ToString()); }

    /// <summary>
    /// A client's users by ClientId. Guid.Empty selects the portal's own users on the Users page.
    /// </summary>
    private List<JsonObject> Users(Guid client) { lock (Store.Sync) return Store["clientusers"].Where(u => (string)u["ClientId"] == client.ToString()).ToList(); }

    /// <summary>Clicks the element once it is there and enabled (the page renders again as the API answers).</summary>
    private static void Click(IRenderedComponent<IComponent> page, string selector, string text = null) =>
        page.WaitForAssertion(() => Act(() => page.FindAll(selector).First(e => (text == null || e.TextContent.Contains(text)) && !e.HasAttribute("disabled")).Click()), Wait);

    /// <summary>
    /// Goes through Click, so a tab header that has not rendered yet is retried until Wait runs
    /// out.
    /// </summary>
    private static void Tab(IRenderedComponent<IComponent> card, string key) => Click(card, ".e-tab-header a", key);

    /// <summary>Adds a user with the second role offered; answers the roles offered.</summary>
    private static List<string> AddUser(IRenderedComponent<IComponent> page, string name, string email)
    {
        Click(page, ".e-toolbar button", "Add");
        // Waits for the grid's inline edit row; the inputs below live in that row, not in a
        // dialog.
        page.WaitForElement("tr.e-editedrow", Wait);
        Act(() => page.Find("tr.e-editedrow input[name=UserName]").Change(name));
        Act(() => page.Find("tr.e-editedrow input[name=UserEmail]").Change(email));
        // Chooses the option with value "1", which follows the placeholder option in the role
        // lists the tests expect.
        Act(() => page.Find("tr.e-editedrow select").Change("1"));
        // The offered roles are read before Update, because the edit row goes away once the grid
        // saves it.
        var roles = page.FindAll("tr.e-editedrow select option").Select(o => o.TextContent).ToList();
        Click(page, "tr.e-editedrow button.e-update");
        return roles;
    }

    [Fact]
    public void ClientListsShowClientsAndRegistrationsAndTheirFiltersChangeTheRows()
    {
        int Count(Func<JsonObject, bool> match) { lock (Store.Sync) return Store["client"].Count(match); }
        // The number of clients with ClientType 0; the list and its pager are checked against it
        // instead of a fixed seed size.
        var clients = Count(c => (int?)c["ClientType"] == 0);
        var list = (IRenderedComponent<IComponent>)Render<AllClients>();
        list.WaitForAssertion(() =>
        {
            // The first page shows 15 rows, and the pager message shows the total in brackets.
            Assert.Equal(15, list.FindAll(Rows).Count);
            Assert.Contains($"({clients})", list.Find(".e-pagecountmsg").TextContent);
        }, Wait);
        Click(list, ".e-pager button.e-next");
        // The second page shows the rest up to 15, e.g. 20 clients leave 5 rows.
        list.WaitForAssertion(() => Assert.Equal(Math.Min(clients - 15, 15), list.FindAll(Rows).Count), Wait);

        // Finds the filter cell under the ClientList_IsPartner header by that header's index in
        // the first header row, so it does not depend on column order.
        AngleSharp.Dom.IElement PartnerFilter() => list.FindAll(".e-filterbar th")[list.FindAll("thead tr:first-child th").ToList().FindIndex(h => h.TextContent == "ClientList_IsPartner")];
        Act(() => PartnerFilter().QuerySelector("select")!.Change("0"));
        // The filter menu's OK button appears only after the select changes; the click is retried
        // until it is there.
        list.WaitForAssertion(() => Act(() => PartnerFilter().QuerySelector("button.e-flmenu-okbtn")!.Click()), Wait);
        list.WaitForAssertion(() => Assert.Equal(Count(c => (int?)c["ClientType"] == 0 && (bool?)c["IsPartner"] == true), list.FindAll(Rows).Count), Wait);
        // Typing into the second filter cell narrows the partners to the single Delta Sport row,
        // whose link encodes the space as '+'.
        Act(() => list.FindAll(".e-filterbar th")[1].QuerySelector("input")!.Change("delta"));
        list.WaitForAssertion(() => Assert.Contains("Delta Sport", Assert.Single(list.FindAll(Rows)).TextContent), Wait);
        Assert.EndsWith("ClientDetails/Delta+Sport/eeeeeeee-0000-4000-8000-000000000004", list.Find($"{Rows} a").GetAttribute("href"));

        var registrations = Render<ClientsRegistrations>();
        // Registrations are the stored clients with ClientType 9.
        registrations.WaitForAssertion(() => Assert.Equal(Count(c => (int?)c["ClientType"] == 9), registrations.FindAll(Rows).Count), Wait);
        Assert.Contains(registrations.FindAll($"{Rows} a"), a => a.GetAttribute("href") == $"ClientRegistration/Tau+Kafe/{TauKafeId}");
    }

    [Fact]
    public void ARegistrationIsActivatedAsAClientOrRefusedUnchanged()
    {
        var page = (IRenderedComponent<IComponent>)Render<ClientRegistration>(p => p.Add(r => r.ClientName, "Tau Kafe").Add(r => r.ClientUid, TauKafeId));
        page.WaitForAssertion(() => Assert.Equal("Tau Kafe", page.Find("input[name=ClientName]").GetAttribute("value")), Wait);

        // Refusing navigates back to the registrations list and leaves the client stored as type
        // 9.
        Click(page, "div.btn", "BTN_REFUSE");
        page.WaitForAssertion(() => Assert.EndsWith("/ClientsRegistrations", Navigation.Uri), Wait);
        Assert.Equal(9, (int)Client(TauKafeId)["ClientType"]);

        // Activating stores ClientType 0 with Active true and opens the new client's card.
        Click(page, "div.btn", "Aktiviraj");
        page.WaitForAssertion(() => Assert.EndsWith($"/ClientDetails/Tau+Kafe/{TauKafeId}", Navigation.Uri), Wait);
        Assert.Equal(0, (int)Client(TauKafeId)["ClientType"]);
        Assert.True((bool)Client(TauKafeId)["Active"]);
    }

    [Fact]
    public void ClientCardBasicInfoSavesTheEditedClient()
    {
        var card = (IRenderedComponent<IComponent>)Render<ClientDetails>(p => p.Add(c => c.ClientId, NorthwindId).Add(c => c.ClientName, "Northwind Market"));
        Tab(card, "ClientDetails_BasicInfo");
        // Waits for the stored email to fill the form before editing, so the change is not
        // overwritten by the page loading.
        card.WaitForAssertion(() => Assert.Equal("orders@northwind.example", card.Find("input[name=ClientEmail]").GetAttribute("value")), Wait);

        Act(() => card.Find("input[name=ClientName]").Change("Northwind Market Novi Sad"));
        Click(card, "div.btn", "BTN_SAVE");

        card.WaitForAssertion(() => Assert.Equal("Northwind Market Novi Sad", (string)Client(NorthwindId)["Name"]), Wait);
        // The saved name must appear both in the client set and in the clientinfo set.
        lock (Store.Sync) Assert.Equal("Northwind Market Novi Sad", (string)Store["clientinfo"].Single(c => (string)c["Uid"] == NorthwindId.ToString())["Name"]);
    }

    [Fact]
    public void ClientFormRefusesAnEmptyNameAndShowsAFailedSave()
    {
        var card = (IRenderedComponent<IComponent>)Render<ClientDetails>(p => p.Add(c => c.ClientId, DemoTradeId).Add(c => c.ClientName, "Demo Trade d.o.o."));
        Tab(card, "ClientDetails_BasicInfo");
        card.WaitForAssertion(() => Assert.Equal("Demo Trade d.o.o.", card.Find("input[name=ClientName]").GetAttribute("value")), Wait);

        Act(() => card.Find("input[name=ClientName]").Change(""));
        Click(card, "div.btn", "BTN_SAVE");
        // An empty name is stopped by form validation: no server alert appears and the stored name
        // is unchanged.
        card.WaitForAssertion(() => Assert.Contains("The Name field is required.", card.Find(".validation-message").TextContent), Wait);
        Assert.Empty(card.FindAll(".alert-danger"));
        Assert.Equal("Demo Trade d.o.o.", (string)Client(DemoTradeId)["Name"]);

        // Removing the client from the store under the lock makes the next save come back as the
        // server-error alert.
        lock (Store.Sync) Store["client"].Remove(Client(DemoTradeId));
        Act(() => card.Find("input[name=ClientName]").Change("Demo Trade"));
        Click(card, "div.btn", "BTN_SAVE");
        card.WaitForAssertion(() => Assert.Contains("MSG_ERROR_SERVER_ERROR", card.Find(".alert-danger").TextContent), Wait);
    }

    [Fact]
    public void ClientCardUsersAddShowsTheGeneratedPasswordAndCopiesIt()
    {
        var card = (IRenderedComponent<IComponent>)Render<ClientDetails>(p => p.Add(c => c.ClientId, NorthwindId).Add(c => c.ClientName, "Northwind Market"));
        Tab(card, "ClientDetails_Users");
        card.WaitForAssertion(() => Assert.Equal(Users(NorthwindId).Count, card.FindAll(Rows).Count), Wait);

        // A client card offers these roles. Picking the second stores UserType 2 and shows a
        // generated password.
        Assert.Equal(["AccessRight_Choose", "B2B_customer", "Sellerman"], AddUser(card, "northwind.buyer", "buyer@northwind.example"));

        card.WaitForAssertion(() => Assert.NotEmpty(card.Find("#user-password").GetAttribute("value")!), Wait);
        var user = Users(NorthwindId).Single(u => (string)u["UserName"] == "northwind.buyer");
        Assert.Equal(2, (int)user["UserType"]);
        card.WaitForAssertion(() => Assert.Contains(card.FindAll(Rows), r => r.TextContent.Contains("northwind.buyer")), Wait);
        // The second button in the modal is clicked, retried until the modal has rendered.
        card.WaitForAssertion(() => Act(() => card.FindAll(".modal-body button")[1].Click()), Wait);
        // The copy goes through JS interop, called with the password element's id; loose JSInterop
        // mode records the call without a handler.
        card.WaitForAssertion(() => Assert.Equal("user-password", JSInterop.VerifyInvoke("copyToClipboard").Arguments.Single()), Wait);
    }

    [Fact]
    public void AddingAUserWithATakenNameFailsAndAddsNoUser()
    {
        var card = (IRenderedComponent<IComponent>)Render<ClientDetails>(p => p.Add(c => c.ClientId, NorthwindId).Add(c => c.ClientName, "Northwind Market"));
        Tab(card, "ClientDetails_Users");
        card.WaitForAssertion(() => Assert.NotEmpty(card.FindAll(Rows)), Wait);
        var before = Users(NorthwindId).Count;

        // The name is already taken in the store; the page shows Unsuccessful, no user is added
        // and no password is shown.
        AddUser(card, "alfa.nabavka", "other@northwind.example");

        card.WaitForAssertion(() => Assert.Contains("Unsuccessful", card.Markup), Wait);
        Assert.Equal(before, Users(NorthwindId).Count);
        Assert.Empty(card.FindAll("#user-password"));
    }

    [Fact]
    public void PortalUsersPageListsAddsAndActivatesThePortalsOwnUsers()
    {
        // Set before rendering the portal's Users page, which reads it from the shared LocalState.
        Services.GetRequiredService<LocalState>().IsMaster = true;
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.Config.Users>();
        page.WaitForAssertion(() => Assert.Equal(Users(Guid.Empty).Count, page.FindAll(Rows).Count), Wait);

        // The portal page offers different roles from a client card. Picking the second stores
        // UserType 4.
        Assert.Equal(["AccessRight_Choose", "Administrator", "CRM"], AddUser(page, "petar.crm", "petar.crm@demotrade.example"));
        page.WaitForAssertion(() => Assert.NotEmpty(page.Find("#user-password").GetAttribute("value")!), Wait);
        Assert.Equal(4, (int)Users(Guid.Empty).Single(u => (string)u["UserName"] == "petar.crm")["UserType"]);

        // Selects the seeded user's row, activates it through the toolbar and the modal's button,
        // then waits for suspended to be stored as 0.
        Click(page, Rows, "ivana.admin");
        Click(page, ".e-toolbar button", "ClientUserGrid_ClientUserModel_Activate");
        Click(page, ".modal-footer button", "POWEREDITOR_CLIENTUSERS_enAction_Activate");
        page.WaitForAssertion(() => Assert.Equal(0, (int)Users(Guid.Empty).Single(u => (string)u["UserName"] == "ivana.admin")["suspended"]), Wait);
    }
}
