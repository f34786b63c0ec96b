/*
 * Renders a bare uploader and success toast, with no card wrapper, for importing items into the
 * sales list identified by the SalesListUid parameter. The upload URL embeds that Guid and is
 * built once during initialization. The success callback binds this class's own parameterless
 * SuccessFileUpload. After an upload succeeds, that handler sends the browser to the sales lists
 * page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Json;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class ImportSalesListItems : BaseImportComponent
    {
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }
        /// <summary>
        /// Blazor assigns this parameter before OnInitializedAsync runs, so the Guid is available
        /// when the upload URL is built. A value supplied later does not change that URL, because
        /// initialization runs once per component instance.
        /// </summary>
        [Parameter] public Guid SalesListUid { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfUploader>(0);
            builder.AddAttribute(1, "AllowedExtensions", ".zip,.xls,.xlsx");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(3);
                content.AddAttribute(4, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                // Wrapping it as Action rather than Func<Task> binds the synchronous
                // SuccessFileUpload declared below.
                content.AddAttribute(5, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Action(SuccessFileUpload)));
                content.CloseComponent();
                content.AddMarkupContent(6, "\n                ");
                content.OpenComponent<UploaderAsyncSettings>(7);
                content.AddAttribute(8, "SaveUrl", SaveUploadUri);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");
            builder.OpenComponent<SfToast>(10);
            builder.AddAttribute(11, "Title", Local["TOAST_Title"].Value);
            builder.AddAttribute(12, "Timeout", 5000);
            builder.AddAttribute(13, "CssClass", "e-toast-success");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ToastPosition>(15);
                content.AddAttribute(16, "X", "Right");
                content.AddAttribute(17, "Y", "Top");
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(18, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // A Guid concatenates in its default hyphenated form. BasePath "/admin/" and a list
            // Guid 1b4e28ba-2fa1-11d2-883f-0016d3cca427 give
            // "/admin/api/UploadSalesListItems/Zip(1b4e28ba-2fa1-11d2-883f-0016d3cca427)".
            SaveUploadUri = Configuration["BasePath"] + "api/UploadSalesListItems/Zip(" + SalesListUid + ")";
        }
        public void SuccessFileUpload()
        {
            // With forceLoad false, NavigateTo stays within the app without a full page reload.
            // With replace false, it adds a history entry, so the back button returns to this
            // page.
            NavigationManager.NavigateTo("/SalesLists", false, false);
        }
    }
}
