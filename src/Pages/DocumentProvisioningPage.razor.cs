/*
 * Lets an authorized user view and save the provisioning settings of one document as a raw JSON
 * string. Initialization builds the get and save endpoint URLs from the configured BasePath and
 * the document id, then loads the settings into data. Saving posts data back and turns the
 * response into an info or error message. Both HTTP calls pass tokenString from the base
 * component, and the preview button returns to the preview page through its short route.
 */
using B2BAdmin.ViewModels.Core;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/DocumentProvisioning/{DocumentId:guid}")]
    public partial class DocumentProvisioningPage : BaseComponent
    {
        #region Properties

        [Parameter]
        public Guid DocumentId { get; set; }

        [Parameter]
        public String JsonData { get; set; }

        private Dictionary<string, object> htmlAttributes { get; set; }

        private string data { get; set; }
        private string ApiGetSettingsUrl { get; set; }
        private string ApiSaveSettingsUrl { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
        #endregion

        #region Initialization

        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            htmlAttributes = new Dictionary<string, object>();
            htmlAttributes.Add("style", "margin - top: 0px; margin - bottom: 0px; height: 460px; ");

            await base.OnInitializedAsync();
            // BasePath is joined by plain concatenation, so it needs its own trailing slash. Both
            // URLs must be set before LoadJson runs.
            ApiGetSettingsUrl = this.Configuration["BasePath"] + "api/GetDocumentProvisioningSettings/" + DocumentId.ToString();
            ApiSaveSettingsUrl = this.Configuration["BasePath"] + "api/SaveDocumentProvisioningSettings/" + DocumentId.ToString();
            await this.LoadJson();
        }

        #endregion

        #region Load and save data

        private async Task LoadJson()
        {
            data = await this.Http.GetStringAsync(ApiGetSettingsUrl, tokenString);
        }

        private async Task SaveJson()
        {
            var result = await this.Http.PostAsync(ApiSaveSettingsUrl, data, tokenString);

            // A success status sets InfoMessage. A 400 response carries an ApiError body whose
            // errorType picks the message, and any other status gets the generic server error.
            if (result.IsSuccessStatusCode) InfoMessage = this.Local["MSG_INFO_DATA_SAVED"];
            else if (result.StatusCode == HttpStatusCode.BadRequest)
            {
                ApiError? httpResult = await result.Content.ReadFromJsonAsync<ApiError>();
                // Error types other than SqlError and JsonError match no case, so ErrorMessage
                // keeps its previous value.
                switch (httpResult.errorType)
                {
                    case ApiErrorType.SqlError:
                        ErrorMessage = this.Local["MSG_ERROR_SQL_ERROR"];
                        break;
                    case ApiErrorType.JsonError:
                        ErrorMessage = this.Local["MSG_ERROR_JSON_ERROR"];
                        break;
                }
            }
            else ErrorMessage = this.Local["MSG_ERROR_SERVER_ERROR"];
        }

        #endregion

        #region EventHandlers

        private async Task OnSaveClick(MouseEventArgs args)
        {
            await this.SaveJson();
        }

        private async Task OnPreviewClick(MouseEventArgs args)
        {
            // The short route is used, so the preview page receives only DocumentId.
            this.NavManager.NavigateTo("DocumentPreview/" + DocumentId.ToString(), false, false);
        }

        #endregion
    }
}
