/*
 * Exercises the document pages under bUnit: the paged order list with sorting, filtering and state
 * change, edit views per type, preview and provisioning, and the query builder. Outcomes are
 * checked in the markup and in the seeded "document" set of the shared Store. StoredDocument takes
 * a detached copy of one stored document. Column turns a header text into a cell index, so filter
 * cells can be reached and hidden columns detected. One test renders a Router so that a list link
 * resolves through the app's real routes.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The document pages: lists and state change, edit, preview, provisioning and the query page.</summary>
public class DocumentsTests : AppTestContext
{
    /// <summary>
    /// Selector for the grid's data rows. The three uids are a seeded order, invoice and claim.
    /// </summary>
    private const string Rows = "tbody tr.e-row";
    private const string Order = "11000000-0000-4000-8000-000000001001";
    private const string Invoice = "11000000-0000-4000-8000-000000001017";
    private const string Claim = "11000000-0000-4000-8000-000000001022";

    private JsonObject StoredDocument(string uid)
    {
        // DeepClone gives a snapshot the test keeps after the lock is released, so later writes by
        // the API don't change it.
        lock (Store.Sync) return Store["document"].Single(d => d["Uid"]!.GetValue<string>() == uid).DeepClone().AsObject();
    }

    /// <summary>
    /// Index of the first header-row cell whose text contains header, or -1 if none. The filter bar
    /// shares these indexes, and -1 shows that a column is hidden.
    /// </summary>
    private static int Column(IRenderedComponent<IComponent> page, string header) =>
        page.FindAll("thead tr:first-child th").ToList().FindIndex(h => h.TextContent.Contains(header));

    [Fact]
    public void OrdersListPagesSortsFiltersAndChangesAStateFromItsIcon()
    {
        int orders;
        // Counts stored orders (DocumentType 6) so the pager text can be checked without fixing
        // the number.
        lock (Store.Sync) orders = Store["document"].Count(d => (int?)d["DocumentType"] == 6);
        var page = (IRenderedComponent<IComponent>)Render<AllDocuments>(p => p.Add(d => d.Type, 6));
        // "1 / 2 (n)" with 15 rows means 15 rows a page. With 20 orders, for example, the next
        // page shows 20 - 15 = 5.
        page.WaitForAssertion(() => Assert.Contains($"1 / 2 ({orders})", page.Find(".e-pagecountmsg").TextContent), Wait);
        Assert.Equal(15, page.FindAll(Rows).Count);

        Act(() => page.Find(".e-pager button.e-next").Click());
        page.WaitForAssertion(() => Assert.Equal(orders - 15, page.FindAll(Rows).Count), Wait);

        Act(() => page.FindAll("thead tr:first-child th")[Column(page, "GRID_Reference")].QuerySelector(".e-headertext")!.Click());
        // Clicking the reference header sorts ascending, putting WEB-1116 last.
        page.WaitForAssertion(() => Assert.Contains("WEB-1116", page.FindAll(Rows)[^1].TextContent), Wait);

        // Types "Rejected" into the state column's filter cell, leaving three rows.
        Act(() => page.FindAll(".e-filterbar th")[Column(page, "GRID_DocumentState")].QuerySelector("input")!.Change("Rejected"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        Assert.All(page.FindAll(Rows), r => Assert.Contains("Rejected", r.TextContent));

        // The icon span styled with a cursor opens the state dialog. Its six options are matched
        // by text and the "Closed" value is read from the option.
        Act(() => page.FindAll(Rows).Single(r => r.TextContent.Contains("WEB-1105")).QuerySelector("span[style*=cursor]")!.Click());
        page.WaitForAssertion(() => Assert.Equal(6, page.FindAll(".modal-body select option").Count), Wait);
        var closed = page.FindAll(".modal-body select option").Single(o => o.TextContent == "Closed").GetAttribute("value");
        Act(() => page.Find(".modal-body select").Change(closed));
        Act(() => page.Find(".modal-footer button").Click());

        // The stored state becomes "Closed", number 7.
        page.WaitForAssertion(() => Assert.Equal("Closed", StoredDocument("11000000-0000-4000-8000-000000001005")["DocumentStateName"]!.GetValue<string>()), Wait);
        Assert.Equal(7, StoredDocument("11000000-0000-4000-8000-000000001005")["DocumentState"]!.GetValue<int>());
        // The Rejected filter is still applied, so the changed document drops from the list.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(Rows).Count), Wait);
    }

    [Fact]
    public void DocumentEditShowsEachTypesViewAndSavesAClaimsStateWithItsMessage()
    {
        // Each type gets its own view: the order heading with its reference, and the invoice's
        // issue-date label.
        var order = Render<DocumentEditPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Order)));
        order.WaitForAssertion(() => Assert.Contains("DOCUMENT_TYPE_ORDER #WEB-1101", order.Markup), Wait);
        var invoice = Render<DocumentEditPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Invoice)));
        invoice.WaitForAssertion(() => Assert.Contains("Invoice_DateIssue", invoice.Markup), Wait);

        var claim = Render<DocumentEditPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Claim)));
        // The claim's state dropdown has six options. Choosing "Approved" stores state 12.
        claim.WaitForAssertion(() => Assert.Equal(6, claim.FindAll("select.e-dropdownlist option").Count), Wait);
        var approved = claim.FindAll("select.e-dropdownlist option").Single(o => o.TextContent == "Approved").GetAttribute("value");
        Act(() => claim.Find("select.e-dropdownlist").Change(approved));
        Act(() => claim.Find("#qtyInput").Change("1"));
        // The save stores the state and the first item's new quantity together.
        Act(() => claim.FindAll("button").Single(b => b.TextContent.Contains("BTN_SAVE")).Click());

        claim.WaitForAssertion(() => Assert.Contains("MSG_INFO_DATA_SAVED", claim.Markup), Wait);
        var stored = StoredDocument(Claim);
        Assert.Equal(12, stored["DocumentState"]!.GetValue<int>());
        Assert.Equal("Approved", stored["DocumentStateName"]!.GetValue<string>());
        Assert.Equal(1m, stored["DocumentItems"]![0]!["Qty"]!.GetValue<decimal>());
    }

    [Fact]
    public void AClaimWithoutANoteShowsTheEmptyNoteTextAndSubmitsNoNote()
    {
        var page = Render<DocumentEditPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Claim)));
        page.WaitForAssertion(() => Assert.Equal(6, page.FindAll("select.e-dropdownlist option").Count), Wait);
        // A claim with no note shows the Claim_EmptyNote text inside the textarea.
        Assert.Contains("Claim_EmptyNote", page.Find("textarea").TextContent);

        Act(() => page.Find("#qtyInput").Change("5"));
        // The submit control is a div styled as a button, matched by its exact text.
        Act(() => page.FindAll("div.btn").Single(b => b.TextContent == "POWEREDITOR_CLAIM_btnSubmit").Click());

        Eventually(() => Assert.Equal(5m, StoredDocument(Claim)["DocumentItems"]![0]!["Qty"]!.GetValue<decimal>()));
        // The placeholder text shown is not stored as a note.
        Assert.Null(StoredDocument(Claim)["Note"]);
    }

    [Fact]
    public void TheListsPreviewLinkOpensThePreviewWhoseProvisioningButtonOpensProvisioning()
    {
        var list = Render<AllDocuments>(p => p.Add(d => d.Type, 11));
        // Type 11 lists three documents, and the first preview link is followed.
        list.WaitForAssertion(() => Assert.Equal(3, list.FindAll(Rows).Count), Wait);
        var link = list.FindAll("a[href^='/DocumentPreview/']")[0].GetAttribute("href")!;

        var nav = Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo(link);
        // The Router resolves the navigated URL against the app assembly, so the link's route
        // template is tested along with the page.
        var router = Render<Router>(p => p.Add(r => r.AppAssembly, typeof(DocumentPreviewPage).Assembly)
            .Add(r => r.Found, route => b => { b.OpenComponent<RouteView>(0); b.AddAttribute(1, nameof(RouteView.RouteData), route); b.CloseComponent(); }));
        router.WaitForAssertion(() => Assert.Contains("DOCUMENT_TYPE_ORDER #WEB-112", router.Markup), Wait);
        // The preview renders its fields inside a disabled fieldset.
        Assert.NotNull(router.Find("fieldset[disabled]"));

        Act(() => router.FindAll("button").Single(b => b.TextContent.Contains("DocumentEdit_Provisioning")).Click());
        // The provisioning button navigates with the same document uid as the preview.
        Assert.EndsWith("/DocumentProvisioning/" + link.Split('/').Last(), nav.Uri);
    }

    [Fact]
    public void ProvisioningShowsAndSavesTheSettingsAndOpensThePreview()
    {
        var page = Render<DocumentProvisioningPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Order)));
        // The textarea shows the stored ProvisioningSettings text exactly.
        page.WaitForAssertion(() => Assert.Equal("{\"warehouse\":\"Central\",\"priority\":1}", page.Find("textarea").GetAttribute("value")), Wait);

        Act(() => page.Find("textarea").Change("{\"warehouse\":\"North\"}"));
        Act(() => page.FindAll("button").Single(b => b.TextContent.Contains("DOCUMENT_TYPE_SAVE")).Click());
        page.WaitForAssertion(() => Assert.Contains("MSG_INFO_DATA_SAVED", page.Markup), Wait);
        // The stored text is what was typed, unchanged.
        Assert.Equal("{\"warehouse\":\"North\"}", StoredDocument(Order)["ProvisioningSettings"]!.GetValue<string>());

        Act(() => page.FindAll("button").Single(b => b.TextContent.Contains("DOCUMENT_TYPE_PREVIEW")).Click());
        // Preview opens for the same document.
        Assert.EndsWith("/DocumentPreview/" + Order, Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public void ProvisioningShowsTheErrorOfEachRefusedSave()
    {
        var page = Render<DocumentProvisioningPage>(p => p.Add(d => d.DocumentId, Guid.Parse(Order)));
        page.WaitForAssertion(() => Assert.Contains("Central", page.Find("textarea").GetAttribute("value")), Wait);
        void Save(string text)
        {
            Act(() => page.Find("textarea").Change(text));
            Act(() => page.FindAll("button").Single(b => b.TextContent.Contains("DOCUMENT_TYPE_SAVE")).Click());
        }

        // Text that is not valid JSON is refused with the JSON error.
        Save("{broken");
        page.WaitForAssertion(() => Assert.Contains("MSG_ERROR_JSON_ERROR", page.Markup), Wait);

        // The payload is the limit in "x" characters plus the 11 characters of {"note":""}, so it
        // exceeds ProvisioningSettingsLength and gets the SQL error.
        Save("{\"note\":\"" + new string('x', B2BApi.DocumentsApi.ProvisioningSettingsLength) + "\"}");
        page.WaitForAssertion(() => Assert.Contains("MSG_ERROR_SQL_ERROR", page.Markup), Wait);
        // The refused save leaves the earlier settings stored.
        Assert.Contains("Central", StoredDocument(Order)["ProvisioningSettings"]!.GetValue<string>());

        // Removing the document under the lock makes the next save find nothing, which gives the
        // server error.
        lock (Store.Sync) Store["document"].RemoveAll(d => d["Uid"]!.GetValue<string>() == Order);
        Save("{}");
        page.WaitForAssertion(() => Assert.Contains("MSG_ERROR_SERVER_ERROR", page.Markup), Wait);
    }

    [Fact]
    public void QueryRulesFilterTheGridAndTheColumnChooserHidesAndShowsColumns()
    {
        var page = (IRenderedComponent<IComponent>)Render<DocumentQuery>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(Rows)), Wait);

        // Adds a rule matching ClientName to "Northwind Market". The expected total is counted
        // from the Store.
        Act(() => page.Find("button.e-addrule").Click());
        Act(() => page.Find("select.e-rule-field").Change("ClientName"));
        Act(() => page.Find("input.e-rule-value").Change("Northwind Market"));
        int expected;
        lock (Store.Sync) expected = Store["document"].Count(d => d["ClientName"]?.GetValue<string>() == "Northwind Market");
        // The pager shows the filtered total in parentheses.
        page.WaitForAssertion(() => Assert.Contains($"({expected})", page.Find(".e-pagecountmsg").TextContent), Wait);
        Assert.All(page.FindAll(Rows), r => Assert.Contains("Northwind Market", r.TextContent));

        // The toolbar button opens the column chooser.
        Act(() => page.Find(".e-toolbar button").Click());
        Act(() => page.FindAll(".e-ccdlg label").Single(l => l.TextContent.Contains("DocumentQuery_ClientName")).QuerySelector("input")!.Change(false));
        // Unchecking ClientName removes its header, so Column returns -1.
        page.WaitForAssertion(() => Assert.Equal(-1, Column(page, "DocumentQuery_ClientName")), Wait);
        Act(() => page.FindAll(".e-ccdlg label").Single(l => l.TextContent.Contains("DocumentQuery_ClientName")).QuerySelector("input")!.Change(true));
        // Checking it again restores the column at header index 3.
        page.WaitForAssertion(() => Assert.Equal(3, Column(page, "DocumentQuery_ClientName")), Wait);
    }
}
