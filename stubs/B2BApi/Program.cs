// Stands in for the B2B backend (API + identity provider) the admin app talks to; see Store, Oidc, ShellApi and EntitySets.
using B2BApi;
using Microsoft.AspNetCore.OData;

var builder = WebApplication.CreateBuilder(args);
var appOrigin = builder.Configuration["AppOrigin"] ?? "http://localhost:5100";

builder.Services.AddSingleton(_ => Store.Load(Store.SeedFolder(builder.Environment.ContentRootPath)));
builder.Services.AddSingleton<Oidc>();
builder.Services.AddOData(o => o.EnableAll().SetCaseInsensitive(true));   // OData query options for EntitySets
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;          // names exactly as written
    o.SerializerOptions.PropertyNameCaseInsensitive = true;
});
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p
    .SetIsOriginAllowed(origin => origin == appOrigin
        || (Uri.TryCreate(origin, UriKind.Absolute, out var u) && (u.IsLoopback || u.Host == "localhost")))
    .AllowAnyHeader().AllowAnyMethod().AllowCredentials()));

var app = builder.Build();
app.UseCors();
app.Services.GetRequiredService<Oidc>().Map(app);
ShellApi.Map(app);
EntitySets.Map(app);
ClientCardApi.Map(app);
ClientsApi.Map(app);
SalesItemsApi.Map(app);
SmartApi.Map(app);
DocumentsApi.Map(app);
SalesPeopleApi.Map(app);
CmsApi.Map(app);
TransportApi.Map(app);
SellerVisitsApi.Map(app);
TasksApi.Map(app);
AnalyticsApi.Map(app);
SettingsApi.Map(app);
DiscountsApi.Map(app);
CatalogueApi.Map(app);
ImportsApi.Map(app);
SalesListsApi.Map(app);
app.MapGet("/", () => "B2BApi stand-in is running.");
app.Run();
