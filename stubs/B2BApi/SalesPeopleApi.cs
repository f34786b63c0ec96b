// Stands in for the backend's list of salespeople, which the field-sales reports, live tracking and tasks pick from.
namespace B2BApi;

public static class SalesPeopleApi
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/report/GetSellermans", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s["sellermans"].Select(u => u.DeepClone()).ToList());
        });
    }
}
