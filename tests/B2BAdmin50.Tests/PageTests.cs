/*
 * Renders the client details page for one seeded client and checks its contact info, visits grid
 * and a visit note, all awaited inside a single WaitForAssertion because they load after the first
 * render.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>Pages that the library stand-ins render: a grid over its rows and a form.</summary>
public class PageTests : AppTestContext
{
    private static readonly Guid NorthwindId = Guid.Parse("22222222-2222-4222-8222-222222222222");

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
        // Checked once the rows are known to be present: every visit row carries the same seller's
        // name.
        Assert.All(card.FindAll("#VisitListGrid tbody tr"), row => Assert.Contains("Petar Jovanović", row.TextContent));
    }
}
