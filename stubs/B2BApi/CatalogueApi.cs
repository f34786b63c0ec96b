// Stands in for the backend endpoints of the catalogue and logistics settings (manufacturers, price lists, document
// states, routes, shipping methods): the combo lookups, the route and image actions, and the columns the backend reads
// from another set (a route's user, a route client's client, a price list's currency name, a document state's type name).
using System.Text.Json.Nodes;
using B2BAdmin.Models;

namespace B2BApi;

public static class CatalogueApi
{
    static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    /// <summary>A stored value as text: a string as it is, another value (a Guid, a number) as its JSON without quotes.</summary>
    static string Text(object value) => value is JsonValue v && v.TryGetValue(out string text) ? text
        : value is JsonNode node ? node.ToJsonString().Trim('"') : value?.ToString();

    static JsonObject ById(Store s, string set, string key, object id) =>
        s[set].FirstOrDefault(r => id != null && string.Equals(Text(r[key]), Text(id), StringComparison.OrdinalIgnoreCase));

    /// <summary>Per store set: fills a row's columns that the backend reads from another set.</summary>
    static readonly Dictionary<string, Action<Store, JsonObject>> Joins = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Routes"] = (s, r) =>
        {
            var user = ById(s, "allusers", "uid", r["current_user_uid"]);
            r["User"] = user == null ? null : new JsonObject { ["uid"] = user["uid"]?.DeepClone(), ["Name"] = user["Name"]?.DeepClone() };
            if (r["create_date"] is not JsonValue || Text(r["create_date"]).StartsWith("0001-")) r["create_date"] = DateTime.Now;
        },
        ["RouteClients"] = (s, r) => r["Client"] = ById(s, "client", "uid", r["client_uid"]) is { } c ? ClientOf(c) : null,
        ["ShippingMethodClient"] = (s, r) =>
        {
            if (ById(s, "client", "uid", r["uid"]) is { } c) foreach (var (name, value) in ClientOf(c)) r[name] ??= value?.DeepClone();
        },
        ["PriceGroup"] = (s, r) => r["CurrencyName"] = ById(s, "currency", "Uid", r["CurrencyUidString"])?["Name"]?.DeepClone(),
        ["documentstate"] = (s, r) => r["TypeName"] ??= ((enDocumentStateType)(int.TryParse(Text(r["type"]), out var type) ? type : 0)).ToString(),
    };

    static JsonObject ClientOf(JsonObject c) => new()
    {
        ["uid"] = c["uid"]?.DeepClone(), ["name"] = c["Name"]?.DeepClone(), ["code"] = c["code"]?.DeepClone(),
        ["external_uid"] = c["ExternalUid"]?.DeepClone(), ["giro"] = c["Giro"]?.DeepClone(),
    };

    static void Join(Store s, HttpContext http)
    {
        if (!http.Request.Path.StartsWithSegments("/api", out var rest)) return;
        var set = EntitySets.Find(rest.Value.TrimStart('/'), out _);
        if (set == null || !Joins.TryGetValue(set.StoreSet, out var join)) return;
        lock (s.Sync) foreach (var row in s[set.StoreSet]) join(s, row);
    }

    static IResult Change(Store s, string set, string key, Guid id, Action<JsonObject> change)
    {
        lock (s.Sync)
        {
            var row = ById(s, set, key, id);
            if (row == null) return ApiError("ItemNotFound", 404);
            change(row);
            return Results.Ok();
        }
    }

    static IResult Combo(Store s, string set, string id, string name)
    {
        lock (s.Sync) return Results.Json(s[set].Select(r => new { Id = Text(r[id]), Name = Text(r[name]) }).ToList());
    }

    public static void Map(WebApplication app)
    {
        // The joined columns are filled before a set is read and again after it is saved.
        app.Use(async (http, next) =>
        {
            var store = http.RequestServices.GetRequiredService<Store>();
            Join(store, http);
            await next();
            Join(store, http);
        });

        var api = app.MapGroup("/api");
        api.MapGet("GetCurrenciesForCbx", (Store s) => Combo(s, "currency", "Uid", "Name"));
        api.MapGet("GetClientListForCbx", (Store s) => Combo(s, "client", "uid", "Name"));

        api.MapPut("RemoveAutorImage({uid:guid})", (Store s, Guid uid) =>
            Change(s, "Autors", "Uid", uid, r => r["AutorImage"] = r["ImageType"] = null));

        api.MapPut("RemoveDriverFromRoute/{uid:guid}", (Store s, Guid uid) =>
            Change(s, "Routes", "uid", uid, r => r["current_user_uid"] = r["User"] = null));
        api.MapPatch("ActivateRoute/{uid:guid}", (Store s, Guid uid) => Change(s, "Routes", "uid", uid, r => r["active"] = true));
        api.MapPatch("DeactivateRoute/{uid:guid}", (Store s, Guid uid) => Change(s, "Routes", "uid", uid, r => r["active"] = false));
    }
}
