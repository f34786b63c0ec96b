using System.Net;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.QueryBuilder;
using Syncfusion.XlsIO;
using Xunit;

namespace B2BAdmin50.Tests;

[CollectionDefinition(nameof(LibraryStandInTests), DisableParallelization = true)]
public class LibraryStandInCollection { }

/// <summary>
/// The plain rendering and events of the Syncfusion stand-in (stubs/Libraries). Run on their own, so
/// that they take no time from the shell tests that wait for the in-process API.
/// </summary>
[Collection(nameof(LibraryStandInTests))]
public class LibraryStandInTests : BunitContext
{
    public class Row
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
    }

    private static readonly List<Row> Rows = new()
    {
        new() { Id = 1, Name = "Alpha", Active = true },
        new() { Id = 2, Name = "Beta" },
        new() { Id = 3, Name = "Gamma", Active = true },
    };

    private static void Column(RenderTreeBuilder b, string field, string header, RenderFragment<object> template = null)
    {
        b.OpenComponent<GridColumn>(0);
        b.AddAttribute(1, "Field", field);
        b.AddAttribute(2, "HeaderText", header);
        if (template != null) b.AddAttribute(3, "Template", template);
        b.CloseComponent();
    }

    public LibraryStandInTests() => JSInterop.Mode = JSRuntimeMode.Loose;

    [Fact]
    public void GridShowsHeadersRowsTemplatesPagesAndRaisesSelectionAndToolbarClicks()
    {
        Row selected = null;
        string clicked = null;
        var grid = Render<SfGrid<Row>>(p => p
            .Add(g => g.ID, "Grid")
            .Add(g => g.DataSource, Rows)
            .Add(g => g.AllowPaging, true)
            .Add(g => g.Toolbar, new List<string> { "ExcelExport" })
            .Add(g => g.ChildContent, b =>
            {
                b.OpenComponent<GridPageSettings>(0);
                b.AddAttribute(1, "PageSize", 2);
                b.CloseComponent();
                b.OpenComponent<GridEvents<Row>>(2);
                b.AddAttribute(3, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Row>>(this, a => selected = a.Data));
                b.AddAttribute(4, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, a => clicked = a.Item.Id));
                b.CloseComponent();
                b.OpenComponent<GridColumns>(5);
                b.AddAttribute(6, "ChildContent", (RenderFragment)(c =>
                {
                    Column(c, "Id", "Number");
                    Column(c, "Name", "Name", row => t => t.AddContent(0, "<" + ((Row)row).Name + ">"));
                }));
                b.CloseComponent();
            }));

        grid.WaitForAssertion(() => Assert.Equal(new[] { "Number", "Name" }, grid.FindAll("thead th").Select(h => h.TextContent.Trim())));
        Assert.Equal(2, grid.FindAll("tbody tr").Count);
        Assert.Contains("<Alpha>", grid.Find("tbody").TextContent);

        grid.Find(".e-next").Click();
        grid.WaitForAssertion(() => Assert.Single(grid.FindAll("tbody tr")));
        Assert.Contains("<Gamma>", grid.Find("tbody").TextContent);

        grid.Find("tbody tr").Click();
        Assert.Equal("Gamma", selected?.Name);
        Assert.Equal("Gamma", grid.Instance.SelectedRecords.Single().Name);
        Assert.Equal(3, grid.Instance.TotalItemCount);

        grid.Find(".e-tbar-btn").Click();
        Assert.Equal("Grid_excelexport", clicked);
    }

    [Fact]
    public void GridAddsEditsAndDeletesRowsOfItsDataSourceAndRaisesActionComplete()
    {
        var rows = Rows.Select(r => new Row { Id = r.Id, Name = r.Name, Active = r.Active }).ToList();
        var completed = new List<string>();
        var grid = Render<SfGrid<Row>>(p => p
            .Add(g => g.ID, "Grid")
            .Add(g => g.DataSource, rows)
            .Add(g => g.Toolbar, new List<string> { "Add", "Edit", "Delete", "Update", "Cancel" })
            .Add(g => g.ChildContent, b =>
            {
                b.OpenComponent<GridEditSettings>(0);
                b.AddAttribute(1, "AllowAdding", true);
                b.AddAttribute(2, "AllowEditing", true);
                b.AddAttribute(3, "AllowDeleting", true);
                b.AddAttribute(4, "ShowDeleteConfirmDialog", true);
                b.CloseComponent();
                b.OpenComponent<GridEvents<Row>>(5);
                b.AddAttribute(6, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Row>>(this, a => completed.Add(a.RequestType + ":" + a.Action)));
                b.CloseComponent();
                b.OpenComponent<GridColumns>(7);
                b.AddAttribute(8, "ChildContent", (RenderFragment)(c =>
                {
                    c.OpenComponent<GridColumn>(0);
                    c.AddAttribute(1, "Field", "Id");
                    c.AddAttribute(2, "IsPrimaryKey", true);
                    c.CloseComponent();
                    Column(c, "Name", "Name");
                }));
                b.CloseComponent();
            }));
        grid.WaitForAssertion(() => Assert.Equal(3, grid.FindAll("tbody tr.e-row").Count));

        grid.Find(".grid_add").Click();
        grid.Find("tr.e-editedrow input[name=Id]").Change("4");
        grid.Find("tr.e-editedrow input[name=Name]").Change("Delta");
        grid.Find(".grid_update").Click();
        Assert.Equal("Delta", rows[3].Name);

        grid.FindAll("tbody tr.e-row")[0].Click();
        grid.Find(".grid_edit").Click();
        grid.Find("tr.e-editedrow input[name=Name]").Change("Alef");
        grid.Find(".grid_update").Click();
        Assert.Equal("Alef", rows[0].Name);

        grid.FindAll("tbody tr.e-row")[1].Click();
        grid.Find(".grid_delete").Click();
        grid.Find(".e-confirm button").Click();
        Assert.Equal(new[] { "Alef", "Gamma", "Delta" }, rows.Select(r => r.Name));
        Assert.Equal(new[] { "Save:Add", "Save:Edit", "Delete:Delete" }, completed);
    }

    [Fact]
    public void DropDownListChoosesAnItemBindsItsValueAndRaisesValueChange()
    {
        int value = 0;
        ChangeEventArgs<int, Row> changed = null;
        var list = Render<SfDropDownList<int, Row>>(p => p
            .Add(d => d.DataSource, Rows)
            .Add(d => d.Placeholder, "Choose")
            .Add(d => d.ValueChanged, v => value = v)
            .Add(d => d.ChildContent, b =>
            {
                b.OpenComponent<DropDownListFieldSettings>(0);
                b.AddAttribute(1, "Text", "Name");
                b.AddAttribute(2, "Value", "Id");
                b.CloseComponent();
                b.OpenComponent<DropDownListEvents<int, Row>>(3);
                b.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, Row>>(this, a => changed = a));
                b.CloseComponent();
            }));

        list.WaitForAssertion(() => Assert.Equal(new[] { "Choose", "Alpha", "Beta", "Gamma" }, list.FindAll("option").Select(o => o.TextContent)));
        list.Find("select").Change("1");
        Assert.Equal(2, value);
        Assert.Equal("Beta", changed.ItemData.Name);
    }

    [Fact]
    public void TabsSwitchTheirItems()
    {
        RenderFragment Item(string header, string content) => b =>
        {
            b.OpenComponent<TabItem>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(h => { h.OpenComponent<TabHeader>(0); h.AddAttribute(1, "Text", header); h.CloseComponent(); }));
            b.AddAttribute(2, "ContentTemplate", (RenderFragment)(c => c.AddContent(0, content)));
            b.CloseComponent();
        };
        var tabs = Render<SfTab>(p => p.Add(t => t.ChildContent, b =>
        {
            b.OpenComponent<TabItems>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(i => { i.AddContent(0, Item("One", "first")); i.AddContent(1, Item("Two", "second")); }));
            b.CloseComponent();
        }));

        tabs.WaitForAssertion(() => Assert.Equal("first", tabs.Find(".e-content").TextContent));
        tabs.FindAll("a[role=tab]")[1].Click();
        Assert.Equal("second", tabs.Find(".e-content").TextContent);
    }

    private sealed class Recorder : HttpMessageHandler
    {
        public HttpRequestMessage Request;
        public string Body;
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            Body = await request.Content.ReadAsStringAsync(cancellationToken);
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }

    [Fact]
    public void UploaderPostsTheFileWithWhatFileSelectedAddsAndRaisesSuccess()
    {
        var recorder = new Recorder();
        Services.AddSingleton(new HttpClient(recorder) { BaseAddress = new Uri("http://localhost/") });
        string rawFile = null;
        var succeeded = false;
        var uploader = Render<SfUploader>(p => p
            .Add(u => u.AllowedExtensions, ".xlsx")
            .Add(u => u.ChildContent, b =>
            {
                b.OpenComponent<UploaderAsyncSettings>(0);
                b.AddAttribute(1, "SaveUrl", "http://localhost/api/Upload");
                b.CloseComponent();
                b.OpenComponent<UploaderEvents>(2);
                b.AddAttribute(3, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, a => a.CurrentRequest = new List<object> { new { bearer = "bearer token" } }));
                b.AddAttribute(4, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, a => rawFile = (string)a.FileData.RawFile));
                b.AddAttribute(5, "Success", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.SuccessEventArgs>(this, () => succeeded = true));
                b.CloseComponent();
            }));

        uploader.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("hello", "list.xlsx"));

        uploader.WaitForAssertion(() => Assert.True(succeeded));
        Assert.Equal(HttpMethod.Post, recorder.Request.Method);
        Assert.Equal("http://localhost/api/Upload", recorder.Request.RequestUri.ToString());
        Assert.Equal("bearer token", recorder.Request.Headers.GetValues("bearer").Single());
        Assert.Contains("name=UploadFiles; filename=list.xlsx", recorder.Body);
        Assert.Contains("hello", recorder.Body);
        Assert.EndsWith(";base64," + Convert.ToBase64String("hello"u8.ToArray()), rawFile);
    }

    [Fact]
    public void QueryBuilderEditsRulesAndReturnsThem()
    {
        var builder = Render<SfQueryBuilder<Row>>(p => p.Add(q => q.ChildContent, b =>
        {
            b.OpenComponent<QueryBuilderColumns>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<QueryBuilderColumn>(0);
                c.AddAttribute(1, "Field", "Id");
                c.AddAttribute(2, "Label", "Number");
                c.AddAttribute(3, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
                c.CloseComponent();
            }));
            b.CloseComponent();
        }));

        builder.WaitForAssertion(() => builder.Find(".e-addrule").Click());
        builder.Find(".e-rule-value").Change("2");
        var rule = builder.Instance.GetRules().Rules.Single();
        Assert.Equal(("Id", "Number", "equal", 2m), (rule.Field, rule.Label, rule.Operator, rule.Value));
        var filter = builder.Instance.GetDataManagerQuery().Queries.Where.Single().predicates.Single();
        Assert.Equal(("Id", 2m), (filter.Field, filter.value));
    }

    [Fact]
    public void XlsIOWritesARealWorkbook()
    {
        var engine = new ExcelEngine();
        var application = engine.Excel;
        application.DefaultVersion = ExcelVersion.Excel2013;
        var workbook = application.Workbooks.Create(1);
        workbook.Worksheets[0].Range["A2"].Value = "X-1";
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);

        stream.Position = 0;
        using var read = new XLWorkbook(stream);
        Assert.Equal("X-1", read.Worksheet(1).Cell("A2").GetString());
    }
}
