// Stands in for the backend's analytics endpoints: live tracking (salespeople with today's sales, visits and last
// position; the live feed), the daily GPS report (a salesperson's track and visited clients of a day), the daily sales
// report, the totals per salesperson, and the embed data of a Power BI report. Everything is worked out from the
// store's rows: salespeople (seed/sellermans.json), documents (orders, DocumentType 6, by their CreateUserName),
// visits, GPS points (seed/gpspoints.json), the live feed (seed/livenotifications.json) and the reports
// (seed/PowerBIReports.json).
using System.Globalization;
using System.Text.Json.Nodes;

namespace B2BApi;

public static class AnalyticsApi
{
    const int Order = 6;

    static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static DateTime DateOf(JsonObject row, string property) =>
        DateTime.TryParse((string)row[property], CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;

    static bool ParseDay(string text, out DateTime day) =>
        DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day);

    static IEnumerable<JsonObject> Orders(Store s) => s["document"].Where(d => (int?)d["DocumentType"] == Order);

    static IEnumerable<JsonObject> OrdersOf(Store s, string seller) => Orders(s).Where(d => (string)d["CreateUserName"] == seller);

    static IEnumerable<JsonObject> VisitsOf(Store s, string seller, DateTime day) =>
        s["visits"].Where(v => (string)v["SalesPerson"] == seller && DateOf(v, "VisitDate").Date == day);

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        // Each salesperson with today's order total (sales) and today's planned and finished visits (visits).
        api.MapGet("report/GetSellermansWithAddtional({sales:bool},{visits:bool})", (Store s, bool sales, bool visits) =>
        {
            lock (s.Sync)
                return Results.Json(s["sellermans"].Select(u =>
                {
                    var name = (string)u["Name"];
                    var today = OrdersOf(s, name).Where(d => DateOf(d, "CreateDate").Date == DateTime.Today).ToList();
                    var visited = VisitsOf(s, name, DateTime.Today).ToList();
                    return new JsonObject
                    {
                        ["Uid"] = u["uid"]?.DeepClone(), ["Name"] = name,
                        ["TotalSales"] = sales ? today.Sum(d => (decimal?)d["Total"] ?? 0) : 0,
                        ["CurrencyIso"] = (string)today.FirstOrDefault()?["CurrencyName"],
                        ["TotalVisitsDone"] = visits ? visited.Count(v => v["EndDate"] != null) : 0,
                        ["TotalVisitsPlan"] = visits ? visited.Count(v => (bool?)v["InCalendar"] == true) : 0,
                        ["last_latitude"] = u["last_latitude"]?.DeepClone(), ["last_longitude"] = u["last_longitude"]?.DeepClone(),
                    };
                }).ToList());
        });

