/*
 * Exercises the configuration pages (notification detail, platform and site settings, the config
 * grids, disclaimers, notification services and templates) by firing events through helpers and
 * checking the rendered grids and the rows in the shared Store. Every event goes through Do, which
 * blocks until the handler task completes and retries when bUnit reports a handler id from a stale
 * render. Each helper takes a finder function rather than an element, so every retry looks the
 * element up again. Grid renders a page and waits for its seeded row count before any helper acts
 * on it.
 */
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using B2BAdmin50.Pages;
using B2BAdmin50.Pages.Config;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>Platform and site settings, the settings grids, notification services and templates, and the notification detail.</summary>
public class SettingsAreaTests : AppTestContext
{
    private const string Rows = "tbody tr.e-row";
    private const string WebShop = "aaaaaaaa-0000-4000-8000-000000000001";
    private const string MobileApp = "aaaaaaaa-0000-4000-8000-000000000002";
    private const string MailService = "14000000-0000-4000-8000-000000000801";

    private JsonObject StoreRow(string set, Func<JsonObject, bool> match)
    {
        // SingleOrDefault returns null when nothing matches, which the deletion test relies on. It
        // still throws when two rows match.
        lock (Store.Sync) return Store[set].SingleOrDefault(match);
    }

    /// <summary>
    /// A missing property yields null, which never equals a non-null value, so rows without the
    /// property are simply skipped.
    /// </summary>
    private static bool Is(JsonObject row, string property, string value) => row[property]?.ToString() == value;

    /// <summary>
    /// Triggers a UI event and waits until its handler has finished (the API answers on other threads); again when
    /// the element was re-rendered between finding it and triggering the event.
    /// </summary>
    private static void Do(Func<IElement> element, Func<IElement, Task> trigger)
    {
        // element() is called again on every attempt, so a retry fires on the freshly rendered
        // node. On the 20th attempt the filter is false and the exception escapes, after 19 sleeps
        // of 50 ms, about 0.95 s in all.
        for (var attempt = 1; ; attempt++)
        {
            try { trigger(element()).GetAwaiter().GetResult(); return; }
            catch (Bunit.Rendering.UnknownEventHandlerIdException) when (attempt < 20) { Thread.Sleep(50); }
        }
    }

    private static void Click(Func<IElement> element) => Do(element, e => e.ClickAsync(new MouseEventArgs()));

    private static void Enter(Func<IElement> element, object value) => Do(element, e => e.ChangeAsync(new ChangeEventArgs { Value = value }));

    /// <summary>
    /// page.Find runs inside the finder, so each retry queries the current markup.
    /// </summary>
    private static void Enter(IRenderedComponent<IComponent> page, string selector, object value) => Enter(() => page.Find(selector), value);

    private static void Toolbar(IRenderedComponent<IComponent> page, string item)
        => Click(() => page.FindAll(".e-toolbar button").Single(b => b.TextContent == item));

    private static void SelectRow(IRenderedComponent<IComponent> page, string text)
    {
        // The click is made only when the row lacks the e-active class, so an already selected row
        // stays as it is.
        if (!page.FindAll(Rows).Single(r => r.TextContent.Contains(text)).ClassList.Contains("e-active"))
            Click(() => page.FindAll(Rows).Single(r => r.TextContent.Contains(text)));
    }

    private static void Save(IRenderedComponent<IComponent> page) => Click(() => page.Find("button.e-update"));

    /// <summary>Picks the option of that text in the n-th drop-down of the edit dialog, once its items have come.</summary>
    private static void Pick(IRenderedComponent<IComponent> page, int dropDown, string text)
    {
        // Both local functions query again on every call, so they see options that arrive after
        // the dialog first renders.
        IElement Select() => page.FindAll(".e-edit-dialog select")[dropDown];
        IElement Option() => Select().QuerySelectorAll("option").SingleOrDefault(o => o.TextContent == text);
        page.WaitForAssertion(() => Assert.NotNull(Option()), Wait);
        // The select receives the option's value attribute, not its visible text.
        Enter(Select, Option().GetAttribute("value"));
    }

    private IRenderedComponent<IComponent> Grid<TPage>(int rows) where TPage : IComponent
    {
        // The cast lets the shared helpers take any page type through a single
        // IRenderedComponent<IComponent> parameter.
        var page = (IRenderedComponent<IComponent>)Render<TPage>();
        page.WaitForAssertion(() => Assert.Equal(rows, page.FindAll(Rows).Count), Wait);
        return page;
    }

