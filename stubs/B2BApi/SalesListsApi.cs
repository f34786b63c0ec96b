// Stands in for the backend endpoints of the sales lists beyond their entity sets (api/GetSalesList, api/SalesListItems):
// adding an item to a list, emptying and deleting a list, the import of a list's items, and the joins the backend does
// when the lists are read (a list's type name and item count, a list item's data from its sales item), over the store's rows.
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;

namespace B2BApi;

public static class SalesListsApi
{
    static List<JsonObject> Items(Store s, Guid list) => s["SalesListItems"].Where(i => Store.GuidOf(i, "SalesListUid") == list).ToList();

    static JsonObject List(Store s, Guid list) => s["GetSalesList"].FirstOrDefault(l => Store.GuidOf(l, "Uid") == list);

    static void Join(Store s)
    {
        foreach (var list in s["GetSalesList"])
        {
            var type = s["GetListTypeForCbx"].FirstOrDefault(t => (string)t["Id"] == (string)list["TypeUidString"]);
            if (type != null) list["TypeName"] = type["Name"]?.DeepClone();
            list["SalesItemCount"] = Items(s, Store.GuidOf(list, "Uid") ?? Guid.Empty).Count;
        }
        foreach (var row in s["SalesListItems"])
            if (s["salesitemmodels"].FirstOrDefault(i => Store.GuidOf(i, "Uid") == Store.GuidOf(row, "Uid")) is { } item)
                foreach (var (name, value) in item) row[name] = value?.DeepClone();
    }

    /// <summary>Adds the sales items to the list, each once.</summary>
    static void Add(Store s, Guid list, IEnumerable<JsonObject> items)
    {
        foreach (var item in items.Where(i => !Items(s, list).Any(r => Store.GuidOf(r, "Uid") == Store.GuidOf(i, "Uid"))))
            s["SalesListItems"].Add(new JsonObject { ["SalesListUid"] = list.ToString(), ["Uid"] = item["Uid"]?.DeepClone() });
    }

    public static void Map(WebApplication app)
    {
        app.Use(async (http, next) =>
        {
            if (HttpMethods.IsGet(http.Request.Method) && (http.Request.Path.StartsWithSegments("/api/GetSalesList", StringComparison.OrdinalIgnoreCase)
                || http.Request.Path.StartsWithSegments("/api/SalesListItems", StringComparison.OrdinalIgnoreCase)))
            {
                var store = http.RequestServices.GetRequiredService<Store>();
                lock (store.Sync) Join(store);
            }
            await next(http);
        });

        var api = app.MapGroup("/api");

        // A sales item added to the list by hand (the body is the item; an item may stand in several lists).
        api.MapPost("SalesListItems/{list:guid}", (Guid list, SalesItemModel body, Store s) =>
        {
            lock (s.Sync)
            {
                var item = s["salesitemmodels"].FirstOrDefault(i => Store.GuidOf(i, "Uid") == body.Uid);
                if (List(s, list) == null || item == null) return ImportsApi.ApiError("ItemNotFound", 404);
                Add(s, list, [item]);
                return Results.Ok();
            }
        });

        api.MapDelete("EmptySalesList/{list:guid}", (Guid list, Store s) =>
        {
            lock (s.Sync)
            {
                if (List(s, list) == null) return ImportsApi.ApiError("ItemNotFound", 404);
                s["SalesListItems"].RemoveAll(i => Store.GuidOf(i, "SalesListUid") == list);
                return Results.Ok();
            }
        });

        api.MapDelete("DeleteSalesList/{list:guid}", (Guid list, Store s) =>
        {
            lock (s.Sync)
            {
                if (List(s, list) is not { } row) return ImportsApi.ApiError("ItemNotFound", 404);
                s["SalesListItems"].RemoveAll(i => Store.GuidOf(i, "SalesListUid") == list);
                s["GetSalesList"].Remove(row);
                return Results.Ok();
            }
        });

        // The items the sheet's rows name by Identifier join the list; rows naming no sales item are left out.
        api.MapPost("UploadSalesListItems/Zip({list:guid})", async (Guid list, HttpRequest request, Store s) =>
        {
            lock (s.Sync) if (List(s, list) == null) return ImportsApi.ApiError("ItemNotFound", 404);
            return await ImportsApi.Upload(request, s, f => ImportsApi.Read<SalesItemModel>(f, "Identifier"),
                rows => Add(s, list, rows.Select(r => ImportsApi.ItemByIdentifier(s, r["Identifier"])).Where(i => i != null)));
        });
    }
}
