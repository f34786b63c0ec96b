/*
 * Sets up the shared import base for client target bonuses by building SaveUploadUri from the
 * configured BasePath, the ClientUid and the Deactivate flag. A successful upload is passed on to
 * the parent through UploadFinished.
 */
#pragma warning disable BL0006 // Do not use RenderTree types
using B2BAdmin.ViewModels;
using B2BAdmin50.Helpers;
using B2BAdmin50.Localization;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Json;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class ImportClientTargetBonuses : BaseImportComponent
    {
        [Parameter] public Guid ClientUid { get; set; }
        [Parameter] public bool Deactivate { get; set; }
        [Parameter] public EventCallback UploadFinished { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Rebuilt every time parameters are set, so a new ClientUid or Deactivate value changes
        /// the target. Deactivate false gives a path ending in Zip(&lt;uid&gt;)/False, and BasePath
        /// must end with a slash.
        /// </summary>
        protected override void OnParametersSet()
        {
            SaveUploadUri = Configuration["BasePath"] + "api/UploadClientTargetBonuses/Zip(" + ClientUid.ToString() + ")/" + Deactivate.ToString();
        }

        /// <summary>
        /// Overrides the base hook for a successful upload and passes it on to the parent without
        /// arguments.
        /// </summary>
        public override async Task SuccessFileUpload()
        {
            await UploadFinished.InvokeAsync();
        }

        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
