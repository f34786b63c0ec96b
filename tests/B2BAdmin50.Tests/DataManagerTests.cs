using B2BAdmin.ViewModels;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>
/// The stand-in's data manager over the in-process API: OData reads, saves by key, the server's errors. Run apart
/// from the other tests (with the stand-in's own tests), so that they take no time from the shell tests' waits.
/// </summary>
[Collection(nameof(LibraryStandInTests))]
public class DataManagerTests : AppTestContext
{
    private const string Url = "http://localhost/api/warehouse";
    private readonly List<string> requests = new();

    /// <summary>Notes "METHOD url [Authorization]" of each request, then hands it to the in-process API.</summary>
    private sealed class Recorder(List<string> log) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            lock (log) log.Add($"{request.Method} {Uri.UnescapeDataString(request.RequestUri!.PathAndQuery)} {string.Join(",", request.Headers.TryGetValues("Authorization", out var a) ? a : [])}");
            return base.SendAsync(request, token);
        }
    }

    public DataManagerTests() => Services.AddSingleton(Api.CreateDefaultClient(new Recorder(requests)));

    private string[] Requests() { lock (requests) return requests.ToArray(); }

    private static void Manager(RenderTreeBuilder b)
    {
        b.OpenRegion(90);
        b.OpenComponent<SfDataManager>(0);
        b.AddAttribute(1, "Url", Url);
        b.AddAttribute(2, "Adaptor", Adaptors.ODataV4Adaptor);
        b.AddAttribute(3, "Headers", new Dictionary<string, string> { ["Authorization"] = "bearer test-token" });
        b.CloseComponent();
        b.CloseRegion();
    }

    private static void Column(RenderTreeBuilder b, string field, bool key = false)
    {
        b.OpenComponent<GridColumn>(0);
        b.AddAttribute(1, "Field", field);
        b.AddAttribute(2, "HeaderText", field);
        b.AddAttribute(3, "IsPrimaryKey", key);
        if (field == "Name") b.AddAttribute(4, "ValidationRules", new ValidationRules { Required = true });
        b.CloseComponent();
    }

    private IRenderedComponent<SfGrid<WarehouseModel>> Grid(Query query, Action<RenderTreeBuilder> more = null) => Render<SfGrid<WarehouseModel>>(p => p
        .Add(g => g.AllowPaging, true).Add(g => g.AllowSorting, true).Add(g => g.AllowFiltering, true).Add(g => g.Query, query)
        .Add(g => g.Toolbar, new List<string> { "Add", "Edit", "Delete" })
        .Add(g => g.ChildContent, b =>
        {
            b.OpenComponent<GridPageSettings>(0);
            b.AddAttribute(1, "PageSize", 2);
            b.CloseComponent();
            b.OpenComponent<GridEditSettings>(2);
            b.AddAttribute(3, "AllowAdding", true);
            b.AddAttribute(4, "AllowEditing", true);
            b.AddAttribute(5, "AllowDeleting", true);
            b.AddAttribute(6, "Mode", EditMode.Dialog);
            b.CloseComponent();
            more?.Invoke(b);
            Manager(b);
            b.OpenComponent<GridColumns>(20);
            b.AddAttribute(21, "ChildContent", (RenderFragment)(c => { Column(c, "Uid", key: true); Column(c, "Name"); Column(c, "Country"); }));
            b.CloseComponent();
        }));

    [Fact]
    public async Task GridPagesSortsAndFiltersThroughODataQueryOptions()
    {
        var query = new Query().Where(new List<WhereFilter> { new() { IsComplex = true, Condition = "or", predicates =
            [new() { Field = "Country", Operator = "equal", value = "Serbia" }, new() { Field = "Country", Operator = "equal", value = "Croatia" }] } });
        var grid = Grid(query);
        grid.WaitForAssertion(() => Assert.Contains("1 / 3 (5)", grid.Find(".e-pager").TextContent), Wait);
        Assert.Equal(["Central Warehouse", "North Depot"], grid.FindAll("tbody tr.e-row td:nth-child(2)").Select(td => td.TextContent));
        Assert.Contains("GET /api/warehouse?$count=true&$top=2&$filter=(Country eq 'Serbia') or (Country eq 'Croatia') bearer test-token", Requests());

        await grid.InvokeAsync(() => grid.FindAll("span.e-headertext").Single(s => s.TextContent == "Name").Click());
        await grid.InvokeAsync(() => grid.Find(".e-pager .e-next").Click());
        grid.WaitForAssertion(() => Assert.Equal(["North Depot", "Returns Hall"], grid.FindAll("tbody tr.e-row td:nth-child(2)").Select(td => td.TextContent)), Wait);
        Assert.Contains(Requests(), r => r.StartsWith("GET /api/warehouse?$count=true&$skip=2&$top=2&$filter=") && r.Contains("&$orderby=Name "));

        await grid.InvokeAsync(() => grid.FindAll("tr.e-filterbar input")[1].Change("DEPOT"));
        grid.WaitForAssertion(() => Assert.Contains("1 / 1 (2)", grid.Find(".e-pager").TextContent), Wait);
        Assert.Contains(Requests(), r => r.Contains("and (contains(tolower(Name),'depot'))&$orderby=Name"));

        await grid.InvokeAsync(() => grid.Instance.FilterByColumnAsync("Uid", "equal", Guid.Parse("cccccccc-0000-4000-8000-000000000003")));
        grid.WaitForAssertion(() => Assert.Equal(["South Depot"], grid.FindAll("tbody tr.e-row td:nth-child(2)").Select(td => td.TextContent)), Wait);
        Assert.Contains(Requests(), r => r.Contains("(Uid eq cccccccc-0000-4000-8000-000000000003)"));
    }

    [Fact]
    public async Task GridSavesByKeyAndShowsTheServersErrorThroughOnActionFailure()
    {
        FailureEventArgs failure = null;
        var done = new List<string>();
        var grid = Grid(new Query().AddParams("Country", "Slovenia"), b =>
        {
            b.OpenComponent<GridEvents<WarehouseModel>>(7);
            b.AddAttribute(8, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, a => failure = a));
            b.AddAttribute(9, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<WarehouseModel>>(this, a => done.Add($"{a.RequestType}:{a.Action}")));
            b.CloseComponent();
        });
        grid.WaitForAssertion(() => Assert.Single(grid.FindAll("tbody tr.e-row")), Wait);   // the parameter scopes the set server-side

        // A key that exists already: the server's ApiError reaches OnActionFailure and the form keeps what was typed.
        await grid.InvokeAsync(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == "Add").Click());
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog .e-update").Click());
        Assert.Contains("Name: required", grid.Find(".e-edit-dialog").TextContent);
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog input[name=Uid]").Change("cccccccc-0000-4000-8000-000000000006"));
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog input[name=Name]").Change("Maribor Hub"));
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog input[name=Country]").Change("Slovenia"));
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog .e-update").Click());
        grid.WaitForAssertion(() => Assert.NotNull(failure), Wait);
        Assert.Equal("{\"errorType\":120,\"message\":\"ItemExists\"}", failure.Error.InnerException.Message);
        Assert.Equal("Maribor Hub", grid.Find(".e-edit-dialog input[name=Name]").GetAttribute("value"));

        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog input[name=Uid]").Change(""));
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog .e-update").Click());
        grid.WaitForAssertion(() => Assert.Equal(["Save:Add"], done), Wait);
        Assert.Equal(2, grid.FindAll("tbody tr.e-row").Count);
        Assert.Equal("Slovenia", (string)Store["warehouse"].Single(r => (string)r["Name"] == "Maribor Hub")["Country"]);

        // Edit with the UpdateType the app sets (PUT), then delete: url(key) with the Guid bare.
        ((ODataAdaptor)grid.Instance.DataManager.DataAdaptor).Options.UpdateType = HttpMethod.Put;
        await grid.InvokeAsync(() => grid.FindAll("tbody tr.e-row").Single(r => r.TextContent.Contains("Ljubljana Hub")).Click());
        await grid.InvokeAsync(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == "Edit").Click());
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog input[name=Name]").Change("Ljubljana Center"));
        await grid.InvokeAsync(() => grid.Find(".e-edit-dialog .e-update").Click());
        grid.WaitForAssertion(() => Assert.Equal(["Save:Add", "Save:Edit"], done), Wait);
        Assert.Contains("Ljubljana Center", grid.Find("tbody").TextContent);
        Assert.Contains("PUT /api/warehouse(cccccccc-0000-4000-8000-000000000006) bearer test-token", Requests());
        await grid.InvokeAsync(() => grid.FindAll("tbody tr.e-row").Single(r => r.TextContent.Contains("Maribor Hub")).Click());
        await grid.InvokeAsync(() => grid.FindAll(".e-toolbar button").Single(b => b.TextContent == "Delete").Click());
        grid.WaitForAssertion(() => Assert.Equal(["Save:Add", "Save:Edit", "Delete:Delete"], done), Wait);
        Assert.Single(grid.FindAll("tbody tr.e-row"));
        Assert.Equal(6, Store["warehouse"].Count);
    }

    [Fact]
    public async Task ComboBoxReadsItsQueryAndAgainWithTheTypedText()
    {
        var combo = Render<SfComboBox<Guid, WarehouseModel>>(p => p
            .Add(c => c.AllowFiltering, true).Add(c => c.Query, new Query().Take(3))
            .Add(c => c.Value, Guid.Parse("cccccccc-0000-4000-8000-000000000006"))
            .Add(c => c.ChildContent, b =>
            {
                b.OpenComponent<ComboBoxFieldSettings>(0);
                b.AddAttribute(1, "Text", "Name");
                b.AddAttribute(2, "Value", "Uid");
                b.CloseComponent();
                Manager(b);
            }));
        // Three rows of the query, and the chosen value read by itself so that its name shows.
        combo.WaitForAssertion(() => Assert.Equal(4, combo.FindAll("datalist option").Count), Wait);
        Assert.Equal("Ljubljana Hub", combo.Find("input").GetAttribute("value"));

        await combo.InvokeAsync(() => combo.Find("input").Input("nOrTh"));
        combo.WaitForAssertion(() => Assert.Contains("North Depot", combo.FindAll("datalist option").Select(o => o.GetAttribute("value"))), Wait);
        Assert.Contains(Requests(), r => r.Contains("$top=3&$filter=startswith(tolower(Name),'north')"));
    }
}
