// Stands in for the backend's field-sales reports, computed from the store's visits (seed/visits.json: SalesPerson is
// the salesperson's Name, VisitDate/EndDate the visit's start and end, InCalendar planned, Trebovanje an order), the
// salespeople (sellermans), their daily reviews (sellerreviews), the questionnaire questions and answers of visits and
// the visit photos (scenarioimages); each report's export writes its rows with ClosedXML.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.Models;
using ClosedXML.Excel;

namespace B2BApi;

public static class SellerVisitsApi
{
    record Visit(JsonObject Row, string Seller, DateTime Start)
    {
        public bool Done => DateOf(Row["EndDate"]) != null;
        public bool Planned => Flag(Row, "InCalendar");
        public bool Order => Flag(Row, "Trebovanje");
        public Guid Uid => Store.GuidOf(Row, "DocumentId") ?? Guid.Empty;
    }

    static IResult ApiError(string message, int status = 400) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static DateTime? DateOf(JsonNode node) =>
        node is JsonValue v && v.TryGetValue(out string s) && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    static bool Flag(JsonObject row, string property) => row[property] is JsonValue v && v.TryGetValue(out bool b) && b;

    static decimal Amount(JsonObject row, string property) => row[property] is JsonValue v && v.TryGetValue(out decimal d) ? d : 0;

    /// <summary>The visits of whole days from..to, in order of start; of one salesperson when one is given.</summary>
    static List<Visit> Visits(Store s, DateTime from, DateTime to, Guid? seller = null)
    {
        var name = seller == null ? null : (string)s["sellermans"].FirstOrDefault(u => Store.GuidOf(u, "uid") == seller)?["Name"];
        return s["visits"].Select(r => new Visit(r, (string)r["SalesPerson"], DateOf(r["VisitDate"]) ?? default))
            .Where(v => v.Start >= from.Date && v.Start < to.Date.AddDays(1) && (seller == null || v.Seller == name))
            .OrderBy(v => v.Start).ToList();
    }

    static string ClientName(Store s, Visit v) =>
        (string)s["clientinfo"].FirstOrDefault(c => Store.GuidOf(c, "Uid") == Store.GuidOf(v.Row, "ClientUid"))?["Name"];

    static string ClientAddress(Store s, Visit v) =>
        (string)s["clientlocation"].FirstOrDefault(l => Store.GuidOf(l, "ClientUid") == Store.GuidOf(v.Row, "ClientUid"))?["Address"];

    /// <summary>One row per salesperson and day with visits or a review: planned, done and order counts, and the review.</summary>
    static List<SellersReview> Reviews(Store s, DateTime from, DateTime to)
    {
        var visits = Visits(s, from, to);
        var reviews = s["sellerreviews"].Where(r => DateOf(r["Date"]) is { } d && d >= from.Date && d < to.Date.AddDays(1)).ToList();
        return visits.Select(v => (v.Seller, v.Start.Date)).Union(reviews.Select(r => ((string)r["SalesPerson"], DateOf(r["Date"]).Value.Date)))
            .OrderBy(d => d.Item1).ThenBy(d => d.Date).Select(d =>
            {
                var day = visits.Where(v => v.Seller == d.Item1 && v.Start.Date == d.Date).ToList();
                return new SellersReview
                {
                    seller_name = d.Item1, date = d.Date,
                    review = (string)reviews.FirstOrDefault(r => (string)r["SalesPerson"] == d.Item1 && DateOf(r["Date"]).Value.Date == d.Date)?["Review"],
                    calendar_total = day.Count(v => v.Planned), visit_count = day.Count(v => v.Done), order_count = day.Count(v => v.Order),
                };
            }).ToList();
    }

