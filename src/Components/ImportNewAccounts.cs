/*
 * Shows the new-accounts import card, with an uploader that takes zip and Excel files from 1 byte
 * up to 100,000,000 bytes. Files are posted to the endpoint chosen during initialization.
 * Selection and success events are handed to handlers from BaseImportComponent. The SfToast below
 * is captured into the inherited ToastObj.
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
    public class ImportNewAccounts : BaseImportComponent
    {
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card ImportNewAccounts");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            // The heading comes from the localizer key. If the key has no entry, IStringLocalizer
            // returns the key name itself as Value.
            builder.AddContent(6, Local["MENU_ITEM_ImportNewAccounts"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n    ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenComponent<SfUploader>(12);
            builder.AddAttribute(13, "AllowedExtensions", ".zip,.xls,.xlsx");
            // Sizes are in bytes: a 0-byte file fails the minimum, and anything above 100,000,000
            // bytes, roughly 95.4 MiB, fails the maximum.
            builder.AddAttribute(14, "MinFileSize", 1d);
            builder.AddAttribute(15, "MaxFileSize", 100000000d);
            // The child fragment renders through its own builder, so its sequence numbers continue
            // from the outer ones. They must stay fixed for Blazor to diff the uploader's children
            // between renders.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(17);
                content.AddAttribute(18, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                content.AddAttribute(19, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Func<Task>(SuccessFileUpload)));
                content.CloseComponent();
                content.AddMarkupContent(20, "\n                ");
                content.OpenComponent<UploaderAsyncSettings>(21);
                content.AddAttribute(22, "SaveUrl", SaveUploadUri);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n\n");
            builder.OpenComponent<SfToast>(24);
            builder.AddAttribute(25, "Title", Local["TOAST_Title"].Value);
            // The toast hides itself after 5000 milliseconds, that is five seconds.
            builder.AddAttribute(26, "Timeout", 5000);
            builder.AddAttribute(27, "CssClass", "e-toast-success");
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ToastPosition>(29);
                content.AddAttribute(30, "X", "Right");
                content.AddAttribute(31, "Y", "Top");
                content.CloseComponent();
            }));
            // The capture runs after the toast instance exists, so ToastObj only refers to it from
            // the first completed render on.
            builder.AddComponentReferenceCapture(32, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The endpoint is computed once here. For BasePath "/admin/" it becomes
            // "/admin/api/UploadNewAccounts", and a missing setting leaves the relative path
            // "api/UploadNewAccounts".
            SaveUploadUri = Configuration["BasePath"] + "api/UploadNewAccounts";
        }
    }
}
