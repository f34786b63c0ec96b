/*
 * Renders the catalogue and logistics settings pages against the in-process API and drives their
 * Syncfusion grids the way a user would: toolbar buttons, row selection, the edit dialog and its
 * Update button, then a confirm on delete. Each helper wraps its DOM work in Act, so a render
 * caused by an API answer cannot come between finding an element and firing its event. Edit and
 * Delete are built from Select and Toolbar, and a page must show its rows before either is called.
 * Every test then checks two things: the rendered rows, and the stored JSON rows read under
 * Store.Sync.
 */
using System.Text.Json.Nodes;
using B2BAdmin50.Pages;
using B2BAdmin50.Pages.Config.Documents;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Popups;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The catalogue and logistics settings pages (manufacturers, price lists, document types and states, attribute
/// definitions, routes, shipping methods) on the API stand-in's seeded sets.</summary>
public class CatalogueTests : AppTestContext
{
    /// <summary>
    /// Matches the grid's data rows. Helpers prefix it with a grid id to reach one grid on pages
    /// that hold several. With the default empty prefix, the leading space leaves a plain
    /// descendant selector over the whole page.
    /// </summary>
    private const string Rows = "tbody tr.e-row";
    /// <summary>
    /// The text the store is expected to hold in CurrencyUidString once "EUR" is picked in the
    /// price list's currency combobox.
    /// </summary>
    private const string Eur = "09000000-0000-4000-8000-000000000602";
    /// <summary>
    /// Passed as the routeUid parameter of RouteDetails, and expected as route_uid on a client
    /// newly added to that route.
    /// </summary>
    private static readonly Guid Beograd = Guid.Parse("15000000-0000-4000-8000-000000000701");
    /// <summary>
    /// Passed as the shippingMethodUid parameter, expected at the end of the list link's href, and
    /// expected as the foreign key of a new price band.
    /// </summary>
    private static readonly Guid Courier = Guid.Parse("15000000-0000-4000-8000-000000000901");
    /// <summary>
    /// The bytes uploaded as logo.png; the manufacturer test decodes the stored base64 and compares
    /// it with these bytes, so the upload must reach the store unchanged.
    /// </summary>
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFklEQVR42mM4oaFBEmIY1TCqYfhqAAB8MxgQ+iSj5QAAAABJRU5ErkJggg==");

    /// <summary>
    /// Returns the stored row whose key field, read as text, equals value, or null when none does.
    /// SingleOrDefault throws when two rows match, so each name a test adds must be unique in its
    /// set. The lock is taken because API handlers change these lists on other threads.
    /// </summary>
    private JsonObject Row(string set, string key, string value)
    {
        lock (Store.Sync) return Store[set].SingleOrDefault(r => Text(r[key]) == value);
    }

    /// <summary>A stored value as text: a string as it is, a Guid or number as its JSON without quotes.</summary>
    private static string Text(JsonNode node) => node is JsonValue v && v.TryGetValue(out string text) ? text : node?.ToJsonString().Trim('"');

    /// <summary>
    /// Read under the same lock, so tests can compare the grid with the stored set before and after
    /// a change instead of fixing the seed size.
    /// </summary>
    private int Count(string set) { lock (Store.Sync) return Store[set].Count; }

    /// <summary>
    /// Picks the toolbar button whose trimmed text equals item. Single throws when no button or
    /// more than one matches, so pages with several grids pass that grid's id.
    /// </summary>
    private static void Toolbar<T>(IRenderedComponent<T> page, string item, string grid = "") where T : IComponent
        => Act(() => page.FindAll(grid + " .e-toolbar button").Single(b => b.TextContent.Trim() == item).Click());

    private static void Select<T>(IRenderedComponent<T> page, string text, string grid = "") where T : IComponent
        => Act(() =>
        {
            // Matches the one row whose text contains the given text; a text found in two rows
            // makes Single throw.
            var row = page.FindAll(grid + " " + Rows).Single(r => r.TextContent.Contains(text));
            // Skips the click when the row already has e-active, so selecting a row that is
            // already selected does not click it a second time.
            if (!row.ClassList.Contains("e-active")) row.Click();
        });

    /// <summary>
    /// Changes an element inside the open edit dialog. The value is an object so that checkboxes
    /// take a bool and text inputs take a string.
    /// </summary>
    private static void Input<T>(IRenderedComponent<T> page, string selector, object value) where T : IComponent
        => Act(() => page.Find(".e-edit-dialog " + selector).Change(value));

    /// <summary>Saves the edit dialog and waits until the grid has closed it and read its rows again.</summary>
    private static void Save<T>(IRenderedComponent<T> page) where T : IComponent
    {
        // Only clicks Update; whether the store changed is checked by each test afterwards.
        Act(() => page.Find(".e-edit-dialog button.e-update").Click());
        // The dialog closing shows that the grid accepted the row. It does not prove the API has
        // stored it, which is why tests go on to wait on Row.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".e-edit-dialog")), Wait);
    }

    /// <summary>
    /// Does not wait for the dialog to close, since a refused save leaves it open; callers wait for
    /// the error text themselves.
    /// </summary>
    private static void SaveRefused<T>(IRenderedComponent<T> page) where T : IComponent
        => Act(() => page.Find(".e-edit-dialog button.e-update").Click());

    /// <summary>
    /// Deletes through the grid: selects the row, presses Delete, confirms with the danger button,
    /// then waits until no row of that grid contains the text.
    /// </summary>
    private static void Delete<T>(IRenderedComponent<T> page, string text, string grid = "") where T : IComponent
    {
        Select(page, text, grid);
        Toolbar(page, "Delete", grid);
        // The confirmation markup is looked up on the whole page rather than under the grid
        // prefix.
        Act(() => page.Find(".e-confirm button.btn-danger").Click());
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll(grid + " " + Rows), r => r.TextContent.Contains(text)), Wait);
    }

    /// <summary>
    /// Opens the edit dialog for the row containing text. WaitForAssertion retries Find, which
    /// throws until the dialog has rendered.
    /// </summary>
    private static void Edit<T>(IRenderedComponent<T> page, string text, string grid = "") where T : IComponent
    {
        Select(page, text, grid);
        Toolbar(page, "Edit", grid);
        page.WaitForAssertion(() => Assert.NotNull(page.Find(".e-edit-dialog")), Wait);
    }

    /// <summary>
    /// Clicks the tab header that contains header, matched by containment rather than equality.
    /// </summary>
    private static void Tab<T>(IRenderedComponent<T> page, string header) where T : IComponent
        => Act(() => page.FindAll(".e-tab-header a").Single(a => a.TextContent.Contains(header)).Click());

    [Fact]
    public void ManufacturerIsAddedWithAnImageThatIsRemovedOnEditAndIsDeleted()
    {
        // Counted before rendering, so the test holds whatever the seed size is.
        var seeded = Count("Autors");
        var page = Render<Autor>();
        page.WaitForAssertion(() => Assert.Equal(seeded, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Input(page, "input[placeholder=Autor_Title]", "Geopoetika");
        Input(page, "input[placeholder=Autor_Description]", "Travel books");
        // Runs outside Act; the wait that follows lets the preview render before Save.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "logo.png", contentType: "image/png"));
        // Waits for the preview image, so the upload is in the dialog before it is saved.
        page.WaitForAssertion(() => Assert.NotNull(page.Find(".e-edit-dialog .image img")), Wait);
        Save(page);
        // AutorImage is stored as base64 text; decoding it must give back exactly the uploaded
        // bytes.
        page.WaitForAssertion(() => Assert.Equal(Png, Convert.FromBase64String(Row("Autors", "Name", "Geopoetika")["AutorImage"]!.GetValue<string>())), Wait);
        Assert.Equal("png", Text(Row("Autors", "Name", "Geopoetika")["ImageType"]));

        page.WaitForAssertion(() => Assert.Equal(seeded + 1, page.FindAll(Rows).Count), Wait);
        Edit(page, "Geopoetika");
        // The image's button removes it. The next line waits for the stored image to be null
        // before Save is pressed, so removal reaches the API on its own.
        Act(() => page.Find(".e-edit-dialog .image button").Click());
        page.WaitForAssertion(() => Assert.Null(Row("Autors", "Name", "Geopoetika")["AutorImage"]), Wait);
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".e-edit-dialog .image img")), Wait);
        Input(page, "input[placeholder=Autor_Description]", "Travel and maps");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal("Travel and maps", Text(Row("Autors", "Name", "Geopoetika")["Description"])), Wait);

        Delete(page, "Geopoetika");
        page.WaitForAssertion(() => Assert.Null(Row("Autors", "Name", "Geopoetika")), Wait);
    }

    [Fact]
    public void PriceListIsAddedAndEditedWithACurrencyFromTheCurrencyList()
    {
        var page = Render<SalesPriceGroups>();
        // Four seeded price lists; the add below brings the stored set to five.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        // The dialog's datalist offers one option per stored currency, so it is filled from the
        // currency set.
        page.WaitForAssertion(() => Assert.Equal(Count("currency"), page.FindAll(".e-edit-dialog datalist option").Count), Wait);
        Input(page, "input.e-combobox", "EUR");
        Input(page, "input[name=Name]", "Distributor");
        Input(page, "input[name=Type]", "3");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal(Eur, Text(Row("PriceGroup", "Name", "Distributor")["CurrencyUidString"])), Wait);

        page.WaitForAssertion(() => Assert.Contains("EUR", page.FindAll(Rows).Single(r => r.TextContent.Contains("Distributor")).TextContent), Wait);
        Edit(page, "Distributor");
        page.WaitForAssertion(() => Assert.NotNull(page.Find(".e-edit-dialog input.e-combobox")), Wait);
        Input(page, "input.e-combobox", "USD");
        Save(page);
        page.WaitForAssertion(() => Assert.Contains("USD", page.FindAll(Rows).Single(r => r.TextContent.Contains("Distributor")).TextContent), Wait);
        // Still five after the edit: editing the currency changed the row and did not add one.
        Assert.Equal(5, Count("PriceGroup"));

        // This delete uses Select and the Delete button without the confirm click the Delete
        // helper makes; the test waits for the stored count to return to four.
        Select(page, "Distributor");
        Toolbar(page, "Delete");
        page.WaitForAssertion(() => Assert.Equal(4, Count("PriceGroup")), Wait);
    }

    [Fact]
    public void CommentTypesAreAddedEditedAndDeleted()
    {
        // The seeded count is used again at the end to show that add, edit and delete leave the
        // set at its starting size.
        var seeded = Count("commenttypes");
        var page = Render<SettingsCommentTypes>();
        page.WaitForAssertion(() => Assert.Equal(seeded, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Input(page, "input[name=name]", "COMMENT_TYPE_Visit");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal(seeded + 1, page.FindAll(Rows).Count), Wait);

        Edit(page, "COMMENT_TYPE_Visit");
        Input(page, "input[name=name]", "COMMENT_TYPE_Call");
        Save(page);
        page.WaitForAssertion(() => Assert.NotNull(Row("commenttypes", "name", "COMMENT_TYPE_Call")), Wait);

        Delete(page, "COMMENT_TYPE_Call");
        // Delete has already waited for the row to leave the grid, so these checks need no wait.
        Assert.Equal(seeded, page.FindAll(Rows).Count);
        Assert.Null(Row("commenttypes", "name", "COMMENT_TYPE_Call"));
    }

    [Fact]
    public void DocumentTypeTabsEachListAndChangeTheirOwnersTypes()
    {
        var page = Render<DocumentType>();
        // The first tab's grid has its own id; each tab grid is reached by id because Toolbar and
        // Select would otherwise match buttons and rows on both grids.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#DocumentTypeGrid0 " + Rows).Count), Wait);

        Tab(page, "MENU_ITEM_ExternalDocumentTypes");
        const string External = "#DocumentTypeGrid1";
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(External + " " + Rows).Count), Wait);
        Toolbar(page, "Add", External);
        Input(page, "input[name=DocumentType]", "1901");
        Input(page, "input[name=Name]", "ERP claim");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(External + " " + Rows).Count), Wait);
        // A type added on the external tab is stored with DocumentOwner "1". The tab, not a dialog
        // field, decides the owner.
        Assert.Equal("1", Text(Row("DocumentType", "Name", "ERP claim")["DocumentOwner"]));

        Edit(page, "ERP claim", External);
        Input(page, "input[name=Name]", "ERP complaint");
        Save(page);
        page.WaitForAssertion(() => Assert.NotNull(Row("DocumentType", "Name", "ERP complaint")), Wait);

        Delete(page, "ERP complaint", External);
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(External + " " + Rows).Count), Wait);
        // Three rows on each tab, six in the set, so the add followed by the delete leaves the
        // stored set as seeded.
        Assert.Equal(6, Count("DocumentType"));
    }

    [Fact]
    public void DocumentStatesAreAddedWithTheirTypeEditedAndDeleted()
    {
        var page = Render<DocumentStatues>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(Rows)), Wait);
        // Raises the page size to 50 so that every stored state fits on one grid page before the
        // row count is compared with the store.
        Act(() => page.Find(".e-pagesizes").Change("50"));
        page.WaitForAssertion(() => Assert.Equal(Count("documentstate"), page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Input(page, "input[name=name]", "Delivered");
        Input(page, "input[name=color]", "badge-light-success");
        Act(() => page.Find(".e-edit-dialog select").Change("1"));   // ActAssigned
        Save(page);
        page.WaitForAssertion(() => Assert.Contains("ActAssigned", page.FindAll(Rows).Single(r => r.TextContent.Contains("Delivered")).TextContent), Wait);
        // The dialog's option value 1 is stored as type "60", so the select's values are not the
        // stored type values.
        Assert.Equal("60", Text(Row("documentstate", "name", "Delivered")["type"]));

        Edit(page, "Delivered");
        Input(page, "input[name=color]", "badge-light-info");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal("badge-light-info", Text(Row("documentstate", "name", "Delivered")["color"])), Wait);

        Delete(page, "Delivered");
        page.WaitForAssertion(() => Assert.Null(Row("documentstate", "name", "Delivered")), Wait);
    }

    [Fact]
    public void DocumentStateTypeIsChosenWhenAddingAndLockedOnceSaved()
    {
        var page = Render<DocumentStatues>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(Rows)), Wait);

        Toolbar(page, "Add");
        // When adding, the type select has no disabled attribute; the dialog is then cancelled so
        // nothing is saved.
        Assert.False(page.Find(".e-edit-dialog select").HasAttribute("disabled"));
        Act(() => page.Find(".e-edit-dialog button.e-cancel").Click());

        // Edits a seeded state; its type select must be disabled and still show the saved type as
        // selected.
        Edit(page, "Assigned to transport");
        var type = page.Find(".e-edit-dialog select");
        Assert.True(type.HasAttribute("disabled"));
        Assert.Equal("ActAssigned", type.QuerySelector("option[selected]")!.TextContent);
    }

    [Fact]
    public void AttributeDefinitionsAreAddedEditedAndDeleted()
    {
        var seeded = Count("attributedefinition");
        var page = Render<AttributeDefinitions>();
        page.WaitForAssertion(() => Assert.Equal(seeded, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Input(page, "input[name=Name]", "Binding");
        Input(page, "input[name=Order]", "4");
        // A bool value goes to a checkbox; Text turns the stored JSON bool into "true" for the
        // check after the edit.
        Input(page, "input[name=Active]", true);
        Save(page);
        page.WaitForAssertion(() => Assert.Equal(seeded + 1, page.FindAll(Rows).Count), Wait);
        Assert.Equal("4", Text(Row("attributedefinition", "Name", "Binding")["Order"]));

        Edit(page, "Binding");
        Input(page, "input[name=Filter]", true);
        Save(page);
        page.WaitForAssertion(() => Assert.Equal("true", Text(Row("attributedefinition", "Name", "Binding")["Filter"])), Wait);

        Delete(page, "Binding");
        page.WaitForAssertion(() => Assert.Null(Row("attributedefinition", "Name", "Binding")), Wait);
    }

    [Fact]
    public void RouteIsAddedWithADriverWhoIsRemovedAndEachRowLinksToItsClients()
    {
        var page = Render<Routes>();
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        Input(page, "input[name=name]", "Subotica");
        // The driver select offers five options once the dialog has loaded them; the test waits
        // for that before choosing value 3.
        page.WaitForAssertion(() => Assert.Equal(5, page.FindAll(".e-edit-dialog select option").Count), Wait);
        Act(() => page.Find(".e-edit-dialog select").Change("3"));   // Nikola Ilić
        Save(page);
        page.WaitForAssertion(() => Assert.Contains("Nikola Ilić", page.FindAll(Rows).Single(r => r.TextContent.Contains("Subotica")).TextContent), Wait);
        var uid = Text(Row("Routes", "name", "Subotica")["uid"]);
        // The name link carries the route's name and the uid the store gave it, in the form
        // /Settings/Route/{name}/{uid}.
        Assert.Equal($"/Settings/Route/Subotica/{uid}", page.FindAll(Rows).Single(r => r.TextContent.Contains("Subotica")).QuerySelector("a")!.GetAttribute("href"));

        Select(page, "Subotica");
        // The driver is removed from the toolbar without a dialog. Afterwards the stored
        // current_user_uid is null and the row no longer shows the name.
        Toolbar(page, "Toolbar_RemoveDriver");
        page.WaitForAssertion(() => Assert.DoesNotContain("Nikola Ilić", page.FindAll(Rows).Single(r => r.TextContent.Contains("Subotica")).TextContent), Wait);
        Assert.Null(Row("Routes", "name", "Subotica")["current_user_uid"]);
    }

    [Fact]
    public void RouteIsDeactivatedAndActivatedOnlyOnceConfirmedAndItsButtonsFollowItsState()
    {
        // Rendered first so that confirmation dialogs opened through SfDialogService appear in its
        // markup, where the test finds their OK and Cancel buttons.
        var dialogs = Render<SfDialogProvider>();
        var page = Render<Routes>();
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        // Local checks: Enabled reads the disabled attribute of a toolbar button by its text, and
        // Active reads the stored flag of the seeded Novi Sad route.
        bool Enabled(string item) => !page.FindAll(".e-toolbar button").Single(b => b.TextContent.Trim() == item).HasAttribute("disabled");
        bool Active() => Row("Routes", "name", "Novi Sad")["active"]!.GetValue<bool>();

        // With no row selected, Deactivate is disabled. Once an active route is selected, only
        // Deactivate is enabled.
        Assert.False(Enabled("Toolbar_DeactivateRoute"));
        Select(page, "Novi Sad");
        page.WaitForAssertion(() => Assert.True(Enabled("Toolbar_DeactivateRoute")), Wait);
        Assert.False(Enabled("Toolbar_ActivateRoute"));

        Toolbar(page, "Toolbar_DeactivateRoute");
        dialogs.WaitForAssertion(() => Assert.Contains("Dialog_DeactivateRouteText", dialogs.Markup), Wait);
        // Cancel leaves the route active, checked at once because nothing is sent to the API.
        Act(() => dialogs.FindAll("button").Single(b => b.TextContent == "Cancel").Click());
        Assert.True(Active());

        Toolbar(page, "Toolbar_DeactivateRoute");
        dialogs.WaitForAssertion(() => Assert.Contains("Dialog_DeactivateRouteText", dialogs.Markup), Wait);
        Act(() => dialogs.FindAll("button").Single(b => b.TextContent == "OK").Click());
        page.WaitForAssertion(() => Assert.False(Active()), Wait);
        // After confirming, both the store and the row's checkbox show the route inactive, and
        // Deactivate is disabled again.
        page.WaitForAssertion(() => Assert.False(page.FindAll(Rows).Single(r => r.TextContent.Contains("Novi Sad")).QuerySelector("input[type=checkbox]")!.HasAttribute("checked")), Wait);
        Assert.False(Enabled("Toolbar_DeactivateRoute"));

        // Selects the route again, after which only Activate is enabled; confirming it stores the
        // route as active.
        Select(page, "Novi Sad");
        page.WaitForAssertion(() => Assert.True(Enabled("Toolbar_ActivateRoute")), Wait);
        Assert.False(Enabled("Toolbar_DeactivateRoute"));
        Toolbar(page, "Toolbar_ActivateRoute");
        dialogs.WaitForAssertion(() => Assert.Contains("Dialog_ActivateRouteText", dialogs.Markup), Wait);
        Act(() => dialogs.FindAll("button").Single(b => b.TextContent == "OK").Click());
        page.WaitForAssertion(() => Assert.True(Active()), Wait);
    }

    [Fact]
    public void RouteClientsAreAddedReorderedDeactivatedAndRemoved()
    {
        // Opens the clients of the seeded Beograd route; three clients are seeded on it.
        var page = Render<RouteDetails>(p => p.Add(r => r.routeUid, Beograd).Add(r => r.routeName, "Beograd Centar"));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);

        Toolbar(page, "Add");
        // Waits for the client combobox to offer Gama Distribucija before typing it, since the
        // options load from the API.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(".e-edit-dialog datalist option"), o => o.GetAttribute("value") == "Gama Distribucija"), Wait);
        Input(page, "input.e-combobox", "Gama Distribucija");
        Save(page);
        page.WaitForAssertion(() => Assert.Contains("K-0004", page.FindAll(Rows).Single(r => r.TextContent.Contains("Gama Distribucija")).TextContent), Wait);
        // The new RouteClients row for that client uid is tied to the route passed in as a
        // parameter.
        Assert.Equal(Beograd.ToString(), Text(Row("RouteClients", "client_uid", "eeeeeeee-0000-4000-8000-000000000003")["route_uid"]));

        Edit(page, "Gama Distribucija");
        // The order input is found through its flex container and the active flag through the
        // dialog's checkbox.
        Input(page, "div[style*=flex] input", "1");
        Input(page, "input[type=checkbox]", true);
        Save(page);
        page.WaitForAssertion(() => Assert.Equal("1", Text(Row("RouteClients", "client_uid", "eeeeeeee-0000-4000-8000-000000000003")["order"])), Wait);
        Assert.True(Row("RouteClients", "client_uid", "eeeeeeee-0000-4000-8000-000000000003")["active"]!.GetValue<bool>());

        Edit(page, "Demo Trade");
        Input(page, "input[type=checkbox]", false);
        Input(page, "div[style*=flex] input", "5");
        Save(page);
        // Giving Demo Trade order 5 moves it to the last row, so the grid lists clients by their
        // stored order.
        page.WaitForAssertion(() => Assert.Contains("Demo Trade", page.FindAll(Rows).Last().TextContent), Wait);
        Assert.False(Row("RouteClients", "uid", "15000000-0000-4000-8000-000000000801")["active"]!.GetValue<bool>());

        // After deleting Northwind Market, three rows remain (three seeded, one added, one
        // removed), and its stored row is gone.
        Delete(page, "Northwind Market");
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Rows).Count), Wait);
        Assert.Null(Row("RouteClients", "uid", "15000000-0000-4000-8000-000000000802"));
    }

    [Fact]
    public void ShippingMethodsListTheSeededMethodsEachNameLinkingToItsDetails()
    {
        var page = Render<ShippingMethods>();
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Rows).Count), Wait);
        // Each method's name links to /Settings/ShippingMethodDetails/{name}/{uid}.
        Assert.Equal($"/Settings/ShippingMethodDetails/Courier/{Courier}", page.FindAll(Rows + " a").Single(a => a.TextContent == "Courier").GetAttribute("href"));
    }

    [Fact]
    public void ShippingMethodGetsAPriceBandListsItsWarehousesAndGetsAClient()
    {
        var page = Render<ShippingMethodDetails>(p => p.Add(s => s.shippingMethodUid, Courier).Add(s => s.shippingMethodName, "Courier"));
        // The price band grid's id; the details page has other grids on other tabs, so helpers are
        // scoped by id.
        const string Bands = "#ShippingMethodPriceGrid";
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Bands + " " + Rows).Count), Wait);

        Toolbar(page, "Add", Bands);
        Input(page, "input[name=from]", "1000000");
        Input(page, "input[name=to]", "5000000");
        Input(page, "input[name=tag]", "bulk");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(Bands + " " + Rows).Count), Wait);
        // A new band is stored with terms_shipping_method_uid set to the method whose page is
        // open.
        Assert.Equal(Courier.ToString(), Text(Row("ShippingMethodPriceRange", "tag", "bulk")["terms_shipping_method_uid"]));
        Edit(page, "bulk", Bands);
        Input(page, "input[name=price]", "990");
        Save(page);
        page.WaitForAssertion(() => Assert.Equal("990", Text(Row("ShippingMethodPriceRange", "tag", "bulk")["price"])), Wait);
        // Add, edit and delete of the "bulk" band return the band grid to its three seeded rows.
        Delete(page, "bulk", Bands);
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Bands + " " + Rows).Count), Wait);

        Tab(page, "ShippingMethodsDetails_ShippingPriceLocation");
        // The warehouse tab is only listed; its grid shows three rows.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#ShippingMethodByWarehouseGrid " + Rows).Count), Wait);

        Tab(page, "ShippingMethodsDetails_ShippingClients");
        const string Clients = "#ShippingMethodByClientGrid";
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Clients + " " + Rows).Count), Wait);
        Toolbar(page, "Add", Clients);
        Input(page, "input.e-combobox", "Gama Distribucija");
        Save(page);
        // The added client's row shows a value the page reads for Gama Distribucija, so the row is
        // filled from the client's stored data, not only its name.
        page.WaitForAssertion(() => Assert.Contains("205-0000000004-44", page.FindAll(Clients + " " + Rows).Single(r => r.TextContent.Contains("Gama")).TextContent), Wait);
        Delete(page, "Beta Books", Clients);
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(Clients + " " + Rows).Count), Wait);
        Assert.Null(Row("ShippingMethodClient", "name", "Beta Books"));
    }

    [Fact]
    public void EmptyRequiredFieldsAreRefusedAndNothingIsSaved()
    {
        // The three set sizes are taken before any page is rendered and compared again at the end,
        // so no refused save may reach the store.
        var (autors, states, bands) = (Count("Autors"), Count("documentstate"), Count("ShippingMethodPriceRange"));
        var autor = Render<Autor>();
        autor.WaitForAssertion(() => Assert.NotEmpty(autor.FindAll(Rows)), Wait);
        Toolbar(autor, "Add");
        Input(autor, "input[placeholder=Autor_Description]", "No name");
        SaveRefused(autor);
        // A manufacturer without a name is refused with the Autor_Name error.
        autor.WaitForAssertion(() => Assert.Contains("Autor_Name: required", autor.Find(".e-error").TextContent), Wait);

        var state = Render<DocumentStatues>();
        state.WaitForAssertion(() => Assert.NotEmpty(state.FindAll(Rows)), Wait);
        Toolbar(state, "Add");
        Input(state, "input[name=name]", "Without colour");
        SaveRefused(state);
        // A state with a name but no colour shows exactly one error, for the colour.
        state.WaitForAssertion(() => Assert.Equal("DocumentState_Color: required", Assert.Single(state.FindAll(".e-error")).TextContent), Wait);

        var band = Render<ShippingMethodDetails>(p => p.Add(s => s.shippingMethodUid, Courier).Add(s => s.shippingMethodName, "Courier"));
        band.WaitForAssertion(() => Assert.Equal(3, band.FindAll(Rows).Count), Wait);
        Toolbar(band, "Add", "#ShippingMethodPriceGrid");
        // Emptying price and discount gives two errors, one per emptied field.
        Input(band, "input[name=price]", "");
        Input(band, "input[name=discount]", "");
        SaveRefused(band);
        band.WaitForAssertion(() => Assert.Equal(2, band.FindAll(".e-error").Count), Wait);

        Assert.Equal((autors, states, bands), (Count("Autors"), Count("documentstate"), Count("ShippingMethodPriceRange")));
    }
}
