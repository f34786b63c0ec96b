// Stands in for the backend endpoints of the client card's overview (client data, comments, visits) and of the
// document edit page (saving a document's state and item quantities), over the store's rows.
using System.Text.Json.Nodes;

namespace B2BApi;

public static class ClientCardApi
{
    static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static List<JsonObject> OfClient(Store s, string set, string property, Guid client) =>
        s[set].Where(r => Store.GuidOf(r, property) == client).ToList();

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("clientinfo/{client:guid}", (Store s, Guid client) =>
        {
            lock (s.Sync)
            {
                // A client without an overview row shows its row of the clients list and form.
                var row = s["clientinfo"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == client)
                    ?? s["client"].FirstOrDefault(r => Store.GuidOf(r, "uid") == client);
                return row == null ? ApiError("ItemNotFound", 404) : Results.Json(row);
            }
        });

        api.MapGet("GetCommentTypes", (Store s) => { lock (s.Sync) return Results.Json(s["commenttypes"]); });

        api.MapGet("allclientcomments/{client:guid}/{count:int}", (Store s, Guid client, int count) =>
        {
            lock (s.Sync) return Results.Json(OfClient(s, "clientcomments", "client_uid", client).Take(count).ToList());
        });

        api.MapGet("clientvisitations/{client:guid}", (Store s, Guid client) =>
        {
            lock (s.Sync) return Results.Json(OfClient(s, "visits", "ClientUid", client));
        });

        // The document's state and the quantities of its items, as edited on the document page.
        api.MapPost("UpdateDocumentStateAndQty", (Store s, JsonObject document) =>
        {
            lock (s.Sync)
            {
                var row = s["document"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == Store.GuidOf(document, "Uid"));
                if (row == null) return ApiError("ItemNotFound", 404);
                row["DocumentState"] = document["DocumentState"]?.DeepClone();
                var state = DocumentsApi.StatesOf(s, row).FirstOrDefault(st => st["type"]?.ToJsonString() == row["DocumentState"]?.ToJsonString());
                if (state != null) DocumentsApi.SetState(row, state);
                var items = row["DocumentItems"] as JsonArray;
                var edited = document["DocumentItems"] as JsonArray;
                for (var i = 0; items != null && edited != null && i < Math.Min(items.Count, edited.Count); i++)
                    items[i]["Qty"] = edited[i]?["Qty"]?.DeepClone();
                return Results.Json(row);
            }
        });
    }
}