    /// <summary>A salesperson's visits; each carries the totals of its day (orders, ordered and invoiced amounts).</summary>
    static List<DocumentAnswerClient> ByUser(Store s, DateTime from, DateTime to, Guid seller)
    {
        var visits = Visits(s, from, to, seller);
        return visits.Select(v =>
        {
            var day = visits.Where(d => d.Start.Date == v.Start.Date).ToList();
            return new DocumentAnswerClient
            {
                client_name = ClientName(s, v), client_address = ClientAddress(s, v), start_date = v.Start, end_date = DateOf(v.Row["EndDate"]),
                InCalendar = v.Planned, order_document_uid = v.Order ? v.Uid : null,   // the visit's document holds its order
                total_orders = day.Count(d => d.Order), total_orders_sum = day.Sum(d => Amount(d.Row, "OrderTotal")),
                total_invoices_sum = day.Sum(d => Amount(d.Row, "InvoiceTotal")), questionnaire_answer_uid = v.Uid,
            };
        }).ToList();
    }

    /// <summary>The answers of a visit's questionnaire, each with its question.</summary>
    static List<QuestionnaireAnswerQuestion> Answers(Store s, Guid visit) =>
        s["questionnaireanswers"].Where(a => Store.GuidOf(a, "VisitUid") == visit)
            .Select(a => new QuestionnaireAnswerQuestion
            {
                QuestionnaireQuestion = s["questionnairequestions"].FirstOrDefault(q => Store.GuidOf(q, "uid") == Store.GuidOf(a, "QuestionUid"))?.Deserialize<QuestionnaireQuestion>(),
                value = (string)a["value"],
            }).Where(a => a.QuestionnaireQuestion != null).ToList();

    /// <summary>A salesperson's visits with an answered questionnaire, at one client unless the client is the empty Guid.</summary>
    static List<QuestionnaireAnswer> ByScenario(Store s, DateTime from, DateTime to, Guid seller, Guid client) =>
        Visits(s, from, to, seller).Where(v => client == Guid.Empty || Store.GuidOf(v.Row, "ClientUid") == client)
            .Select(v => new QuestionnaireAnswer
            {
                user_uid = seller, username = v.Seller, date = v.Start, client_name = ClientName(s, v), client_address = ClientAddress(s, v),
                start_visit = v.Start, end_visit = DateOf(v.Row["EndDate"]),
                latitude = v.Row["Latitude"]?.GetValue<double>(), longitude = v.Row["Longitude"]?.GetValue<double>(),
                QuestionnaireAnswerQuestions = Answers(s, v.Uid),
            }).Where(a => a.QuestionnaireAnswerQuestions.Count > 0).ToList();

    /// <summary>An answer's value as text: the memo, the chosen options or the photo names.</summary>
    static string AnswerText(string value)
    {
        var node = JsonNode.Parse(value);
        if (node is JsonObject o)
            node = o["Answer"] is JsonValue a && a.TryGetValue(out string text) && text.TrimStart().StartsWith('[') ? JsonNode.Parse(text) : o["Answer"];
        return node is JsonArray list ? string.Join(", ", list.Select(i => (string)i)) : (string)node;
    }

    static IResult Xlsx<T>(string name, List<T> rows)
    {
        using var book = new XLWorkbook();
        book.AddWorksheet(name).Cell(1, 1).InsertTable(rows);
        using var stream = new MemoryStream();
        book.SaveAs(stream);
        return Results.File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", name + ".xlsx");
    }

    /// <summary>
    /// The two dates of an export URL, written by the app with DateTime?.ToString() in the browser's culture (so they may
    /// hold '/', ' ' and ':'): the parts of the path in two equal halves, read in the request's language, else this
    /// process's culture, else the invariant one.
    /// </summary>
    static bool TryDates(string path, HttpRequest request, out DateTime from, out DateTime to)
    {
        from = to = default;
        var parts = path.Split('/');
        if (parts.Length % 2 != 0) return false;
        var texts = new[] { string.Join('/', parts[..(parts.Length / 2)]), string.Join('/', parts[(parts.Length / 2)..]) };
        var cultures = request.GetTypedHeaders().AcceptLanguage.OrderByDescending(l => l.Quality ?? 1)
            .Select(l => { try { return CultureInfo.GetCultureInfo(l.Value.Value); } catch (CultureNotFoundException) { return null; } })
            .Where(c => c != null).Append(CultureInfo.CurrentCulture).Append(CultureInfo.InvariantCulture);
        foreach (var culture in cultures)
            if (DateTime.TryParse(texts[0], culture, DateTimeStyles.None, out from) && DateTime.TryParse(texts[1], culture, DateTimeStyles.None, out to))
                return true;
        return false;
    }

