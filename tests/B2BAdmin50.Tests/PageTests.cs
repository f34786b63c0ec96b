using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using B2BAdmin50.Pages.Reports.SellerVisits;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>Pages that the library stand-ins render: a grid over its rows, a form, and the document edit page.</summary>
public class PageTests : AppTestContext
{
    private static readonly Guid NorthwindId = Guid.Parse("22222222-2222-4222-8222-222222222222");
    private static readonly Guid ClaimId = Guid.Parse("a1000000-0000-4000-8000-000000000002");

    [Fact]
    public void ClientCardOverviewShowsTheClientAndItsVisitsGrid()
    {
        var card = Render<ClientDetails>(p => p.Add(c => c.ClientId, NorthwindId).Add(c => c.ClientName, "Northwind Market"));

        card.WaitForAssertion(() =>
        {
            Assert.Equal(2, card.FindAll("#VisitListGrid tbody tr").Count);
            Assert.Contains("orders@northwind.example", card.Find(".client-info").TextContent);
            Assert.Contains("Asked for the new price list.", card.Markup);
        }, Wait);
        Assert.All(card.FindAll("#VisitListGrid tbody tr"), row => Assert.Contains("Petar Jovanović", row.TextContent));
    }

    [Fact]
    public void SellerReviewsRefusesAFromDateAfterTheToDate()
    {
        var page = Render<SellerReviews>();
        var dates = page.FindAll("input[type=date]");
        dates[0].Change("2026-12-10");
        page.FindAll("input[type=date]")[1].Change("2026-12-01");
        page.FindAll("div.btn").Single(b => b.TextContent == "BTN_SHOW").Click();

        page.WaitForAssertion(() => Assert.Contains("VALIDATION_DATETIME_GREATER", page.Markup), Wait);
    }

    [Fact]
    public void DocumentEditShowsAClaimInItsViewAndSavesItsQuantities()
    {
        var page = Render<DocumentEditPage>(p => p.Add(d => d.DocumentId, ClaimId));
        page.WaitForAssertion(() => Assert.Contains("Two bottles arrived broken.", page.Markup), Wait);

        page.Find("#qtyInput").Change("1");
        page.FindAll("button").Single(b => b.TextContent.Contains("BTN_SAVE")).Click();

        page.WaitForAssertion(() =>
        {
            lock (Store.Sync)
            {
                var claim = Store["document"].Single(d => d["Uid"]!.GetValue<string>() == ClaimId.ToString());
                Assert.Equal(1m, claim["DocumentItems"]![0]!["Qty"]!.GetValue<decimal>());
            }
        }, Wait);
    }
}
