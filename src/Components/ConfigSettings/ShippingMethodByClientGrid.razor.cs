/*
 * Sets up an authorized Syncfusion grid of clients linked to one shipping method, given by the
 * ShippingMethodUid parameter. On initialization it runs the base setup, loads client Id/Name
 * pairs into TypeShortList with a bearer-token GET request, and then builds ApiUrl from the
 * BasePath setting and the parameter. LocalDataQuery and Toolbaritems hold the grid's query and
 * toolbar settings.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using B2BAdmin50.Localization;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;

namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public partial class ShippingMethodByClientGrid : BaseGridComponent<Client>
    {
        //Propiedades
        [Parameter]
        public Guid ShippingMethodUid { get; set; }
        #region Initialization

        /// <summary>
        /// Evento que de inicializa con el componente.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await GetTypesList();
            // Plain concatenation, so BasePath needs a trailing slash; the Guid prints in its
            // default hyphenated 36-character form, giving BasePath + "api/ShippingMethodClient/"
            // + that Guid.
            ApiUrl = Configuration["BasePath"] + "api/ShippingMethodClient/" + ShippingMethodUid.ToString();
        }
        #endregion

        #region Private methods


        /// <summary>
        /// Metodo interno que permite obtener la lista de clientes (Id, Name).
        /// </summary>
        private async Task GetTypesList()
        {
            // Lista de clientes.
            var url = $"{Configuration["BasePath"]}api/GetClientListForCbx";
            HttpRequestMessage requestMessage = new(HttpMethod.Get, url);
            // The header is set on this request only, not on the shared HttpClient defaults.
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            // The using block disposes the response once its body has been read.
            using (var httpResponse = await Http.SendAsync(requestMessage))
            {
                var httpResponseList = await httpResponse.Content.ReadFromJsonAsync<List<KeyValueModel>>();
                // The ! only silences the nullable warning; a JSON null body assigns null,
                // replacing the empty list set at declaration.
                TypeShortList = httpResponseList!;
            }
        }
        #endregion

        #region Injections 
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private HttpClient Http { get; set; } = null!;
        [Inject]
        private LocalState localState { get; set; } = null!;
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; } = null!;
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        #endregion

        #region Public members
        /// <summary>
        /// Propiedad para almacenar la lista de clientes
        /// </summary>
        List<KeyValueModel> TypeShortList = new();

        #endregion


        /// <summary>
        /// The query fetches only the first 10 records.
        /// </summary>
        public Query LocalDataQuery = new Query().Take(10);

        /// <summary>
        /// These strings name the grid's built-in Add and Delete toolbar actions.
        /// </summary>
        List<Object> Toolbaritems = new List<Object>()
        {
            "Add","Delete"
        };
    }
}
