// Stands in for the backend endpoints of the sales items beyond their entity sets: activation, the basic info of the item
// card, the authors to pick, media upload and order, the product categories' edit panel and image; and the joins the
// backend does on the entity sets (the top level of the categories, a saved price's group and currency names, an item's
// stock, image and attribute summary on the list), over the store's rows.
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.StaticFiles;

namespace B2BApi;

public static class SalesItemsApi
{
    static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static JsonObject Item(Store s, Guid uid) => s["salesitemmodels"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == uid);

    static List<JsonObject> OfItem(Store s, string set, string property, Guid item) =>
        s[set].Where(r => Store.GuidOf(r, property) == item).ToList();

    static List<JsonObject> Images(Store s, Guid item) =>
        OfItem(s, "salesitemimage", "SalesItemUid", item).OrderBy(r => (int?)r["order"] ?? 0).ToList();

    static string Name(Store s, string set, JsonNode uid, string key = "Uid", string name = "Name") =>
        (string)s[set].FirstOrDefault(r => Store.GuidOf(r, key) is { } g && g.ToString() == (string)uid)?[name];

    /// <summary>What the list shows of an item's stock, images and attributes follows their rows.</summary>
    static void Summarize(Store s, Guid uid)
    {
        var item = Item(s, uid);
        if (item == null) return;
        item["OnHand"] = OfItem(s, "warehousesalesitem", "SalesItemUid", uid).Sum(r => (decimal?)r["Quantity"] ?? 0);
        item["HaveImages"] = Images(s, uid).Count > 0;
        item["Attributes"] = new JsonArray(OfItem(s, "salesitemattributevalues", "SalesItemUid", uid).Select(a => (JsonNode)new JsonObject
        {
            ["Uid"] = a["Uid"]?.DeepClone(), ["AttributeUid"] = a["AttributeUid"]?.DeepClone(),
            ["AttributeName"] = Name(s, "attributedefinition", a["AttributeUid"]), ["AttributeValue"] = a["AttributeValue"]?.DeepClone(),
        }).ToArray());
    }

    static string ContentType(string file) =>
        new FileExtensionContentTypeProvider().TryGetContentType(file, out var type) ? type : "application/octet-stream";

    public static void Map(WebApplication app)
    {
        app.Use(async (http, next) =>
        {
            var path = http.Request.RouteValues["path"] as string ?? "";
            var store = http.RequestServices.GetRequiredService<Store>();
            // The categories' top level (no parent, not an item's categories) is the groups under the empty Guid.
            if (HttpMethods.IsGet(http.Request.Method) && path.Equals("salesitemgroup", StringComparison.OrdinalIgnoreCase)
                && !http.Request.Query["$filter"].ToString().Contains("SalesItemUid"))
                http.Request.RouteValues["path"] = "salesitemgroup/" + Guid.Empty;
            // A saved price carries the names of its price group and currency, and the currency's format.
            if (path.StartsWith("salesitemprice", StringComparison.OrdinalIgnoreCase) && !HttpMethods.IsGet(http.Request.Method)
                && !HttpMethods.IsDelete(http.Request.Method) && await new StreamReader(http.Request.Body).ReadToEndAsync() is { Length: > 0 } text
                && JsonNode.Parse(text) is JsonObject price)
            {
                lock (store.Sync)
                {
                    price["SalesPriceGroupName"] = Name(store, "salespricegroup", price["SalesPriceGroupUid"], "uid", "name");
                    var currency = store["currency"].FirstOrDefault(c => Store.GuidOf(c, "Uid") is { } g && g.ToString() == (string)price["CurrencyUid"]);
                    price["CurrencyName"] = currency?["Name"]?.DeepClone();
                    price["CurrencyFormat"] = currency?["Format"]?.DeepClone();
                    price["CurrencyDecimals"] = currency?["Decimals"]?.DeepClone();
                }
                http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(price.ToJsonString()));
            }
            await next(http);
            if (!HttpMethods.IsGet(http.Request.Method) && Guid.TryParse(http.Request.Headers["SalesItemId"], out var item)
                && new[] { "warehousesalesitem", "salesitemimage", "salesitemattributevalues" }.Any(set => path.StartsWith(set, StringComparison.OrdinalIgnoreCase)))
                lock (store.Sync) Summarize(store, item);
        });

