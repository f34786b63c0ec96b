// Stands in for the SmartApi service (the platform's API that clients' own systems call with their API keys), served under
// /smartapi/ ({SmartApiBasePath}): the keys of the client named by the client_id header, each with its number of calls, and
// a key's call history for a month, both counted from the stored calls (seed/smartapikeys.json, seed/smartapicalls.json).
using System.Text.Json.Nodes;

namespace B2BApi;

public static class SmartApi
{
    static Guid? ClientId(HttpRequest request) =>
        Guid.TryParse(request.Headers["client_id"].ToString().Trim('"'), out var id) ? id : null;

    static string ClientName(Store s, Guid? client) =>
        (string)s["clients"].FirstOrDefault(c => Store.GuidOf(c, "Id") == client)?["Name"];

    static IEnumerable<JsonObject> Calls(Store s, JsonObject key) =>
        s["smartapicalls"].Where(c => Store.GuidOf(c, "ApiKeyUid") == Store.GuidOf(key, "Uid"));

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/smartapi");

        api.MapGet("GetApiKeys", (HttpRequest request, Store s) =>
        {
            var client = ClientId(request);
            lock (s.Sync)
                return Results.Json(s["smartapikeys"].Where(k => client != null && Store.GuidOf(k, "ClientUid") == client).Select(k => new
                {
                    Uid = Store.GuidOf(k, "Uid"), ClientUid = client, ClientName = ClientName(s, client), Key = (string)k["Key"],
                    NumberOfCalls = Calls(s, k).Count(), CreateDate = k["CreateDate"]?.DeepClone(),
                }).ToList());
        });

        // Month 0 (no month chosen) lists every call of the key; 1 to 12 the calls made in that month.
        api.MapGet("GetCallHistory", (Guid apiKeyUid, int month, HttpRequest request, Store s) =>
        {
            var client = ClientId(request);
            lock (s.Sync)
            {
                var key = s["smartapikeys"].FirstOrDefault(k => Store.GuidOf(k, "Uid") == apiKeyUid && client != null && Store.GuidOf(k, "ClientUid") == client);
                if (key == null) return Results.Json(new List<object>());
                return Results.Json(Calls(s, key)
                    .Where(c => month == 0 || c["CallDate"].GetValue<DateTime>().Month == month)
                    .OrderByDescending(c => c["CallDate"].GetValue<DateTime>())
                    .Select(c => new
                    {
                        Uid = Store.GuidOf(c, "Uid"), ClientName = ClientName(s, client), Key = (string)key["Key"],
                        Function = (string)c["Function"], Url = (string)c["Url"], CallDate = c["CallDate"]?.DeepClone(),
                    }).ToList());
            }
        });
    }
}
