/*
 * Reads every file picked in the uploader fully into a byte array, one file at a time. UploadUrl
 * and DeleteUrl are taken as parameters. The failure and completion handlers do nothing.
 */
#pragma warning disable BL0006 // Do not use RenderTree types
using B2BAdmin.ViewModels;
using B2BAdmin50.Helpers;
using B2BAdmin50.Localization;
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
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Syncfusion.Blazor.Spinner;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class ImageUploader : BaseComponent
    {
        [Parameter] public string UploadUrl { get; set; }
        [Parameter] public string DeleteUrl { get; set; }
          
        /// <summary>
        /// Each file is copied into a new MemoryStream, which is disposed at the end of its loop
        /// pass. Int64.MaxValue lifts the default size limit on the browser file stream.
        /// </summary>
        private async Task OnChange(UploadChangeEventArgs args)
        {
            foreach (var file in args.Files)
            {
                using var ms = new MemoryStream();
                await file.File.OpenReadStream(Int64.MaxValue).CopyToAsync(ms);

                var test = ms.ToArray();
            }
        }

        private void OnFailure(FailureEventArgs args)
        {
        }

        private void OnActionComplete(ActionCompleteEventArgs args)
        {
        }

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
