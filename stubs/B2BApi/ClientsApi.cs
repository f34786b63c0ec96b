// Stands in for the backend endpoints of the client area: the client form (api/getclient, api/addclient with the activation
// of a registration, the logo), the comment thread, the client and portal users, a client's payment and shipping methods,
// the target-bonus import, the client's API key and the client reports, over the store's rows.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Mvc;

namespace B2BApi;

public static class ClientsApi
{
    static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

    static IResult ApiError(string message, int status, int errorType = 2) => Results.Json(new { errorType, message }, statusCode: status);

    // Guids are kept as text in the store rows, as the seeds hold them (Store.GuidOf reads text).
    static JsonObject Client(Store s, Guid uid) => s["client"].FirstOrDefault(r => Store.GuidOf(r, "uid") == uid);

    static Guid? HeaderGuid(HttpRequest request, string name) => Guid.TryParse(request.Headers[name], out var g) ? g : null;

    /// <summary>The invoices (type 0) of a client, or of every client; the reports are computed from them.</summary>
    static List<DocumentModel> Invoices(Store s, Guid? client) =>
        s["document"].Select(d => d.Deserialize<DocumentModel>(Json))
            .Where(d => d.DocumentType == 0 && (client == null || d.ClientUid == client)).ToList();

    /// <summary>Adds (key null) or replaces a client's payment or shipping method: a copy of the chosen method with ClientUid.</summary>
    static IResult LinkMethod(Store s, string set, string methods, HttpRequest request, Guid? key, JsonObject body)
    {
        if (HeaderGuid(request, "ClientId") is not { } client) return ApiError("FieldRequired", 400);
        lock (s.Sync)
        {
            var method = s[methods].FirstOrDefault(m => Store.GuidOf(m, "Uid") == Store.GuidOf(body, "Uid"));
            if (method == null) return ApiError("ItemNotFound", 400);
            var links = s[set].Where(l => Store.GuidOf(l, "ClientUid") == client).ToList();
            var old = key == null ? null : links.FirstOrDefault(l => Store.GuidOf(l, "Uid") == key);
            if (key != null && old == null) return ApiError("ItemNotFound", 404);
            if (links.Any(l => l != old && Store.GuidOf(l, "Uid") == Store.GuidOf(method, "Uid"))) return ApiError("ItemExists", 400, 120);
            var row = method.DeepClone().AsObject();
            row["ClientUid"] = client.ToString();
            if (old == null) s[set].Add(row);
            else s[set][s[set].IndexOf(old)] = row;
            return Results.Json(row, statusCode: old == null ? 201 : 200);
        }
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        // ---- the client form ----
        api.MapGet("getclient/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync)
                return Client(s, uid) is { } row ? Results.Json(row.Deserialize<EditClientModel>(Json)) : ApiError("ItemNotFound", 404);
        });

        // Creates a client (no Uid: answers its new Guid) or saves one; saving a registration (type 9) activates it as a client.
        api.MapPost("addclient", (Store s, EditClientModel model) =>
        {
            if (string.IsNullOrWhiteSpace(model.Name)) return ApiError("FieldRequired", 400);
            lock (s.Sync)
            {
                var row = model.Uid == Guid.Empty ? null : Client(s, model.Uid);
                if (model.Uid != Guid.Empty && row == null) return ApiError("ItemNotFound", 404);
                if (row == null)
                {
                    row = new JsonObject { ["uid"] = Guid.NewGuid().ToString(), ["ClientType"] = model.ClientType, ["Active"] = true, ["create_date"] = DateTime.Now };
                    s["client"].Add(row);
                }
                foreach (var (name, value) in JsonSerializer.SerializeToNode(model).AsObject())
                    if (name is not ("Uid" or "CreateUser")) row[name] = value?.DeepClone();
                row["ExternalUid"] = model.ExternalId;
                row["GroupName"] = s["allclientgroups"].FirstOrDefault(g => Store.GuidOf(g, "uid") == model.ClientGroupId)?["GroupName"]?.DeepClone();
                var uid = Store.GuidOf(row, "uid").Value;
                if (model.ClientType == 9)
                {
                    row["ClientType"] = 0;
                    row["Active"] = true;
                    if (model.CreateUser && !string.IsNullOrWhiteSpace(model.Email))
                        s["clientusers"].Add(new JsonObject
                        {
                            ["Uid"] = Guid.NewGuid().ToString(), ["UserId"] = Guid.NewGuid().ToString(), ["UserName"] = model.Email, ["UserEmail"] = model.Email,
                            ["UserType"] = 1, ["suspended"] = 0, ["ClientId"] = uid.ToString(),
                        });
                }
                // The card's overview row (api/clientinfo) shows the same data.
                if (s["clientinfo"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == uid) is { } info)
                    foreach (var name in info.Select(p => p.Key).Where(k => k != "Uid" && row.ContainsKey(k)).ToList())
                        info[name] = row[name]?.DeepClone();
                return Results.Json(uid);
            }
        });

