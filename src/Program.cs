using System.Globalization;
using B2BAdmin50;
using B2BAdmin50.Helpers;
using B2BAdmin50.Shared;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Syncfusion.Blazor.Popups;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// Plain client: the code adds the access token to each call itself. Its base is the API, so the few relative
// "api/..." calls reach it as the absolute BasePath ones do.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(new Uri(builder.HostEnvironment.BaseAddress), builder.Configuration["BasePath"]) });

builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Auth", options.ProviderOptions);
    options.UserOptions.RoleClaim = "roles";
}).AddAccountClaimsPrincipalFactory<ArrayClaimsPrincipalFactory>();

// Each policy the code names requires the role of the same name.
builder.Services.AddAuthorizationCore(options =>
{
    foreach (var policy in new[] { "General", "Orders", "Transport", "Settings", "Content", "Sync", "Analitic", "CRMUser" })
        options.AddPolicy(policy, p => p.RequireRole(policy));
});

builder.Services.AddLocalization();
builder.Services.AddBlazoredLocalStorage();
builder.Services.AddBlazoredSessionStorage();
builder.Services.AddSingleton<LocalState>();
builder.Services.AddSingleton<IBreadcrumbService, BreadcrumbService>();
builder.Services.AddSingleton<IMenuService, MenuService>();
builder.Services.AddScoped<SfDialogService>();
builder.Services.AddScoped<B2BAdmin.ViewModels.CreateDiscountWizardModel>();

var host = builder.Build();

await using (var scope = host.Services.CreateAsyncScope())
{
    var culture = await scope.ServiceProvider.GetRequiredService<ILocalStorageService>().GetItemAsStringAsync(CultureSwitcher.StorageKey);
    if (!string.IsNullOrEmpty(culture))
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(culture);
    }
}

await host.RunAsync();
