/*
 * Points the shared import base at the discounts upload endpoint under the configured BasePath;
 * the rest of the upload handling comes from BaseImportComponent.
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
    public partial class ImportDiscounts : BaseImportComponent
    {
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Set once after base initialization and never changed, since no parameters feed it; a
            // BasePath of "/b2b/" gives "/b2b/api/UploadDiscounts".
            SaveUploadUri = Configuration["BasePath"] + "api/UploadDiscounts";
        }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
