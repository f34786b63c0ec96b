/*
 * Shows the invoices of one dispatch document within a transport document in a grid, with a
 * toolbar to reassign the selected rows and, for an internal delivery company, to drop them.
 * Initialization loads the transport document, builds the toolbar from its flag, loads the
 * delivery companies and the dispatch document, then sets the breadcrumb and the grid's ApiUrl.
 * Row selection events switch the toolbar items on and off. A toolbar click either opens the
 * assignment modal or runs DeleteInvoice. DeleteInvoice and SaveDate both PUT the selected rows'
 * Uids with the bearer token and hand the reply to handleResponse, which refreshes the grid or
 * shows an error toast.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.XlsIO;
using B2BAdmin50.Localization;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Helpers;
using B2BAdmin50.Models;
using System.Net;
using Newtonsoft.Json;
using System.Text;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/DocumentInvoices/{TransportDocumentUid:guid}/{DocumentUid:guid}/{TransportDocumentName}")]
    public partial class DocumentInvoice : BaseGridComponent<DocumentModel>
    {
        #region Components
        /// <summary>
        /// The route template makes this and DocumentUid GUIDs, while TransportDocumentName is free
        /// text reused as a breadcrumb label and in breadcrumb links.
        /// </summary>
        [Parameter]
        public Guid TransportDocumentUid { get; set; }
        [Parameter]
        public Guid DocumentUid { get; set; }
        [Parameter]
        public string TransportDocumentName { get; set; }
        /// <summary>
        /// The ChangeDispatchDocument toolbar item opens this modal, and SaveDate closes it before
        /// sending its request.
        /// </summary>
        private Modal assignInvoiceModal { get; set; }
        [Inject] private NavigationManager NavManager { get; set; } = null!;
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        #endregion
     
        #region Properties
        public DispatchDocumentModel DocumentData { get; set; }
        public TransportDocumentModel TransportDocumentData { get; set; }     
        #endregion
        
        #region Init
        /// <summary>
        /// The transport document is fetched first because its IsInternalDeliveryCompany flag
        /// decides whether the drop item exists. The dispatch document must be loaded before the
        /// breadcrumb is built, because the breadcrumb reads its ClientName.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            //Transport Document Data
            TransportDocumentData = await http.GetFromJsonAsync<TransportDocumentModel>(Configuration["BasePath"] + "api/GetTransportDocument?DocumentUid=" + TransportDocumentUid.ToString(), tokenString);
            // Every item starts disabled, and RowSelectHandler enables it once a row is picked.
            if (TransportDocumentData.IsInternalDeliveryCompany)
            {
                ToolbarItems = new List<Object>()
                {
                    new ItemModel { Text =(string) Local["BTN_ChangeDispatchDocument"], TooltipText=  (string) Local["BTN_ChangeTransportDocumentForDocumentInvoice_Tooltip"], PrefixIcon = "bx bx-transfer", Id = "ChangeDispatchDocument", Disabled = true },
                    new ItemModel { Text =(string) Local["BTN_DropDocumentInvoice"],   TooltipText=  (string) Local["BTN_ChangeTransportDocumentForDocumentInvoice_Tooltip"], PrefixIcon = "bx bx-trash", Id = "DropDocumentInvoice", Disabled = true }
                };

                // A reference is kept so the row handlers can flip Disabled. In the else branch it
                // stays null, which is why those handlers test it for null.
                DropDocumentInvoiceToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "DropDocumentInvoice") as ItemModel;
            }
            else
            {
                ToolbarItems = new List<Object>()
                {
                     new ItemModel { Text =(string) Local["BTN_ChangeDispatchDocument"] , TooltipText = (string) Local["BTN_ChangeTransportDocumentForDocumentInvoice_Tooltip"], PrefixIcon = "bx bx-transfer", Id = "ChangeDispatchDocument", Disabled = true }
                };
            }

            // Both branches create this item, so the handlers use it with the null-forgiving
            // operator.
            ChangeDispatchDocumentToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "ChangeDispatchDocument") as ItemModel;
            await GetDeliveryCompany();

            //Dispatch Document Data
            DocumentData = await http.GetFromJsonAsync<DispatchDocumentModel>(Configuration["BasePath"] + "api/GetDispatchDocument/" + DocumentUid.ToString(), tokenString);

            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
            {
                new BreadcrumbPages{Name = (string) Local["Breadcrumb_TransportDocuments"], Uri="/TransportDocuments"},
                new BreadcrumbPages{Name = TransportDocumentName, Uri="/DispatchDocumentList/" + TransportDocumentUid.ToString()},
                new BreadcrumbPages{Name = (string) Local["DispatchDocument"]+": " + DocumentData.ClientName,
                                    Uri= "/DocumentInvoices/" +TransportDocumentUid.ToString()+ "/" + DocumentUid.ToString() + "/" + TransportDocumentName},
            });
            // The grid's data URL is built from the dispatch document Uid, not the transport one.
            ApiUrl = Configuration["BasePath"] + "api/DocumentInvoice/" + DocumentUid.ToString();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The Ids compared here must match those given in ToolbarItems. DeleteInvoice returns void
        /// and is not awaited, so this handler finishes before the request does.
        /// </summary>
        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            if (args.Item.Id == "ChangeDispatchDocument")
            {
                assignInvoiceModal.Open();
            }

            if (args.Item.Id == "DropDocumentInvoice")
            {
                DeleteInvoice();
            }
        }

        /// <summary>
        /// This handler only enables items. Disabling them again is left to RowDeselectHandler.
        /// </summary>
        public void RowSelectHandler(RowSelectEventArgs<DocumentModel> args)
        {
            selectedRowCount = Grid!.SelectedRecords.Count;

            if (args.Data != null)
            {
                ChangeDispatchDocumentToolbarItem!.Disabled = false;
                if (DropDocumentInvoiceToolbarItem != null)
                {
                    DropDocumentInvoiceToolbarItem!.Disabled = false;
                }
            }
        }

        /// <summary>
        /// Selection is cancelled only when neither document is Open or ActAssigned. For example, a
        /// dispatch document in Open state with a closed transport document still allows rows to be
        /// selected.
        /// </summary>
        public void RowSelectingHandler(RowSelectingEventArgs<DocumentModel> args)
        {
            if (DocumentData.DocumentState != DocumentStateType.Open && DocumentData.DocumentState != DocumentStateType.ActAssigned && TransportDocumentData.DocumentState != DocumentStateType.Open && TransportDocumentData.DocumentState != DocumentStateType.ActAssigned)
            {
                args.Cancel = true; // Zrušenie select eventu (z nejakého dôvodu treba dať select event, bez toho sa nedá návratová hodnota v getselecteddata)
            }
        }
        /// <summary>
        /// The items are disabled only once the last selected row is cleared. Deselecting one of
        /// three selected rows leaves them enabled.
        /// </summary>
        public void RowDeselectHandler(RowDeselectEventArgs<DocumentModel> args)
        {
            selectedRowCount = Grid.SelectedRecords.Count;

            if (selectedRowCount == 0)
            {
                ChangeDispatchDocumentToolbarItem!.Disabled = true;
                if (DropDocumentInvoiceToolbarItem != null)
                {
                    DropDocumentInvoiceToolbarItem!.Disabled = true;
                }
            }
        }

        /// <summary>
        /// Replaces listDeliveryCompany with the server's list. Init awaits it before fetching the
        /// dispatch document.
        /// </summary>
        private async Task GetDeliveryCompany()
        {
            var url = Configuration["BasePath"] + "api/GetDeliveryCompany";

            listDeliveryCompany = await http.GetFromJsonAsync<List<DeliveryCompany>>(url, tokenString);
        }
        /// <summary>
        /// Sends the Uids of the selected rows as a JSON array in a PUT body to the delete
        /// endpoint.
        /// </summary>
        private async void DeleteInvoice()
        {
            StartSpinner();
            // A new HttpResponseMessage reports status 200. If the request throws, the response
            // is cleared and handleResponse is skipped.
            var response = new HttpResponseMessage();
            try
            {
                // The selection is read when the click happens and stored in SelectedDocuments.
                // Later selection changes do not affect this request.
                SelectedDocuments = Grid!.SelectedRecords.Cast<DocumentModel>().ToList();

                var myUrl = Configuration["BasePath"] + "api/DeleteDocumentInvoice";
               
                var request = new HttpRequestMessage(HttpMethod.Put, myUrl);
                request.Content = new StringContent(JsonConvert.SerializeObject(SelectedDocuments.Select(x => x.Uid).ToList()), Encoding.UTF8, "application/json");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

                response = await http.SendAsync(request);
            }
            catch (Exception Ex)
            {
                // Clearing the response keeps finally from calling handleResponse, so only the
                // generic failure toast appears.
                response = null;
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                StopSpinner();
                // This runs after the spinner has been stopped, only when no exception occurred.
                if (response != null)
                {
                    await handleResponse(response);
                }
            }
        }

        /// <summary>
        /// Expects the chosen date and delivery company. If either one is null, no request is sent,
        /// but the spinner still runs and the success path of handleResponse follows.
        /// </summary>
        private async void SaveDate(DateTime? date, Guid? deliveryCompanyUid)
        {
            assignInvoiceModal.Close();
            StartSpinner();
            // A new HttpResponseMessage reports status 200. If the inputs are missing, finally
            // still passes this object to handleResponse as a success.
            var response = new HttpResponseMessage();
            try
            {
                if (date.HasValue && deliveryCompanyUid.HasValue)
                {
                    SelectedDocuments = Grid!.SelectedRecords.Cast<DocumentModel>().ToList();

                    // The date goes into the query as year-month-day with a 24-hour time and
                    // seconds. The company Guid is appended in its default string form.
                    var myUrl = Configuration["BasePath"] + "api/AssignInvoiceToDispatchDocument?&myDateTime=" + date?.ToString("yyyy-MM-dd HH:mm:ss") + "&DeliveryCompanyUid=" + deliveryCompanyUid;

                    var request = new HttpRequestMessage(HttpMethod.Put, myUrl);
                    // The body has the same shape as in DeleteInvoice: a JSON array of the
                    // selected rows' Uids.
                    request.Content = new StringContent(JsonConvert.SerializeObject(SelectedDocuments.Select(x => x.Uid).ToList()), Encoding.UTF8, "application/json");
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

                    response = await http.SendAsync(request);
                }
            }
            catch (Exception Ex)
            {
                response = null;
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                StopSpinner();
                if (response != null)
                {
                    await handleResponse(response);
                }
            }
        }

        /// <summary>
        /// On a success status it refreshes the grid and shows the success toast. If the grid is
        /// then empty, it navigates back to the dispatch document list of the transport document.
        /// For example, dropping the last invoice returns the user to that list.
        /// </summary>
        private async Task handleResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                //Uspešné s obnovením grid
                await Grid.Refresh();
                ToastObjSuccess.Content = Local["Successful"];
                await ToastObjSuccess.ShowAsync();
                // TotalItemCount is read after the awaited Refresh, so it reflects the data after
                // the change.
                if (Grid.TotalItemCount == 0)
                {
                    NavManager!.NavigateTo("/DispatchDocumentList/" + TransportDocumentUid, forceLoad: false, replace: false);
                }
            }
            else
            {
                // Chyba
                List<KeyValueModel> errors = null;
                try
                {
                    // An error body is expected to be a JSON list of KeyValueModel, and the toast
                    // shows the Name of its first entry.
                    errors = JsonConvert.DeserializeObject<List<KeyValueModel>>(await response.Content.ReadAsStringAsync());
                }
                catch (JsonException)
                {
                    ToastObjFail.Content = "An error occurred. Please try again.";
                    await ToastObjFail.ShowAsync();
                }
                // A body that parses to null or an empty list shows no toast at all. A body that
                // fails to parse gets the generic message instead.
                if (errors != null && errors.Any())
                {
                    ToastObjFail.Content = errors.First().Name;
                    await ToastObjFail.ShowAsync();
                }
            }
        }
        #endregion


        #region Declarations
        /// <summary>
        /// Filled by GetDeliveryCompany during initialization.
        /// </summary>
        private List<DeliveryCompany> listDeliveryCompany = new List<DeliveryCompany>();
        /// <summary>
        /// Overwritten with the grid's selected records each time a request is built.
        /// </summary>
        private List<DocumentModel> SelectedDocuments = new List<DocumentModel>();
        #endregion

        #region Data
        private DateTime? selectedDate { get; set; } = null;
        private Guid? deliveryCompanyUid = null;
        #endregion

        #region Toolbar settings
        /// <summary>
        /// Replaced during initialization with one or two items, depending on the transport
        /// document.
        /// </summary>
        private List<Object> ToolbarItems = new List<Object>();
        private ItemModel? ChangeDispatchDocumentToolbarItem;
        private ItemModel? DropDocumentInvoiceToolbarItem;
        /// <summary>
        /// Copied from the grid's selected record count on every select and deselect.
        /// </summary>
        private int selectedRowCount = 0;
        #endregion

        #region Toast
        /// <summary>
        /// The fail toast serves both request exceptions and server error replies, while the
        /// success toast appears only after a successful refresh.
        /// </summary>
        public SfToast ToastObjFail;
        public SfToast ToastObjSuccess;
        #endregion

    }
}
