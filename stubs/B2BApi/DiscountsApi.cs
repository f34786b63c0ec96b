// Stands in for the backend endpoints of the new-discount wizard and the test pages: the upload of item codes from
// Excel (api/UploadData, read with ClosedXML), the check of items already discounted, storing a discount in its
// campaign (set salesdiscount: each campaign row holds its discounts), the discounts of the Azure Functions demo
// (GET http://localhost:7071/api/GetDiscounts) and the Calculus lookups of the interface-configuration view (/testpage).
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;
using ClosedXML.Excel;

namespace B2BApi;

public static class DiscountsApi
{
    static IResult ApiError(string message, int status = 400) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static IEnumerable<JsonObject> Discounts(Store s) =>
        s["salesdiscount"].SelectMany(c => (c["Discounts"] as JsonArray ?? new JsonArray()).OfType<JsonObject>());

    static IEnumerable<Guid> ProductsOf(JsonObject discount) =>
        (discount["ProductList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(p => Store.GuidOf(p, "uid") ?? Guid.Empty);

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        // Codes in column A under a heading row, as the uploader's download of the codes not found writes them; a code
        // that is a Guid is an item's uid, any other an item's identifier. A failure answers {Message}.
        api.MapPost("UploadData", async (Store s, HttpRequest request) =>
        {
            var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("upload") : null;
            if (file == null) return Results.Json(new { Message = "NoFile" }, statusCode: 400);
            List<string> codes;
            try
            {
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);
                using var book = new XLWorkbook(stream);
                codes = book.Worksheet(1).Column(1).CellsUsed().Where(c => c.Address.RowNumber > 1)
                    .Select(c => c.GetString().Trim()).Where(c => c != "").Distinct().ToList();
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                return Results.Json(new { Message = "InvalidExcelFile" }, statusCode: 400);
            }
            lock (s.Sync)
            {
                var found = new List<JsonObject>();
                var notFoundIdentifiers = new List<string>();
                var notFoundUids = new List<Guid>();
                foreach (var code in codes)
                {
                    var isUid = Guid.TryParse(code, out var uid);
                    var item = s["salesitem"].FirstOrDefault(r => isUid ? Store.GuidOf(r, "uid") == uid
                        : string.Equals((string)r["identifier"], code, StringComparison.OrdinalIgnoreCase));
                    if (item != null) found.Add(item);
                    else if (isUid) notFoundUids.Add(uid);
                    else notFoundIdentifiers.Add(code);
                }
                return Results.Json(new { foundItems = found, notFoundIdentifiers, notFoundUids });
            }
        });

        // The chosen items that a stored discount already covers (by item, or by a discount on all products).
        api.MapPost("checkdiscountitems", (Store s, List<Guid> uids) =>
        {
            lock (s.Sync)
            {
                var all = Discounts(s).Any(d => (bool?)d["SelectAllProducts"] == true);
                var discounted = Discounts(s).SelectMany(ProductsOf).ToHashSet();
                return Results.Json(s["salesitem"].Where(r => Store.GuidOf(r, "uid") is { } uid
                    && uids.Contains(uid) && (all || discounted.Contains(uid))).ToList());
            }
        });

        // The discount joins the chosen campaign, or a new campaign of the given name.
        api.MapPost("discountwizardmanager", (Store s, CreateDiscountWizardModel model) =>
        {
            lock (s.Sync)
            {
                JsonObject campaign;
                if (model.SelectedCampaignId != Guid.Empty)
                {
                    campaign = s["salesdiscount"].FirstOrDefault(r => Store.GuidOf(r, "uid") == model.SelectedCampaignId);
                    if (campaign == null) return ApiError("ItemNotFound", 404);
                }
                else
                {
                    campaign = new JsonObject { ["uid"] = Guid.NewGuid().ToString(), ["name"] = model.CampaignName, ["Discounts"] = new JsonArray() };
                    s["salesdiscount"].Add(campaign);
                }
                if (campaign["Discounts"] is not JsonArray discounts) campaign["Discounts"] = discounts = new JsonArray();
                var options = new JsonSerializerOptions { PropertyNamingPolicy = null };
                discounts.Add(new JsonObject
                {
                    ["uid"] = Guid.NewGuid().ToString(),
                    ["DiscountUsageTypeId"] = model.DiscountUsageTypeId.ToString(),
                    ["SelectAllProducts"] = model.SelectAllProducts,
                    ["AddedClients"] = JsonSerializer.SerializeToNode(model.AddedClients, options),
                    ["ProductList"] = JsonSerializer.SerializeToNode(model.ProductList, options),
                });
                return Results.Ok();
            }
        });

        // The hard-coded Azure Functions URL of /functionsDemo (the stand-in also listens on http://localhost:7071).
        api.MapGet("GetDiscounts", (Store s) => { lock (s.Sync) return Results.Json(s["salesdiscount"]); });

        // The lookups of the interface-configuration view: attribute names and client groups, each once.
        api.MapGet("GetCalculusDistinctVrednostiSvojstavaArtikla", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["GetCalculusVrednostiSvojstavaArtikla"].Select(r => (string)r["AttributeName"]).Distinct().ToList());
        });
        api.MapGet("GetCalculusAllGrupeKomitenata", (Store s) =>
        {
            lock (s.Sync)
                return Results.Json(s["GetCalculusGrupeKomitenta"].DistinctBy(r => (string)r["GroupIdentifier"])
                    .Select(r => new { GroupIdentifier = (string)r["GroupIdentifier"], GroupName = (string)r["GroupName"] }).ToList());
        });
    }
}