    [Fact]
    public void NotificationDetailShowsTheBulkResultsAndFollowsAnotherNotification()
    {
        var page = Render<Notification>(p => p.Add(n => n.NotificationUid, Guid.Parse("14000000-0000-4000-8000-000000000001")));
        page.WaitForAssertion(() => Assert.Equal("NOTIFICATION_BulkImageImport", page.Find(".card-title").TextContent), Wait);
        Assert.Equal("NOTIFICATION_BulkImageImport_Text", page.Find(".card-text").TextContent);
        Assert.Equal("NotificationBulkImageResult", page.Find(".notification-bulk-result h5").TextContent);
        Assert.Contains("File: ART-9999.png, Result: SalesItemNotFound", page.FindAll(".notification-bulk-result li").Select(li => li.TextContent));

        // Rendering the same component with a new NotificationUid must replace the shown
        // notification. Each switch is awaited through its card title.
        page.Render(p => p.Add(n => n.NotificationUid, Guid.Parse("14000000-0000-4000-8000-000000000002")));
        page.WaitForAssertion(() => Assert.Equal("NOTIFICATION_BulkSalesListImport", page.Find(".card-title").TextContent), Wait);
        Assert.Equal("NotificationBulkSalesListItemResult", page.Find(".notification-bulk-result h5").TextContent);
        Assert.Equal(3, page.FindAll(".notification-bulk-result li").Count);

        page.Render(p => p.Add(n => n.NotificationUid, Guid.Parse("bbbbbbbb-0000-4000-8000-000000000001")));
        page.WaitForAssertion(() => Assert.Equal("NOTIFICATION_ImportDone", page.Find(".card-title").TextContent), Wait);
        // The plain ImportDone notification renders no bulk result section at all.
        Assert.Empty(page.FindAll(".notification-bulk-result"));
    }

