/*
 * Renders the sales item pages with bUnit against the seeded data that this class inherits from
 * AppTestContext, drives them through DOM events, and then checks both the rendered markup and the
 * rows in the shared Store. StoreRow reads a Store set under Store.Sync so that reads do not
 * interleave with writers holding the same lock. Card renders the item detail page and can switch
 * it to a named tab first. Each test renders its own components and starts from an initial wait on
 * a seeded count or value before it acts.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The sales items: list, item card, all comments and product categories, on the seeded items.</summary>
public class SalesItemsTests : AppTestContext
{
    private const string Rows = "tbody tr.e-row";
    private static readonly Guid OrangeJuice = Guid.Parse("09000000-0000-4000-8000-000000000101");
    private static readonly Guid AppleJuice = Guid.Parse("09000000-0000-4000-8000-000000000102");
    private static readonly Guid Beverages = Guid.Parse("09000000-0000-4000-8000-000000001201");

    private JsonObject StoreRow(string set, string key, Guid uid)
    {
        // Single throws when no row or more than one row matches, so a test stops on the lookup
        // itself if the seed does not hold exactly one matching row.
        lock (Store.Sync) return Store[set].Single(r => r[key]?.ToString() == uid.ToString() && r["SalesItemUid"]?.ToString() is null or "00000000-0000-0000-0000-000000000000");
    }

    /// <summary>
    /// The titles keep DOM order and are trimmed, so the sequence assertions below check both the
    /// names and their order.
    /// </summary>
    private static List<string> Cards(IRenderedComponent<SalesItemsListView> list) =>
        list.FindAll("#SalesItemsListViewGrid h4.card-title").Select(h => h.TextContent.Trim()).ToList();

    private IRenderedComponent<SalesItemDetails> Card(Guid item, string name, string tab = null)
    {
        var card = Render<SalesItemDetails>(p => p.Add(d => d.SalesItemId, item).Add(d => d.SalesItemName, name));
        // The header link must match the tab text exactly. The click runs inside Act so that the
        // tab switch has rendered before the caller queries the card.
        if (tab != null) Act(() => card.FindAll(".e-tab-header a").Single(a => a.TextContent == tab).Click());
        return card;
    }

    [Fact]
    public void ListSearchesOnEnterFiltersAndDeactivatesAnItem()
    {
        var list = Render<SalesItemsListView>();
        // The seeded list shows 8 cards before any filter applies.
        list.WaitForAssertion(() => Assert.Equal(8, Cards(list).Count), Wait);

        // The search text is set first, and the Enter key-up that follows is what the test relies
        // on to run the search.
        Act(() => list.Find("#searchbar").Change("juice"));
        Act(() => list.Find("#searchbar").KeyUp(new KeyboardEventArgs { Code = "Enter" }));
        list.WaitForAssertion(() => Assert.Equal(new[] { "Orange Juice 1L", "Apple Juice 1L" }, Cards(list)), Wait);

        Act(() => list.Find("#searchbar").Change(""));
        Act(() => list.FindAll(".e-multiselect label").Single(l => l.TextContent.Contains("InctiveSalesItems")).QuerySelector("input")!.Change(true));
        list.WaitForAssertion(() => Assert.Equal(new[] { "Potato Chips 150g" }, Cards(list)), Wait);
        Act(() => list.FindAll(".e-multiselect label").Single(l => l.TextContent.Contains("InctiveSalesItems")).QuerySelector("input")!.Change(false));
        list.WaitForAssertion(() => Assert.Equal(8, Cards(list).Count), Wait);

        Act(() => list.FindAll("#SalesItemsListViewGrid .card").Single(c => c.TextContent.Contains("Orange Juice 1L"))
            .QuerySelectorAll(".dropdown-item").Single(d => d.TextContent.Contains("Deactivate")).Click());
        // Deactivation is checked in the stored row rather than in the markup.
        list.WaitForAssertion(() => Assert.False(StoreRow("salesitemmodels", "Uid", OrangeJuice)["IsActive"]!.GetValue<bool>()), Wait);
        // The card link carries the name with spaces as '+' followed by the item Guid. Index 0
        // assumes the Orange Juice card comes first.
        Assert.Equal("/SalesItemDetails/Orange+Juice+1L/" + OrangeJuice, list.FindAll("#SalesItemsListViewGrid h4.card-title a")[0].GetAttribute("href"));
    }

    [Fact]
    public void CardSavesTheEditedBasicInfoAndGoesBackToTheList()
    {
        var card = Card(AppleJuice, "Apple Juice 1L");
        card.WaitForAssertion(() => Assert.Equal("Apple Juice 1L", card.FindAll("input.form-control")[0].GetAttribute("value")), Wait);

        Act(() => card.FindAll("input.form-control")[0].Change("Apple Juice Premium 1L"));
        Act(() => card.Find("div.btn-success").Click());

        // Saving navigates back to the list. Eventually waits for the URI change before the stored
        // name is read.
        Eventually(() => Assert.EndsWith("/SalesItems", Services.GetRequiredService<NavigationManager>().Uri));
        Assert.Equal("Apple Juice Premium 1L", StoreRow("salesitemmodels", "Uid", AppleJuice)["Name"]!.ToString());
    }

    [Fact]
    public void RequiredFieldsLeftEmptyAreRefusedAndNothingIsSent()
    {
        var card = Card(AppleJuice, "Apple Juice 1L");
        card.WaitForAssertion(() => Assert.Equal("Apple Juice 1L", card.FindAll("input.form-control")[0].GetAttribute("value")), Wait);
        Act(() => card.FindAll("input.form-control")[0].Change(""));
        Act(() => card.Find("div.btn-success").Click());
        // An empty first field must raise validation messages. The next two asserts show that the
        // stored name is unchanged and that no navigation happened.
        card.WaitForAssertion(() => Assert.NotEmpty(card.FindAll(".validation-message")), Wait);
        Assert.Equal("Apple Juice 1L", StoreRow("salesitemmodels", "Uid", AppleJuice)["Name"]!.ToString());
        Assert.DoesNotContain("/SalesItems", Services.GetRequiredService<NavigationManager>().Uri);

        // A fresh card is rendered on the prices tab. It starts with one price row for this item.
        var prices = Card(AppleJuice, "Apple Juice 1L", "SalesItemDetails_ProductPrices");
        prices.WaitForAssertion(() => Assert.Single(prices.FindAll("#PricesGrid " + Rows)), Wait);
        Act(() => prices.FindAll("#PricesGrid .e-toolbar button").Single(b => b.TextContent == "Add").Click());
        Act(() => prices.Find("#PricesGrid input[type=number]").Change("99"));
        Act(() => prices.Find("#PricesGrid button.e-update").Click());
        // Only the number is filled in the new price, which leaves 3 fields in error. The Store
        // count of 6 covers the prices of every item, not just this one.
        prices.WaitForAssertion(() => Assert.Equal(3, prices.FindAll("#PricesGrid .e-error").Count), Wait);
        lock (Store.Sync) Assert.Equal(6, Store["salesitemprice"].Count);
    }

    [Fact]
    public void MovingAnImageUpPutsItBeforeThePreviousOne()
    {
        var card = Card(OrangeJuice, "Orange Juice 1L", "SalesItemDetails_Media");
        card.WaitForAssertion(() => Assert.Equal(3, card.FindAll("#SalesItemMediaGrid " + Rows).Count), Wait);

        // The up-vote button of the third row (index 2) moves that image one place up.
        Act(() => card.FindAll("#SalesItemMediaGrid " + Rows)[2].QuerySelector("button.bx-upvote")!.Click());

        card.WaitForAssertion(() =>
        {
            // Images are sorted by their stored "order" and compared by the last four characters
            // of the uid. For example, rows 1001, 1002, 1003 become 1001, 1003, 1002 once the
            // third row moves up.
            lock (Store.Sync)
                Assert.Equal(new[] { "1001", "1003", "1002" }, Store["salesitemimage"].Where(i => i["SalesItemUid"]!.ToString() == OrangeJuice.ToString())
                    .OrderBy(i => (int)i["order"]!).Select(i => i["uid"]!.ToString()[^4..]));
        }, Wait);
    }

    [Fact]
    public void AllCommentsPageListsTheCommentsOfEveryItem()
    {
        var page = Render<AllSalesItemComments>();
        // The seed holds 4 comments, spread over more than one item, as the two Contains checks
        // show.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Rows).Count), Wait);
        Assert.Contains(page.FindAll(Rows), r => r.TextContent.Contains("Orange Juice 1L"));
        Assert.Contains(page.FindAll(Rows), r => r.TextContent.Contains("Classic T-Shirt"));
    }

    [Fact]
    public void CategoriesDrillDownToASubgroupWhoseRenameIsSaved()
    {
        var top = Render<SalesItemGroups>(p => p.Add(g => g.SalesItemGroupName, "AllCategories"));
        top.WaitForAssertion(() => Assert.Equal(4, top.FindAll(Rows).Count), Wait);
        var link = top.FindAll(Rows).Single(r => r.TextContent.Contains("Beverages")).QuerySelector("a")!.GetAttribute("href");
        // Guid.ToString yields lowercase, so the uppercase form checks that the link ends with the
        // Guid in capitals.
        Assert.EndsWith(Beverages.ToString().ToUpper(), link);

        // The subgroup view takes the group's name and Guid. It shows the name in the first input
        // and lists the child groups in order.
        var group = Render<SalesItemGroups>(p => p.Add(g => g.SalesItemGroupName, "Beverages").Add(g => g.ParentSalesItemGroupUid, Beverages));
        group.WaitForAssertion(() =>
        {
            Assert.Equal("Beverages", group.FindAll("input.form-control")[0].GetAttribute("value"));
            Assert.Equal(new[] { "Juices", "Water" }, group.FindAll(Rows).Select(r => r.QuerySelector("td")!.TextContent.Trim()));
        }, Wait);
        Act(() => group.FindAll("input.form-control")[0].Change(""));
        Act(() => group.Find("button.btn-success").Click());
        group.WaitForAssertion(() => Assert.Contains("ErrorOccurred", group.Find(".alert-danger").TextContent), Wait);

        Act(() => group.FindAll("input.form-control")[0].Change("Drinks"));
        Act(() => group.Find("button.btn-success").Click());

        Eventually(() => Assert.Equal("Drinks", StoreRow("salesitemgroup", "Uid", Beverages)["SalesGroupName"]!.ToString()));
        group.WaitForAssertion(() => Assert.Empty(group.FindAll(".alert-danger")), Wait);
    }
}
