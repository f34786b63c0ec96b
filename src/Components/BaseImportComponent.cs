/*
 * Base for upload pages: during initialization it asks the token provider for an access token and
 * keeps its value, or an empty string when none is granted. onFileSelect attaches that value as a
 * "bearer" field to each upload request, and SuccessFileUpload shows a localized toast, which
 * derived pages can override.
 */
using B2BAdmin50;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using System.ComponentModel.DataAnnotations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Authorization;
namespace B2BAdmin50.Components

{
    [Authorize]
    public class BaseImportComponent : ComponentBase
    {
        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        public string tokenString = "";

        /// <summary>
        /// Must be bound by derived markup before SuccessFileUpload runs.
        /// </summary>
        public SfToast ToastObj;
        protected string SaveUploadUri;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            var result = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;

            // When no token is granted, such as when the user must sign in first, uploads go out
            // with "bearer " and an empty value.
            if (result.TryGetToken(out var token))
            {
                tokenString = token.Value;
            }
        }

        public void onFileSelect(SelectedEventArgs args)
        {
            args.CurrentRequest = new List<object>() {
                                new { bearer = "bearer " + tokenString }
                            };
        }

        public virtual async Task SuccessFileUpload()
        {
            ToastObj.Content = Local["Notification_File_Uploaded"];
            await ToastObj.ShowAsync();            
        }
    }
}
