// Stands in for the B2B backend endpoints the app's shell calls: interface list, notifications, client selection,
// and the admin tools RemoveCache/ResetApi. Property names are written exactly as the client deserializes them.
using System.Text.Json.Nodes;

namespace B2BApi;

public static class ShellApi
{
    public record SelectClientCommand(Guid UserId, Guid ClientId);

    static IResult ApiError(int errorType, string message, int status = 400) =>
        Results.Json(new { errorType, message }, statusCode: status);

    static JsonObject Notification(JsonObject n) => new()
    {
        ["Uid"] = n["Uid"]?.DeepClone(), ["Subject"] = n["Subject"]?.DeepClone(), ["Message"] = n["Message"]?.DeepClone(),
        ["Content"] = n["Content"]?.DeepClone(), ["CreateDate"] = n["CreateDate"]?.DeepClone(), ["UserUid"] = n["UserUid"]?.DeepClone(),
    };

    static List<JsonObject> UserClients(Store store, Guid userId)
    {
        var ids = store["userclients"].Where(uc => Store.GuidOf(uc, "UserId") == userId).Select(uc => Store.GuidOf(uc, "ClientId")).ToList();
        return store["clients"].Where(c => ids.Contains(Store.GuidOf(c, "Id"))).ToList();
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("GetInterfaceDefinition", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["interfaces"].Select(i => (string)i["Name"]).ToList());
        });

        api.MapGet("Notification/GetAll", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["notifications"].Where(n => n["IsRead"]?.GetValue<bool>() != true).Select(Notification).ToList());
        });

        api.MapGet("Notification/ReadAll", (Store s) =>
        {
            lock (s.Sync) foreach (var n in s["notifications"]) n["IsRead"] = true;
            return Results.Json(true);
        });

        api.MapGet("Notification/{uid:guid}", (Guid uid, Store s) =>
        {
            lock (s.Sync)
            {
                var n = s["notifications"].FirstOrDefault(n => Store.GuidOf(n, "Uid") == uid);
                return n == null ? ApiError(2, "NotificationNotFound", 404) : Results.Json(Notification(n));
            }
        });

        api.MapGet("GetSelectedClient/{oid:guid}", (Guid oid, Store s) =>
        {
            lock (s.Sync)
            {
                var clients = UserClients(s, oid);
                var selected = s.SelectedClients.TryGetValue(oid, out var id) ? clients.FirstOrDefault(c => Store.GuidOf(c, "Id") == id) : null;
                selected ??= clients.FirstOrDefault();
                if (selected == null) return ApiError(2, "NoClientForUser", 404);
                var master = s["clients"].FirstOrDefault(c => c["IsMaster"]?.GetValue<bool>() == true);
                return Results.Json(new
                {
                    SelectedClient = new { Id = Store.GuidOf(selected, "Id"), Name = (string)selected["Name"], ConnectionString = false },
                    MasterClientId = master == null ? Guid.Empty : Store.GuidOf(master, "Id"),
                });
            }
        });

        api.MapGet("GetUserClients", (Guid userId, Store s) =>
        {
            lock (s.Sync)
                return Results.Json(UserClients(s, userId).Select(c => new JsonObject
                {
                    ["Id"] = c["Id"]?.DeepClone(), ["Name"] = c["Name"]?.DeepClone(),
                    ["Image"] = c["Image"]?.DeepClone(), ["ImageType"] = c["ImageType"]?.DeepClone(),
                }).ToList());
        });

        api.MapPost("SelectClient", (SelectClientCommand cmd, Store s) =>
        {
            lock (s.Sync)
            {
                if (!s["clients"].Any(c => Store.GuidOf(c, "Id") == cmd.ClientId)) return ApiError(2, "UnknownClient", 404);
                s.SelectedClients[cmd.UserId] = cmd.ClientId;
                return Results.Ok();
            }
        });

        api.MapGet("GetAspnetApplicationsForReset", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["applications"].Select(a => a.DeepClone()).ToList());
        });

        api.MapPut("RemoveCache", (List<Guid> ids, Store s) => AdminCall("RemoveCache", ids, s));
        api.MapPut("ResetApi", (List<Guid> ids, Store s) => AdminCall("ResetApi", ids, s));
    }

    static IResult AdminCall(string name, List<Guid> ids, Store s)
    {
        lock (s.Sync)
        {
            var known = s["applications"].Select(a => Store.GuidOf(a, "ApplicationId")).ToHashSet();
            if (ids == null || ids.Count == 0 || ids.Any(id => !known.Contains(id))) return ApiError(2, "UnknownApplication");
            s.LastCalls[name] = ids.ToList();
            return Results.Ok();
        }
    }
}
