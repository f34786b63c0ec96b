/*
 * Tests the transport pages against the shared Store: transport documents, their shipments, a
 * shipment's invoices, and relating invoices to transport documents. Each test renders a page,
 * waits for its grid rows, and drives toolbar buttons, edit dialogs and modals by their visible
 * text. It then checks the grid, toasts, JS interop calls for file download and the label printer,
 * or navigation, and finally the Store rows the page changed. Store reads take Store.Sync, and Row
 * hands back a deep clone that stays readable after the lock is released. The constructor
 * registers the configuration the pages read before any of them renders.
 */
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using B2BAdmin50.Pages;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>Transport documents, their shipments and invoices, and the relation of invoices to transport documents.</summary>
public class TransportTests : AppTestContext
{
    /// <summary>
    /// Selects the data rows of a grid body.
    /// </summary>
    private const string Rows = "tbody tr.e-row";
    /// <summary>
    /// Uids of transport documents in the Store: Td1 is the one whose shipments can be edited and
    /// extended, Td3 one where Add opens no dialog, Td5 the target in the invoice tests.
    /// </summary>
    private static readonly Guid Td1 = Guid.Parse("12000000-0000-4000-8000-000000000101");
    private static readonly Guid Td3 = Guid.Parse("12000000-0000-4000-8000-000000000103");
    private static readonly Guid Td5 = Guid.Parse("12000000-0000-4000-8000-000000000105");

