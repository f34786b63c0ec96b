/*
 * Exercises the seller-visit reports and the task list. Tests set a date range and a salesperson,
 * press the show button, and compare the rendered tables and exported workbooks with the seeded
 * visits and tasks. Every interaction goes through Fire, which finds the element and raises its
 * event in one dispatcher step; Click, Change, Dates and Choose are built on it. Downloaded picks
 * the downloadFile call for a file name and returns each row's cells from column A to the last
 * used one. The task tests also read the Store under Store.Sync.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages.ProjectManagment;
using B2BAdmin50.Pages.Reports.SellerVisits;
using Bunit;
using ClosedXML.Excel;
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The seller-visit reports (reviews, by scenario, by user) over the seeded visits, and the task list.</summary>
public class SellerVisitsTests : AppTestContext
{
    private const string Petar = "Petar Jovanović";

    /// <summary>Finds the element and fires its event in one step on the renderer's dispatcher, so that an API answer
    /// cannot re-render the page in between; returns once the handler has finished.</summary>
    private static void Fire(IRenderedComponent<IComponent> page, Func<IElement> find, Func<IElement, Task> fire)
        => page.InvokeAsync(() => fire(find())).GetAwaiter().GetResult();

    /// <summary>
    /// MouseEventArgs is enough for these handlers; the element is located inside the same
    /// dispatcher call.
    /// </summary>
    private static void Click(IRenderedComponent<IComponent> page, Func<IElement> find) => Fire(page, find, e => e.ClickAsync(new MouseEventArgs()));

    private static void Change(IRenderedComponent<IComponent> page, Func<IElement> find, string value)
        => Fire(page, find, e => e.ChangeAsync(new ChangeEventArgs { Value = value }));

    /// <summary>
    /// A null bound leaves that input untouched, which the validation theory uses to omit the end
    /// date. The first date input is the start and the second the end; values are sent as
    /// yyyy-MM-dd, the form an HTML date input's value takes.
    /// </summary>
    private static void Dates(IRenderedComponent<IComponent> page, string from, string to)
    {
        if (from != null) Change(page, () => page.FindAll("input[type=date]")[0], SeedDay(from).ToString("yyyy-MM-dd"));
        if (to != null) Change(page, () => page.FindAll("input[type=date]")[1], SeedDay(to).ToString("yyyy-MM-dd"));
    }

    private static void Click(IRenderedComponent<IComponent> page, string button)
        => Click(page, () => page.FindAll("div.btn").Single(b => b.TextContent == button));

    /// <summary>Chooses an option of the n-th dropdown once the API has filled it.</summary>
    private static void Choose(IRenderedComponent<IComponent> page, string selects, int index, string option)
    {
        // Waits first because the options arrive from an API call. The change then sends the
        // option's value attribute, not its visible text.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(selects)[index].QuerySelectorAll("option"), o => o.TextContent == option), Wait);
        Change(page, () => page.FindAll(selects)[index], page.FindAll(selects)[index].QuerySelectorAll("option").Single(o => o.TextContent == option).GetAttribute("value"));
    }

    /// <summary>The cells of the .xlsx that the page handed to downloadFile under that name, row by row.</summary>
    private List<string[]> Downloaded(IRenderedComponent<IComponent> page, string fileName)
    {
        // Argument 2 of downloadFile is the file name and argument 0 the base64 workbook.
        page.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["downloadFile"], i => (string)i.Arguments[2] == fileName), Wait);
        // Single expects exactly one download under that name during the test.
        var file = JSInterop.Invocations["downloadFile"].Single(i => (string)i.Arguments[2] == fileName);
        using var book = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)file.Arguments[0])));
        // Cells(1, last) includes blank cells up to the last used one, so every column keeps its
        // index: a row with A and C filled gives three strings, the middle one empty. That is why
        // r[5] always means column F.
        return book.Worksheet(1).RowsUsed().Select(r => r.Cells(1, r.LastCellUsed().Address.ColumnNumber).Select(c => c.GetString()).ToArray()).ToList();
    }

    [Fact]
    public void SellerReviewsCountEachSellersVisitsOfTheRangeShowTheirReviewsAndExportThem()
    {
        var page = Render<SellerReviews>();
        Dates(page, "2026-11-16", "2026-11-20");
        Click(page, "BTN_SHOW");

        // Three sellers have visits in the chosen range.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#table-marketing-campaigns tbody tr").Count), Wait);
        // Each row becomes its trimmed cell texts; the comparison below skips the cell at index 3.
        var rows = page.FindAll("#table-marketing-campaigns tbody tr").Select(r => r.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray());
        // name, planned, done, orders
        Assert.Equal(["Jelena Petrović|1|1|0", "Marko Nikolić|2|1|1", "Petar Jovanović|3|3|2"], rows.Select(c => string.Join("|", c[0], c[1], c[2], c[4])));

        // Clicking a seller's row shows that seller's visit reviews below the table.
        Click(page, () => page.FindAll("#table-marketing-campaigns tbody tr").Single(r => r.TextContent.Contains(Petar)));
        page.WaitForAssertion(() => Assert.Contains("Unplanned stop at Demo Trade: urgent restock order.", page.Markup), Wait);
        Assert.Contains("Rezime dana nije unet", page.Markup);

        Click(page, "Export");
        var sheet = Downloaded(page, "ExcelFile_SellerReviews.xlsx");
        // The export holds eight used rows.
        Assert.Equal(8, sheet.Count);
        // Column C holds the review text next to the seller's name in column A.
        Assert.Contains(sheet, r => r[0] == "Marko Nikolić" && r[2] == "New price list presented.");
    }

    [Fact]
    public void ByScenarioShowsTheSalespersonsAnsweredVisitsAndExportsTheAnswers()
    {
        var page = Render<ByScenario>();
        Dates(page, "2026-11-16", "2026-11-30");
        // The salesperson is chosen in the first dropdown once its options have loaded.
        Choose(page, "select.e-dropdownlist", 0, Petar);
        Click(page, "BTN_SHOW");

        // Two answered visits of the salesperson fall in the range, and each shows its note and
        // one image.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".object-name").Count), Wait);
        Assert.Equal(["Winter promotion agreed with the buyer.", "Urgent restock of the best sellers."], page.FindAll(".visit-data-memo").Select(m => m.TextContent));
        Assert.Equal(2, page.FindAll("img.visit-img").Count);
        // Only checked boxes count. Each box's label is its next sibling, and the order follows
        // the markup across both visits.
        Assert.Equal(["Alfa", "Gama", "Beta"], page.FindAll("input[type=checkbox]").Where(c => c.HasAttribute("checked")).Select(c => c.NextElementSibling.TextContent));

        Click(page, "Export");
        var sheet = Downloaded(page, "ExcelFile_ByScenarioVisit.xlsx");
        Assert.Equal(6, sheet.Count);
        // Column G holds a question and column H that question's checked answers joined by ", ".
        Assert.Contains(sheet, r => r[6] == "Konkurencija na polici" && r[7] == "Alfa, Gama");
    }

    [Fact]
    public void ByUserShowsTheSalespersonsVisitsPerDayTheirQuestionnaireAndExportsThem()
    {
        var page = Render<ByUser>();
        Dates(page, "2026-11-16", "2026-11-20");
        Choose(page, "select.e-dropdownlist", 0, Petar);
        Click(page, "BTN_SHOW");

        // The salesperson's visits fill four day cards.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(".card.marketing-campaigns").Count), Wait);
        Assert.Equal(4, page.FindAll("tr.enter-to-scenario-review").Count);
        // Among the four visit rows, one is marked as not done and one as not scheduled.
        Assert.Single(page.FindAll("tr.not-done"));
        Assert.Single(page.FindAll("tr.not-scheduled"));
        // The summary card is found by its caption text, and its h3 shows the visit total.
        Assert.Equal("4", page.FindAll(".card-body").Single(c => c.QuerySelector(".line-ellipsis")?.TextContent == "Ukupno poseta").QuerySelector("h3")!.TextContent);

        // The visit row is picked by its time; clicking it shows that visit's answers.
        Click(page, () => page.FindAll("tr.enter-to-scenario-review").Single(r => r.TextContent.Contains("09:40")));
        page.WaitForAssertion(() => Assert.Contains("Winter promotion agreed with the buyer.", page.Markup), Wait);

        Click(page, "Export");
        var sheet = Downloaded(page, "ExcelFile_DocumentAnswerClient.xlsx");
        Assert.Equal(5, sheet.Count);
        // Column F holds a visit uid; two of the exported rows belong to the two visits named
        // here.
        Assert.Equal(2, sheet.Count(r => r[5] == "19000000-0000-4000-8000-000000000001" || r[5] == "19000000-0000-4000-8000-000000000004"));
    }

    [Theory]
    [InlineData(typeof(SellerReviews), "2026-11-16", null, "VALIDATION_DATETIME_NONULL")]
    [InlineData(typeof(SellerReviews), "2026-12-10", "2026-12-01", "VALIDATION_DATETIME_GREATER")]
    [InlineData(typeof(ByScenario), "2026-11-16", "2026-12-01", "VALIDATION_DATETIME_OUTOFRANGE")]
    [InlineData(typeof(ByScenario), "2026-11-16", "2026-11-30", "VALIDATION_FIELD_GENERIC_NONULL")]
    [InlineData(typeof(ByUser), "2026-11-01", "2026-12-31", "VALIDATION_FIELD_GENERIC_NONULL")]
    public void ReportsRefuseMissingReversedOrTooLongDatesAndAMissingSalesperson(Type report, string from, string to, string message)
    {
        // The report type is a test parameter, so it is rendered through a RenderTreeBuilder
        // instead of the generic Render.
        var page = Render(b => { b.OpenComponent(0, report); b.CloseComponent(); });
        Dates(page, from, to);
        Click(page, "BTN_SHOW");

        page.WaitForAssertion(() => Assert.Contains(message, page.Markup), Wait);
        // No summary card renders when validation stops the report.
        Assert.Empty(page.FindAll(".card-body"));
    }

    /// <summary>
    /// Titles are trimmed because the markup pads them with whitespace.
    /// </summary>
    private static List<string> Titles(IRenderedComponent<IComponent> page) => page.FindAll("#TaskListGrid .todo-title").Select(t => t.TextContent.Trim()).ToList();

    /// <summary>
    /// Tasks are matched by their data-name attribute, which holds the subject alone, while the
    /// displayed title may add more text.
    /// </summary>
    private static IElement TaskItem(IRenderedComponent<IComponent> page, string subject) =>
        page.FindAll("#TaskListGrid .todo-item").Single(t => t.GetAttribute("data-name") == subject);

    /// <summary>
    /// Single throws if no stored task or more than one has the subject.
    /// </summary>
    private JsonObject StoredTask(string subject) { lock (Store.Sync) return Store["tasks"].Single(t => (string)t["subject"] == subject); }

    [Fact]
    public void TasksAreCreatedEditedDoneAndDeletedAndAnEmptyNameIsRefused()
    {
        var page = Render<TaskList>();
        page.WaitForAssertion(() => Assert.Equal(4, Titles(page).Count), Wait);

        Click(page, () => page.Find(".add-task-btn"));
        // Submitting the empty form shows the required message, and the store stays at four tasks.
        Fire(page, () => page.Find(".todo-new-task-sidebar form"), e => e.SubmitAsync(new EventArgs()));
        page.WaitForAssertion(() => Assert.Equal("The TaskName field is required.", page.Find(".validation-message").TextContent), Wait);
        lock (Store.Sync) Assert.Equal(4, Store["tasks"].Count);

        Change(page, () => page.Find("input.task-title"), "Call about the catalogue");
        // The second select of the sidebar form holds the salesperson; the saved task stores that
        // person's uid.
        Choose(page, ".todo-new-task-sidebar select", 1, "Jelena Petrović");
        Fire(page, () => page.Find(".todo-new-task-sidebar form"), e => e.SubmitAsync(new EventArgs()));
        page.WaitForAssertion(() => Assert.Contains("Call about the catalogue", Titles(page)), Wait);
        Assert.Equal("5a1e5000-0000-4000-8000-000000000003", (string)StoredTask("Call about the catalogue")["CommercialistUid"]);

        // Clicking a task's avatar loads it into the sidebar form, with its subject in the title
        // input.
        Click(page, () => TaskItem(page, "Winter promotion offer").QuerySelector(".avatar"));
        page.WaitForAssertion(() => Assert.Equal("Winter promotion offer", page.Find("input.task-title").GetAttribute("value")), Wait);
        Change(page, () => page.Find("input.task-title"), "Winter promotion offer, second round");
        Fire(page, () => page.Find(".todo-new-task-sidebar form"), e => e.SubmitAsync(new EventArgs()));
        // The shown title adds the task's client name after the subject.
        page.WaitForAssertion(() => Assert.Contains("Winter promotion offer, second round Demo Trade d.o.o.", Titles(page)), Wait);
        // Changing the title keeps the task's stored section text.
        Assert.Equal("Prepare the offer for the winter promotion.", (string)StoredTask("Winter promotion offer, second round")["TaskSections"]![0]!["text"]);

        Click(page, () => TaskItem(page, "Call about the catalogue").QuerySelector("input.checkbox-input"));
        // Ticking a task's checkbox stores work_state 1.
        page.WaitForAssertion(() => Assert.Equal(1, (int)StoredTask("Call about the catalogue")["work_state"]), Wait);
        Click(page, () => TaskItem(page, "Visit new shops").QuerySelector(".todo-item-delete"));
        // Delete keeps the task in the store with work_state 9, and its item then renders without
        // a delete button.
        page.WaitForAssertion(() => Assert.Null(TaskItem(page, "Visit new shops").QuerySelector(".todo-item-delete")), Wait);
        Assert.Equal(9, (int)StoredTask("Visit new shops")["work_state"]);
    }

    [Fact]
    public void TaskStatusFilterShowsTheTasksOfThatStatus()
    {
        var page = Render<TaskList>();
        page.WaitForAssertion(() => Assert.Equal(4, Titles(page).Count), Wait);

        // The status list items are matched by their text, so only the task stored as completed
        // remains.
        Click(page, () => page.FindAll(".list-group-item").Single(i => i.TextContent.Trim() == "TaskList_Completed"));
        page.WaitForAssertion(() => Assert.Equal(["Stock check Northwind Market"], Titles(page)), Wait);
        Click(page, () => page.FindAll(".list-group-item").Single(i => i.TextContent.Trim() == "TaskList_All"));
        page.WaitForAssertion(() => Assert.Equal(4, Titles(page).Count), Wait);
    }
}
