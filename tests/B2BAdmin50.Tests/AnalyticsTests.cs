/*
 * Renders the analytics pages with bUnit against the seeded store from AppTestContext, then checks
 * the rendered markup and the JavaScript interop calls the pages made. The map pages are checked
 * only through their recorded calls (ReadMarkerts, initMap, AddMapLayers, AddClientPins) and those
 * calls' arguments. Some tests first add an order for the salesperson who has none seeded, so that
 * cards and totals have an order of that person's to show. Waits use WaitForAssertion or
 * Eventually, bounded by Wait.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.Models;
using B2BAdmin50.Pages.Reports;
using B2BAdmin50.Pages.Reports.Demo;
using B2BAdmin50.Pages.Reports.Sales;
using B2BAdmin50.Pages.Reports.SalesPerson;
using Bunit;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The Analitic menu's pages: live tracking, daily GPS, daily sales, totals per salesperson, bonuses and Power BI.</summary>
public class AnalyticsTests : AppTestContext
{
    /// <summary>
    /// Selector for the data rows of a grid body, shared by the overview, bonus and Power BI list
    /// tests.
    /// </summary>
    private const string Rows = "tbody tr.e-row";

    /// <summary>Adds an order that Jelena Petrović (who has none seeded) made at this time.</summary>
    private void AddOrderOfJelena(DateTime created, decimal total)
    {
        // The new document is written while holding Store.Sync. CreateDate uses the sortable "s"
        // format, for example 2026-12-01T10:00:00, and CreateUserName ties the order to the
        // salesperson by name.
        lock (Store.Sync)
            Store["document"].Add(new JsonObject
            {
                ["Uid"] = Guid.NewGuid().ToString(), ["DocumentType"] = 6, ["ClientName"] = "Northwind Market", ["CreateUserName"] = "Jelena Petrović",
                ["ApplicationName"] = "Mobile Sales", ["CreateDate"] = created.ToString("s"), ["CurrencyName"] = "RSD", ["Total"] = total,
            });
    }

    /// <summary>
    /// The first argument of a ReadMarkerts call is the list of users placed on the map, so this
    /// yields, in call order, the names of the salespeople who were drawn.
    /// </summary>
    private static IEnumerable<string> MarkerNames(JSRuntimeInvocation call) => ((IEnumerable<User>)call.Arguments[0]).Select(u => u.Name);

    /// <summary>
    /// Returns only once the page shows three salesperson cards and five feed entries and has made
    /// at least one ReadMarkerts call, so later call counts start from a map that has been drawn.
    /// </summary>
    private IRenderedComponent<LiveTracking> LivePage()
    {
        var page = Render<LiveTracking>();
        page.WaitForAssertion(() =>
        {
            Assert.Equal(3, page.FindAll(".commercial-list .card").Count);
            Assert.Equal(5, page.FindAll(".notification-container li").Count);
        }, Wait);
        Eventually(() => Assert.NotEmpty(JSInterop.Invocations["ReadMarkerts"]));   // the map drew its first markers
        return page;
    }

    [Fact]
    public void LiveTrackingShowsTheSalespeopleWithTodaysTotalsAndACardNarrowsTheMapAndTheFeed()
    {
        // 09:00 today, so the order falls on the current day whose totals the cards show.
        AddOrderOfJelena(DateTime.Today.AddHours(9), 900);
        var page = LivePage();
        Assert.Contains("900 RSD", page.FindAll(".commercial-list .card").Single(c => c.TextContent.Contains("Jelena Petrović")).TextContent);
        // Before any card is chosen, the latest draw holds all three salespeople, in this order.
        Assert.Equal(["Petar Jovanović", "Marko Nikolić", "Jelena Petrović"], MarkerNames(JSInterop.Invocations["ReadMarkerts"].Last()));

        Act(() => page.FindAll(".commercial-list .card").Single(c => c.TextContent.Contains("Petar Jovanović")).Click());

        page.WaitForAssertion(() =>
        {
            Assert.Equal(["Petar Jovanović"], MarkerNames(JSInterop.Invocations["ReadMarkerts"].Last()));
            // Choosing a card narrows the map to one marker and the feed from five entries to two;
            // the next line checks that both entries belong to the chosen salesperson.
            Assert.Equal(2, page.FindAll(".notification-container li").Count);
        }, Wait);
        Assert.All(page.FindAll(".notification-container li"), n => Assert.StartsWith("Petar Jovanović", n.TextContent.Trim()));
    }

    [Fact]
    public void LiveTrackingWarnsOfASalespersonWithNoGpsPositionAndKeepsTheMap()
    {
        var page = LivePage();
        // Draw count before the click; it is compared afterwards to show that no new draw
        // happened.
        var drawn = JSInterop.Invocations["ReadMarkerts"].Count;

        Act(() => page.FindAll(".commercial-list .card").Single(c => c.TextContent.Contains("Jelena Petrović")).Click());

        page.WaitForAssertion(() => Assert.Contains("Za komercijalistu Jelena Petrović ne postoje podaci o GPS lokaciji.", page.Find("#toast_default").TextContent), Wait);
        // No extra ReadMarkerts call was made, so the map keeps the markers it already had while
        // the feed still narrows.
        Assert.Equal(drawn, JSInterop.Invocations["ReadMarkerts"].Count);
        Assert.StartsWith("Jelena Petrović", page.Find(".notification-container li").TextContent.Trim());
    }

    [Fact]
    public void DailyGpsDrawsTheSalespersonsTrackAndVisitedClientsOfTheDayOnlyOnceOneIsChosen()
    {
        var page = Render<Demo4>();
        // Four options in the salesperson list; the map is initialised once, before anything is
        // chosen.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll("select.e-dropdownlist option").Count), Wait);
        Assert.Single(JSInterop.Invocations["initMap"]);

        Act(() => page.Find("input.e-datepicker").Change(SeedDay("2026-12-12").ToString("yyyy-MM-dd")));
        Act(() => page.Find("div.btn").Click());
        // With a date set but no salesperson chosen, pressing the button draws no layers.
        Assert.Empty(JSInterop.Invocations["AddMapLayers"]);

        // The option's value attribute, not its text, is what the select's change event carries.
        var petar = page.FindAll("select.e-dropdownlist option").Single(o => o.TextContent == "Petar Jovanović").GetAttribute("value");
        Act(() => page.Find("select.e-dropdownlist").Change(petar));
        Act(() => page.Find("div.btn").Click());

        // Waits for the single pin call, then reads the layers from the single AddMapLayers call.
        Eventually(() => Assert.Single(JSInterop.Invocations["AddClientPins"]));
        var layers = ((List<object>)JSInterop.Invocations["AddMapLayers"].Single().Arguments[0]).Cast<JsonElement>().ToList();
        var track = layers.Single(l => l.GetProperty("geometry").GetProperty("type").GetString() == "LineString");
        // The track is one LineString with seven coordinates, and the seven Point features are
        // named by the times of the day's positions, from 08:00 to 16:00.
        Assert.Equal(7, track.GetProperty("geometry").GetProperty("coordinates").GetArrayLength());
        Assert.Equal(["08:00", "09:00", "09:30", "11:30", "13:00", "14:30", "16:00"],
            layers.Where(l => l.GetProperty("geometry").GetProperty("type").GetString() == "Point").Select(l => l.GetProperty("properties").GetProperty("name").GetString()));
        var pins = (List<ClientLocation>)JSInterop.Invocations["AddClientPins"].Single().Arguments[0];
        // Two pins at two different coordinates, both named for the same client.
        Assert.Equal([(44.8125, 20.4248), (44.843, 20.401)], pins.Select(p => (p.Latitude, p.Longitude)));
        Assert.All(pins, p => Assert.Equal("Demo Trade d.o.o.", p.Name));
    }

    [Fact]
    public void DailySalesShowTheDaysOrdersByApplicationAndSalespersonAndShowAllOrdersOnRequest()
    {
        Services.AddSingleton<IAccessTokenProvider, BrowserTokenProvider>();   // the page shows its spinner while it loads
        var page = Render<Daily>();
        // The day is set on the second date picker before the load button is pressed.
        Act(() => page.FindAll("input.e-datepicker")[1].Change(SeedDay("2026-12-13").ToString("yyyy-MM-dd")));
        Act(() => page.Find("button.test-daily-razor").Click());

        // Expects 12 orders and a 58350 total; N2 is formatted in the current culture, so the
        // expected text matches the page whatever culture the test runs under.
        page.WaitForAssertion(() => Assert.Equal(["12", $"{58350m:N2}"], page.FindAll("h3").Select(h => h.TextContent)), Wait);
        // Table picks the one table whose text contains the header; Cells joins a row's cell texts
        // with "|".
        IEnumerable<AngleSharp.Dom.IElement> Table(string header) => page.FindAll("table.table").Single(t => t.TextContent.Contains(header)).QuerySelectorAll("tbody tr");
        string Cells(AngleSharp.Dom.IElement row) => string.Join("|", row.QuerySelectorAll("td").Select(td => td.TextContent));
        // Per-application totals: 48150 + 10200 = 58350, the total in the heading.
        Assert.Equal(["Mobile Sales|48150", "B2B Portal|10200"], page.FindAll("table.table")[0].QuerySelectorAll("tbody tr").Select(Cells));
        // Count and total per salesperson: 30600 + 17550 = 48150, the Mobile Sales total above.
        Assert.Equal([$"Petar Jovanović|5|{30600m:N2}", $"Marko Nikolić|4|{17550m:N2}"],
            Table("Komercijalsita").Select(Cells));
        // Two rows of the table that contains "Aplikacija" start hidden; the show-all button must
        // reveal them.
        Assert.Equal(2, Table("Aplikacija").Count(r => r.HasAttribute("hidden")));

        Act(() => page.FindAll("div.btn").Single(b => b.TextContent.StartsWith("Prikazi sve")).Click());
        page.WaitForAssertion(() => Assert.DoesNotContain(Table("Aplikacija"), r => r.HasAttribute("hidden")), Wait);
    }

    [Fact]
    public void SalesPersonOverviewTotalsEachSalespersonsOrders()
    {
        // The added order is the only one for the third salesperson, so that person's row should
        // show exactly 900.
        AddOrderOfJelena(new DateTime(2026, 12, 1, 10, 0, 0), 900);
        var page = Render<_Overview>();

        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        // A row's text joins the name and total with no separator, as in "Jelena Petrović900".
        Assert.Equal(["Petar Jovanović30600", "Marko Nikolić17550", "Jelena Petrović900"], page.FindAll(Rows).Select(r => r.TextContent.Trim()));
    }

    [Fact]
    public void BonusesPerClientListsTheClientsBonusPeriods()
    {
        var page = Render<BonusesPerClientPage>();

        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Rows).Count), Wait);
        Assert.Contains("162400", page.FindAll(Rows).First(r => r.TextContent.Contains("Demo Trade d.o.o.")).TextContent);
    }

    [Fact]
    public void PowerBIReportsAreGroupedByCategoryAndLinkToTheirReport()
    {
        var page = Render<PowerBIReportsPage>();

        // Group captions come out in this order, and four report rows sit under them.
        page.WaitForAssertion(() => Assert.Equal(["Sales", "Logistics", "Field sales"], page.FindAll(".e-groupcaptionrow").Select(c => c.TextContent)), Wait);
        Assert.Equal(4, page.FindAll(Rows).Count);
        // The link path is the dataset id, then the report id, then the report name with its
        // spaces left as they are.
        Assert.Equal("/analitic/seller/PowerBIReports/18000000-0000-4000-8000-000000005101/18000000-0000-4000-8000-000000005002/Sales by salesperson",
            page.FindAll(Rows).Single(r => r.TextContent.Contains("Sales by salesperson")).QuerySelector("a")!.GetAttribute("href"));
    }

    [Fact]
    public void PowerBIReportEmbedsTheReportWithTheEmbedUrlAndTokenOfTheService()
    {
        var module = JSInterop.SetupModule("./powerbi-embed.js");
        // The matcher accepts every call, so embedReport succeeds whatever arguments it gets.
        module.SetupVoid("embedReport", _ => true);

        Render<PowerBIReportPage>(p => p.Add(r => r.DatasetId, Guid.Parse("18000000-0000-4000-8000-000000005102"))
            .Add(r => r.Id, Guid.Parse("18000000-0000-4000-8000-000000005003")).Add(r => r.Name, "Stock turnover"));

        Eventually(() => Assert.Single(module.Invocations["embedReport"]));
        var args = module.Invocations["embedReport"].Single().Arguments;
        // Argument 1 is the report id passed to the page; argument 0 is not checked.
        Assert.Equal(Guid.Parse("18000000-0000-4000-8000-000000005003"), args[1]);
        // Argument 2 is a URL that the test's own API client fetches; the JSON it returns must
        // name the same report.
        var report = JsonNode.Parse(Api.CreateClient().GetStringAsync((string)args[2]).Result)!;
        Assert.Equal("Stock turnover", (string)report["Name"]);
        // Argument 3 is the embed token, which only has to be non-empty; argument 4 is the dataset
        // id as a string.
        Assert.False(string.IsNullOrEmpty((string)args[3]));
        Assert.Equal("18000000-0000-4000-8000-000000005102", args[4]);
    }
}