    public TransportTests()
    {
        // xUnit builds a new instance per test, so each test gets this in-memory configuration
        // before its first render.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["BasePath"] = "http://localhost/",
            ["DeliveryServiceApiUrl"] = "http://localhost/delivery/",
            ["TransportModule"] = "1",
        }).Build());
    }

    private JsonObject Row(string set, int number)
    {
        // The Uid is built by zero-padding the number to twelve digits, so 201 gives
        // 12000000-0000-4000-8000-000000000201. Single fails if the row is missing or duplicated.
        lock (Store.Sync) return Store[set].Single(r => r["Uid"]!.ToString() == $"12000000-0000-4000-8000-{number:000000000000}").DeepClone().AsObject();
    }

    /// <summary>
    /// First throws when no row contains the text, which fails the test at the lookup.
    /// </summary>
    private static IElement RowOf(IRenderedComponent<IComponent> page, string text) => page.FindAll(Rows).First(r => r.TextContent.Contains(text));

    /// <summary>
    /// Finds the form group whose label text equals the given label exactly, then returns that
    /// group's input.
    /// </summary>
    private static IElement Field(IRenderedComponent<IComponent> page, string label) =>
        page.FindAll(".e-edit-dialog .form-group").First(g => g.QuerySelector("label")?.TextContent == label).QuerySelector("input")!;

    private static void Click(IRenderedComponent<IComponent> page, string selector, string text) =>
        Act(() => page.FindAll(selector).First(e => e.TextContent.Contains(text)).Click());

    private IRenderedComponent<IComponent> Shipments(Guid td)
    {
        // The cast lets the helpers, typed on IRenderedComponent<IComponent>, take any page.
        var page = (IRenderedComponent<IComponent>)Render<DispatchDocumentList>(p => p.Add(d => d.TransportDocumentUid, td));
        // Waits until at least one shipment row has loaded.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(Rows)), Wait);
        return page;
    }

    [Fact]
    public void TransportDocumentsAreAddedAnEmptyNameIsRefusedAndTheManifestDownloads()
    {
        var page = (IRenderedComponent<IComponent>)Render<TransportDocument>();
        // The Store starts with five transport documents.
        page.WaitForAssertion(() => Assert.Equal(5, page.FindAll(Rows).Count), Wait);

        Click(page, ".e-toolbar button", "Add");
        // The dialog has loaded its courier list once "Express Post" appears; that courier later
        // shows in the saved row.
        page.WaitForAssertion(() => Assert.Contains("Express Post", page.Find(".e-edit-dialog select").TextContent), Wait);
        // Saving with an empty name shows the required message, and the Store count stays at five.
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        page.WaitForAssertion(() => Assert.Contains("The Name field is required.", page.Find(".e-edit-dialog .validation-message").TextContent), Wait);
        lock (Store.Sync) Assert.Equal(5, Store["TransportDocument"].Count);

        Act(() => page.Find(".e-edit-dialog input.e-textbox").Change("TD-2026-101"));
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        page.WaitForAssertion(() => Assert.Contains("Express Post", RowOf(page, "TD-2026-101").TextContent), Wait);
        // A newly added transport document is stored in state "Open".
        lock (Store.Sync) Assert.Equal("Open", Store["TransportDocument"].Single(t => t["Name"]!.ToString() == "TD-2026-101")["DocumentStateName"]!.ToString());

        Act(() => RowOf(page, "TD-2026-003").QuerySelector("a[title=ExportManifest]")!.Click());
        // downloadFile takes the workbook as base64 in argument 0 and the file name in argument 2.
        page.WaitForAssertion(() => Assert.Single(JSInterop.Invocations["downloadFile"]), Wait);
        var download = JSInterop.Invocations["downloadFile"].Single();
        Assert.Equal("Manifest.xlsx", download.Arguments[2]);
        using var book = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)download.Arguments[0]!)));
        // Row 3 of the first sheet holds the first shipment, with its code in column 1 and its
        // city in column 3.
        Assert.Equal("CC000000105", book.Worksheet(1).Cell(3, 1).GetString());
        Assert.Equal("Novi Sad", book.Worksheet(1).Cell(3, 3).GetString());
    }

    [Fact]
    public void SendRequestIsRefusedWhileAShipmentIsUnprintedOrFailedAndGoesThroughOnceAllArePrinted()
    {
        var page = (IRenderedComponent<IComponent>)Render<TransportDocument>();
        page.WaitForAssertion(() => Assert.Equal(5, page.FindAll(Rows).Count), Wait);

        // TD-2026-004 is refused with the errors message, and no confirm button is offered.
        Act(() => RowOf(page, "TD-2026-004").QuerySelector("a[title=TransportDocument_SendRequest]")!.Click());
        page.WaitForAssertion(() => Assert.Contains("POWEREDITOR_TRANSPORT_DOCUMENT_ERRORS_MESSAGE", page.Find(".modal.show").TextContent), Wait);
        Assert.DoesNotContain("POWEREDITOR_DOCUMENTLIST_enAction_add", page.Find(".modal.show").TextContent);

        // TD-2026-002 is refused because one of its shipments is not printed.
        Act(() => RowOf(page, "TD-2026-002").QuerySelector("a[title=TransportDocument_SendRequest]")!.Click());
        page.WaitForAssertion(() => Assert.Contains("POWEREDITOR_TRANSPORT_DOCUMENT_ERROR_MESSAGE_FOR_PRINT", page.Find(".modal.show").TextContent), Wait);
        Assert.DoesNotContain("POWEREDITOR_DOCUMENTLIST_enAction_add", page.Find(".modal.show").TextContent);

        // Shipment 204 is set to PrintState 3, the value printing a label stores, so the retry
        // reaches the confirmation question.
        lock (Store.Sync) Store["DispatchDocument"].Single(d => d["Uid"]!.ToString().EndsWith("204"))["PrintState"] = 3;
        Act(() => RowOf(page, "TD-2026-002").QuerySelector("a[title=TransportDocument_SendRequest]")!.Click());
        page.WaitForAssertion(() => Assert.Contains("TransportDocument_question_SendRequest", page.Find(".modal.show").TextContent), Wait);
        Click(page, ".modal.show button", "POWEREDITOR_DOCUMENTLIST_enAction_add");

        // The row status and the success toast are awaited together so both reflect the same
        // answer.
        page.WaitForAssertion(() =>
        {
            Assert.Contains("Request accepted", RowOf(page, "TD-2026-002").TextContent);
            Assert.Contains("TransportDocument_SendRequestSuccessful", page.Find(".e-toast-success").TextContent);
        }, Wait);
        lock (Store.Sync) Assert.Equal("Accepted 2 shipments.", Store["deliveryrequests"].Last()["response"]!.ToString());
    }

    [Fact]
    public void AShipmentsAddressIsEditedAndItsLabelPrinted()
    {
        var page = Shipments(Td1);
        // A double click opens the edit dialog, and the change-address button shows the address
        // fields.
        Act(() => RowOf(page, "Northwind").DoubleClick());
        Click(page, ".e-edit-dialog button", "DispatchDocumentList_ChangeAddressButton");
        Act(() => Field(page, "DispatchDocumentList_City").Change("Novi Sad"));
        Act(() => Field(page, "DispatchDocumentList_Street").Change("Zmaj Jovina"));
        Act(() => Field(page, "DispatchDocumentList_StreetNumber").Change("4"));
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        page.WaitForAssertion(() => Assert.Contains("Zmaj Jovina", RowOf(page, "Northwind").TextContent), Wait);
        var shipment = Row("DispatchDocument", 201);
        // Zip and Pak are stored as "21000" and "210101" although the test typed only city, street
        // and number.
        Assert.Equal(("4", "21000", "210101"), (shipment["StreetNumber"]!.ToString(), shipment["Zip"]!.ToString(), shipment["Pak"]!.ToString()));

        Act(() => RowOf(page, "Northwind").QuerySelector("a[title=DispatchDocument_PrintLabel]")!.Click());
        // Printing waits for the modal's "Uredu" button before anything is sent to the printer.
        Click(page, ".modal.show button", "Uredu");
        page.WaitForAssertion(() => Assert.Single(JSInterop.Invocations["ZebraPrinter.writeToSelectedPrinter"]), Wait);
        // Argument 0 is the ZPL text, where the street and number appear upper-cased.
        var zpl = (string)JSInterop.Invocations["ZebraPrinter.writeToSelectedPrinter"].Single().Arguments[0]!;
        Assert.Contains("^FDEP000000101^FS", zpl);
        Assert.Contains("^FDZMAJ JOVINA 4^FS", zpl);
        Assert.Equal(3, Row("DispatchDocument", 201)["PrintState"]!.GetValue<int>());
    }

    [Fact]
    public void ARejectedShipmentSaveKeepsTheDialogOpenAndShowsTheReason()
    {
        var page = Shipments(Td1);
        Act(() => RowOf(page, "Northwind").DoubleClick());
        Click(page, ".e-edit-dialog button", "DispatchDocumentList_ChangeAddressButton");
        Act(() => Field(page, "DispatchDocumentList_City").Change("Novi Sad"));
        Act(() => Field(page, "DispatchDocumentList_Street").Change("Nepoznata"));
        Act(() => Field(page, "DispatchDocumentList_StreetNumber").Change("7"));
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());

        // A rejected save shows the reason in a danger toast, leaves the dialog open, and keeps
        // the stored street unchanged.
        page.WaitForAssertion(() => Assert.Contains("The street 'Nepoznata' is not known in 'Novi Sad'.", page.Find(".e-toast-danger").TextContent), Wait);
        Assert.NotEmpty(page.FindAll(".e-edit-dialog"));
        Assert.Equal("Bulevar oslobođenja", Row("DispatchDocument", 201)["Street"]!.ToString());
    }

    [Fact]
    public void MovingShipmentsWaitsForBothTheDateAndTheCourier()
    {
        var page = Shipments(Td1);
        Act(() => RowOf(page, "Demo Trade").QuerySelector("input[type=checkbox]")!.Change(true));
        Click(page, ".e-toolbar button", "BTN_ChangeTransportDocument");
        // Re-finds the button on each call because a re-render replaces the elements.
        IElement Move() => page.FindAll(".modal.show button").First(b => b.TextContent.Contains("BTN_CHANGE"));
        // The move button stays disabled with only the date set and enables once a courier is also
        // chosen.
        page.WaitForAssertion(() => Assert.True(Move().HasAttribute("disabled")), Wait);
        Act(() => page.Find(".modal.show input[type=date]").Change("2026-12-16"));
        Assert.True(Move().HasAttribute("disabled"));
        // The select is changed by the option's value, looked up from its visible text.
        var courier = page.FindAll(".modal.show select option").First(o => o.TextContent == "City Courier").GetAttribute("value");
        Act(() => page.Find(".modal.show select").Change(courier));
        Assert.False(Move().HasAttribute("disabled"));

        Act(() => Move().Click());
        page.WaitForAssertion(() => Assert.DoesNotContain("Demo Trade", page.Find("tbody").TextContent), Wait);
        lock (Store.Sync)
        {
            // The target transport document is found through shipment 202's new
            // TransportDocumentUid. Its date is stored with a midnight time.
            var target = Store["TransportDocument"].Single(t => t["Uid"]!.ToString() == Row("DispatchDocument", 202)["TransportDocumentUid"]!.ToString());
            Assert.Equal(("2026-12-16T00:00:00", "City Courier"), (target["Date"]!.ToString(), target["DeliveryCompanyName"]!.ToString()));
        }
    }

    [Fact]
    public void ASpecialShipmentCanBeAddedOnlyWhileTheTransportDocumentIsOpenOrAwaitingProcessing()
    {
        // Add on Td3 opens no dialog, so the assertion comes straight after the click without
        // waiting.
        var accepted = Shipments(Td3);
        Click(accepted, ".e-toolbar button", "Add");
        Assert.Empty(accepted.FindAll(".e-edit-dialog"));

        var open = Shipments(Td1);
        Click(open, ".e-toolbar button", "Add");
        open.WaitForAssertion(() => Assert.Contains("DispatchDocumentList_Client", open.Find(".e-edit-dialog").TextContent), Wait);
    }

    [Fact]
    public void AShipmentsInvoicesAreDroppedAndTheEmptyShipmentReturnsToTheList()
    {
        // Opens the invoices of shipment 208 under Td5; two invoices start linked to it.
        var page = (IRenderedComponent<IComponent>)Render<DocumentInvoice>(p => p.Add(d => d.TransportDocumentUid, Td5)
            .Add(d => d.DocumentUid, Guid.Parse("12000000-0000-4000-8000-000000000208")).Add(d => d.TransportDocumentName, "TD-2026-005"));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(Rows).Count), Wait);

        Act(() => RowOf(page, "F-2026-109").QuerySelector("input[type=checkbox]")!.Change(true));
        Click(page, ".e-toolbar button", "BTN_DropDocumentInvoice");
        page.WaitForAssertion(() => Assert.Single(page.FindAll(Rows)), Wait);
        // Dropping F-2026-109 unlinks invoice 309 and lowers the shipment total to 1900.
        Assert.Null(Row("document", 309)["DispatchDocumentUid"]);
        Assert.Equal(1900m, Row("DispatchDocument", 208)["Total"]!.GetValue<decimal>());

        // Dropping the last invoice leaves the shipment empty, and the page navigates back to
        // Td5's shipment list; the wait is on the URI because no markup changes.
        Act(() => RowOf(page, "F-2026-110").QuerySelector("input[type=checkbox]")!.Change(true));
        Click(page, ".e-toolbar button", "BTN_DropDocumentInvoice");
        var navigation = Services.GetRequiredService<NavigationManager>();
        Eventually(() => Assert.EndsWith("/DispatchDocumentList/" + Td5, navigation.Uri));
    }

    [Fact]
    public void AnInvoiceIsRelatedToAnOpenTransportDocumentAndJoinsItsShipments()
    {
        var page = (IRenderedComponent<IComponent>)Render<DocumentDispatchRelation>();
        page.WaitForAssertion(() => Assert.Equal(5, page.FindAll(Rows).Count), Wait);
        // Waits until F-2026-111's select lists TD-2026-005 before picking that option's value.
        page.WaitForAssertion(() => Assert.Contains("TD-2026-005", RowOf(page, "F-2026-111").QuerySelector("select")!.TextContent), Wait);
        var td5 = RowOf(page, "F-2026-111").QuerySelectorAll("option").First(o => o.TextContent == "TD-2026-005").GetAttribute("value");
        Act(() => RowOf(page, "F-2026-111").QuerySelector("select")!.Change(td5));
        // The choice is confirmed in a modal with the "Dodeli" button, after which the page
        // returns to the relation list.
        Click(page, ".modal.show button", "Dodeli");

        var navigation = Services.GetRequiredService<NavigationManager>();
        Eventually(() => Assert.EndsWith("/DocumentDispatchRelationList", navigation.Uri));
        JsonObject shipment;
        lock (Store.Sync)
        {
            var relation = Assert.Single(Store["documentrelation"]);
            Assert.Equal((Td5.ToString(), "12000000-0000-4000-8000-000000000311"), (relation["master_document_uid"]!.ToString(), relation["child_document_uid"]!.ToString()));
            shipment = Store["DispatchDocument"].Single(d => d["Uid"]!.ToString() == Store["document"].Single(i => i["Uid"]!.ToString().EndsWith("311"))["DispatchDocumentUid"]!.ToString());
        }
        // The invoice's shipment now belongs to Td5 and carries the invoice name as
        // ChildReference.
        Assert.Equal((Td5.ToString(), "F-2026-111"), (shipment["TransportDocumentUid"]!.ToString(), shipment["ChildReference"]!.ToString()));
    }
}
