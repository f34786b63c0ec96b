/*
 * Walks the new-discount wizard through its steps, and covers the upload test page and the
 * functions demo. Results are read back from the shared Store and from bUnit's JS interop log.
 * Helpers click the wizard's next or finish button, pick clients through the autocomplete, and
 * build .xlsx files of item codes with ClosedXML for the file uploader. The wizard keeps a draft
 * in localStorage under "DiscountWizard". One test seeds that draft through JSInterop setups;
 * another checks it is removed when the wizard finishes.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using B2BAdmin.Models;
using B2BAdmin50.Pages;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The new-discount wizard over the seeded clients, items and campaigns, and the test pages.</summary>
public class DiscountsTests : AppTestContext
{
    /// <summary>
    /// Uid of the seeded "Potato Chips 150g" item, code SKU-103, written into the seeded draft.
    /// </summary>
    private const string ChipsUid = "09000000-0000-4000-8000-000000000104";

    /// <summary>
    /// The last step labels this button BTN_FINISH instead of BTN_NEXT. Single throws if both or
    /// neither are shown.
    /// </summary>
    private static void Next(IRenderedComponent<NewDiscount> page)
        => Act(() => page.FindAll(".wizard-buttons button").Single(b => b.TextContent is "BTN_NEXT" or "BTN_FINISH").Click());

    /// <summary>
    /// Takes the first button whose trimmed text equals text, or throws if none does.
    /// </summary>
    private static void Button(IRenderedComponent<IComponent> page, string text)
        => Act(() => page.FindAll("button").First(b => b.TextContent.Trim() == text).Click());

    /// <summary>An .xlsx of item codes in column A under a heading, as the uploader's own download writes them.</summary>
    private static byte[] Codes(params string[] codes)
    {
        // Row 1 holds the heading and the codes start at row 2, so Codes("SKU-100", "SKU-101")
        // fills A2 and A3.
        using var book = new XLWorkbook();
        var sheet = book.Worksheets.Add("Codes");
        sheet.Cell(1, 1).Value = "Šifra";
        for (var i = 0; i < codes.Length; i++) sheet.Cell(i + 2, 1).Value = codes[i];
        using var stream = new MemoryStream();
        book.SaveAs(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// The page must hold exactly one InputFile. No content type is given.
    /// </summary>
    private static void Upload(IRenderedComponent<IComponent> page, byte[] file)
        => page.FindComponents<InputFile>().Single().UploadFiles(InputFileContent.CreateFromBinary(file, "codes.xlsx"));

    private static void Choose(IRenderedComponent<IComponent> page, string client)
    {
        // Input triggers the lookup. The wait for the datalist option comes before Change commits
        // the value and "Dodaj" adds the client.
        Act(() => page.Find("input.e-autocomplete").Input(client));
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("datalist option"), o => o.GetAttribute("value") == client), Wait);
        Act(() => page.Find("input.e-autocomplete").Change(client));
        Button(page, "Dodaj");
    }

    [Fact]
    public void TheWizardStoresADiscountForSelectedClientsAndProductsInANewCampaign()
    {
        var page = Render<NewDiscount>();
        // The same page viewed as IRenderedComponent<IComponent> for the shared helpers.
        var any = (IRenderedComponent<IComponent>)page;
        page.WaitForAssertion(() => page.Find("#step-1"), Wait);
        Next(page);
        page.WaitForAssertion(() => page.Find("#basicSelect"), Wait);
        Act(() => page.Find("#basicSelect").Change("SelectedClients"));
        Choose(any, "Northwind Market");
        // The same client is chosen twice, but only one badge may appear: three choices give two
        // badges.
        Choose(any, "Northwind Market");
        Choose(any, "Demo Trade d.o.o.");
        page.WaitForAssertion(() => Assert.Equal(new[] { "Northwind Market", "Demo Trade d.o.o." }, page.FindAll(".e-badge").Select(b => b.TextContent)), Wait);

        Next(page);
        page.WaitForAssertion(() => Assert.Contains("Potato Chips 150g", page.Find("#ProductSelectorExpandableGrid").TextContent), Wait);
        Button(any, "Odaberi proizvode");
        // One product is picked in the grid and two more come from the upload. "Svi proizvodi su
        // pronađeni" means every uploaded code matched, giving three rows.
        Act(() => page.FindAll("#ProductSelectorExpandableGrid tr.e-row").Single(r => r.TextContent.Contains("Potato Chips 150g")).QuerySelector("input[type=checkbox]").Change(true));
        Button(any, "Dodaj proizvode");
        Button(any, "Upload datoteke");
        Upload(any, Codes("SKU-100", "SKU-101"));
        page.WaitForAssertion(() => Assert.Contains("Svi proizvodi su pronađeni", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#NewDiscountStepThreeGrid tbody tr.e-row").Count), Wait);

        Next(page);
        page.WaitForAssertion(() => page.Find("#step-4"), Wait);
        Button(any, "Dodaj novu kampanju");
        // The new campaign's name is later used to find the stored discount.
        Act(() => page.Find("input[placeholder='Naziv kampanje']").Change("Jesenja akcija"));
        Next(page);
        page.WaitForAssertion(() => Assert.Contains("Potato Chips 150g", page.Find("#NewDiscountStepFiveGrid").TextContent), Wait);
        // Step five's grid holds a single row, which names the chosen product.
        Assert.Single(page.FindAll("#NewDiscountStepFiveGrid tbody tr.e-row"));

        Next(page);
        page.WaitForAssertion(() => Assert.EndsWith("/discounts", Services.GetRequiredService<NavigationManager>().Uri), Wait);
        JsonObject discount;
        // Takes the first discount of the campaign named in step four.
        lock (Store.Sync) discount = (JsonObject)Store["salesdiscount"].Single(c => (string)c["name"] == "Jesenja akcija")["Discounts"]![0];
        Assert.Equal("SelectedClients", (string)discount["DiscountUsageTypeId"]);
        Assert.Equal(2, discount["AddedClients"]!.AsArray().Count);
        // The manual pick (SKU-103) comes first, then the uploaded codes in file order.
        Assert.Equal(new[] { "SKU-103", "SKU-100", "SKU-101" }, discount["ProductList"]!.AsArray().Select(p => (string)p!["identifier"]));
        // Finishing must clear the draft from localStorage.
        Assert.Contains(JSInterop.Invocations["localStorage.removeItem"], i => (string)i.Arguments[0] == "DiscountWizard");
    }

    [Fact]
    public void StepThreeRefusesNextWithNoProductsUnlessAllProductsAreChosen()
    {
        var page = Render<NewDiscount>();
        page.WaitForAssertion(() => page.Find("#step-1"), Wait);
        Next(page);
        page.WaitForAssertion(() => page.Find("#step-2"), Wait);
        Next(page);
        page.WaitForAssertion(() => page.Find("#step-3"), Wait);
        // Choosing no products and pressing next keeps step three open and shows its message.
        Next(page);
        page.WaitForAssertion(() => Assert.Contains("Potrebno je unijeti proizvode", page.Find("#step-3").TextContent), Wait);

        // With customSwitch1 on (all products), the same next press reaches step four.
        Act(() => page.Find("#customSwitch1").Change(true));
        Next(page);
        page.WaitForAssertion(() => page.Find("#step-4"), Wait);
    }

    [Fact]
    public void ADraftLeftInTheBrowserIsOfferedAndResumed()
    {
        // Seeds a stored draft. Its DiscountUsageTypeId 2 appears in step two as OnlyB2BClients,
        // and its product list holds the chips item.
        JSInterop.Setup<bool>("localStorage.hasOwnProperty", "DiscountWizard").SetResult(true);
        JSInterop.Setup<string>("localStorage.getItem", "DiscountWizard").SetResult(
            "{\"DiscountUsageTypeId\":2,\"ProductList\":[{\"uid\":\"" + ChipsUid + "\",\"name\":\"Potato Chips 150g\",\"identifier\":\"SKU-103\"}]}");
        var page = Render<NewDiscount>();

        // The resume dialog is the one not hidden with display:none. "Da" accepts the draft.
        page.WaitForAssertion(() => Assert.Contains("NewDiscount_Continue", page.Find(".e-dialog:not([style*='display:none'])").TextContent), Wait);
        Button((IRenderedComponent<IComponent>)page, "Da");
        Next(page);
        page.WaitForAssertion(() => Assert.Equal("OnlyB2BClients", page.Find("#basicSelect").GetAttribute("value")), Wait);
        Next(page);
        page.WaitForAssertion(() => Assert.Contains("Potato Chips 150g", page.Find("#NewDiscountStepThreeGrid tbody").TextContent), Wait);
    }

    [Fact]
    public void TheTestUploadPageListsTheCodesNotFound()
    {
        var page = (IRenderedComponent<IComponent>)Render<TestUploadPage>();
        // Upload sends one known code, one unknown code and one unknown uid.
        Upload(page, Codes("SKU-102", "SKU-998", "13000000-0000-4000-8000-00000000dead"));

        page.WaitForAssertion(() => Assert.Contains("Proizvodi koji nisu pronađeni", page.Markup), Wait);
        var lists = page.FindAll("ul.e-listview");
        // The first list holds codes not found and the second holds uids not found. The known
        // SKU-102 appears in neither.
        Assert.Equal(new[] { "SKU-998" }, lists[0].Children.Select(l => l.TextContent.Trim()));
        Assert.Equal(new[] { "13000000-0000-4000-8000-00000000dead" }, lists[1].Children.Select(l => l.TextContent.Trim()));
    }

    [Fact]
    public void FunctionsDemoLoadsTheStoredDiscounts()
    {
        var page = Render<FunctionsDemo>();
        // The loaded discounts are read from the private field by reflection.
        var loaded = typeof(FunctionsDemo).GetField("discounts", BindingFlags.NonPublic | BindingFlags.Instance)!;

        // Before loading, the field is null and ?.Length gives null, so the assertion fails and
        // retries until three discounts are present.
        page.WaitForAssertion(() => Assert.Equal(3, ((SalesDiscount[])loaded.GetValue(page.Instance))?.Length), Wait);
    }
}
