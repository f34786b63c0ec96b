/*
 * Renders a card with Export and Import buttons for loyalty points, plus a modal that hosts the
 * import component. Export fetches a spreadsheet from the API with a bearer token and hands it to
 * a browser-side download function. Import only opens the modal, whose reference is captured while
 * the render tree is built, so it depends on a completed first render. Initialization also
 * registers this page's breadcrumb.
 */
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/analitic/seller/LoyaltyPoints")]
    public class LoyaltyPoints : B2BAdmin50.Components.BaseComponent
    {
        [Inject]
        IJSRuntime JSRuntime { get; set; }

        [Inject]
        private HttpClient http { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Set by the reference capture in RenderImportModal and null until the first render
        /// completes.
        /// </summary>
        private B2BAdmin50.Components.Modal ModalChangeImportLoyalyPoints { get; set; }

        /// <summary>
        /// The tree is built by hand across three helpers, each with its own fixed range of
        /// sequence numbers: this method uses 0, 1, 11 and 26, the header 2-10, the content 12-25
        /// and the modal 27-37. These numbers must stay constant literals and must not be reused,
        /// so that diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card LoyaltyPoints");
            RenderCardHeader(builder);
            builder.AddMarkupContent(11, "\n    ");
            RenderCardContent(builder);
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n\n");
            RenderImportModal(builder);
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");

            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["Breadcrumb_LoyaltyPointsImportExport"].Value);
            builder.CloseElement();

            builder.AddMarkupContent(7, "\n        ");

            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "card-text");
            builder.AddContent(10, Local[""].Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-content");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-body card-dashboard");
            builder.AddMarkupContent(16, "<p class=\"card-text\"></p>\n            ");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "btn btn-success mr-1");
            // Binding with this component as receiver makes it re-render once the Export task
            // completes.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Export));
            builder.AddContent(20, "Export");
            builder.CloseElement();

            builder.AddMarkupContent(21, "\n            ");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "btn btn-success mr-1");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Import));
            builder.AddContent(25, "Import");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderImportModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<B2BAdmin50.Components.Modal>(27);
            builder.AddAttribute(28, "Width", 800);
            // Body and Footer reach the modal as render fragments, and the body hosts the import
            // component without parameters.
            builder.AddAttribute(29, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<B2BAdmin50.Components.ImportLoyaltyPoints>(30);
                body.CloseComponent();
            }));
            builder.AddAttribute(31, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(32, "button");
                footer.AddAttribute(33, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(34, "type", "button");
                // The lambda reads the captured modal reference at click time, after the capture
                // has already run.
                footer.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalChangeImportLoyalyPoints.Close()));
                footer.AddContent(36, Local["BTN_CANCEL"].Value);
                footer.CloseElement();
            }));
            builder.AddComponentReferenceCapture(37, modal => ModalChangeImportLoyalyPoints = (B2BAdmin50.Components.Modal)modal);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Passes a single-entry path whose name is the localized title and whose URI matches
            // this page's route.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>() {
                        new BreadcrumbPages
                            {
                                Name = @Local["Breadcrumb_LoyaltyPointsImportExport"],
                                Uri = @"/analitic/seller/LoyaltyPoints"
                        }
                    });
        }

        private async Task Export()
        {
            // Plain concatenation, so BasePath must end in "/"; that yields
            // ".../api/ExportToExcelLoyaltyPoints".
            var uri = Configuration["BasePath"] + "api/ExportToExcelLoyaltyPoints";

            var request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Headers.Authorization =
                new AuthenticationHeaderValue("Bearer", tokenString);
            // ResponseHeadersRead returns once headers arrive, so the status is checked before the
            // body is read.
            var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            if (response.IsSuccessStatusCode)
            {
                var contentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

                // The whole workbook is buffered in memory and Base64-encoded so the bytes cross
                // JS interop as one string.
                var exelFile = Convert.ToBase64String(await response.Content.ReadAsByteArrayAsync());
                string filename = @Local["LoyaltyPoints"] + ".xlsx";


                // downloadFile is resolved by name in the browser's JavaScript scope, and the call
                // throws a JSException if it is not defined there.
                await JSRuntime.InvokeVoidAsync(
                                "downloadFile",
                                 exelFile,
                                 contentType,
                                 filename);
            }
            else
            {
                // A failed status is only written to the console, so the user sees no message.
                Console.WriteLine("Export failed: {0}", response.StatusCode);
            }
        }


        private async Task Import()
        {
            // Import only shows the modal; any upload is handled by the ImportLoyaltyPoints
            // component inside its body.
            ModalChangeImportLoyalyPoints.Open();

        }
    }
}
