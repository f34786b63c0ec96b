/*
 * Backs a Blazor grid page of transport documents. On init it clears a saved grid setting in
 * browser storage, builds the toolbar, loads document states from the API, then points the grid at
 * the transport document endpoint and refreshes it. ChangeDocumentStateModal keeps the chosen
 * row's id and state in CurrentDocumentUid and CurrentDocumentState and opens a modal.
 * UpdateDocumentState sends a GET to either the application API or the delivery service, depending
 * on the state, and hands the reply to handleResponse, which shows a toast. Other actions export a
 * manifest spreadsheet through a JavaScript download helper and load request errors into a second
 * modal.
 */
using System.Net.Http.Headers;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using System.Net;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Net.Http.Headers;
using B2BAdmin.Models;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class TransportDocumentComponent : BaseGridComponent<TransportDocumentModel>
    {
        #region Injects
        [Inject]
        IJSRuntime js { get; set; }

        [Inject]
        private HttpClient http { get; set; }

        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        #endregion

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// documentStates holds the full list from the API, while state60 and state2 each get at
        /// most one entry from it, picked by Id.
        /// </summary>
        List<KeyValueModel> documentStates = new List<KeyValueModel>();
        List<KeyValueModel> state60 = new List<KeyValueModel>();
        List<KeyValueModel> state2 = new List<KeyValueModel>();

        string url = "";

        private B2BAdmin.Models.DeliveryCompanyRequest DeliveryCompanyRequest;

        private bool hasDispatchDocumentsWithStatus7 = false;
        private bool hasDispatchDocumentsNotPrinted = false;

        public SfToast ToastObjFail;
        public SfToast ToastObjSuccess;

        private List<object> ToolbarItems;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await js.InvokeVoidAsync("clearSyncfusionLocalStorageByKeyName", new string[] { "gridDispatchDocumentId" });

            // "Add" and "Edit" are built-in grid items; the custom item's Id "RefreshGrid" is what
            // ToolbarClickHandler matches to refresh the grid.
            ToolbarItems = new List<object>() { "Add", "Edit", new ItemModel() { Text = Local["BTN_REFRESH"], TooltipText = Local["BTN_REFRESH"], PrefixIcon = "bx bx-reset", Id = "RefreshGrid" } };

            // States are loaded before ApiUrl is set and the grid is refreshed, so the lists are
            // filled by the time rows are first fetched.
            await GetDocumentStatus();

            ApiUrl = Configuration["BasePath"] + "api/TransportDocument";
            await Grid.Refresh();
        }
        private async Task GetDocumentStatus()
        {
            var query = Configuration["BasePath"] + "api/GetDocumentStatesForTransportDocuments";
            documentStates = await http.GetFromJsonAsync<List<KeyValueModel>>(query, tokenString);

            // If the returned list has no entry with Id "60", state60 simply stays empty; the same
            // holds for "2" and state2 below.
            var stateTemp60 = documentStates.FirstOrDefault(x => x.Id == "60");
            if (stateTemp60 != null)
            {
                state60.Add(stateTemp60);
            }

            var stateTemp2 = documentStates.FirstOrDefault(x => x.Id == "2");
            if(stateTemp2 != null)
            {
                state2.Add(stateTemp2);
            }
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {

            string s = args.Item.Id;
            // The built-in toolbar ids carry the grid's id as a prefix. Add sets editable to
            // false, while Edit and a row double click set it to true.
            if (s == "TransportDocumentComponentGrid_add")
            {
                editable = false;
            }
            if (s == "TransportDocumentComponentGrid_edit")
            {
                editable = true;
            }
            if (s == "RefreshGrid")
            {
                await Grid.Refresh();
            }
        }
        bool editable = true;
        public void RecordDoubleClickHandler()
        {
            editable = true;
        }
        #region grid_template
        private Modal ModalChangeDocumentState { get; set; }
        private Guid CurrentDocumentUid { get; set; }
        private short CurrentDocumentState { get; set; }

        private Modal ModalTransportDocumentErrors { get; set; }
        #endregion

        private async Task UpdateDocumentState(Guid DocumentUid, short DocumentState)
        {
            ModalChangeDocumentState.Close();

            // States 0 and 11 go to the application API with a bearer token. States 60 and 7 go to
            // the configured DeliveryServiceApiUrl with the uid appended, send no auth header, and
            // show a spinner.
            if (DocumentState == 0 || DocumentState == 11)
            {
                url = Configuration["BasePath"] + "api/UpdateTransportDocumentState/" + DocumentUid.ToString();
            }
            if(DocumentState == 60 || DocumentState == 7)
            {
                url = Configuration["DeliveryServiceApiUrl"] + DocumentUid.ToString();
                StartSpinner();
            }

            var request = new HttpRequestMessage(HttpMethod.Get, url);

            if (DocumentState == 0 || DocumentState == 11)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            }

            // The response starts as a new message so the finally block always has one to pass on.
            // If SendAsync throws HttpRequestException, this placeholder keeps its default 200
            // status and a null RequestMessage.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                response = await http.SendAsync(request);
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine("Exception: " + ex.Message);
            }
            finally
            {
                // The spinner is stopped here so it also stops after a caught exception. The
                // success text is set before handleResponse decides whether to show it.
                if (DocumentState == 60 || DocumentState == 7)
                {
                    StopSpinner();
                    ToastObjSuccess.Content = Local["TransportDocument_SendRequestSuccessful"];

                }
                else
                {
                    ToastObjSuccess.Content = Local["TransportDocument_StatusChangedSuccessful"];
                }
                await handleResponse(response);
            }
        }

        private async Task handleResponse(HttpResponseMessage response)
        {
            // The grid is refreshed first, whatever the outcome of the request.
            await Grid.Refresh();

            if (response.IsSuccessStatusCode)
            {
                // A reply that came back from SendAsync carries its request, so a null
                // RequestMessage together with a success status means the placeholder from a
                // caught exception. That case is shown as a failure.
                if (response.RequestMessage == null)
                {
                    ToastObjFail.Content = "Neuspesno slanje zahteva zbog nedostupnosti lokalnog servisa";
                    await ToastObjFail.ShowAsync();
                }
                else
                {
                    await ToastObjSuccess.ShowAsync();
                }
            }
            else
            {
                // On an error status, the server's response body becomes the failure toast's text
                // as it is.
                string content = await response.Content.ReadAsStringAsync();
                ToastObjFail.Content = content;
                await ToastObjFail.ShowAsync();
            }
        }

        private async Task ChangeDocumentStateModal(Guid DocumentUid, short DocumentState)
        {
            // Both flags are reset each time, so values from a previously chosen row don't carry
            // over. Only states 60 and 7 query the API to fill them before the modal opens.
            hasDispatchDocumentsWithStatus7 = false;
            hasDispatchDocumentsNotPrinted = false;

            CurrentDocumentUid = DocumentUid;
            CurrentDocumentState = DocumentState;

            if (DocumentState == 60 || DocumentState == 7)
            {
                var query = Configuration["BasePath"] + "api/DispatchDocumentWithStatus7/" + CurrentDocumentUid.ToString();
                hasDispatchDocumentsWithStatus7 = await http.GetFromJsonAsync<bool>(query, tokenString);

                query = Configuration["BasePath"] + "api/DispatchDocumentNotPrinted/" + CurrentDocumentUid.ToString();
                hasDispatchDocumentsNotPrinted = await http.GetFromJsonAsync<bool>(query, tokenString);
            }
            ModalChangeDocumentState.Open();
        }

        private async Task ExportManifest(Guid documentUid)
        {
            string query = Configuration["BasePath"] + "api/ExportToExcelManifestReport/" + documentUid.ToString();
            var request = new HttpRequestMessage(HttpMethod.Get, query);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

            // ResponseHeadersRead lets the status be checked once the headers arrive; the body is
            // then read fully into memory.
            var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            if (response.IsSuccessStatusCode)
            {
                var contentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

                var bytes = await response.Content.ReadAsByteArrayAsync();

                // The bytes are passed to the JavaScript downloadFile function as base64, along
                // with the spreadsheet content type and the fixed name Manifest.xlsx.
                var fileContent = Convert.ToBase64String(bytes);

                var fileName = "Manifest.xlsx";
                await js.InvokeVoidAsync("downloadFile", fileContent, contentType, fileName);
            }
            else
            {
                Console.WriteLine("Export failed: {0}", response.StatusCode);
            }
        }

        private async Task ShowErrors(Guid TransportDocumentUid)
        {
            var query = Configuration["BasePath"] + "api/ErrorsForTransportDocument/" + TransportDocumentUid.ToString();
            
            // The fetched result is kept in DeliveryCompanyRequest for the errors modal to
            // display.
            DeliveryCompanyRequest = await http.GetFromJsonAsync<B2BAdmin.Models.DeliveryCompanyRequest>(query, tokenString);
            
            ModalTransportDocumentErrors.Open();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The printer setup runs only on the first render, once JavaScript interop can
                // reach the rendered page.
                await js.InvokeVoidAsync("ZebraPrinter.setup");
            }
        }
    }
}
