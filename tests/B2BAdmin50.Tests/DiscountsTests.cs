using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The new-discount wizard and the test pages over the discounts the API stand-in stores.</summary>
public class DiscountsTests : AppTestContext
{
    private static void Next(IRenderedComponent<NewDiscount> page)
        => Act(() => page.FindAll(".wizard-buttons button").Single(b => b.TextContent is "BTN_NEXT" or "BTN_FINISH").Click());

    [Fact]
    public void StepThreeRefusesNextWithNoProducts()
    {
        var page = Render<NewDiscount>();
        page.WaitForAssertion(() => Assert.NotNull(page.Find("#step-1")), Wait);
        Next(page);
        page.WaitForAssertion(() => Assert.NotNull(page.Find("#step-2")), Wait);
        Next(page);
        page.WaitForAssertion(() => Assert.NotNull(page.Find("#step-3")), Wait);
        Next(page);
        page.WaitForAssertion(() => Assert.Contains("Potrebno je unijeti proizvode", page.Find("#step-3").TextContent), Wait);
    }
}
