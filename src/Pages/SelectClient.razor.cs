/*
 * Lists the clients of the signed-in user and lets them pick one. On start it reads the user's oid
 * claim, asks for an access token and fetches the user's clients from the API. Until that array
 * arrives, the page shows a loading line. Each client row has a button that posts a select command
 * with the user id and client id. When that post succeeds, the chosen client goes into the shared
 * LocalState and the app is fully reloaded from its base URI.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/selectclient")]
    public class SelectClient : ComponentBase
    {
        /// <summary>
        /// Null means the clients are not loaded yet. It also stays null when the user is not
        /// authenticated or has no oid claim, so in those cases the loading text remains on screen.
        /// </summary>
        private ClientModel[] clients;

        [Inject]
        private LocalState LocalState { get; set; }

        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Both URIs are built from BasePath in OnInitializedAsync, so SelectClientId relies on
        /// initialisation having run first.
        /// </summary>
        public string uriSelectClient { get; set; }
        public string uriGetClients { get; set; }

        public string LoadingMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card SelectClient");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["SelectClient_SelectCL"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body card-dashboard");

            // Renders a loading line or the client table, depending on whether the fetch has
            // filled clients.
            if (clients == null)
            {
                builder.OpenElement(12, "p");
                builder.OpenElement(13, "em");
                builder.AddContent(14, Local["SelectClient_Loading"]);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(15, "table");
                builder.AddAttribute(16, "class", "table");

                builder.OpenElement(17, "thead");
                builder.OpenElement(18, "tr");
                builder.OpenElement(19, "th");
                builder.AddContent(20, Local["SelectClient_Name"]);
                builder.CloseElement();
                // An empty header cell sits above the column of select buttons.
                builder.AddMarkupContent(21, "<th></th>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(23, "tbody");
                foreach (var client in clients)
                {
                    builder.OpenElement(24, "tr");

                    builder.OpenElement(25, "td");
                    // A client with an image shows its logo inline instead of its name. For
                    // example, an ImageType of image/png gives a source starting with
                    // data:image/png;base64, followed by the encoded bytes.
                    if (client.Image != null)
                    {
                        string imageSource = "data:" + client.ImageType + ";base64," + Convert.ToBase64String(client.Image);
                        builder.OpenElement(26, "img");
                        builder.AddAttribute(27, "src", imageSource);
                        builder.AddAttribute(28, "style", "height: 50px;");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddContent(29, client.Name);
                    }
                    builder.CloseElement();

                    builder.OpenElement(31, "td");
                    builder.OpenElement(32, "button");
                    builder.AddAttribute(33, "class", "btn btn-primary");
                    // The foreach variable is new on each pass, so each button captures its own
                    // client. Id must have a value here, because .Value is read when the button is
                    // clicked.
                    builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => SelectClientId(client.Id.Value, client.Name)));
                    builder.AddContent(35, Local["SelectClient_Select"]);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Posts the selection for the current user and stores it locally only if the server
        /// accepts it. If the user is not authenticated or has no oid, it just writes a console
        /// message and changes nothing.
        /// </summary>
        private async Task SelectClientId(Guid clientId, string clientName)
        {
            string val = "";

            var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authenticationState.User;

            if (user.Identity.IsAuthenticated)
            {
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    // The oid claim becomes the user id. new Guid throws a FormatException if the
                    // claim is not in GUID format.
                    val = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                    SelectClientCommand clientCommand = new SelectClientCommand { UserId = new Guid(val), ClientId = clientId };
                    var response = await Http.PostAsJsonAsync(uriSelectClient, clientCommand);
                    // On a non-success status, the code logs it and stops there, so LocalState
                    // keeps the previous client and no reload happens.
                    if (!response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("Select client failed: " + (int)response.StatusCode);
                        return;
                    }

                    // The state is updated before the forced navigation, so the reload starts with
                    // the new selection.
                    LocalState.SelectedClientId = clientId;
                    LocalState.SelectedClientName = clientName;

                    // Even localState.SelectedClientId is
                    // registered ans its value is changed compared ot the constructor
                    // Some blazor components are not updated correctly
                    // Force a page refresh an it's works again
                    Navigation.NavigateTo(Navigation.BaseUri, true);
                }
                else
                    Console.WriteLine("missing oid attribute");
            }
            else
                Console.WriteLine("You're not logged in.");
        }

        /// <summary>
        /// Runs once when the page starts. It builds both API URIs, then loads the client list for
        /// the signed-in user.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            string val = "";

            LoadingMessage = "Loading...";

            uriSelectClient = Configuration["BasePath"] + "api/SelectClient";
            uriGetClients = Configuration["BasePath"] + "api/GetUserClients";

            var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authenticationState.User;

            if (user.Identity.IsAuthenticated)
            {
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    // If no token can be obtained, accessToken stays as an empty string and the
                    // request still goes ahead.
                    AccessTokenResult tokenResult = await TokenProvider.RequestAccessToken();
                    var accessToken = string.Empty;
                    if (tokenResult.TryGetToken(out AccessToken token))
                    {
                        accessToken = token.Value;
                    }

                    val = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                    // The user's oid is sent as the UserId query parameter to pick which clients
                    // come back.
                    string uri = $"{uriGetClients}?UserId={val}";
                    // Filling clients makes the component render again, which replaces the loading
                    // line with the table.
                    clients = await Http.GetFromJsonAsync<ClientModel[]>(uri, accessToken);
                }
            }
            else
                Console.WriteLine("You're not logged in.");
        }
    }
}
