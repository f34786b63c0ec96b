/*
 * Tests settings grids that read and save through the API's entity sets held in the Store. The
 * tests cover adding, editing and deleting warehouses with validation, paging and filtering
 * through the API, a payment method's details, and a server error after a failed save. The helpers
 * read store counts and rows under Store.Sync, press toolbar buttons by their text, and click a
 * row only when it is not already active, since a second click can clear the selection.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Components.Clients;
using B2BAdmin50.Components.ConfigSettings;
using B2BAdmin50.Pages;
using Bunit;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>Settings screens whose grids read and save through their data manager and the API's entity sets.</summary>
public class SettingsGridTests : AppTestContext
{
    private const string Rows = "tbody tr.e-row";

    private int StoreCount(string set) { lock (Store.Sync) return Store[set].Count; }

    private JsonObject StoreRow(string set, string key, string value)
    {
        // SingleOrDefault gives null for a missing row, which the delete checks rely on, and
        // throws if two rows match.
        lock (Store.Sync) return Store[set].SingleOrDefault(r => r[key]?.ToString() == value);
    }

    private static void Toolbar(IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> grid, string item)
        => Act(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == item).Click());

    private static void SelectRow(IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> grid, string text)
        => Act(() =>
        {
            var row = grid.FindAll(Rows).Single(r => r.TextContent.Contains(text));
            if (!row.ClassList.Contains("e-active")) row.Click();
        });

    [Fact]
    public void WarehousesAreAddedEditedAndDeletedAndAnEmptyNameIsRefused()
    {
        var page = (IRenderedComponent<Microsoft.AspNetCore.Components.IComponent>)Render<Warehouse>();
        // Fifteen rows make up the first page of the 18 seeded warehouses.
        page.WaitForAssertion(() => Assert.Equal(15, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Act(() => page.Find("input[name=City]").Change("Vranje"));
        Act(() => page.Find("button.e-update").Click());
        // Without a Name the dialog shows a validation error, and the store stays at its 18 seeded
        // rows.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".e-error")), Wait);
        Assert.Equal(18, StoreCount("warehouse"));

        Act(() => page.Find("input[name=Name]").Change("Vranje Store"));
        Act(() => page.Find("button.e-update").Click());
        // Once a Name is given, the save adds a nineteenth row that keeps the city entered
        // earlier.
        page.WaitForAssertion(() => Assert.Equal(19, StoreCount("warehouse")), Wait);
        Assert.Equal("Vranje", StoreRow("warehouse", "Name", "Vranje Store")["City"]!.ToString());

        SelectRow(page, "North Depot");
        Toolbar(page, "Edit");
        Act(() => page.Find("input[name=City]").Change("Sremska Kamenica"));
        Act(() => page.Find("button.e-update").Click());
        page.WaitForAssertion(() => Assert.Equal("Sremska Kamenica", StoreRow("warehouse", "Name", "North Depot")["City"]!.ToString()), Wait);

        SelectRow(page, "North Depot");
        Toolbar(page, "Delete");
        Act(() => page.Find(".e-confirm button.btn-danger").Click());
        page.WaitForAssertion(() => Assert.Null(StoreRow("warehouse", "Name", "North Depot")), Wait);
        // One row was added and one deleted, so the count is back to 18.
        Assert.Equal(18, StoreCount("warehouse"));
    }

    [Fact]
    public void WarehouseGridPagesAndFiltersThroughTheApi()
    {
        var page = Render<Warehouse>();
        page.WaitForAssertion(() =>
        {
            // Page 1 of 2 with 18 rows in all; 15 rows per page leave 3 rows for page 2.
            Assert.Contains("1 / 2 (18)", page.Find(".e-pagecountmsg").TextContent);
            Assert.Equal(15, page.FindAll(Rows).Count);
        }, Wait);

        Act(() => page.Find(".e-pager button.e-next").Click());
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);

        // The City header is matched by substring, and its index picks the filter-bar cell in the
        // same column.
        Act(() => page.FindAll(".e-filterbar th")[page.FindAll("thead tr:first-child th").ToList().FindIndex(h => h.TextContent.Contains("Warehouse_City"))].QuerySelector("input")!.Change("Novi"));
        page.WaitForAssertion(() => Assert.Contains("North Depot", Assert.Single(page.FindAll(Rows)).TextContent), Wait);
        // The pager now counts only the filtered result, one row on one page.
        Assert.Contains("1 / 1 (1)", page.Find(".e-pagecountmsg").TextContent);
    }

    [Fact]
    public void PaymentMethodRowLinksToItsDetailsWhoseClientsTabListsItsClients()
    {
        var page = Render<PaymentMethod>();
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Rows).Count), Wait);
        var link = page.FindAll(Rows)[0].QuerySelector("a[href^='/Settings/PaymentMethodDetails/']");
        // The link's last path segment is the payment method's uid.
        var uid = Guid.Parse(link!.GetAttribute("href")!.Split('/').Last());

        var details = Render<PaymentMethod_Details>(p => p.Add(d => d.PaymentMethodDetailsUid, uid));
        var expected = Store["paymentmethodclient"].Count(c => c["PaymentMethodClientUid"]?.ToString() == uid.ToString());
        // Guards against a check that passes with zero rows on both sides.
        Assert.True(expected > 0);
        details.WaitForAssertion(() => Assert.Equal(expected, details.FindAll(Rows).Count), Wait);
    }

    [Fact]
    public void AFailedSaveShowsTheServersMessage()
    {
        var client = Guid.Parse("22222222-2222-4222-8222-222222222222");
        var uid = Guid.NewGuid().ToString();
        // The row is added straight into the store under the lock, so the grid loads exactly one
        // row for this client.
        lock (Store.Sync)
            Store["clientdirrection"].Add(new JsonObject { ["uid"] = uid, ["client_uid"] = client.ToString(), ["dirrection_type"] = "0", ["dirrection"] = "Main office", ["city"] = "Beograd", ["country"] = "Serbia" });

        var grid = Render<ClientDirrectionsGrid>(p => p.Add(g => g.ClientId, client).Add(g => g.ApiGetUrl, "http://localhost/api/clientdirrection"));
        grid.WaitForAssertion(() => Assert.Single(grid.FindAll(Rows)), Wait);
        // Clearing the set after the grid has loaded makes the later save target a row the API no
        // longer holds.
        lock (Store.Sync) Store["clientdirrection"].Clear();

        Act(() => grid.Find(Rows).Click());
        Act(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == "Edit").Click());
        Act(() => grid.Find("input[name=city]").Change("Novi Sad"));
        Act(() => grid.Find("button.e-update").Click());

        // The grid shows the API's error text in its danger alert.
        grid.WaitForAssertion(() => Assert.Contains("ItemNotFound", grid.Find(".alert-danger").TextContent), Wait);
    }
}
