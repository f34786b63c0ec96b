// Stands in for the backend endpoints of the settings area: an application's platform settings (a typed view of its
// key/value site settings) and the paths it may redirect to, site settings saved by key per application, disclaimers
// stored with the client or client group they name, and notification templates added for a service and an event.
using System.ComponentModel;
using System.Globalization;
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;
using B2BAdmin.ViewModels.Core;

namespace B2BApi;

public static class SettingsApi
{
    static IResult ApiError(string message, int status = 400) =>
        Results.Json(new ApiError { errorType = ApiErrorType.ClientException, message = message }, statusCode: status);

    static JsonObject Application(Store s, Guid application) =>
        s["applications"].FirstOrDefault(a => Store.GuidOf(a, "ApplicationId") == application);

    static JsonObject Setting(Store s, Guid application, string key) =>
        s["sitesettings"].FirstOrDefault(r => Store.GuidOf(r, "ApplicationId") == application && (string)r["Key"] == key);

    static JsonObject ById(Store s, string set, string property, Guid? id) =>
        id == null ? null : s[set].FirstOrDefault(r => Store.GuidOf(r, property) == id);

    /// <summary>Sets the value of an application's key, adding the row when the key is new.</summary>
    static JsonObject Put(Store s, JsonObject application, string key, string value)
    {
        var id = Store.GuidOf(application, "ApplicationId").Value;
        var row = Setting(s, id, key);
        if (row == null)
            s["sitesettings"].Add(row = new JsonObject
            {
                ["Uid"] = Guid.NewGuid().ToString(), ["ApplicationId"] = id.ToString(), ["ApplicationName"] = application["ApplicationName"]?.DeepClone(), ["Key"] = key,
            });
        row["Value"] = value;
        return row;
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        // Each property of the platform settings is the site setting of its name; a missing text is empty.
        api.MapGet("GetSiteSettings/{application:guid}", (Guid application, Store s) =>
        {
            lock (s.Sync)
            {
                if (Application(s, application) == null) return ApiError("UnknownApplication", 404);
                var settings = new PlatformConfiguration();
                foreach (var p in typeof(PlatformConfiguration).GetProperties())
                {
                    var value = (string)Setting(s, application, p.Name)?["Value"];
                    try { if (value != null || p.PropertyType == typeof(string)) p.SetValue(settings, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(value ?? "")); }
                    catch (Exception e) when (e is ArgumentException or FormatException) { }
                }
                return Results.Json(settings);
            }
        });

        api.MapGet("GetPaths/{application:guid}", (Guid application, Store s) =>
        {
            lock (s.Sync) return Results.Json(s["paths"].Where(p => Store.GuidOf(p, "ApplicationId") == application).Select(p => (string)p["Path"]).ToList());
        });

        api.MapPost("SaveSiteSettings/{application:guid}", (Guid application, PlatformConfiguration settings, Store s) =>
        {
            lock (s.Sync)
            {
                var row = Application(s, application);
                if (row == null) return ApiError("UnknownApplication", 404);
                foreach (var p in typeof(PlatformConfiguration).GetProperties())
                    Put(s, row, p.Name, p.GetValue(settings) is bool b ? (b ? "true" : "false") : Convert.ToString(p.GetValue(settings), CultureInfo.InvariantCulture) ?? "");
                return Results.Ok();
            }
        });

        // The site settings grid keys its rows by Key, which is unique within an application.
        api.MapPost("SiteSettings", (SiteSettingsModel setting, Store s) =>
        {
            lock (s.Sync)
            {
                if (string.IsNullOrWhiteSpace(setting.Key)) return ApiError("FieldRequired");
                var application = Application(s, setting.ApplicationId);
                if (application == null) return ApiError("UnknownApplication");
                if (Setting(s, setting.ApplicationId, setting.Key) != null) return ApiError("ItemExists");
                return Results.Json(Put(s, application, setting.Key, setting.Value), statusCode: 201);
            }
        });

        api.MapMethods("SiteSettings({key})", ["PUT", "PATCH"], (string key, SiteSettingsModel setting, Store s) =>
        {
            lock (s.Sync)
            {
                var row = Setting(s, setting.ApplicationId, Uri.UnescapeDataString(key).Trim('\''));
                if (row == null) return ApiError("ItemNotFound", 404);
                row["Value"] = setting.Value;
                return Results.Json(row);
            }
        });

        // A disclaimer is stored with the name of its client and of its client group, as the grid shows them.
        api.MapPost("Disclaimers", (JsonObject body, Store s) =>
        {
            lock (s.Sync)
            {
                Guid? clientId = Store.GuidOf(body, "child_client_uid"), groupId = Store.GuidOf(body, "client_group_uid");
                var client = ById(s, "clientsbasicinfo", "Uid", clientId);
                var group = ById(s, "clientgroupsbasicinfo", "Uid", groupId);
                if ((clientId != null && client == null) || (groupId != null && group == null)) return ApiError("ItemNotFound", 404);
                var row = new JsonObject
                {
                    ["uid"] = Guid.NewGuid().ToString(),
                    ["child_client_uid"] = clientId?.ToString(),
                    ["ChildClient"] = client == null ? null : new JsonObject { ["uid"] = clientId.ToString(), ["name"] = client["Name"]?.DeepClone() },
                    ["client_group_uid"] = groupId?.ToString(),
                    ["ClientGroup"] = group == null ? null : new JsonObject { ["uid"] = groupId.ToString(), ["GroupName"] = group["Name"]?.DeepClone() },
                    ["text"] = body["text"]?.DeepClone(),
                    ["valid_from"] = body["valid_from"]?.DeepClone(),
                };
                s["disclaimers"].Add(row);
                return Results.Json(row, statusCode: 201);
            }
        });

        // One template per sending service and event; a refusal is a text that the client shows as a resource key.
        api.MapPost("NotificationTemplates", (NotificationTemplateModel template, Store s) =>
        {
            lock (s.Sync)
            {
                var service = ById(s, "notificationsendingservices", "uid", template.SendingServiceUid);
                var notificationEvent = ById(s, "notificationevents", "uid", template.EventUid);
                if (service == null || notificationEvent == null)
                    return Results.Text("NotificationTemplate_ServiceAndEventRequired", statusCode: 400);
                if (s["notificationtemplates"].Any(t => Store.GuidOf(t, "SendingServiceUid") == template.SendingServiceUid && Store.GuidOf(t, "EventUid") == template.EventUid))
                    return Results.Text("NotificationTemplate_AlreadyExists", statusCode: 400);
                var uid = Guid.NewGuid().ToString();
                s["notificationtemplates"].Add(new JsonObject
                {
                    ["Uid"] = uid, ["EventUid"] = template.EventUid.ToString(), ["EventName"] = notificationEvent["name"]?.DeepClone(),
                    ["SendingServiceUid"] = template.SendingServiceUid.ToString(), ["SendingServiceName"] = service["name"]?.DeepClone(), ["Template"] = template.Template,
                });
                return Results.Json(new JsonObject { ["uid"] = uid, ["NotificationEvent"] = notificationEvent.DeepClone(), ["NotificationSendingService"] = service.DeepClone() });
            }
        });
    }
}
