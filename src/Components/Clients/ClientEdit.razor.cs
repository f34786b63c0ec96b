/*
 * Code-behind for an authorized Blazor form that creates a new client or edits an existing one
 * through HTTP APIs under the configured BasePath. On initialization it builds the URLs and, when
 * ClientUid is given, loads that client into clientModel. It then rebuilds editContext so that
 * validation targets the loaded model. Partner selection, logo upload handlers and the save button
 * all write into the same clientModel. The save button posts that model and navigates according to
 * whether the client was new.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Data;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public partial class ClientEdit : BaseComponent
    {
        [Inject] private NavigationManager NavManager { get; set; }

        [Inject] private HttpClient Http { get; set; }

        [Inject] private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Parameter] public Guid? ClientUid { get; set; }

        /// <summary>
        /// Starts empty so the form can bind before any load; it is replaced wholesale when an
        /// existing client is fetched.
        /// </summary>
        private EditClientModel clientModel { get; set; } = new EditClientModel();

        private Query partnerQuery = new Query();

        private Microsoft.AspNetCore.Components.Forms.EditContext editContext { get; set; }

        /// <summary>
        /// Items for the person-type choice: false means a legal entity and true means a natural
        /// person, with localized labels.
        /// </summary>
        public class PersonTypes
        {
            public bool Value { get; set; }

            public string Text { get; set; }
        }

        private List<PersonTypes> personTypes;

        private Microsoft.AspNetCore.Components.Forms.EditForm editForm { get; set; }

        public string ApiUsersUrl { get; set; }

        public string ApiClientUsersUrl { get; set; }

        public string ApiMasterClientUsersUrl { get; set; }

        public string ApiClientGroupsUrl { get; set; }

        public string ApiAddClientUrl { get; set; }

        public string ApiGetClientUrl { get; set; }

        public string ApiClientsUrl { get; set; }

        public string ApiPartnersUrl { get; set; }

        public string UploadLogoUrl { get; set; }

        /// <summary>
        /// The personTypes list, the partner filter and a first EditContext are set up before the
        /// awaited load, so the form has something to bind while loading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            personTypes = new List<PersonTypes>
            {
                new PersonTypes() { Value = false, Text= Local["ClientEdit_LocalEntity"] },
                new PersonTypes() { Value = true, Text= Local["ClientEdit_Person"] },
            };
            // Limits the partner lookup to rows whose IsPartner equals true, with the ignore-case
            // and ignore-accent flags off.
            partnerQuery = partnerQuery.Where("IsPartner", "equal", true, false, false);
            editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(clientModel);
            await base.OnInitializedAsync();

            // With no ClientUid, ToString on the null Guid? yields an empty string, so this URL
            // ends in a slash; the getclient URL is likewise fetched only when a value exists.
            ApiClientUsersUrl = Configuration["BasePath"] + "api/clientusermodels/" + ClientUid.ToString();
            ApiMasterClientUsersUrl = Configuration["BasePath"] + "api/masterclientusermodels";
            ApiClientGroupsUrl = Configuration["BasePath"] + "api/allclientgroups";
            ApiAddClientUrl = Configuration["BasePath"] + "api/addclient";
            ApiGetClientUrl = Configuration["BasePath"] + "api/getclient/" + ClientUid.ToString();
            ApiClientsUrl = Configuration["BasePath"] + "api/client";
            ApiPartnersUrl = Configuration["BasePath"] + "api/combopartners";
            UploadLogoUrl = Configuration["BasePath"] + "api/PostClientLogo";

            if (ClientUid.HasValue)
            {
                clientModel = await Http.GetFromJsonAsync<EditClientModel>(ApiGetClientUrl, tokenString);
                // An EditContext is bound to one model instance, so it must be recreated after
                // clientModel is replaced, or validation would check the discarded empty model.
                editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(clientModel);
            }
        }

        /// <summary>
        /// Copies the chosen partner's uid into the model; a cleared selection or an empty Guid
        /// leaves the earlier PartnerClientUid unchanged.
        /// </summary>
        private void OnAutoPartnersValueChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, ClientsGridModel> args)
        {
            if (args.ItemData != null)
            {
                if (args.ItemData.uid != Guid.Empty)
                {
                    clientModel.PartnerClientUid = args.ItemData.uid;
                }
            }
        }

        private void OnRefuseClientClick()
        {
            NavManager.NavigateTo("/ClientsRegistrations");
        }

        private async Task OnAddClientClick()
        {
            // Any previous error is cleared even when validation fails, and nothing is posted in
            // that case.
            var isValid = editContext.Validate();
            ErrorMessage = "";
            if (isValid)
            {
                var response = await Http.PostAsJsonAsync(ApiAddClientUrl, this.clientModel, tokenString);
                if (response.IsSuccessStatusCode)
                {
                    // For a new client the response body carries the created Guid, which builds
                    // the details route together with the URL-encoded name.
                    if (!ClientUid.HasValue)
                    {
                        Guid newClientUid = await response.Content.ReadFromJsonAsync<Guid>();
                        NavManager.NavigateTo("clientdetails/" + HttpUtility.UrlEncode(clientModel.Name) + "/" + newClientUid.ToString());
                        InfoMessage = Local["MSG_INFO_DATA_SAVED"];
                    }
                    else
                    {
                        // Aktivacija registracije klijenta
                        if (clientModel.ClientType == 9)
                        {
                            // On an edit, navigation happens only for ClientType 9; any other type
                            // stays on the page with no message.
                            NavManager.NavigateTo("ClientDetails/" + HttpUtility.UrlEncode(clientModel.Name) + "/" + clientModel.Uid.ToString());
                        }
                    }
                }
                else
                {
                    ErrorMessage = Local["MSG_ERROR_SERVER_ERROR"];
                }

            }
        }


        private void onFileSelect(Syncfusion.Blazor.Inputs.SelectedEventArgs args)
        {
            // Attaches the bearer token and the client uid to the upload request.
            args.CurrentRequest = new List<object>
            {
                new { bearer = "bearer " + tokenString },
                new { uid = ClientUid }
            };
        }

        private void uploadStart(Syncfusion.Blazor.Inputs.UploadingEventArgs args)
        {
            string[] str = { ";base64," };
            // Splits at most once on the base64 marker, so data like "data:image/png;base64,AAAA"
            // yields "AAAA" at index 1; input without the marker has no index 1 and throws.
            var byteData = Convert.FromBase64String((args.FileData.RawFile).ToString().Split(str, 2, StringSplitOptions.RemoveEmptyEntries)[1]);
            var memoryStream = new System.IO.MemoryStream(byteData);
            clientModel.Logo = memoryStream.ToArray();
            // The logo bytes and MIME type land in clientModel, so they are saved with the next
            // add-client post.
            clientModel.LogoType = args.FileData.Type;
            Console.WriteLine("saved image");
        }
    }
}
