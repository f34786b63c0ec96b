/*
 * Covers the import pages, clients' loyalty points and sales-list editing. Tests build .xlsx files
 * in memory, upload them through the page's InputFile, and then check the Store and the rendered
 * grids. Sheet writes the given rows from cell A1 and returns the saved bytes, Upload hands them
 * to the page, and Rows with Has reads matching store rows under Store.Sync. Workbooks the page
 * passes to downloadFile are opened again with ClosedXML so that exported values can be compared.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The imports, the clients' loyalty points, and the sales lists with their items.</summary>
public class ImportsTests : AppTestContext
{
    /// <summary>
    /// Uid of the seeded list shown as "Spring sale", used to check that its items and then the
    /// list itself are removed.
    /// </summary>
    private const string SpringSale = "16000000-0000-4000-8000-000000000201";
    /// <summary>
    /// Uid of the client whose loyalty points are exported and then overwritten by the import.
    /// </summary>
    private const string Northwind = "22222222-2222-4222-8222-222222222222";

    /// <summary>
    /// Each inner array is one row written from column A. ClosedXML indexes rows and cells from 1,
    /// hence the +1. FromObject keeps numbers numeric, so 999 is written as a number cell.
    /// </summary>
    private static byte[] Sheet(params object[][] rows)
    {
        using var book = new XLWorkbook();
        var sheet = book.Worksheets.Add("Sheet1");
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++) sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
        using var stream = new MemoryStream();
        // The workbook is saved into the stream and the bytes are copied out before both are
        // disposed.
        book.SaveAs(stream);
        return stream.ToArray();
    }

    private static void Upload(IRenderedComponent<IComponent> page, byte[] content, string name) =>
        page.FindComponents<InputFile>().Last().UploadFiles(InputFileContent.CreateFromBinary(content, name));

    /// <summary>
    /// Matches are copied into a list inside the lock, so the caller never enumerates the store's
    /// collection while the app may be changing it.
    /// </summary>
    private List<JsonObject> Rows(string set, Func<JsonObject, bool> where) { lock (Store.Sync) return Store[set].Where(where).ToList(); }

    /// <summary>
    /// Compares the ToString text, so Guid or numeric properties match their text form; a missing
    /// property gives null and never matches.
    /// </summary>
    private static Func<JsonObject, bool> Has(string property, string value) => r => r[property]?.ToString() == value;

    [Fact]
    public void ImportedSalesItemsJoinTheSalesItems()
    {
        var page = (IRenderedComponent<IComponent>)Render<ImportSalesItems>();
        // One identifier in the file is new and one is for an existing item; both rows set a name.
        Upload(page, Sheet(["Identifier", "Name", "GroupName"], ["SKU-900", "Lemonade 1L", "Juices"], ["SKU-100", "Orange Juice 1.5L", "Juices"]), "items.xlsx");

        page.WaitForAssertion(() => Assert.Contains("Notification_File_Uploaded", page.Markup), Wait);
        // Each identifier ends up as exactly one model row carrying the file's name, and the new
        // item also appears in the salesitem set.
        Assert.Equal("Lemonade 1L", Assert.Single(Rows("salesitemmodels", Has("Identifier", "SKU-900")))["Name"]!.ToString());
        Assert.Single(Rows("salesitem", Has("name", "Lemonade 1L")));
        Assert.Equal("Orange Juice 1.5L", Assert.Single(Rows("salesitemmodels", Has("Identifier", "SKU-100")))["Name"]!.ToString());
    }

    [Fact]
    public void AFileOfAnotherExtensionOrWithoutItsRequiredColumnIsRefused()
    {
        // The user count is taken before any upload, so the final check proves that neither
        // refused file added users.
        var users = Rows("clientusers", _ => true).Count;
        var accounts = (IRenderedComponent<IComponent>)Render<Pages.Config.ImportNewAccountsPage>();
        // The bytes are a valid workbook, but the .txt name is refused by its extension alone.
        Upload(accounts, Sheet(["UserEmail"], ["new@northwind.example"]), "accounts.txt");
        accounts.WaitForAssertion(() => Assert.Contains("File type is not allowed", accounts.Markup), Wait);

        // A correct extension without a UserEmail column still fails the upload.
        Upload(accounts, Sheet(["UserName"], ["no.mail"]), "accounts.xlsx");
        accounts.WaitForAssertion(() => Assert.Contains("File failed to upload", accounts.Markup), Wait);
        Assert.Equal(users, Rows("clientusers", _ => true).Count);
        Assert.DoesNotContain("Notification_File_Uploaded", accounts.Markup);
    }

    [Fact]
    public void LoyaltyPointsAreExportedAndAnImportChangesThem()
    {
        var page = (IRenderedComponent<IComponent>)Render<LoyaltyPoints>();
        // Waits for the call-th downloadFile invocation, decodes its base64 workbook from argument
        // 0 and returns column C of the row whose column A holds the client's uid.
        decimal Exported(int call)
        {
            page.WaitForAssertion(() => Assert.Equal(call, JSInterop.Invocations["downloadFile"].Count), Wait);
            using var book = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)JSInterop.Invocations["downloadFile"][call - 1].Arguments[0])));
            return book.Worksheet(1).RowsUsed().Single(r => r.Cell(1).GetString() == Northwind).Cell(3).GetValue<decimal>();
        }

        Act(() => page.FindAll("div.btn").Single(b => b.TextContent == "Export").Click());
        // The seeded balance is 340.
        Assert.Equal(340, Exported(1));

        Act(() => page.FindAll("div.btn").Single(b => b.TextContent == "Import").Click());
        // The import file sets the client's points by Uid.
        Upload(page, Sheet(["Uid", "LoyaltyClientPoints"], [Northwind, 999]), "points.xlsx");
        page.WaitForAssertion(() => Assert.Contains("Notification_File_Uploaded", page.Markup), Wait);

        Act(() => page.FindAll("div.btn").Single(b => b.TextContent == "Export").Click());
        // The second export, read from the second download, shows the imported value.
        Assert.Equal(999, Exported(2));
    }

    [Fact]
    public void ASalesListIsCreatedGivenItemsByHandAndByImportEmptiedAndDeleted()
    {
        var page = (IRenderedComponent<IComponent>)Render<DocumentWidgets>();
        // Three sales lists are seeded.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#SalesListListGrid tbody tr.e-row").Count), Wait);
        Act(() => page.FindAll(".e-toolbar button").Single(b => b.TextContent == "Add").Click());
        Act(() => page.Find(".e-edit-dialog input.e-textbox").Change("Summer list"));
        Act(() => page.Find(".e-edit-dialog input.e-combobox").Change("Recommended"));
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        // The grid's cell texts run together without separators, so the new row reads as the name,
        // then 0, then the chosen type.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("#SalesListListGrid tbody tr.e-row"), r => r.TextContent.Contains("Summer list0Recommended")), Wait);
        // The new list's uid is read from the store so that its items can be checked through a
        // separate render later.
        var list = Assert.Single(Rows("GetSalesList", Has("Name", "Summer list")))["Uid"]!.GetValue<Guid>();

        Act(() => page.FindAll("#SalesListListGrid tbody tr.e-row").Single(r => r.TextContent.Contains("Summer list")).Click());
        // The #step01 select chooses the action; ChangeSalesItems brings up the picker grid, which
        // shows eight items.
        Act(() => page.Find("#step01").Change("ChangeSalesItems"));
        page.WaitForAssertion(() => Assert.Equal(8, page.FindAll("#SalesItemsPickerGrid tbody tr.e-row").Count), Wait);
        // Returns the first cell of each row in the chosen-items grid, which holds the item
        // identifier.
        string[] Picked() => page.FindAll("#SalesItemsGrid tbody tr.e-row").Select(r => r.Children[0].TextContent).ToArray();
        void Pick(string name) => Act(() => page.FindAll("#SalesItemsPickerGrid tbody tr.e-row").Single(r => r.TextContent.Contains(name))
            .QuerySelector("input[type=checkbox]")!.Change(true));

        Pick("Mineral Water");
        Pick("Dish Soap");
        Act(() => page.FindAll("button").Single(b => b.TextContent == "BTN_ADD").Click());
        page.WaitForAssertion(() => Assert.Equal(["SKU-102", "SKU-104"], Picked()), Wait);
        // Ticking an item again and pressing Remove takes it out of the chosen items.
        Pick("Dish Soap");
        Act(() => page.FindAll("button").Single(b => b.TextContent == "BTN_REMOVE").Click());
        page.WaitForAssertion(() => Assert.Equal(["SKU-102"], Picked()), Wait);

        // The file holds one more identifier along with SKU-999; after the upload the page
        // navigates to the sales-lists address.
        Upload(page, Sheet(["Identifier"], ["SKU-105"], ["SKU-999"]), "list.xlsx");
        page.WaitForAssertion(() => Assert.EndsWith("/SalesLists", Services.GetRequiredService<NavigationManager>().Uri), Wait);
        // A separate SalesListItems render shows what was stored: SKU-105 joined SKU-102, and
        // SKU-999 is not listed.
        var host = Render<SalesListItems>(p => p.Add(h => h.SalesListUid, list).Add(h => h.Name, "Summer list"));
        host.WaitForAssertion(() => Assert.Equal(["SKU-102", "SKU-105"], host.FindAll("#SalesItemsGrid tbody tr.e-row").Select(r => r.Children[0].TextContent)), Wait);

        Act(() => page.FindAll("#SalesListListGrid tbody tr.e-row").Single(r => r.TextContent.Contains("Spring sale")).Click());
        Act(() => page.Find("#step01").Change("Empty"));
        // Several buttons carry this text; only the one whose card is not hidden belongs to the
        // chosen step.
        Act(() => page.FindAll("button").Single(b => b.TextContent == "DocumentWidgets_btnChange" && !b.Closest(".card")!.HasAttribute("hidden")).Click());
        // The Empty step removes every item of the seeded list from the store.
        Eventually(() => Assert.Empty(Rows("SalesListItems", Has("SalesListUid", SpringSale))));
        Act(() => page.Find("#step01").Change("Delete"));
        Act(() => page.FindAll("button").Single(b => b.TextContent == "DocumentWidgets_btnSubmit").Click());
        // Delete then removes the list row itself.
        Eventually(() => Assert.Empty(Rows("GetSalesList", Has("Uid", SpringSale))));
    }

    [Fact]
    public void ASalesListWithAnEmptyNameIsRefused()
    {
        var page = (IRenderedComponent<IComponent>)Render<DocumentWidgets>();
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#SalesListListGrid tbody tr.e-row").Count), Wait);
        Act(() => page.FindAll(".e-toolbar button").Single(b => b.TextContent == "Add").Click());
        // Only the type is set; the name stays empty.
        Act(() => page.Find(".e-edit-dialog input.e-combobox").Change("Featured"));
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        page.WaitForAssertion(() => Assert.Contains("The Name field is required.", page.Find(".e-edit-dialog").TextContent), Wait);
        // The store still holds just the three seeded lists, so the refused row was never saved.
        Assert.Equal(3, Rows("GetSalesList", _ => true).Count);
    }
}
