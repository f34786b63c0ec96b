/*
 * Renders an admin page where an Excel assortment file is chosen and posted to a server endpoint,
 * followed by a success toast. The uploader's file-selected and success events go to handlers
 * inherited from BaseImportComponent. The toast instance is captured into the inherited ToastObj,
 * so those handlers can show it. OnInitializedAsync builds the save URL from configuration, and
 * the uploader markup reads it.
 */
using System;
using System.Collections. Generic;
using System.Threading.Tasks;
 
namespace B2BAdmin50. Components
{
    using Microsoft. AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Notifications;
    using B2BAdmin50.Localization;
 
    /// <summary>
    /// Only authenticated users can reach the page at this route.
    /// </summary>
    [Authorize]
    [Route("/UploadSalesItemsAssortment")]
    public class UploadSalesItemsAssortment: BaseImportComponent
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so that Blazor's diffing can match frames between
        /// renders, and they stay unique within the method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.AddMarkupContent(2, "<div class=\"card-header\"><h4 class=\"card-title\">Importovanje asortimana</h4></div>\n    ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-content mt-2");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.OpenComponent<SfUploader>(7);
            // The uploader accepts only files with these two Excel extensions.
            builder.AddAttribute(8, "AllowedExtensions", ".xls,.xlsx");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(uploaderBuilder =>
            {
                uploaderBuilder.OpenComponent<UploaderEvents>(10);
                uploaderBuilder.AddAttribute(11, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                uploaderBuilder.AddAttribute(12, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Func<Task>(SuccessFileUpload)));
                uploaderBuilder.CloseComponent();
                uploaderBuilder.AddMarkupContent(13, "\n                ");
                uploaderBuilder.OpenComponent<UploaderAsyncSettings>(14);
                // This takes the SaveUploadUri value assigned in OnInitializedAsync.
                uploaderBuilder.AddAttribute(15, "SaveUrl", SaveUploadUri);
                uploaderBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n\n");
            builder.OpenComponent<SfToast>(17);
            builder.AddAttribute(18, "Title", (string)Local["TOAST_Title"]);
            // The toast hides itself after 5000 milliseconds.
            builder.AddAttribute(19, "Timeout", 5000);
            builder.AddAttribute(20, "CssClass", "e-toast-success");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<ToastPosition>(22);
                toastBuilder.AddAttribute(23, "X", "Right");
                toastBuilder.AddAttribute(24, "Y", "Top");
                toastBuilder.CloseComponent();
            }));
            // ToastObj stays null until this first render has run, so handlers that use it depend
            // on the page having rendered.
            builder.AddComponentReferenceCapture(25, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // If BasePath is missing, the indexer returns null and the concatenation leaves only
            // the relative path "api/UploadSalesItemsAssortment/xls".
            SaveUploadUri = Configuration["BasePath"] + "api/UploadSalesItemsAssortment/xls"; ;
        }
    }
}
