/*
 * Renders the media import card: a localized heading, an uploader and a success toast pinned
 * top-right. The uploader accepts archives, spreadsheets, PDFs and common image formats between 1
 * and 100,000,000 bytes. Initialization sets the upload target from the BasePath setting. The
 * uploader's selection and success events are routed to the inherited onFileSelect and
 * SuccessFileUpload handlers.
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
    public class ImportMedia : BaseImportComponent
    {
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card ImportMedia");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["MENU_ITEM_ImportMedia"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n    ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenComponent<SfUploader>(12);
            // The list is comma-separated with leading dots, and the uploader refuses a file whose
            // extension is not listed before any upload is posted.
            builder.AddAttribute(13, "AllowedExtensions", ".zip,.xls,.xlsx,.pdf,.jpg,.jpeg,.png,.gif,.webp");
            // A minimum of 1 byte rejects empty files. The maximum of 100,000,000 bytes is about
            // 95.4 MiB, so a 96 MiB archive is refused.
            builder.AddAttribute(14, "MinFileSize", 1d);
            builder.AddAttribute(15, "MaxFileSize", 100000000d);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(17);
                content.AddAttribute(18, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                // Success is wired to a Task-returning handler, so the callback awaits it before
                // the component re-renders.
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
            builder.AddAttribute(26, "Timeout", 5000);
            builder.AddAttribute(27, "CssClass", "e-toast-success");
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ToastPosition>(29);
                content.AddAttribute(30, "X", "Right");
                content.AddAttribute(31, "Y", "Top");
                content.CloseComponent();
            }));
            // ToastObj stays without this toast's reference until the toast has rendered once.
            builder.AddComponentReferenceCapture(32, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Awaiting the base first lets its initialization finish before the upload target is
            // set. If it yields, a render can occur with the earlier SaveUploadUri value, and the
            // component renders again when this method completes.
            await base.OnInitializedAsync();
            // With BasePath "/admin/" the uploader posts to "/admin/api/UploadImage/Zip". The
            // setting needs its trailing slash because none is added here.
            SaveUploadUri = Configuration["BasePath"] + "api/UploadImage/Zip"; 
        }
    }
}
