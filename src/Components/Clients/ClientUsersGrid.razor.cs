/*
 * Shows one client's users in a grid and lets an operator add users and reactivate suspended ones.
 * Initialization picks the selectable user types from LocalState.IsMaster, builds the toolbar and
 * points the base grid at the client users API. Row selection records the selected user's id and
 * suspended value, which enables the Activate toolbar item; confirming the modal then sends a
 * PATCH for that id. Toolbar clicks set the editable flag that ActionBegin reads, so only a Save
 * that follows Add posts the new user. The response body of that post is shown with the username
 * in a modal for copying.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Grids;
using System.Web;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Notifications;
using Microsoft.Extensions.Configuration;
using System.Text.Json;
using System.Text;
using System.Net.Http.Headers;
using Blazored.SessionStorage;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public partial class ClientUsersGrid : BaseGridComponent<ClientUserModel>
    {
        [Inject] private IJSRuntime JSRuntime { get; set; } //Invoking JavaScript in .NET
        [Inject] private LocalState LocalState { get; set; }
        [Parameter]
        public Guid ClientId { get; set; }
        public class UserType
        {
            public string Name { get; set; }
            public short Type { get; set; }
        }
        [Parameter]
        public string ApiGetUrl { get; set; }

        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        private ItemModel toolbarItemActivate;
        private List<Object> Toolbaritems;
        public SfToast ToastObjFail;
        public SfToast ToastObjSuccess;
        /// <summary>
        /// Copied from the selected row's suspended field, or 0 when nothing is selected; values 1
        /// and 2 enable Activate.
        /// </summary>
        private short isSelectedUserSuspended = 0;
        /// <summary>
        /// Sent as the PATCH body by OnActivateOK, which sets it to false first.
        /// </summary>
        private bool SelectedUserSuspended = false;
        /// <summary>
        /// Set by toolbar clicks before the grid raises Save, and read in ActionBegin to tell an
        /// add from an edit.
        /// </summary>
        private bool editable = false;
        private string username;
        private string password;
        private List<UserType> userTypes;

        private Modal ModalConfirmActivate { get; set; }

        private string PatchUserUrl { get; set; }
        public Guid? PatchContent { get; set; }
        private Modal ModalUsernamePassoword { get; set; }
        protected override async Task OnInitializedAsync()
        {
            // Master sessions offer types 3 and 4 with fixed names; other sessions offer types 1
            // and 2 with localized names.
            if (LocalState.IsMaster)
            {
                userTypes = new List<UserType>
                {
                    new UserType{Name = "Administrator", Type=3},
                    new UserType{Name = "CRM", Type=4}
                };
            }
            else
            {
                userTypes = new List<UserType>
                {
                    new UserType{Name = Local["B2B_customer"], Type=1},
                    new UserType{Name = Local["Sellerman"], Type=2}
                };
            }




            Toolbaritems = new List<Object>()
            {
                  "Add",
                "Delete",
                "Update",
                new ItemModel { Text = Local["ClientUserGrid_ClientUserModel_Activate"], TooltipText = Local["BTN_Activate"], PrefixIcon = "e-check", Id = "ActivateUser", Disabled = true },

            };
            // Only the ItemModel entry can match, because the string entries become null under the
            // cast. Keeping this instance lets the row handlers flip Disabled on the same object
            // the toolbar renders.
            toolbarItemActivate = Toolbaritems.FirstOrDefault(item => (item as ItemModel)?.Id == "ActivateUser") as ItemModel;

            await base.OnInitializedAsync();

            // The list holds this client's users (the portal's own with Guid.Empty), as the add does.
            HeaderData["ClientId"] = ClientId.ToString();
            ApiUrl = Configuration["BasePath"] + $"api/clientusers";
            PatchUserUrl = Configuration["BasePath"] + $"api/clientusers/";
        }

        public void RowSelectHandler(RowSelectEventArgs<ClientUserModel> args)
        {
            var selectedData = args.Data;
            // Both values come from Grid.SelectedRecords, not args.Data, and fall back to null and
            // 0 when no record is selected.
            PatchContent = Grid.SelectedRecords.FirstOrDefault()?.UserId;
            isSelectedUserSuspended = Grid.SelectedRecords.FirstOrDefault()?.suspended ?? 0; ;
            if (selectedData != null)
            {
                // Nothing here disables the item again; RowDeselectHandler and OnActivateCancel do
                // that.
                if (isSelectedUserSuspended == 1 || isSelectedUserSuspended == 2)
                {
                    toolbarItemActivate.Disabled = false;
                }
            }
            StateHasChanged();
        }
        public void RowDeselectHandler(RowDeselectEventArgs<ClientUserModel> args)
        {
            toolbarItemActivate.Disabled = true;
            StateHasChanged();
        }

        public void ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {

            // if the Activate button is clicked
            if (args.Item.Id == "ActivateUser")
            {
                ModalConfirmActivate.Open();
            }
            // These ids are the grid's built-in Add and Edit items, prefixed with the grid id.
            if (args.Item.Id == "ClientUsersGrid_add")
            {
                editable = false;
            }
            if (args.Item.Id == "ClientUsersGrid_edit")
            {
                editable = true;
            }
        }


        public async Task ActionBegin(ActionEventArgs<ClientUserModel> args)
        {

            // Example: Add sets editable to false, so its Save posts through AddClientUser; Edit
            // sets it to true, so its Save skips this branch.
            if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save) && !editable)
            {
                var data = args.Data;
                username = data.UserName; //store username to be displayed
                await AddClientUser(data);

            }
        }

        private async Task AddClientUser(ClientUserModel clientUser)
        {
            var url = Configuration["BasePath"] + $"api/addclientusers";
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);

            string json_data = JsonSerializer.Serialize(clientUser);
            request.Content = new StringContent(json_data, Encoding.UTF8, "application/json");

            // The bearer token comes from tokenString, and the client, tenant and application
            // headers come from this component and configuration.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            request.Headers.Add("ClientId", this.ClientId.ToString());
            request.Headers.Add("TenantName", Configuration["tenantName"]);
            request.Headers.Add("AppId", Configuration["applicationId"]);
            request.Headers.Add("SecretKey", Configuration["applicationSecretKey"]);

            var httpResponse = await Http.SendAsync(request);

            if (httpResponse.IsSuccessStatusCode)
            {
                // The grid is refreshed so the new user appears before the credentials modal
                // opens.
                await Grid.Refresh();
                ToastObjSuccess.Content = Local["Successful"];
                await ToastObjSuccess.ShowAsync();
                //display pop up that new user has been created
                password = await httpResponse.Content.ReadAsStringAsync();
                ModalUsernamePassoword.Open();


            }
            else
            {
                ToastObjFail.Content = Local["Unsuccessful"];
                 await ToastObjFail.ShowAsync();
            }
        }

        private async Task OnActivateOK()
        {
            ModalConfirmActivate.Close();
            SelectedUserSuspended = false;
            // The URL ends in the user id captured by RowSelectHandler, and the JSON body is the
            // false value set just above.
            var url = PatchUserUrl + PatchContent.Value.ToString();
            await Http.PatchAsJsonAsync(url, SelectedUserSuspended, tokenString);
            // Clearing the selection raises no row event here, so the Activate item's state after
            // the refresh depends on the grid's deselect handling.
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();

        }

        private async Task OnActivateCancel()
        {

            // Cancel disables Activate directly and does not leave it to the deselect event.
            toolbarItemActivate.Disabled = true;
            ModalConfirmActivate.Close();
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();

        }
        private async Task CopyUsername()
        {
            // Passes the id of the element whose text should be copied to the page's
            // copyToClipboard script function.
            await JSRuntime.InvokeVoidAsync("copyToClipboard", "user-username");
        }
        private async Task CopyPassword()
        {
            await JSRuntime.InvokeVoidAsync("copyToClipboard", "user-password");
        }
    }
}
