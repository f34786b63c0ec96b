/*
 * Renders a card with a localized heading, an uploader that accepts only zip and Excel files, and
 * a success toast at the top right, for importing loyalty points. During initialization the upload
 * URL is built from the BasePath setting. File selection and upload success go to the onFileSelect
 * and SuccessFileUpload handlers inherited from BaseImportComponent. After rendering, the toast is
 * stored in the inherited ToastObj.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Json;
using Syncfusion.Blazor.Inputs;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class ImportLoyaltyPoints : BaseImportComponent
    {
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card ImportLoyaltyPoints");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["ImportLoyaltyPoints"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n    ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            // This uploader sets no MinFileSize or MaxFileSize, unlike the media and account
            // imports, so the uploader's own defaults apply alongside the extension list.
            builder.OpenComponent<SfUploader>(12);
            builder.AddAttribute(13, "AllowedExtensions", ".zip,.xls,.xlsx");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(15);
                // Passing this as the receiver makes the component re-render after the handler
                // runs, so state the handler changes appears without a manual StateHasChanged
                // call.
                content.AddAttribute(16, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                content.AddAttribute(17, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Func<Task>(SuccessFileUpload)));
                content.CloseComponent();
                content.AddMarkupContent(18, "\n                ");
                content.OpenComponent<UploaderAsyncSettings>(19);
                // SaveUploadUri is read each time this fragment renders, so the value assigned in
                // OnInitializedAsync reaches the uploader on the render that follows it.
                content.AddAttribute(20, "SaveUrl", SaveUploadUri);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\n\n");
            builder.OpenComponent<SfToast>(22);
            builder.AddAttribute(23, "Title", Local["TOAST_Title"].Value);
            builder.AddAttribute(24, "Timeout", 5000);
            builder.AddAttribute(25, "CssClass", "e-toast-success");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ToastPosition>(27);
                content.AddAttribute(28, "X", "Right");
                content.AddAttribute(29, "Y", "Top");
                content.CloseComponent();
            }));
            // The reference is assigned only after the toast has rendered, so ToastObj holds no
            // reference to it before the first render completes.
            builder.AddComponentReferenceCapture(30, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // No separator is inserted, so BasePath must end with a slash: "/admin/" yields
            // "/admin/api/UploadLoyaltyClientPoints". A missing key concatenates as empty and
            // leaves the relative "api/UploadLoyaltyClientPoints".
            SaveUploadUri = Configuration["BasePath"] + "api/UploadLoyaltyClientPoints";
        }
    }
}