        // The logo of the client in the "uid" header (none yet while a client is created: the form saves it with the client).
        api.MapPost("PostClientLogo", async (Store s, HttpRequest request) =>
        {
            var file = (await request.ReadFormAsync()).Files["UploadFiles"];
            if (file == null) return ApiError("FieldRequired", 400);
            if (HeaderGuid(request, "uid") is not { } uid) return Results.Ok();
            using var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            lock (s.Sync)
            {
                if (Client(s, uid) is not { } row) return ApiError("ItemNotFound", 404);
                row["Logo"] = Convert.ToBase64String(bytes.ToArray());
                row["LogoType"] = Path.GetExtension(file.FileName).TrimStart('.').ToLowerInvariant();
                return Results.Ok();
            }
        });

        // ---- comments ----
        // A new comment (no CommentId: first in the thread) or a reply to one; the writer's name is the signed-in user's.
        api.MapPost("sendreplycomment", (Store s, Oidc oidc, CommentReplyModel reply) =>
        {
            lock (s.Sync)
            {
                var user = reply.UserId.ToString() == oidc.UserOid ? oidc.UserName
                    : (string)s["clientusers"].FirstOrDefault(u => Store.GuidOf(u, "UserId") == reply.UserId)?["UserName"];
                var comment = new JsonObject
                {
                    ["comment_uid"] = Guid.NewGuid().ToString(), ["client_uid"] = reply.ClientId.ToString(), ["comment_type_uid"] = reply.CommentTypeId.ToString(),
                    ["comment_type_name"] = s["commenttypes"].FirstOrDefault(t => Store.GuidOf(t, "uid") == reply.CommentTypeId)?["name"]?.DeepClone(),
                    ["username"] = user, ["create_date"] = DateTime.Now, ["DecodedComment"] = reply.Message, ["replies"] = new JsonArray(),
                };
                if (reply.CommentId == Guid.Empty) { s["clientcomments"].Insert(0, comment); return Results.Ok(); }
                var parent = s["clientcomments"].FirstOrDefault(c => Store.GuidOf(c, "comment_uid") == reply.CommentId);
                if (parent == null) return ApiError("ItemNotFound", 404);
                comment.Remove("replies");
                ((parent["replies"] as JsonArray) ?? (JsonArray)(parent["replies"] = new JsonArray())).Add(comment);
                return Results.Ok();
            }
        });

        api.MapPost("DeleteComment", (Store s, [FromBody] Guid uid) =>
        {
            lock (s.Sync)
            {
                if (s["clientcomments"].RemoveAll(c => Store.GuidOf(c, "comment_uid") == uid) > 0) return Results.Ok();
                foreach (var replies in s["clientcomments"].Select(c => c["replies"] as JsonArray).Where(r => r != null))
                    if (replies.FirstOrDefault(r => Store.GuidOf(r.AsObject(), "comment_uid") == uid) is { } reply) { replies.Remove(reply); return Results.Ok(); }
                return ApiError("ItemNotFound", 404);
            }
        });