        var api = app.MapGroup("/api");

        api.MapPatch("ActivateSalesItem/{uid:guid}", (Guid uid, Store s) => Activate(s, uid, true));
        api.MapPatch("DeactivateSalesItem/{uid:guid}", (Guid uid, Store s) => Activate(s, uid, false));

        api.MapGet("allauthors", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["Autors"].Select(a => new BsAuthorModel { UidString = (string)a["Uid"], Name = (string)a["Name"] }).ToList());
        });

        // The authors of an item are those whose names make up its AuthorName.
        api.MapGet("salesitembasicinfo/{id:guid}", (Guid id, Store s) =>
        {
            lock (s.Sync)
            {
                var row = Item(s, id);
                if (row == null) return ApiError("ItemNotFound", 404);
                var authors = ((string)row["AuthorName"] ?? "").Split(", ");
                return Results.Json(new SalesItemBasicInfoModel
                {
                    Uid = id, Name = (string)row["Name"], Identifier = (string)row["Identifier"], Description = (string)row["Description"],
                    selectedAuthors = s["Autors"].Where(a => authors.Contains((string)a["Name"])).Select(a => (string)a["Uid"]).ToArray(),
                    MeasureUnitId = Store.GuidOf(row, "MeasureUnitUid"), IsActive = (bool?)row["IsActive"] ?? false,
                    ProductImages = Images(s, id).Where(i => i["image"] != null).Select(i => Convert.FromBase64String((string)i["image"])).ToList(),
                });
            }
        });

        api.MapPost("salesitembasicinfo/{id:guid}", (Guid id, SalesItemBasicInfoModel model, Store s) =>
        {
            if (!Validator.TryValidateObject(model, new ValidationContext(model), null, true)) return ApiError("FieldRequired", 400);
            lock (s.Sync)
            {
                var row = Item(s, id);
                if (row == null) return ApiError("ItemNotFound", 404);
                row["Name"] = model.Name;
                row["Subname"] = model.Name + " " + (string)row["Identifier"];
                row["Description"] = model.Description;
                row["IsActive"] = model.IsActive;
                row["MeasureUnitUid"] = model.MeasureUnitId.ToString();
                row["MeasureUnitName"] = Name(s, "measureunit", model.MeasureUnitId.ToString());
                row["AuthorName"] = string.Join(", ", model.selectedAuthors.Select(a => Name(s, "Autors", a)).Where(n => n != null));
                return Results.Ok();
            }
        });

        // The item comes in the route, or last in the uploader's Stp header ("bearer {token}, {item}").
        api.MapPost("salesitemmedia/{id:guid?}", async (Guid? id, HttpRequest request, Store s) =>
        {
            id ??= request.Headers["Stp"].SelectMany(v => v.Split(',')).Select(v => Guid.TryParse(v, out var g) ? g : (Guid?)null).LastOrDefault(g => g != null);
            if (id is not { } item || !request.HasFormContentType) return ApiError("InvalidData", 400);
            var files = (await request.ReadFormAsync()).Files.GetFiles("UploadFiles");
            lock (s.Sync)
            {
                if (Item(s, item) == null) return ApiError("ItemNotFound", 404);
                foreach (var file in files)
                {
                    using var content = new MemoryStream();
                    file.CopyTo(content);
                    var type = ContentType(file.FileName);
                    s["salesitemimage"].Add(new JsonObject
                    {
                        ["uid"] = Guid.NewGuid().ToString(), ["SalesItemUid"] = item.ToString(), ["image"] = Convert.ToBase64String(content.ToArray()), ["image_type"] = type,
                        ["Imagesrc"] = file.FileName, ["TYPE"] = type.StartsWith("image/") ? "image" : "document",
                        ["order"] = Images(s, item).Select(i => (int?)i["order"] ?? 0).DefaultIfEmpty(0).Max() + 1,
                    });
                }
                Summarize(s, item);
                return Results.Ok();
            }
        });

        // Moves the image one place up (-1) or down (1) among its item's images, then numbers them 1..n.
        api.MapPut("SalesItemImageOrder/{step:int}", (int step, JsonObject image, Store s) =>
        {
            lock (s.Sync)
            {
                var row = s["salesitemimage"].FirstOrDefault(r => Store.GuidOf(r, "uid") == Store.GuidOf(image, "uid"));
                if (row == null || Store.GuidOf(row, "SalesItemUid") is not { } item) return ApiError("ItemNotFound", 404);
                var images = Images(s, item);
                var place = Math.Clamp(images.IndexOf(row) + Math.Sign(step), 0, images.Count - 1);
                images.Remove(row);
                images.Insert(place, row);
                for (var i = 0; i < images.Count; i++) images[i]["order"] = i + 1;
                return Results.Ok();
            }
        });

        // A category is its row under its parent; the rows of the items in it follow its edits.
        api.MapGet("GetSalesItemGroup({uid:guid})", (Guid uid, Store s) =>
        {
            lock (s.Sync)
            {
                var group = s["salesitemgroup"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == uid && (Store.GuidOf(r, "SalesItemUid") ?? Guid.Empty) == Guid.Empty);
                return group == null ? ApiError("ItemNotFound", 404) : Results.Json(group);
            }
        });

        api.MapPost("PostSalesItemGroup", (SalesItemGroupGridModel group, Store s) =>
        {
            if (string.IsNullOrWhiteSpace(group.SalesGroupName)) return ApiError("FieldRequired", 400);
            lock (s.Sync)
            {
                var rows = s["salesitemgroup"].Where(r => Store.GuidOf(r, "Uid") == group.Uid).ToList();
                if (rows.Count == 0) return ApiError("ItemNotFound", 404);
                foreach (var row in rows)
                {
                    row["SalesGroupName"] = group.SalesGroupName;
                    row["Name"] = group.SalesGroupName;
                    row["SalesGroupDescription"] = group.SalesGroupDescription;
                    row["Order"] = group.Order;
                    row["MetaTitle"] = group.MetaTitle;
                    row["MetaDescription"] = group.MetaDescription;
                    row["Active"] = group.Active;
                    row["Image"] = group.Image == null ? null : Convert.ToBase64String(group.Image);
                    row["ImageType"] = group.ImageType;
                }
                return Results.Ok();
            }
        });

        api.MapPost("PostSalesItemGroupImage", async (HttpRequest request, Store s) =>
        {
            if (!Guid.TryParse(request.Headers["salesitemgroup"], out var uid) || !request.HasFormContentType) return ApiError("InvalidData", 400);
            var file = (await request.ReadFormAsync()).Files.GetFile("UploadFiles");
            if (file == null) return ApiError("InvalidData", 400);
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            lock (s.Sync) return SetGroupImage(s, uid, Convert.ToBase64String(content.ToArray()), ContentType(file.FileName));
        });

        api.MapDelete("RemoveSalesItemGroupImage({uid:guid})", (Guid uid, Store s) => { lock (s.Sync) return SetGroupImage(s, uid, null, null); });
    }

    static IResult SetGroupImage(Store s, Guid uid, string image, string type)
    {
        var rows = s["salesitemgroup"].Where(r => Store.GuidOf(r, "Uid") == uid).ToList();
        if (rows.Count == 0) return ApiError("ItemNotFound", 404);
        foreach (var row in rows) { row["Image"] = image; row["ImageType"] = type; }
        return Results.Ok();
    }

    static IResult Activate(Store s, Guid uid, bool active)
    {
        lock (s.Sync)
        {
            var row = Item(s, uid);
            if (row == null) return ApiError("ItemNotFound", 404);
            row["IsActive"] = active;
            return Results.Ok();
        }
    }
}
