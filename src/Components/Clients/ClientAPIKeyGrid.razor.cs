/*
 * Manages one client's API key and shows its call log, keyed by the ClientId parameter.
 * Initialization first loads the key into the shared ApiKey field, then sets ApiUrl to the
 * call-log endpoint and adds the client id to HeaderData. Creating a key posts to the server and
 * then reloads it. Activating or deactivating flips the local active flag and sends the whole key
 * with a PUT, without reloading. Each request passes tokenString.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin.Models;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public partial class ClientAPIKeyGrid
    {
        [Parameter]
        public Guid ClientId { get; set; }

        [Inject]
        HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Starts as an empty instance so the field holds a value before the first fetch completes.
        /// </summary>
        ApiKey ApiKey = new ApiKey();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await GetClientApiKey();
            ApiUrl = Configuration["BasePath"] + "api/ClientApiKeyCalls";
            // The call log holds the calls of this client's key.
            HeaderData["ClientId"] = ClientId.ToString();
        }

        private async Task CreateClientApiKey()
        {
            var url = $"{Configuration["BasePath"]}api/CreateClientApiKey/{ClientId.ToString()}";
            await Http.PostAsJsonAsync(url, ApiKey, tokenString);
            // Reloads so ApiKey holds the key as the server stored it after creation.
            await GetClientApiKey();
            StateHasChanged();
        }

        private async Task DeactivateClientApiKey()
        {
            var url = $"{Configuration["BasePath"]}api/ActivationClientApiKey/{ClientId.ToString()}";
            // The local copy is changed first and sent as the body; it is not re-read afterward,
            // so the view follows this flag.
            ApiKey.active = false;
            await Http.PutAsJsonAsync(url, ApiKey, tokenString);
            StateHasChanged();
        }

        private async Task ActivateClientApiKey()
        {
            var url = $"{Configuration["BasePath"]}api/ActivationClientApiKey/{ClientId.ToString()}";
            ApiKey.active = true;
            await Http.PutAsJsonAsync(url, ApiKey, tokenString);
            StateHasChanged();
        }

        private async Task GetClientApiKey()
        {
            var url = $"{Configuration["BasePath"]}api/ClientApiKey/{ClientId.ToString()}";
            // Replaces the whole ApiKey field with the server's copy.
            ApiKey = await Http.GetFromJsonAsync<ApiKey>(url, tokenString);
        }
    }
}
