/*
 * Builds the sales-items import card with a localized title, an uploader restricted to zip, xls
 * and xlsx files, and a success toast at the top right. OnInitializedAsync points the uploader at
 * the sales-items zip endpoint under BasePath. The uploader's file-selected and success events go
 * to the handlers inherited from BaseImportComponent.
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
    public class ImportSalesItems : BaseImportComponent
    {
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The card carries only the generic "card" class, with no component-specific class,
            // and its content area below adds "mt-2" spacing under the header.
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["ImportSalesItems"].Value);
            builder.CloseElement();
            builder.CloseElement();
            // Sequence numbers only have to be constant and ascending per source position for
            // diffing, so the step from 6 to 8 here leaves rendering unchanged.
            builder.AddMarkupContent(8, "\n    ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-content mt-2");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body");
            // No size limits are set on this uploader, so only the extension list and the
            // uploader's defaults restrict the selection.
            builder.OpenComponent<SfUploader>(13);
            builder.AddAttribute(14, "AllowedExtensions", ".zip,.xls,.xlsx");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(16);
                content.AddAttribute(17, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                // The callback is created with this component as receiver, so the success
                // handler's completion triggers a re-render of this card.
                content.AddAttribute(18, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Func<Task>(SuccessFileUpload)));
                content.CloseComponent();
                content.AddMarkupContent(19, "\n                ");
                content.OpenComponent<UploaderAsyncSettings>(20);
                content.AddAttribute(21, "SaveUrl", SaveUploadUri);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n\n");
            builder.OpenComponent<SfToast>(23);
            builder.AddAttribute(24, "Title", Local["TOAST_Title"].Value);
            builder.AddAttribute(25, "Timeout", 5000);
            builder.AddAttribute(26, "CssClass", "e-toast-success");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ToastPosition>(28);
                content.AddAttribute(29, "X", "Right");
                content.AddAttribute(30, "Y", "Top");
                content.CloseComponent();
            }));
            // The capture callback stores the toast in ToastObj once it exists. Before then the
            // field holds no reference to this toast.
            builder.AddComponentReferenceCapture(31, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // For BasePath "/admin/" this gives "/admin/api/UploadSalesItems/Zip". The setting
            // must end with a slash because the concatenation adds none.
            SaveUploadUri = Configuration["BasePath"] + "api/UploadSalesItems/Zip";
        }
    }
}
