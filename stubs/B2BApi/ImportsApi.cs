// Stands in for the backend's imports (sales items, the assortment, media, new accounts, discounts) and the clients' loyalty
// points (export and import), over the store's rows. An upload is an .xlsx, or a .zip of them: the first sheet's first row
// names the columns (as the models name their properties), and each row under it is a record (an empty cell is no value); media are files named after
// the sales item's Identifier. A file that can't be read, a value of the wrong type or a missing required column refuses
// the whole upload, and nothing changes.
using System.Globalization;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using B2BAdmin.ViewModels;
using ClosedXML.Excel;
using Microsoft.AspNetCore.StaticFiles;

namespace B2BApi;

public static class ImportsApi
{
    static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

    const string Xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

    internal static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    /// <summary>The files of an upload: the file itself, or each file inside a .zip.</summary>
    static IEnumerable<(string Name, byte[] Content)> Files(IFormFile file)
    {
        using var content = new MemoryStream();
        file.CopyTo(content);
        if (!file.FileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)) return [(file.FileName, content.ToArray())];
        using var zip = new ZipArchive(content);
        return zip.Entries.Where(e => e.Length > 0).Select(e =>
        {
            using var entry = e.Open();
            using var copy = new MemoryStream();
            entry.CopyTo(copy);
            return (e.Name, copy.ToArray());
        }).ToList();
    }

    /// <summary>Each row under the header row of the first sheet of each workbook, named by the headers; numbers as text.</summary>
    internal static IEnumerable<JsonObject> SheetRows(IFormFile file)
    {
        foreach (var (_, content) in Files(file))
        {
            using var book = new XLWorkbook(new MemoryStream(content));
            var sheet = book.Worksheet(1);
            var headers = sheet.Row(1).CellsUsed().ToDictionary(c => c.Address.ColumnNumber, c => c.GetString().Trim());
            foreach (var row in sheet.RowsUsed().Skip(1))
                yield return new JsonObject(headers.Select(h => KeyValuePair.Create(h.Value, row.Cell(h.Key).Value switch
                {
                    { Type: XLDataType.Blank } => null,
                    { Type: XLDataType.Boolean } v => JsonValue.Create(v.GetBoolean()),
                    { Type: XLDataType.DateTime } v => JsonValue.Create(v.GetDateTime()),
                    var v => v.ToString(CultureInfo.InvariantCulture) is { Length: > 0 } text ? JsonValue.Create(text) : (JsonNode)null,
                })));
        }
    }

    /// <summary>
    /// The rows of an uploaded sheet as T reads them: of each row, the columns T has, under T's names and as T's types.
    /// Throws when a value is not of its type or a required column is empty.
    /// </summary>
    internal static List<JsonObject> Read<T>(IFormFile file, params string[] required) => SheetRows(file).Select(cells =>
    {
        var model = cells.Deserialize<T>(Json);
        var row = new JsonObject();
        foreach (var p in typeof(T).GetProperties().Where(p => cells.Any(c => c.Key.Equals(p.Name, StringComparison.OrdinalIgnoreCase))))
            row[p.Name] = JsonSerializer.SerializeToNode(p.GetValue(model), p.PropertyType);
        if (required.Any(r => string.IsNullOrWhiteSpace(row[r]?.ToString()))) throw new InvalidDataException(string.Join(",", required));
        return row;
    }).ToList();

    /// <summary>Reads the posted file (form part UploadFiles) with read, then changes the store with apply.</summary>
    internal static async Task<IResult> Upload<T>(HttpRequest request, Store s, Func<IFormFile, T> read, Action<T> apply)
    {
        var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("UploadFiles") : null;
        if (file == null) return ApiError("FieldRequired", 400);
        T rows;
        try { rows = read(file); }
        catch (Exception e) when (e is not OutOfMemoryException) { return ApiError("InvalidData", 400); }
        lock (s.Sync) apply(rows);
        return Results.Ok();
    }

    internal static JsonObject ItemByIdentifier(Store s, JsonNode identifier) => s["salesitemmodels"]
        .FirstOrDefault(i => string.Equals((string)i["Identifier"], identifier?.ToString(), StringComparison.OrdinalIgnoreCase));

    /// <summary>The clients with their points: the client card's rows (clientinfo), then the clients list's (client) others.</summary>
    static Guid? ClientId(JsonObject row) => Store.GuidOf(row, "Uid") ?? Store.GuidOf(row, "uid");

    static IEnumerable<JsonObject> Clients(Store s) =>
        s["clientinfo"].Concat(s["client"].Where(c => !s["clientinfo"].Any(i => ClientId(i) == ClientId(c))));

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        // New sales items (by Identifier; a known Identifier updates its item), shown in /SalesItems and the product pickers.
        api.MapPost("UploadSalesItems/Zip", (HttpRequest request, Store s) => Upload(request, s, f => Read<SalesItemModel>(f, "Identifier", "Name"), rows =>
        {
            foreach (var row in rows)
            {
                var item = ItemByIdentifier(s, row["Identifier"]);
                if (item == null)
                {
                    var uid = Guid.NewGuid().ToString();
                    item = new JsonObject { ["Uid"] = uid, ["IsActive"] = true, ["CreateDate"] = DateTime.Now, ["MasterUid"] = Guid.Empty.ToString(), ["Attributes"] = new JsonArray() };
                    s["salesitemmodels"].Add(item);
                    s["salesitem"].Add(new JsonObject { ["uid"] = uid, ["identifier"] = row["Identifier"]?.DeepClone(), ["has_children"] = false });
                }
                foreach (var (name, value) in row.Where(c => c.Key != "Uid")) item[name] = value?.DeepClone();
                item["Subname"] = (string)item["Name"] + " " + (string)item["Identifier"];
                if (s["salesitem"].FirstOrDefault(i => (string)i["uid"] == (string)item["Uid"]) is { } picked)
                    picked["name"] = item["Name"]?.DeepClone();
            }
        }));

        // The assortment: the items the rows name by Identifier take the other columns' values (for example IsActive).
        api.MapPost("UploadSalesItemsAssortment/xls", (HttpRequest request, Store s) => Upload(request, s, f => Read<SalesItemModel>(f, "Identifier"), rows =>
        {
            foreach (var row in rows)
                if (ItemByIdentifier(s, row["Identifier"]) is { } item)
                    foreach (var (name, value) in row.Where(c => c.Key is not ("Uid" or "Identifier"))) item[name] = value?.DeepClone();
        }));

        // Media: each file (or file in the .zip) named after an item's Identifier becomes that item's image or document.
        api.MapPost("UploadImage/Zip", (HttpRequest request, Store s) => Upload(request, s, f => Files(f).ToList(), files =>
        {
            foreach (var (name, content) in files)
            {
                if (ItemByIdentifier(s, Path.GetFileNameWithoutExtension(name)) is not { } item) continue;
                var type = new FileExtensionContentTypeProvider().TryGetContentType(name, out var t) ? t : "application/octet-stream";
                var images = s["salesitemimage"].Where(i => (string)i["SalesItemUid"] == (string)item["Uid"]).ToList();
                s["salesitemimage"].Add(new JsonObject
                {
                    ["uid"] = Guid.NewGuid().ToString(), ["SalesItemUid"] = item["Uid"]?.DeepClone(), ["image"] = Convert.ToBase64String(content),
                    ["image_type"] = type, ["Imagesrc"] = name, ["TYPE"] = type.StartsWith("image/") ? "image" : "document",
                    ["order"] = images.Select(i => (int?)i["order"] ?? 0).DefaultIfEmpty(0).Max() + 1,
                });
                item["HaveImages"] = true;
            }
        }));

        // New accounts become users (UserType 1 unless given) of the client in their ClientId column, the portal's own without one.
        api.MapPost("UploadNewAccounts", (HttpRequest request, Store s) => Upload(request, s, f => Read<Account>(f, "UserEmail"), rows =>
        {
            foreach (var row in rows)
                s["clientusers"].Add(new JsonObject
                {
                    ["Uid"] = Guid.NewGuid().ToString(), ["UserId"] = Guid.NewGuid().ToString(), ["UserName"] = (string)row["UserName"] ?? (string)row["UserEmail"],
                    ["UserEmail"] = row["UserEmail"]?.DeepClone(), ["UserType"] = (short?)row["UserType"] ?? 1, ["suspended"] = 0,
                    ["ClientId"] = (string)row["ClientId"] ?? Guid.Empty.ToString(),
                });
        }));

        // Discounts: the items (Identifier) of the rows of a campaign (Campaign: a new campaign of that name if none has it)
        // become one discount of that campaign, for the users DiscountUsageTypeId names (all B2C users unless given), as the
        // discount wizard stores them. An unknown item or user type refuses the file.
        api.MapPost("UploadDiscounts", (HttpRequest request, Store s) => Upload(request, s, f =>
        {
            var rows = Read<DiscountRow>(f, "Campaign", "Identifier");
            lock (s.Sync)
                if (rows.Any(r => Product(s, r["Identifier"]) == null || r["DiscountUsageTypeId"] is { } type && !Enum.TryParse<DiscountUsageType>((string)type, out _)))
                    throw new InvalidDataException("Identifier");
            return rows;
        }, rows =>
        {
            foreach (var group in rows.GroupBy(r => (string)r["Campaign"]))
            {
                var campaign = s["salesdiscount"].FirstOrDefault(c => (string)c["name"] == group.Key);
                if (campaign == null) s["salesdiscount"].Add(campaign = new JsonObject { ["uid"] = Guid.NewGuid().ToString(), ["name"] = group.Key });
                if (campaign["Discounts"] is not JsonArray discounts) campaign["Discounts"] = discounts = new JsonArray();
                discounts.Add(new JsonObject
                {
                    ["uid"] = Guid.NewGuid().ToString(), ["DiscountUsageTypeId"] = (string)group.First()["DiscountUsageTypeId"] ?? nameof(DiscountUsageType.AllB2CUsers),
                    ["SelectAllProducts"] = false, ["AddedClients"] = new JsonArray(),
                    ["ProductList"] = new JsonArray(group.Select(r => Product(s, r["Identifier"])).DistinctBy(p => (string)p["uid"])
                        .Select(p => (JsonNode)new JsonObject { ["uid"] = p["uid"]?.DeepClone(), ["name"] = p["name"]?.DeepClone(), ["identifier"] = p["identifier"]?.DeepClone() }).ToArray()),
                });
            }
        }));

        api.MapGet("ExportToExcelLoyaltyPoints", (Store s) =>
        {
            using var book = new XLWorkbook();
            var sheet = book.Worksheets.Add("LoyaltyPoints");
            sheet.Cell(1, 1).Value = "Uid";
            sheet.Cell(1, 2).Value = "Name";
            sheet.Cell(1, 3).Value = "LoyaltyClientPoints";
            lock (s.Sync)
            {
                var r = 2;
                foreach (var client in Clients(s))
                {
                    sheet.Cell(r, 1).Value = ClientId(client)?.ToString();
                    sheet.Cell(r, 2).Value = (string)client["Name"];
                    sheet.Cell(r++, 3).Value = (decimal?)client["LoyaltyClientPoints"] ?? 0;
                }
            }
            using var stream = new MemoryStream();
            book.SaveAs(stream);
            return Results.File(stream.ToArray(), Xlsx, "LoyaltyPoints.xlsx");
        });

        // The points of the clients the rows name by Uid, on the client card's row and the clients list's row alike.
        api.MapPost("UploadLoyaltyClientPoints", (HttpRequest request, Store s) => Upload(request, s,
            f => Read<EditClientModel>(f, "Uid", "LoyaltyClientPoints"), rows =>
        {
            foreach (var row in rows)
                foreach (var client in s["clientinfo"].Concat(s["client"]).Where(c => ClientId(c) == Store.GuidOf(row, "Uid")))
                    client["LoyaltyClientPoints"] = row["LoyaltyClientPoints"]?.DeepClone();
        }));
    }

    /// <summary>A sales item as the product pickers (and the discounts) hold it.</summary>
    static JsonObject Product(Store s, JsonNode identifier) => s["salesitem"]
        .FirstOrDefault(i => string.Equals((string)i["identifier"], identifier?.ToString(), StringComparison.OrdinalIgnoreCase));

    /// <summary>A row of the discounts' sheet.</summary>
    record DiscountRow(string Campaign, string Identifier, string DiscountUsageTypeId);

    /// <summary>A row of the new accounts' sheet.</summary>
    record Account(string UserName, string UserEmail, short? UserType, Guid? ClientId);
}