    /// <summary>An export path "{from}/{to}/{user}": the dates and the salesperson.</summary>
    static bool TryDatesAndUser(string path, HttpRequest request, out DateTime from, out DateTime to, out Guid user)
    {
        var last = path.LastIndexOf('/');
        user = Guid.Empty;
        from = to = default;
        return last > 0 && Guid.TryParse(path[(last + 1)..], out user) && TryDates(path[..last], request, out from, out to);
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("GetSellersReviews/{from:datetime}/{to:datetime}", (Store s, DateTime from, DateTime to) =>
        {
            lock (s.Sync) return Results.Json(Reviews(s, from, to));
        });

        api.MapGet("ExportToExcelSellerReviewsReport/SellersReview/{**dates}", (Store s, string dates, HttpRequest request) =>
        {
            if (!TryDates(dates, request, out var from, out var to)) return ApiError("InvalidDate");
            lock (s.Sync) return Xlsx("SellersReview", Reviews(s, from, to));
        });

        api.MapGet("ByUser/{from:datetime}/{to:datetime}/{user:guid}", (Store s, DateTime from, DateTime to, Guid user) =>
        {
            lock (s.Sync) return Results.Json(ByUser(s, from, to, user));
        });

        api.MapGet("ExportToExcelDocumentAnswerClientReport/DocumentAnswerClient/{**path}", (Store s, string path, HttpRequest request) =>
        {
            if (!TryDatesAndUser(path, request, out var from, out var to, out var user)) return ApiError("InvalidDate");
            lock (s.Sync) return Xlsx("DocumentAnswerClient", ByUser(s, from, to, user));
        });

        api.MapGet("GetQuestionaryAnswer({answer})", (Store s, string answer) =>
        {
            if (!Guid.TryParse(answer, out var visit)) return ApiError("ItemNotFound", 404);
            lock (s.Sync) return Results.Json(Answers(s, visit));
        });

        api.MapGet("ByScenarioVisit({from},{to},{user},{client})", (Store s, string from, string to, string user, string client) =>
        {
            if (!DateTime.TryParse(from, CultureInfo.InvariantCulture, out var f) || !DateTime.TryParse(to, CultureInfo.InvariantCulture, out var t)
                || !Guid.TryParse(user, out var u) || !Guid.TryParse(client, out var c))
                return ApiError("InvalidData");
            lock (s.Sync) return Results.Json(ByScenario(s, f, t, u, c));
        });

        api.MapGet("ExportToExcelByScenarioVisitReport/{**path}", (Store s, string path, HttpRequest request) =>
        {
            if (!TryDatesAndUser(path, request, out var from, out var to, out var user)) return ApiError("InvalidDate");
            lock (s.Sync)
                return Xlsx("ByScenarioVisit", ByScenario(s, from, to, user, Guid.Empty).SelectMany(v => v.QuestionnaireAnswerQuestions.Select(a => new
                {
                    v.username, v.client_name, v.client_address, v.start_visit, v.end_visit, a.QuestionnaireQuestion.group,
                    question = a.QuestionnaireQuestion.title, answer = AnswerText(a.value),
                })).ToList());
        });

        // A photo that is not stored answers null: the report then shows no picture for it.
        api.MapGet("GetScenarioImage/{image}", (Store s, string image) =>
        {
            lock (s.Sync)
            {
                var row = s["scenarioimages"].FirstOrDefault(i => string.Equals((string)i["Name"], image, StringComparison.OrdinalIgnoreCase));
                return row == null ? Results.Text("null", "application/json") : Results.Json(new JsonObject { ["FileContents"] = row["FileContents"]?.DeepClone() });
            }
        });
    }
}
