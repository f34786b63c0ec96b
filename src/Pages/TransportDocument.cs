/*
 * Authorized page at /TransportDocuments that shows a card holding the transport document
 * component and a button that opens a modal dialog. The modal shows a DocumentInvoicesPickerGrid
 * in view mode, with a cancel button in its footer that closes the dialog. References to the modal
 * and the grid are captured while rendering, so the click handlers can reach them afterwards.
 * Initialization replaces the breadcrumb trail with a single entry for this page.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using B2BAdmin50.Components.Documents;
using B2BAdmin50.Components;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/TransportDocuments")]
    public class TransportDocument : BaseComponent
    {
        /// <summary>
        /// Filled by the reference capture inside the modal body, so it stays null until the modal
        /// has rendered its body.
        /// </summary>
        DocumentInvoicesPickerGrid documentInvoicesPickerGridRef;
        public bool IsButtonAddDisabled { get; set; } = true;

        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree. Both the open button and the
        /// cancel handler call into it, so they rely on the page having rendered at least once.
        /// </summary>
        private Modal assignInvoiceModal { get; set; }

        /// <summary>
        /// Each sequence number is fixed per call site so Blazor's diff can match frames across
        /// renders. The five CloseElement calls after TransportDocumentComponent close the
        /// card-body, card-content, card, col-12 and row divs, in that order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-header");
            builder.OpenElement(8, "h4");
            builder.AddAttribute(9, "class", "card-title");
            builder.AddContent(10, Local["Breadcrumb_TransportDocuments"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n                ");
            builder.OpenElement(12, "p");
            builder.AddAttribute(13, "class", "card-text");
            builder.AddContent(14, Local[""].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n            ");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card-content");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body card-dashboard");
            builder.OpenElement(20, "p");
            builder.AddAttribute(21, "class", "card-text");
            builder.OpenElement(22, "div");
            // The lambda reads assignInvoiceModal when the click happens, not when this markup is
            // built, so the reference captured further down is in place by then.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => assignInvoiceModal.Open()));
            builder.AddAttribute(24, "class", "btn btn-primary");
            builder.AddContent(25, "Pogledaj ne dodeljene fakture");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n                    ");
            builder.OpenComponent<TransportDocumentComponent>(27);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(28, "\n\n");
            // The Modal gets a fixed width plus three RenderFragment parameters: Title, Body and
            // Footer. The Modal runs each lambda with its own builder when it renders that region.
            builder.OpenComponent<Modal>(29);
            builder.AddAttribute(30, "Width", 1400);
            builder.AddAttribute(31, "Title", (RenderFragment)(title =>
            {
                title.AddContent(32, Local["POWEREDITOR_DocumentInvoices_enAction_Assign_Title"].Value);
            }));
            builder.AddAttribute(33, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<DocumentInvoicesPickerGrid>(34);
                // Selection changes in the picker grid are routed to HandleCheckInvoice. Because
                // the callback is created with this page as its receiver, Blazor re-renders the
                // page once the handler completes.
                body.AddAttribute(35, "SelectDeselectDocumentInvoice", EventCallback.Factory.Create<DocumentModel>(this, HandleCheckInvoice));
                body.AddAttribute(36, "ViewMode", true);
                body.AddComponentReferenceCapture(37, value => documentInvoicesPickerGridRef = (DocumentInvoicesPickerGrid)value);
                body.CloseComponent();
            }));
            builder.AddAttribute(38, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(39, "button");
                footer.AddAttribute(40, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(41, "type", "button");
                // Cancel goes through OnAssignInvoicesCancel, which only closes the modal through
                // the captured reference.
                footer.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAssignInvoicesCancel()));
                footer.AddContent(43, Local["BTN_CANCEL"].Value);
                footer.CloseElement();
            }));
            builder.AddComponentReferenceCapture(44, value => assignInvoiceModal = (Modal)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The base initialization is awaited before the breadcrumb path is replaced.
            await base.OnInitializedAsync();

            // The list holds one entry, so the trail shows this page as its only step. Name takes
            // the localized string for the current culture.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
                new BreadcrumbPages
                {
                    Name = Local["Breadcrumb_TransportDocuments"], Uri = "/TransportDocuments"
                }
            });
        }

        public async Task HandleCheckInvoice()
        {
        }

        private async Task OnAssignInvoicesCancel()
        {
            assignInvoiceModal.Close();
        }
    }
}
