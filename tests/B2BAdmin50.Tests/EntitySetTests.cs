using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using B2BApi;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace B2BAdmin50.Tests;

/// <summary>The API stand-in's entity sets as the data manager speaks to them: OData reads, saves by key, errors, scoping.</summary>
public class EntitySetTests : IDisposable
{
    private const string PaymentMethod1 = "dddddddd-0000-4000-8000-000000000001";
    private readonly WebApplicationFactory<Store> api = new();
    private readonly HttpClient http;

    public EntitySetTests() => http = api.CreateClient();

    public void Dispose() => api.Dispose();

    private async Task<JsonObject> Get(string url, string header = null, string value = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        if (header != null) request.Headers.Add(header, value);
        var response = await http.SendAsync(request);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (await response.Content.ReadFromJsonAsync<JsonNode>()).AsObject();
    }

    [Fact]
    public async Task WarehouseQueryFiltersCountsSortsAndPages()
    {
        var page = await Get("api/warehouse?$count=true&$skip=2&$top=2&$orderby=Name desc&$filter=contains(Name,'a')");
        Assert.Equal(4, (int)page["@odata.count"]);
        Assert.Equal(["Coastal Store", "Central Warehouse"], page["value"].AsArray().Select(r => (string)r["Name"]));
    }

    [Fact]
    public async Task WarehouseSavesRoundTripThroughTheStore()
    {
        var created = await http.PostAsJsonAsync("api/warehouse", new { Uid = Guid.Empty, Name = "Test Hall", City = "Subotica" });
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        var uid = (string)(await created.Content.ReadFromJsonAsync<JsonNode>())["Uid"];
        Assert.NotEqual(Guid.Empty, Guid.Parse(uid));

        Assert.Equal(HttpStatusCode.OK, (await http.PutAsJsonAsync($"api/warehouse({uid})", new { Name = "Test Hall 2", City = "Subotica" })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await http.PatchAsJsonAsync($"api/warehouse/{uid}", new { Street = "Korzo 1" })).StatusCode);
        var row = (await Get($"api/warehouse?$filter=Uid eq {uid}"))["value"][0];
        Assert.Equal(("Test Hall 2", "Korzo 1"), ((string)row["Name"], (string)row["Street"]));

        Assert.Equal(HttpStatusCode.NoContent, (await http.DeleteAsync($"api/warehouse({uid})")).StatusCode);
        Assert.Equal(6, (int)(await Get("api/warehouse?$count=true&$top=0"))["@odata.count"]);
    }

    [Fact]
    public async Task FailedSavesAnswerApiError()
    {
        var missing = await http.PutAsJsonAsync($"api/PaymentMethod({Guid.NewGuid()})", new { Name = "x" });
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        Assert.Equal("{\"errorType\":2,\"message\":\"ItemNotFound\"}", await missing.Content.ReadAsStringAsync());

        var malformed = await http.PostAsync("api/warehouse", new StringContent("{\"Name\":", System.Text.Encoding.UTF8, "application/json"));
        Assert.Equal(HttpStatusCode.BadRequest, malformed.StatusCode);
        Assert.Equal(2, (int)(await malformed.Content.ReadFromJsonAsync<JsonNode>())["errorType"]);
    }

    [Fact]
    public async Task ContextHeadersAndPathSegmentsScopeTheSet()
    {
        var clients = await Get($"api/PaymentMethodClient/{PaymentMethod1}?$count=true&$orderby=name", "PaymentMethodClientUid", PaymentMethod1);
        Assert.Equal(4, (int)clients["@odata.count"]);

        var request = new HttpRequestMessage(HttpMethod.Post, "api/clientdirrection") { Content = JsonContent.Create(new { city = "Zemun" }) };
        request.Headers.Add("ClientId", "11111111-1111-4111-8111-111111111111");
        Assert.Equal(HttpStatusCode.Created, (await http.SendAsync(request)).StatusCode);
        Assert.Equal(1, (int)(await Get("api/clientdirrection?$count=true", "ClientId", "11111111-1111-4111-8111-111111111111"))["@odata.count"]);
        Assert.Equal(0, (int)(await Get("api/clientdirrection?$count=true", "ClientId", "22222222-2222-4222-8222-222222222222"))["@odata.count"]);
    }
}
