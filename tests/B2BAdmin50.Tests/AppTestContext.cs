using B2BAdmin50;
using B2BAdmin50.Helpers;
using B2BApi;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Popups;

// The app keeps its messages and signed-in user in static members shared by all components, so
// tests render one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace B2BAdmin50.Tests;

/// <summary>
/// Renders the app's components with the services Program.cs registers, signed in as the API
/// stand-in's user, with the API stand-in run in-process behind HttpClient.
/// </summary>
public abstract class AppTestContext : BunitContext
{
    public const string UserId = "5e1f0c3a-7b2d-4e8f-9a6b-0c1d2e3f4a5b";
    public static readonly string[] Policies = { "General", "Orders", "Transport", "Settings", "Content", "Sync", "Analitic", "CRMUser" };

    /// <summary>How long a test waits for the in-process API to answer.</summary>
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    protected readonly WebApplicationFactory<Store> Api = new();
    protected Store Store => Api.Services.GetRequiredService<Store>();
    protected BunitAuthorizationContext Auth { get; }

    protected AppTestContext()
    {
        current = this;
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["BasePath"] = "http://localhost/",
            ["TransportModule"] = "1",
        }).Build());
        Services.AddSingleton(Api.CreateClient());
        Services.AddLocalization();
        Services.AddBlazoredLocalStorage();
        Services.AddBlazoredSessionStorage();
        Services.AddSingleton<LocalState>();
        Services.AddSingleton<IBreadcrumbService, BreadcrumbService>();
        Services.AddSingleton<IMenuService, MenuService>();
        Services.AddScoped<SfDialogService>();
        Services.AddScoped<B2BAdmin.ViewModels.CreateDiscountWizardModel>();
        Services.AddScoped<SignOutSessionStateManager>();
        Services.AddSingleton<IAccessTokenProvider, TestTokenProvider>();
        Auth = AddAuthorization();
        Auth.SetAuthorized("Ana Admin");
        Auth.SetClaims(new System.Security.Claims.Claim("oid", UserId), new System.Security.Claims.Claim("name", "Ana Admin"));
        Auth.SetPolicies(Policies);
    }

    private static AppTestContext current;

    /// <summary>A seeded day (yyyy-MM-dd) as the API stand-in holds it: moved by Store.DayShift.</summary>
    protected static DateTime SeedDay(string day) => DateTime.ParseExact(day, "yyyy-MM-dd", null).AddDays(B2BApi.Store.DayShift);

    /// <summary>
    /// Runs a UI action (find an element, trigger its event) on the renderer, so that no render (the API answers on
    /// other threads) comes between finding the element and triggering its event.
    /// </summary>
    protected static void Act(Action action) => current.Renderer.Dispatcher.InvokeAsync(action).Wait();

    /// <summary>
    /// Checks an assertion until it passes or Wait runs out, for a change that no render follows (a fire-and-forget call
    /// reaching the store), which WaitForAssertion would not check again.
    /// </summary>
    protected static void Eventually(Action assertion)
    {
        var end = DateTime.UtcNow + Wait;
        while (true)
        {
            try { assertion(); return; }
            catch (Exception) when (DateTime.UtcNow < end) { Thread.Sleep(50); }
        }
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing) Api.Dispose();
    }

    /// <summary>Hands out the token as the browser's provider does: only after the page has rendered once.</summary>
    protected sealed class BrowserTokenProvider : IAccessTokenProvider
    {
        public async ValueTask<AccessTokenResult> RequestAccessToken()
        {
            await Task.Yield();
            return new(AccessTokenResultStatus.Success, new AccessToken { Value = "test-token", Expires = DateTimeOffset.Now.AddHours(1) }, null, null);
        }

        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) => RequestAccessToken();
    }

    private sealed class TestTokenProvider : IAccessTokenProvider
    {
        private static AccessTokenResult Token => new(AccessTokenResultStatus.Success, new AccessToken { Value = "test-token", Expires = DateTimeOffset.Now.AddHours(1) }, null, null);
        public ValueTask<AccessTokenResult> RequestAccessToken() => ValueTask.FromResult(Token);
        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) => ValueTask.FromResult(Token);
    }
}
