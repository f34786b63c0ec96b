// Stand-in for Blazored.SessionStorage (not served by any registry): the one member the app
// calls, over the browser's sessionStorage.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        ValueTask ClearAsync(CancellationToken cancellationToken = default);
    }

    public class SessionStorageService : ISessionStorageService
    {
        private readonly IJSRuntime js;
        public SessionStorageService(IJSRuntime js) => this.js = js;

        public ValueTask ClearAsync(CancellationToken cancellationToken = default)
            => js.InvokeVoidAsync("sessionStorage.clear", cancellationToken);
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
            => services.AddScoped<ISessionStorageService, SessionStorageService>();
    }
}
