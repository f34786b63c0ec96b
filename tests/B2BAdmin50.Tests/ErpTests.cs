/*
 * Drives the Sync menu's ERP table pages, the Calculus config grid and the SmartApi dashboard
 * through bUnit renders, then checks both the rendered rows and the shared Store that the pages'
 * saves land in. The constructor registers an in-memory IConfiguration so the pages can resolve
 * their base paths before any render. Each test renders a page, waits for its grid rows, and acts
 * on it through the Toolbar and Filter helpers. Export clicks the Excel button, takes the
 * saveAsFile interop call and reopens its base64 workbook, so exported rows are compared as
 * pipe-joined strings. Store reads are made under Store.Sync.
 */
using System.Text.Json.Nodes;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The Sync menu's pages: the ERP tables (Pantheon, Calculus, InFormo), the Calculus config grid and the SmartApi dashboard.</summary>
public class ErpTests : AppTestContext
{
    /// <summary>
    /// Matches only the grid body's data rows, so header and filter-bar rows in thead are never
    /// counted.
    /// </summary>
    private const string Rows = "tbody tr.e-row";

    public ErpTests()
    {
        // Registered in the constructor, before any Render, so every page rendered by these tests
        // finds BasePath and SmartApiBasePath in configuration.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["BasePath"] = "http://localhost/",
            ["SmartApiBasePath"] = "http://localhost/smartapi/",
        }).Build());
    }

    /// <summary>
    /// Matches the button by its exact text; Single throws when no button or more than one carries
    /// that text, so a renamed or duplicated toolbar item fails here instead of clicking something
    /// else.
    /// </summary>
    private static void Toolbar(IRenderedComponent<IComponent> grid, string item)
        => Act(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == item).Click());

    /// <summary>
    /// The filter-bar cells line up column for column with the first header row, so the header's
    /// index picks the filter cell. A header that is not found gives -1, and the indexer then
    /// throws.
    /// </summary>
    private static void Filter(IRenderedComponent<IComponent> page, string header, string value) =>
        Act(() => page.FindAll(".e-filterbar th")[page.FindAll("thead tr:first-child th").ToList().FindIndex(h => h.TextContent.Trim() == header)]
            .QuerySelector("input")!.Change(value));

    /// <summary>Clicks the grid's ExcelExport button and reads back the rows of the workbook handed to saveAsFile.</summary>
    private List<string> Export(IRenderedComponent<IComponent> page, string file)
    {
        // Clicks the grid's own toolbar item, so the export covers the grid's current view.
        Toolbar(page, "ExcelExport");
        // The saveAsFile call can arrive after the click returns, so this waits until a call with
        // the expected file name shows up.
        page.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "saveAsFile" && (string)i.Arguments[0] == file), Wait);
        // Takes the last saveAsFile call, so an earlier export made in the same test is not read
        // again; argument 1 holds the workbook as base64.
        var saved = JSInterop.Invocations.Last(i => i.Identifier == "saveAsFile");
        using var book = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)saved.Arguments[1])));
        // CellsUsed skips empty cells, so a blank cell leaves no empty slot between separators.
        // The Pantheon header row, for example, becomes "Id|Name|Address".
        return book.Worksheet(1).RowsUsed().Select(r => string.Join("|", r.CellsUsed().Select(c => c.GetString()))).ToList();
    }

    [Fact]
    public void PantheonTableShowsItsRowsNarrowsThemByTheFilterAndExportsTheShownRows()
    {
        // The cast gives the page the type that the Toolbar, Filter and Export helpers take.
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpPantheon.Table>(p => p.Add(t => t.TableName, "Warehouses"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);

        // Filtering the Name column down to one warehouse should leave a single row, the one whose
        // text holds W02.
        Filter(page, "Name", "North warehouse");
        page.WaitForAssertion(() => Assert.Contains("W02", Assert.Single(page.FindAll(Rows)).TextContent), Wait);

        // The sheet holds the header and only the row left by the filter, so the export follows
        // the grid's filtered view rather than every loaded row.
        var sheet = Export(page, "WarehousesGrid.xlsx");
        Assert.Equal(["Id|Name|Address", "W02|North warehouse|Temerinski put 2, Novi Sad"], sheet);
    }

    [Fact]
    public void CalculusTablePageShowsEachTablesRowsAndExportsThem()
    {
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpCalulus.Table>(p => p.Add(t => t.TableName, "DajAkcijskiPopust"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        // Confirms that a value from the first table's rows reached the markup.
        Assert.Contains("Clearance", page.Markup);

        // Rendering again with another TableName shows that the same page serves each table by
        // name.
        page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpCalulus.Table>(p => p.Add(t => t.TableName, "StanjeArtikla"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        // The filter narrows the three rows to the two rows of that warehouse.
        Filter(page, "WarehouseIdentifier", "MP-01");
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(Rows).Count), Wait);
        var sheet = Export(page, "StanjeArtiklaGrid.xlsx");
        // Three sheet rows: the header plus the two filtered rows.
        Assert.Equal(3, sheet.Count);
        // Skip(1) drops the header row; every data row starts with the filtered warehouse
        // identifier, so that column is exported first.
        Assert.All(sheet.Skip(1), row => Assert.StartsWith("MP-01|", row));
    }

    [Fact]
    public void CalculusConfigGridAddsEditsAndDeletesAnInterfaceConfigRow()
    {
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpCalulus.Config>();
        // The toolbar only appears once the grid has rendered, so actions wait for it.
        page.WaitForAssertion(() => Assert.NotNull(page.Find(".e-toolbar")), Wait);
        // A local function re-reads the store under the lock on each call, so WaitForAssertion
        // sees the current count on every retry.
        int stored() { lock (Store.Sync) return Store["InterfaceConfig"].Count; }
        // SingleOrDefault returns null once the row is gone, which the delete step relies on; it
        // throws if two rows share this key.
        JsonObject row() { lock (Store.Sync) return Store["InterfaceConfig"].SingleOrDefault(r => (string)r["configKey"] == "PriceListCode"); }
        // Counts are compared against the starting size, so the test does not depend on how many
        // rows are seeded.
        var before = stored();

        Toolbar(page, "Add");
        Act(() => page.Find("input[name=configKey]").Change("PriceListCode"));
        Act(() => page.Find("input[name=configValue]").Change("VP"));
        Act(() => page.Find("input[name=isActive]").Change(true));
        Act(() => page.Find("input[name=Order]").Change("4"));
        // The update button saves the dialog's values as a new row.
        Act(() => page.Find("button.e-update").Click());
        page.WaitForAssertion(() => Assert.Equal(before + 1, stored()), Wait);
        // The stored row keeps isActive as a bool and Order as a number, although Order was typed
        // into the input as the text "4".
        Assert.True(row()["isActive"]!.GetValue<bool>());
        Assert.Equal(4, row()["Order"]!.GetValue<int>());

        // The new row is looked up in the grid only after it shows there, since it can appear
        // after the save has already reached the store.
        page.WaitForAssertion(() => Assert.Single(page.FindAll(Rows), r => r.TextContent.Contains("PriceListCode")), Wait);
        Act(() => page.FindAll(Rows).Single(r => r.TextContent.Contains("PriceListCode")).Click());
        Toolbar(page, "Edit");
        Act(() => page.Find("input[name=configValue]").Change("MP"));
        Act(() => page.Find("button.e-update").Click());
        // Only the value changes; row() still finds the row by its unchanged configKey.
        page.WaitForAssertion(() => Assert.Equal("MP", (string)row()["configValue"]), Wait);

        page.WaitForAssertion(() => Assert.Single(page.FindAll(Rows), r => r.TextContent.Contains("MP")), Wait);
        // The row is clicked only when it is not already active, because clicking a selected row
        // can clear the selection and leave Delete without a target.
        Act(() =>
        {
            var row = page.FindAll(Rows).Single(r => r.TextContent.Contains("PriceListCode"));
            if (!row.ClassList.Contains("e-active")) row.Click();
        });
        Toolbar(page, "Delete");
        // Delete asks for confirmation, and the danger button in that dialog confirms it.
        Act(() => page.Find(".e-confirm button.btn-danger").Click());
        page.WaitForAssertion(() => Assert.Null(row()), Wait);
        // After the delete, the store is back to its starting size.
        Assert.Equal(before, stored());
    }

    [Fact]
    public void CalculusConfigGridRefusesARowWithoutItsName()
    {
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpCalulus.Config>();
        page.WaitForAssertion(() => Assert.NotNull(page.Find(".e-toolbar")), Wait);
        int stored() { lock (Store.Sync) return Store["InterfaceConfig"].Count; }
        var before = stored();

        // The new row gets a value and an order but no configKey.
        Toolbar(page, "Add");
        Act(() => page.Find("input[name=configValue]").Change("VP"));
        Act(() => page.Find("input[name=Order]").Change("2"));
        Act(() => page.Find("button.e-update").Click());

        // Exactly one validation error is shown, and it names the missing field; the unchanged
        // store count proves that nothing was saved.
        page.WaitForAssertion(() => Assert.Equal("Name: required", Assert.Single(page.FindAll(".e-error")).TextContent), Wait);
        Assert.Equal(before, stored());
    }

    [Fact]
    public void InFormoTablePageShowsItsRowsAndExportsThem()
    {
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.ErpInFormo.Table>(p => p.Add(t => t.TableName, "Komitent"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);

        // Filtering the Grad column leaves the single client of that city.
        Filter(page, "Grad", "Zagreb");
        page.WaitForAssertion(() => Assert.Contains("Adria Foods", Assert.Single(page.FindAll(Rows)).TextContent), Wait);
        var sheet = Export(page, "KomitentGrid.xlsx");
        // Two sheet rows: the header and the one filtered client.
        Assert.Equal(2, sheet.Count);
        Assert.Contains("Adria Foods", sheet[1]);
    }

    [Fact]
    public void SmartApiDashboardListsTheSelectedClientsKeysAndAKeysCallsOfTheChosenMonth()
    {
        // The dashboard asks localStorage for selectedClientUid. The result carries its own
        // quotes, as a JSON-encoded string would.
        JSInterop.Setup<string>("localStorage.getItem", "selectedClientUid").SetResult("\"11111111-1111-4111-8111-111111111111\"");
        var page = (IRenderedComponent<IComponent>)Render<B2BAdmin50.Pages.SmartApi.Dashboard>();
        // The selected client owns two keys, so the left table lists two rows.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".dashboard-content-left tbody tr").Count), Wait);
        Assert.Equal("6", page.Find(".dashboard-content-left h1").TextContent);
        // A key belonging to another client never appears, so the list is limited to the selected
        // client.
        Assert.DoesNotContain("nw-pos-91c0d7", page.Markup);
        Assert.Contains("Demo Trade d.o.o.", page.Find(".dashboard-content-right").TextContent);

        // Clicking a key's row opens a modal with that key's calls; all five of its calls are
        // listed at first.
        Act(() => page.FindAll(".dashboard-content-left tbody tr").Single(r => r.TextContent.Contains("dt-erp-7f3a9c")).Click());
        page.WaitForAssertion(() => Assert.Equal(5, page.FindAll(".modal-body tbody tr").Count), Wait);
        // The key's calls are seeded on 03-03, 03-17, 04-02, 04-09 (GetInvoices) and 04-21; a month's rows are the calls the store holds in it.
        int Calls(int month) { lock (Store.Sync) return Store["smartapicalls"].Count(c => (string)c["ApiKeyUid"] == "17000000-0000-4000-8000-000000000301" && c["CallDate"]!.GetValue<DateTime>().Month == month); }
        // The months come from SeedDay, the same mapping the seed data goes through, and each
        // expected row count comes from the store through Calls, not from fixed numbers.
        int march = SeedDay("2026-03-03").Month, april = SeedDay("2026-04-09").Month;
        // The month select's option values are month numbers as text.
        Act(() => page.Find(".modal-body select").Change(march.ToString()));
        page.WaitForAssertion(() => Assert.Equal(Calls(march), page.FindAll(".modal-body tbody tr").Count), Wait);
        Act(() => page.Find(".modal-body select").Change(april.ToString()));
        page.WaitForAssertion(() => Assert.Equal(Calls(april), page.FindAll(".modal-body tbody tr").Count), Wait);
        // Among April's calls is one to the invoices endpoint, and its path shows in the table.
        Assert.Contains("/smartapi/v1/invoices", page.Find(".modal-body tbody").TextContent);
        // No calls are seeded for this key in the chosen month, so the modal shows the page's
        // message for an empty period instead of rows.
        Act(() => page.Find(".modal-body select").Change(SeedDay("2026-06-15").Month.ToString()));
        page.WaitForAssertion(() => Assert.Contains("Za odabani period ne postoje informacije!", page.Find(".modal-body").TextContent), Wait);
    }
}