    [Fact]
    public void PlatformSettingsOfAnApplicationAreSavedAndReadBack()
    {
        var page = Render<PlatformSettings>();
        // Finds a field by its label text "PlatformSettings_" + key and then takes the input or
        // select in the element after the label's parent.
        IElement Field(string key) => page.FindAll(".col-md-4 label").Single(l => l.TextContent == "PlatformSettings_" + key)
            .ParentElement!.NextElementSibling!.QuerySelector("input, select")!;
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#basicSelect option").Count), Wait);

        Enter(page, "#basicSelect", WebShop);
        page.WaitForAssertion(() => Assert.Equal("Default", Field("SiteTemplate").GetAttribute("value")), Wait);
        Assert.Equal("/Catalog", Field("DefaultLoginRedirectPage").QuerySelector("option[selected]")!.TextContent);
        // Skip(1) leaves out the first option, so only the three page paths are compared.
        Assert.Equal(new[] { "/Home", "/Catalog", "/Orders" }, Field("DefaultLoginRedirectPage").QuerySelectorAll("option").Skip(1).Select(o => o.TextContent));

        Enter(() => Field("SiteTemplate"), "Spring");
        Enter(() => Field("MinimumStockToShow"), "12");
        Enter(() => Field("ShowOnlyItemsOnStock"), false);
        Enter(() => Field("MailToAgent"), true);
        // Entering "2" here must end up stored as "/Orders", as the tuple assertion below shows.
        Enter(() => Field("DefaultLoginRedirectPage"), "2");
        Click(() => page.FindAll("button").Single(b => b.TextContent == "PlatformSettings_SaveBtn"));

        string Stored(string key) => StoreRow("sitesettings", r => Is(r, "ApplicationId", WebShop) && Is(r, "Key", key))?["Value"]?.ToString();
        Assert.Equal(("Spring", "12", "false", "true", "/Orders"),
            (Stored("SiteTemplate"), Stored("MinimumStockToShow"), Stored("ShowOnlyItemsOnStock"), Stored("MailToAgent"), Stored("DefaultLoginRedirectPage")));
        // BCCMail is never edited in this test, so it must keep its seeded value after the save.
        Assert.Equal("orders@demotrade.example;archive@demotrade.example;", Stored("BCCMail"));

        // Switching to the other application and back reloads the fields, which shows the saved
        // values are read back and not just left in the inputs.
        Enter(page, "#basicSelect", MobileApp);
        page.WaitForAssertion(() => Assert.Equal("", Field("SiteTemplate").GetAttribute("value")), Wait);
        Enter(page, "#basicSelect", WebShop);
        page.WaitForAssertion(() => Assert.Equal("Spring", Field("SiteTemplate").GetAttribute("value")), Wait);
        Assert.Equal("12", Field("MinimumStockToShow").GetAttribute("value"));
        Assert.True(Field("MailToAgent").HasAttribute("checked"));
        Assert.False(Field("ShowOnlyItemsOnStock").HasAttribute("checked"));

        // Once the application is removed from the Store, selecting it must not render the save
        // button.
        lock (Store.Sync) Store["applications"].RemoveAll(a => Is(a, "ApplicationId", MobileApp));
        Enter(page, "#basicSelect", MobileApp);
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent == "PlatformSettings_SaveBtn");
    }

    [Fact]
    public void SiteSettingsAreAddedPerApplicationAndEditedAndAnEmptyKeyIsRefused()
    {
        // The seed holds 12 site settings.
        var page = Grid<SiteSettingsPage>(12);

        Toolbar(page, "Add");
        Enter(page, ".e-edit-dialog textarea", "+381 11 555 0100");
        Pick(page, 0, "Mobile Sales App");
        Save(page);
        // Saving without a key keeps the dialog open with the required message. The row is added
        // only after the key is entered.
        Assert.Contains("SiteSettings_Key: required", page.Find(".e-edit-dialog").TextContent);

        Enter(page, ".e-edit-dialog input[name=Key]", "SupportPhone");
        Save(page);
        Assert.Equal(13, page.FindAll(Rows).Count);
        var added = StoreRow("sitesettings", r => Is(r, "Key", "SupportPhone"));
        // The stored row takes both the id and the name of the application picked in the
        // drop-down.
        Assert.Equal((MobileApp, "Mobile Sales App", "+381 11 555 0100"), (added["ApplicationId"]!.ToString(), added["ApplicationName"]!.ToString(), added["Value"]!.ToString()));

        SelectRow(page, "ItemType");
        Toolbar(page, "Edit");
        Enter(page, ".e-edit-dialog textarea", "Detailed");
        Save(page);
        Assert.Equal("Detailed", StoreRow("sitesettings", r => Is(r, "Key", "ItemType"))["Value"]!.ToString());
    }

    [Fact]
    public void BSConfigRowIsEdited()
    {
        var page = Grid<BSConfigPage>(3);
        // This grid offers Edit and nothing else in its toolbar.
        Assert.Equal(new[] { "Edit" }, page.FindAll(".e-toolbar button").Select(b => b.TextContent));

        SelectRow(page, "Mobile Sales App");
        Toolbar(page, "Edit");
        Enter(page, "input[name=DefaultCountry]", "Montenegro");
        Enter(page, "input[name=IsBasketActive]", true);
        Save(page);

        // The edited row is expected at index 2 of the grid, and the stored row is matched by its
        // Uid.
        Assert.Contains("Montenegro", page.FindAll(Rows)[2].TextContent);
        var row = StoreRow("bsconfig", r => Is(r, "Uid", "14000000-0000-4000-8000-000000000303"));
        Assert.Equal(("Montenegro", true), (row["DefaultCountry"]!.ToString(), row["IsBasketActive"]!.GetValue<bool>()));
    }

    [Fact]
    public void InterfaceConfigIsAddedEditedAndDeletedAndAnEmptyKeyIsRefused()
    {
        var page = Grid<InterfaceConfigPage>(3);

        Toolbar(page, "Add");
        Enter(page, ".e-edit-dialog input[name=Value]", "VP-2025");
        Save(page);
        // As with site settings, the missing key keeps the dialog open. The values already entered
        // stay in place for the second save.
        Assert.Contains("InterfaceConfig_Key: required", page.Find(".e-edit-dialog").TextContent);
        Enter(page, ".e-edit-dialog input[name=Key]", "PriceListCode");
        Enter(page, ".e-edit-dialog input[name=Active]", true);
        Save(page);
        Assert.Equal(4, page.FindAll(Rows).Count);
        Assert.True(StoreRow("interfaceconfig", r => Is(r, "Key", "PriceListCode"))["Active"]!.GetValue<bool>());

        SelectRow(page, "PriceListCode");
        Toolbar(page, "Edit");
        Enter(page, ".e-edit-dialog input[name=Value]", "VP-2026");
        Save(page);
        Assert.Equal("VP-2026", StoreRow("interfaceconfig", r => Is(r, "Key", "PriceListCode"))["Value"]!.ToString());

        SelectRow(page, "DefaultWarehouse");
        Toolbar(page, "Delete");
        // Delete needs the confirm dialog's danger button before the row leaves the grid and the
        // Store.
        Click(() => page.Find(".e-confirm button.btn-danger"));
        Assert.Equal(3, page.FindAll(Rows).Count);
        Assert.Null(StoreRow("interfaceconfig", r => Is(r, "Key", "DefaultWarehouse")));
    }

    [Fact]
    public void DisclaimersAreAddedForAClientAndForAClientGroup()
    {
        var page = Grid<DisclaimersPage>(3);

        // Drop-down 0 selects a client and drop-down 1 a client group. Each pass adds one
        // disclaimer and checks that the grid shows the name together with the text.
        foreach (var (dropDown, name, text) in new[] { (0, "Adriatic Foods d.o.o.", "Payment within 15 days."), (1, "HoReCa", "Returns only for unopened packs.") })
        {
            Toolbar(page, "Add");
            Pick(page, dropDown, name);
            Enter(page, ".e-edit-dialog textarea", text);
            Save(page);
            Assert.Contains(page.FindAll(Rows), r => r.TextContent.Contains(name) && r.TextContent.Contains(text));
        }

        var forClient = StoreRow("disclaimers", r => Is(r, "text", "Payment within 15 days."));
        Assert.Equal(("14000000-0000-4000-8000-000000000601", null), (forClient["child_client_uid"]!.ToString(), forClient["client_group_uid"]));
        var forGroup = StoreRow("disclaimers", r => Is(r, "text", "Returns only for unopened packs."));
        Assert.Equal("HoReCa", forGroup["ClientGroup"]!["GroupName"]!.ToString());
    }

    [Fact]
    public void SendingServiceLinksToItsTemplatesAndATemplateIsAddedForAServiceAndEvent()
    {
        var services = Grid<NotificationServicesPage>(3);
        // The first service row links to its templates page through the service Guid.
        Assert.Equal("/NotificationTemplates/" + MailService, services.FindAll(Rows)[0].QuerySelector("a")!.GetAttribute("href"));

        var page = (IRenderedComponent<IComponent>)Render<NotificationTemplatesPage>(p => p.Add(t => t.ServiceUid, Guid.Parse(MailService)));
        // Filtered by the mail service, the page shows 2 templates, all of them starting with
        // "Mail".
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(Rows).Count), Wait);
        Assert.All(page.FindAll(Rows), r => Assert.StartsWith("Mail", r.TextContent.Trim()));

        Toolbar(page, "Add");
        // The new template picks the SMS service in the dialog even though the page is filtered by
        // the mail service. The stored row takes the SMS Guid.
        Pick(page, 0, "SMS");
        Pick(page, 1, "PasswordReset");
        Save(page);

        var added = StoreRow("notificationtemplates", r => Is(r, "EventName", "PasswordReset"));
        Assert.Equal(("SMS", "14000000-0000-4000-8000-000000000802"), (added["SendingServiceName"]!.ToString(), added["SendingServiceUid"]!.ToString()));
        // After saving, the page navigates to the editor path built from the service name, the
        // event name and the new template's Uid.
        Assert.EndsWith("/NotificationTemplateEditor/SMS/PasswordReset/" + added["Uid"], Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public void TemplateWithoutServiceOrEventShowsTheValidationMessagesAndAnExistingOneTheServersKey()
    {
        var page = Grid<NotificationTemplatesPage>(3);

        Toolbar(page, "Add");
        Save(page);
        var dialog = page.Find(".e-edit-dialog").TextContent;
        // An empty dialog shows the data-annotation messages for both required ids.
        Assert.Contains("The SendingServiceUid field is required.", dialog);
        Assert.Contains("The EventUid field is required.", dialog);

        Pick(page, 0, "Mail");
        Pick(page, 1, "OrderCreated");
        Save(page);
        // Mail with OrderCreated duplicates an existing template, so the server's AlreadyExists
        // key appears in a toast and the Store keeps its 3 templates.
        page.WaitForAssertion(() => Assert.Contains("NotificationTemplate_AlreadyExists", string.Join(" ", page.FindAll(".e-toast-content").Select(t => t.TextContent))), Wait);
        lock (Store.Sync) Assert.Equal(3, Store["notificationtemplates"].Count);
    }
}