        api.MapGet("report/GetLiveNotifications", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["livenotifications"].OrderByDescending(n => DateOf(n, "CreateDate")).Select(n => n.DeepClone()).ToList());
        });

        // The map layers of a salesperson's day (GeoJSON features): the track through the day's GPS points, and each point
        // with its time.
        api.MapGet("GetDailyGPSReport/{date}/{user:guid}", (Store s, string date, Guid user) =>
        {
            if (!ParseDay(date, out var day)) return ApiError("InvalidDate", 400);
            lock (s.Sync)
            {
                var points = s["gpspoints"].Where(p => Store.GuidOf(p, "UserUid") == user && DateOf(p, "Time").Date == day)
                    .OrderBy(p => DateOf(p, "Time")).ToList();
                JsonArray At(JsonObject p) => new((double)p["Longitude"], (double)p["Latitude"]);
                var layers = new List<JsonObject>();
                if (points.Count == 0) return Results.Json(layers);
                var name = (string)s["sellermans"].FirstOrDefault(u => Store.GuidOf(u, "uid") == user)?["Name"];
                layers.Add(new JsonObject
                {
                    ["type"] = "Feature", ["properties"] = new JsonObject { ["name"] = name },
                    ["geometry"] = new JsonObject { ["type"] = "LineString", ["coordinates"] = new JsonArray(points.Select(p => (JsonNode)At(p)).ToArray()) },
                });
                layers.AddRange(points.Select(p => new JsonObject
                {
                    ["type"] = "Feature", ["properties"] = new JsonObject { ["name"] = DateOf(p, "Time").ToString("HH:mm") },
                    ["geometry"] = new JsonObject { ["type"] = "Point", ["coordinates"] = At(p) },
                }));
                return Results.Json(layers);
            }
        });

        // The clients the salesperson visited that day, pinned where each visit took place.
        api.MapGet("GetDailyClientPins/{date}/{user:guid}", (Store s, string date, Guid user) =>
        {
            if (!ParseDay(date, out var day)) return ApiError("InvalidDate", 400);
            lock (s.Sync)
            {
                var name = (string)s["sellermans"].FirstOrDefault(u => Store.GuidOf(u, "uid") == user)?["Name"];
                return Results.Json(VisitsOf(s, name, day).Where(v => v["Latitude"] != null).Select(v => new JsonObject
                {
                    ["Uid"] = v["DocumentId"]?.DeepClone(), ["ClientUid"] = v["ClientUid"]?.DeepClone(),
                    ["Name"] = (string)s["clients"].FirstOrDefault(c => Store.GuidOf(c, "Id") == Store.GuidOf(v, "ClientUid"))?["Name"],
                    ["Latitude"] = v["Latitude"]?.DeepClone(), ["Longitude"] = v["Longitude"]?.DeepClone(),
                }).ToList());
            }
        });

        // The day's orders; is_seller marks those a salesperson made.
        api.MapGet("GetDailyReport/{date}", (Store s, string date) =>
        {
            if (!ParseDay(date, out var day)) return ApiError("InvalidDate", 400);
            lock (s.Sync)
            {
                var sellers = s["sellermans"].Select(u => (string)u["Name"]).ToHashSet();
                return Results.Json(Orders(s).Where(d => DateOf(d, "CreateDate").Date == day).Select(d => new JsonObject
                {
                    ["client_name"] = (string)d["ClientName"], ["create_date"] = d["CreateDate"]?.DeepClone(), ["total_order"] = d["Total"]?.DeepClone(),
                    ["create_user_name"] = (string)d["CreateUserName"], ["application_name"] = (string)d["ApplicationName"],
                    ["is_seller"] = sellers.Contains((string)d["CreateUserName"]),
                }).ToList());
            }
        });

        // The totals per salesperson (entity set report/bySalesPerson) are worked out from the orders on every read; the
        // entity set then applies the grid's query to them.
        app.Use(async (http, next) =>
        {
            if (http.Request.Path.StartsWithSegments("/api/report/bySalesPerson"))
            {
                var s = http.RequestServices.GetRequiredService<Store>();
                lock (s.Sync)
                {
                    var rows = s["report.bySalesPerson"];
                    rows.Clear();
                    rows.AddRange(s["sellermans"].Select(u => new JsonObject
                    {
                        ["Uid"] = u["uid"]?.DeepClone(), ["SalesPersonName"] = (string)u["Name"],
                        ["Total"] = OrdersOf(s, (string)u["Name"]).Sum(d => (decimal?)d["Total"] ?? 0),
                    }));
                }
            }
            await next();
        });

        // The embed data of a report: its embed URL (served below, where the Power BI stand-in reads the report) and a
        // fresh embed token.
        api.MapGet("PowerBIReports/{dataset:guid}/{report:guid}", (Store s, Guid dataset, Guid report, HttpRequest request) =>
        {
            lock (s.Sync)
            {
                var row = s["PowerBIReports"].FirstOrDefault(r => Store.GuidOf(r, "Id") == report && Store.GuidOf(r, "DatasetId") == dataset);
                if (row == null) return ApiError("ItemNotFound", 404);
                return Results.Json(new
                {
                    Type = "Report",
                    EmbedReport = new[] { new { ReportId = report, ReportName = (string)row["Name"], DatasetId = dataset.ToString(),
                        EmbedUrl = $"{request.Scheme}://{request.Host}/powerbi/reportEmbed?reportId={report}&groupId={dataset}" } },
                    EmbedToken = new { Token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) },
                });
            }
        });

        app.MapGet("/powerbi/reportEmbed", (Store s, Guid reportId) =>
        {
            lock (s.Sync)
            {
                var row = s["PowerBIReports"].FirstOrDefault(r => Store.GuidOf(r, "Id") == reportId);
                return row == null ? ApiError("ItemNotFound", 404) : Results.Json(row);
            }
        });
    }
}