        // ---- users of a client (ClientId header; the empty Guid: the portal's own users) ----
        // Creates the user with a generated password, which is the answer; a user name is taken once.
        api.MapPost("addclientusers", (Store s, HttpRequest request, ClientUserModel user) =>
        {
            if (HeaderGuid(request, "ClientId") is not { } client || string.IsNullOrWhiteSpace(user.UserName) || string.IsNullOrWhiteSpace(user.UserEmail))
                return ApiError("FieldRequired", 400);
            lock (s.Sync)
            {
                if (s["clientusers"].Any(u => string.Equals((string)u["UserName"], user.UserName.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return ApiError("ItemExists", 400, 120);
                s["clientusers"].Add(new JsonObject
                {
                    ["Uid"] = Guid.NewGuid().ToString(), ["UserId"] = Guid.NewGuid().ToString(), ["UserName"] = user.UserName.Trim(), ["UserEmail"] = user.UserEmail,
                    ["UserType"] = (int)user.UserType, ["suspended"] = 0, ["ClientId"] = client.ToString(),
                });
            }
            return Results.Text(Convert.ToBase64String(RandomNumberGenerator.GetBytes(9)).Replace('/', '_').Replace('+', '-'));
        });

        // The grid's own save after api/addclientusers: answers the user that call created.
        api.MapPost("clientusers", (Store s, HttpRequest request, ClientUserModel user) =>
        {
            var client = HeaderGuid(request, "ClientId")?.ToString();
            lock (s.Sync)
            {
                var row = s["clientusers"].FirstOrDefault(u => (string)u["ClientId"] == client
                    && string.Equals((string)u["UserName"], user.UserName?.Trim(), StringComparison.OrdinalIgnoreCase));
                return row == null ? ApiError("ItemNotFound", 404) : Results.Json(row.Deserialize<ClientUserModel>(Json), statusCode: 201);
            }
        });

        // Suspends (true) or activates (false) the user with that UserId.
        api.MapPatch("clientusers/{userId:guid}", (Store s, Guid userId, [FromBody] bool suspended) =>
        {
            lock (s.Sync)
            {
                var row = s["clientusers"].FirstOrDefault(u => Store.GuidOf(u, "UserId") == userId);
                if (row == null) return ApiError("ItemNotFound", 404);
                row["suspended"] = suspended ? 1 : 0;
                return Results.Ok();
            }
        });

        // ---- a client's payment and shipping methods: the choices, then add or replace one (reads and deletes are entity sets) ----
        api.MapGet("PaymentMethodsCmb", (Store s) => { lock (s.Sync) return Results.Json(s["paymentmethod"].Where(m => m["isActive"]?.GetValue<bool>() == true).ToList()); });
        api.MapGet("ShippingMethodsCmb", (Store s) => { lock (s.Sync) return Results.Json(s["shippingmethod"]); });
        foreach (var (set, methods) in new[] { ("PaymentMethodBySpecificClient", "paymentmethod"), ("ShippingMethodBySpecificClient", "shippingmethod") })
        {
            api.MapPost(set, (Store s, HttpRequest request, JsonObject body) => LinkMethod(s, set, methods, request, null, body));
            api.MapMethods(set + "({key:guid})", ["PUT", "PATCH"], (Store s, HttpRequest request, Guid key, JsonObject body) => LinkMethod(s, set, methods, request, key, body));
        }

        // ---- target bonuses: each sheet row (headers named as ClientTargetBonusModel) becomes a bonus of the client;
        // Deactivate first sets the client's other bonuses inactive ----
        api.MapPost("UploadClientTargetBonuses/Zip({client:guid})/{deactivate:bool}", async (Store s, HttpRequest request, Guid client, bool deactivate) =>
        {
            var file = (await request.ReadFormAsync()).Files["UploadFiles"];
            if (file == null) return ApiError("FieldRequired", 400);
            var bonuses = new List<JsonObject>();
            try
            {
                foreach (var item in ImportsApi.SheetRows(file))
                {
                    var bonus = item.Deserialize<ClientTargetBonusModel>(Json);
                    if (!item.Any(p => p.Key.Equals("Active", StringComparison.OrdinalIgnoreCase))) bonus.Active = true;
                    bonus.Uid = Guid.NewGuid();
                    bonus.ClientUid = client;
                    bonuses.Add(JsonSerializer.SerializeToNode(bonus).AsObject());
                }
            }
            catch (Exception e) when (e is JsonException or InvalidDataException or ArgumentException or InvalidOperationException)
            {
                return ApiError("InvalidData", 400);
            }
            lock (s.Sync)
            {
                if (deactivate)
                    foreach (var row in s["ClientTargetBonus"].Where(b => Store.GuidOf(b, "ClientUid") == client)) row["Active"] = false;
                s["ClientTargetBonus"].AddRange(bonuses);
            }
            return Results.Ok();
        });

        // ---- the client's API key: at most one, created once, then activated or deactivated ----
        api.MapGet("ClientApiKey/{client:guid}", (Store s, Guid client) =>
        {
            lock (s.Sync)
            {
                var key = s["clientapikey"].FirstOrDefault(k => Store.GuidOf(k, "ClientUid") == client);
                return Results.Json(new ApiKey { api_key = (string)key?["api_key"], active = key?["active"]?.GetValue<bool>() });
            }
        });

        api.MapPost("CreateClientApiKey/{client:guid}", (Store s, Guid client) =>
        {
            lock (s.Sync)
            {
                if (Client(s, client) == null) return ApiError("ItemNotFound", 404);
                if (s["clientapikey"].Any(k => Store.GuidOf(k, "ClientUid") == client)) return ApiError("ItemExists", 400, 120);
                var key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                s["clientapikey"].Add(new JsonObject { ["ClientUid"] = client.ToString(), ["api_key"] = key, ["active"] = true });
                return Results.Json(new ApiKey { api_key = key, active = true });
            }
        });

        api.MapPut("ActivationClientApiKey/{client:guid}", (Store s, Guid client, ApiKey body) =>
        {
            lock (s.Sync)
            {
                var key = s["clientapikey"].FirstOrDefault(k => Store.GuidOf(k, "ClientUid") == client);
                if (key == null) return ApiError("ItemNotFound", 404);
                key["active"] = body.active == true;
                return Results.Ok();
            }
        });

        // ---- client reports, from the invoices of the client (ClientUid) or of all clients ----
        // Each year's revenue up to today's day of the year.
        api.MapGet("report/client/YTDReview", (Store s, Guid? clientUid) =>
        {
            var today = DateTime.Today;
            lock (s.Sync)
                return Results.Json(Invoices(s, clientUid).Where(d => d.Date.DayOfYear <= today.DayOfYear).GroupBy(d => d.Date.Year)
                    .Select(y => new ClientThisYearRevenueModel { Year = y.Key, Month = today.Month, Revenue = y.Sum(d => d.Total) }).ToList());
        });

        // This year's revenue per month, up to this month.
        api.MapGet("report/client/ThisYearRevenue", (Store s, Guid? clientUid) =>
        {
            var today = DateTime.Today;
            lock (s.Sync)
            {
                var invoices = Invoices(s, clientUid).Where(d => d.Date.Year == today.Year).ToList();
                return Results.Json(Enumerable.Range(1, today.Month).Select(m => new ClientThisYearRevenueModel
                    { Year = today.Year, Month = m, Revenue = invoices.Where(d => d.Date.Month == m).Sum(d => d.Total) }).ToList());
            }
        });

        // The ten items sold most, by quantity (Type 0) or by value (Type 1), best first.
        api.MapGet("report/client/BestSalesItems", (Store s, short type, Guid? clientUid) =>
        {
            lock (s.Sync)
            {
                var items = Invoices(s, clientUid).SelectMany(d => d.DocumentItems ?? []).GroupBy(i => i.Name)
                    .Select(g => new ClientBestSalesItemsModel { SalesItemName = g.Key, Qty = g.Sum(i => i.Qty), Total = g.Sum(i => i.VatBase) });
                return Results.Json((type == 0 ? items.OrderByDescending(i => i.Qty) : items.OrderByDescending(i => i.Total)).Take(10).ToList());
            }
        });
    }
}
