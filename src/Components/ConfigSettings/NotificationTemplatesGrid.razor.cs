/*
 * Shows notification templates in a grid and creates new ones through the templates API. The
 * endpoint comes from the configured BasePath and is set once on initialization. Each parameter
 * change rebuilds the grid query, filtering by sending service when ServiceUid is given. A grid
 * Save posts the row, then either opens the editor for the created template or shows the localized
 * server message in a toast.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Linq;

namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public partial class NotificationTemplatesGrid : BaseGridComponent<NotificationTemplateModel>
    {
        [Parameter] public Guid? ServiceUid { get; set; }

        [Inject] private HttpClient http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        public SfToast ToastObjFail;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Same endpoint that CreateTemplate posts to, so reads and creates go to one API.
            ApiUrl = Configuration["BasePath"] + "api/NotificationTemplates";
        }

        protected override void OnParametersSet()
        {
            // A new query on every parameter change, so the previous service filter never piles up
            // and the grid, given another query, reads again with the new filter.
            GridQuery = new Syncfusion.Blazor.Data.Query();
            if(ServiceUid.HasValue)
            {
                // Matches rows whose sendingServiceUid equals ServiceUid, with case and accent
                // sensitivity kept (both flags false).
                GridQuery = GridQuery.Where("sendingServiceUid", "equal", ServiceUid, false, false);
            }
        }

        public async Task ActionBegin(ActionEventArgs<NotificationTemplateModel> args)
        {
            NotificationTemplateModel templateModel = args.Data;
            // Only Save actions send a request from this handler; other request types pass through
            // unchanged.
            if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
                await CreateTemplate(templateModel);
            }
        }

        private async Task CreateTemplate(NotificationTemplateModel notificationTemplate)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            string serviceUrl = Configuration["BasePath"] + "api/NotificationTemplates";
            response = await http.PostAsJsonAsync<NotificationTemplateModel>(serviceUrl, notificationTemplate, tokenString);
            // The body is read before the status check because both branches use it: template JSON
            // on success, a message key on failure.
            string jsonData = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                B2BAdmin.Models.NotificationTemplate template = JsonConvert.DeserializeObject<B2BAdmin.Models.NotificationTemplate>(jsonData);
                // For service name S, event name E and uid U this navigates to
                // "NotificationTemplateEditor/S/E/U".
                NavigationManager.NavigateTo("NotificationTemplateEditor/" + template.NotificationSendingService.name + "/" + template.NotificationEvent.name + "/" + template.uid.ToString(), false, false);
            }
            else
            {
                // The server's body is used as the resource key, so unmatched text is shown as
                // returned.
                string message = Local[jsonData];
                ToastObjFail.Content = message;
                await ToastObjFail.ShowAsync();
            }
        }
    }
}
