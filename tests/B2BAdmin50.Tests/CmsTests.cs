/*
 * Drives the CMS pages under bUnit and checks both their markup and the rows the test API kept in
 * the shared Store. Each test renders a page and waits with WaitForAssertion for its asynchronous
 * loads. It then fires DOM events inside Act and reads Store under Store.Sync to see what was
 * written. The helpers find a stored row by a key field, count a set, and read the
 * NavigationManager path, so a test can check where a save redirected. The constructor registers a
 * token provider so that the content list's first await behaves as it does in the browser.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Components;
using B2BAdmin50.Pages.CMS;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The CMS pages: a web application's page settings, and the news and banner content with its edit forms.</summary>
public class CmsTests : AppTestContext
{
    /// <summary>
    /// Seeded uids: two content types, one news item, one application and one of its pages. They
    /// appear in the expected URLs and row lookups, so they must match the seeded data.
    /// </summary>
    private static readonly Guid NewsType = Guid.Parse("16000000-0000-4000-8000-000000000001");
    private static readonly Guid BannerType = Guid.Parse("16000000-0000-4000-8000-000000000002");
    private static readonly Guid WarehouseNews = Guid.Parse("16000000-0000-4000-8000-000000000011");
    private static readonly Guid WebShop = Guid.Parse("aaaaaaaa-0000-4000-8000-000000000001");
    private static readonly Guid CatalogPage = Guid.Parse("16000000-0000-4000-8000-000000000102");

    // The content list sets up its grid's URL after its first await, once the page has rendered; in the browser the token
    // request is that await.
    public CmsTests() => Services.AddSingleton<IAccessTokenProvider, BrowserTokenProvider>();

    /// <summary>
    /// Compares each row's key field with uid as text and returns the single match, or null if
    /// there is none. SingleOrDefault throws if two rows share the value. The read is made under
    /// Store.Sync, like every other Store access in these tests.
    /// </summary>
    private JsonObject Row(string set, string key, Guid uid)
    {
        lock (Store.Sync) return Store[set].SingleOrDefault(r => r[key]?.ToString() == uid.ToString());
    }

    /// <summary>
    /// Used before and after an action to check that exactly one row, or none, was added.
    /// </summary>
    private int Count(string set) { lock (Store.Sync) return Store[set].Count; }

    /// <summary>
    /// AbsolutePath drops the host and any query, so the result compares directly with routes such
    /// as "/CMS/Pages".
    /// </summary>
    private string NavigatedTo => new Uri(Services.GetRequiredService<NavigationManager>().Uri).AbsolutePath;

    /// <summary>
    /// TypeUid picks the content type. Type is the numeric kind the tests pair with it (0 with
    /// news, 1 with banners), and Name is the display name that also ends the list's route.
    /// </summary>
    private IRenderedComponent<StructureContentList> ContentList(Guid type, int kind, string name) =>
        Render<StructureContentList>(p => p.Add(l => l.TypeUid, type).Add(l => l.Type, kind).Add(l => l.Name, name));

    /// <summary>
    /// Finds the one card whose text contains title and clicks its item with the literal text
    /// StructureContentList_Delete. Single throws if zero or several cards match, so the titles
    /// used must be distinct.
    /// </summary>
    private static void Delete(IRenderedComponent<StructureContentList> list, string title) => Act(() =>
        list.FindAll(".StructureContentList").Single(c => c.TextContent.Contains(title)).QuerySelectorAll(".dropdown-item")
            .Single(i => i.TextContent.Contains("StructureContentList_Delete")).Click());

    /// <summary>
    /// Keeps the order the cards render in, so assertions check sorting and filtering, not just
    /// membership.
    /// </summary>
    private static string[] Titles(IRenderedComponent<StructureContentList> list) =>
        list.FindAll(".StructureContentList h4").Select(h => h.TextContent.Trim()).ToArray();

    [Fact]
    public void APagesSettingsAreEditedSavedAndReadBackInTheListAndAnEmptyPageNameIsRefused()
    {
        var list = Render<PagesAdministration>();
        // Four grid rows are the seeded pages. Waiting on the count lets the grid finish its load
        // first.
        list.WaitForAssertion(() => Assert.Equal(4, list.FindAll("tbody tr.e-row").Count), Wait);
        // The list links each page to its edit route by application id, then path id.
        Assert.NotNull(list.Find($"a[href='/CMS/Pages/Edit/{WebShop}/{CatalogPage}']"));

        var edit = Render<EditPagesAdministration>(p => p.Add(e => e.ApplicationId, WebShop).Add(e => e.PathId, CatalogPage));
        // Text input 1 is the page name. Input 7 is used below as the description. The test
        // depends on the form's field order.
        edit.WaitForAssertion(() => Assert.Equal("Catalog", edit.FindAll("input[type=text]")[1].GetAttribute("value")), Wait);

        // An empty name must fail validation before any save, so the stored row still says
        // "Catalog".
        Act(() => edit.FindAll("input[type=text]")[1].Change(""));
        Act(() => edit.FindComponent<EditForm>().Find("form").Submit());
        edit.WaitForAssertion(() => Assert.Contains("The PageName field is required.", edit.Find(".validation-message").TextContent), Wait);
        Assert.Equal("Catalog", Row("GetAllPages", "PathId", CatalogPage)["PageName"]!.ToString());

        Act(() => edit.FindAll("input[type=text]")[1].Change("Product catalog"));
        Act(() => edit.FindAll("input[type=text]")[7].Change("All products by group"));
        Act(() => edit.FindComponent<EditForm>().Find("form").Submit());
        // The page returns to /CMS/Pages only after the save. Waiting on that makes the Store read
        // below see the saved row.
        edit.WaitForAssertion(() => Assert.Equal("/CMS/Pages", NavigatedTo), Wait);
        Assert.Equal("All products by group", Row("GetAllPages", "PathId", CatalogPage)["Description"]!.ToString());

        // A fresh list instance loads from the API, so the new name can only come from the stored
        // row.
        var reloaded = Render<PagesAdministration>();
        reloaded.WaitForAssertion(() => Assert.Contains(reloaded.FindAll("tbody tr.e-row"), r => r.TextContent.Contains("Product catalog")), Wait);
    }

    [Fact]
    public void TheNewsAndBannerTypesAreListedEachNameLinkingToItsContentList()
    {
        var page = Render<StructureContentTypes>(p => p.Add(t => t.Type, 0));
        // Type 0 lists two types, in the order News then Promotions.
        page.WaitForAssertion(() => Assert.Equal(["News", "Promotions"], page.FindAll("tbody tr.e-row a").Select(a => a.TextContent).ToArray()), Wait);
        // The href carries type uid, numeric kind and name, the same three values ContentList
        // passes to the content list.
        Assert.Equal($"/CMS/Headers/{NewsType}/0/News", page.Find("tbody tr.e-row a").GetAttribute("href"));

        // Sets Type 1 on the same instance, so the page must reload on a parameter change, not
        // only on first render.
        page.Render(p => p.Add(t => t.Type, 1));
        page.WaitForAssertion(() => Assert.Equal($"/CMS/Headers/{BannerType}/1/Banners", Assert.Single(page.FindAll("tbody tr.e-row a")).GetAttribute("href")), Wait);
    }

    [Fact]
    public void TheNewsListShowsItsTypesRowsFiltersThemAndDeletesOne()
    {
        var banners = ContentList(BannerType, 1, "Banners");
        // The banner list is checked first, so the news list below is shown to hold only its own
        // type's rows.
        banners.WaitForAssertion(() => Assert.Equal(["Spring sale banner", "Free delivery banner", "Winter banner"], Titles(banners)), Wait);

        var news = ContentList(NewsType, 0, "News");
        news.WaitForAssertion(() => Assert.Equal(["New warehouse in Novi Sad", "Holiday working hours", "Price list update"], Titles(news)), Wait);
        // The third news item is seeded inactive and is marked as such.
        Assert.Contains("StructureContentList_Inactive", news.FindAll(".StructureContentList")[2].TextContent);

        // Checking the multiselect drops the inactive "Price list update", leaving the two active
        // items.
        Act(() => news.Find(".e-multiselect input").Change(true));
        news.WaitForAssertion(() => Assert.Equal(["New warehouse in Novi Sad", "Holiday working hours"], Titles(news)), Wait);
        Act(() => news.Find(".e-multiselect input").Change(false));
        // After the multiselect is unchecked, the listbox's second option reorders the three
        // items, here into alphabetical title order.
        Act(() => news.FindAll(".e-listbox input")[1].Change(true));
        news.WaitForAssertion(() => Assert.Equal(["Holiday working hours", "New warehouse in Novi Sad", "Price list update"], Titles(news)), Wait);

        // The deleted item leaves both the list and the stored header set. That set is keyed by a
        // lower-case "uid" field.
        Delete(news, "Holiday working hours");
        news.WaitForAssertion(() => Assert.Equal(["New warehouse in Novi Sad", "Price list update"], Titles(news)), Wait);
        Assert.Null(Row("structuredcontentheadernew", "uid", Guid.Parse("16000000-0000-4000-8000-000000000012")));
    }

    [Fact]
    public void ADeleteThatFailsShowsErrorOccurredAndKeepsTheRow()
    {
        // Because the last registration of a service type wins, the pages now get a client whose
        // DELETE calls fail, while loads still go through.
        Services.AddSingleton(Api.CreateDefaultClient(new OfflineForDeletes()));
        var news = ContentList(NewsType, 0, "News");
        news.WaitForAssertion(() => Assert.Equal(3, Titles(news).Length), Wait);

        // The handler throws on this delete, so the page must report the error instead of removing
        // the card.
        Delete(news, "New warehouse in Novi Sad");

        // The page's messages are static and show in the layout's panel.
        Eventually(() => Assert.Contains("ErrorOccurred", Render(BaseComponent.InfoPanelContent).Find(".alert-danger").TextContent));
        // The failed delete left the stored row in place.
        Assert.NotNull(Row("structuredcontentheadernew", "uid", WarehouseNews));
    }

    [Fact]
    public void NewStoresTheNewsWithItsImageAndReturnsToTheList()
    {
        // Taken before the page renders, so exactly one new row is expected after the save.
        var count = Count("structuredcontentheadernew");
        var page = Render<AddStructuredContentHeader>(p => p.Add(a => a.TypeUid, NewsType).Add(a => a.Type, 0).Add(a => a.Name, "News"));

        Act(() => page.Find("input[placeholder=AddStructuredContentHeader_Name]").Change("Opening of the Nis store"));
        var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        // The upload replaces the preview with the file as a data URL. Here the src starts
        // "data:png;base64,".
        page.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromBinary(image, "store.png", contentType: "image/png"));
        page.WaitForAssertion(() => Assert.StartsWith("data:png;base64,", page.Find(".image img").GetAttribute("src")), Wait);
        // Textarea 0 takes the short text and textarea 1 the full content. Only the full content
        // is checked in the stored row.
        Act(() => page.FindAll("textarea")[0].Change("<p>Short</p>"));
        Act(() => page.FindAll("textarea")[1].Change("<p>The store opens on Monday.</p>"));
        Act(() => page.Find("input[placeholder=CustomLink]").Change("/stores/nis"));
        // The name and the custom link are filled, so the form passes validation and saves.
        Act(() => page.FindComponent<EditForm>().Find("form").Submit());

        page.WaitForAssertion(() => Assert.Equal(count + 1, Count("structuredcontentheadernew")), Wait);
        JsonObject row;
        // Finds the new row by its title, since it has no uid known to the test.
        lock (Store.Sync) row = Store["structuredcontentheadernew"].Single(r => r["title"]?.ToString() == "Opening of the Nis store");
        // The stored Image is the plain base64 of the uploaded bytes, with no data-URL prefix.
        Assert.Equal(Convert.ToBase64String(image), row["Image"]!.ToString());
        Assert.Equal("<p>The store opens on Monday.</p>", row["Content"]!.ToString());
        // The nested Type object records the kind passed in, 0 for news.
        Assert.Equal(0, row["Type"]!["structured_content_type"]!.GetValue<int>());
        // After saving, the page returns to the list route built from type uid, kind and name.
        Assert.Equal($"/CMS/Headers/{NewsType}/0/News", NavigatedTo);

        // A fresh news list must show the new item from the store.
        var news = ContentList(NewsType, 0, "News");
        news.WaitForAssertion(() => Assert.Contains("Opening of the Nis store", Titles(news)), Wait);
    }

    [Fact]
    public void NewRefusesAnEmptyNameAndStoresNothing()
    {
        var count = Count("structuredcontentheadernew");
        var page = Render<AddStructuredContentHeader>(p => p.Add(a => a.TypeUid, BannerType).Add(a => a.Type, 1).Add(a => a.Name, "Banners"));
        // Only the custom link is filled and the name stays empty.
        Act(() => page.Find("input[placeholder=CustomLink]").Change("/sale"));
        Act(() => page.FindComponent<EditForm>().Find("form").Submit());

        // Required validation stops the submit, so the header set keeps its earlier count.
        page.WaitForAssertion(() => Assert.Contains("The Name field is required.", page.Find(".validation-message").TextContent), Wait);
        Assert.Equal(count, Count("structuredcontentheadernew"));
    }

    [Fact]
    public void EditLoadsTheNewsSavesItsChangeAndRemovesItsImage()
    {
        // Loads the seeded warehouse news item. ContentUid picks the row; the other parameters are
        // passed as the list would pass them.
        var page = Render<EditStructuredContentHeader>(p => p.Add(e => e.TypeUid, NewsType).Add(e => e.ContentUid, WarehouseNews)
            .Add(e => e.Type, 0).Add(e => e.Name, "News").Add(e => e.Title, "New warehouse in Novi Sad"));
        page.WaitForAssertion(() =>
        {
            Assert.Equal("New warehouse in Novi Sad", page.Find("input[placeholder=EditStructuredContentHeader_Name]").GetAttribute("value"));
            // The loaded image shows as "data:image/png;base64,...", so the seeded row already
            // holds an image.
            Assert.StartsWith("data:image/png;base64,", page.Find(".image img").GetAttribute("src"));
        }, Wait);

        // The image's remove button clears the stored Image at once, before any submit, as the
        // next check shows.
        Act(() => page.Find(".image button").Click());
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".image img")), Wait);
        Assert.Null(Row("structuredcontentheadernew", "uid", WarehouseNews)["Image"]);

        Act(() => page.Find("input[placeholder=EditStructuredContentHeader_Name]").Change("Novi Sad warehouse is open"));
        // Submitting with only the name changed must keep the removed image and the untouched
        // custom link.
        Act(() => page.FindComponent<EditForm>().Find("form").Submit());
        page.WaitForAssertion(() => Assert.Equal($"/CMS/Headers/{NewsType}/0/News", NavigatedTo), Wait);
        var row = Row("structuredcontentheadernew", "uid", WarehouseNews);
        Assert.Equal("Novi Sad warehouse is open", row["title"]!.ToString());
        Assert.Null(row["Image"]);
        // CustomLink keeps its seeded value because the form never changed it.
        Assert.Equal("/news/warehouse", row["CustomLink"]!.ToString());
    }

    /// <summary>The API can't be reached for a DELETE (the other calls go through).</summary>
    private sealed class OfflineForDeletes : DelegatingHandler
    {
        /// <summary>
        /// Only DELETE throws, so the list still loads. The throw expression throws from SendAsync
        /// itself instead of returning a faulted task.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            request.Method == HttpMethod.Delete ? throw new HttpRequestException("The API is offline.") : base.SendAsync(request, cancellationToken);
    }
}
