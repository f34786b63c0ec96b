/*
 * Renders one claim document as a printable card and lets the user change item quantities and the
 * document state, then posts the whole edited document back. Quantity inputs and the state
 * drop-down write straight into the shared DocumentData object, so Submit sends whatever the user
 * has changed since the component received it. The render tree is built by hand with fixed
 * sequence numbers, and every OpenElement or OpenComponent is paired with a matching Close call.
 * The allowed states come from an OData endpoint chosen by the document type, and the same type
 * picks the list page the submit link points to.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;

namespace B2BAdmin50.Components.Documents.DocumentTypes
{
    /// <summary>
    /// Requires an authorized user through the standard ASP.NET Core Authorize attribute.
    /// </summary>
    [Authorize]
    public class Claim : BaseGridComponent<DocumentModel>
    {
        /// <summary>
        /// The document being shown and edited. BuildRenderTree reads it without a null check, so
        /// the parent must set it before the first render. The quantity binders and the state
        /// drop-down change this same instance, and Submit posts it.
        /// </summary>
        [Parameter]
        public DocumentModel DocumentData { get; set; }
        /// <summary>
        /// Filled by the reference capture at the end of BuildRenderTree, so it stays null until
        /// the first render has run.
        /// </summary>
        Modal ModalInfo { get; set; }
        private Guid? NewDocumentStateUid { get; set; }

        /// <summary>
        /// Client used by Submit to post the edited document.
        /// </summary>
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        /// <summary>
        /// Supplies "BasePath", which is put in front of the update URL in Submit and in front of
        /// the state list URL in the drop-down.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Only delegates to the base grid component, so all initialization comes from there.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Overwrites the inherited ApiUrl on every call, then posts DocumentData as JSON, passing
        /// the inherited tokenString as the third argument. EnsureSuccessStatusCode throws
        /// HttpRequestException on any non-2xx reply, so a failed update surfaces as an exception
        /// from the click handler instead of returning quietly.
        /// </summary>
        async Task Submit()
        {
            ApiUrl = Configuration["BasePath"] + "api/UpdateDocumentStateAndQty";
            var response = await http.PostAsJsonAsync(ApiUrl, DocumentData, tokenString);
            response.EnsureSuccessStatusCode();
        } 

        /// <summary>
        /// Sequence numbers are constants rather than counters so Blazor's diff can match frames
        /// between renders. Rows inside the item loop reuse the same numbers on each pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Falls back to a generated number when Reference is null or empty. For example, an
            // empty Reference with ID 42 gives "WEB-42". The result appears both in the header and
            // in the title.
            string documentNumber = !string.IsNullOrEmpty(DocumentData.Reference)
                ? DocumentData.Reference
                : "WEB-" + DocumentData.ID.ToString();

            // These three nested divs (card, card-content, card-body) stay open. card-body closes
            // after the info list, and the other two close only after the submit link.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card invoice-print-area");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-content");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body pb-0 mx-25");

            // Header: number and creation date
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-xl-4 col-md-4");
            builder.AddMarkupContent(10, "<span class=\"invoice-number mr-50\">#</span>\n                    ");
            builder.OpenElement(11, "span");
            builder.AddContent(12, documentNumber);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n                ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-xl-8 col-md-8");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "d-flex align-items-center justify-content-xl-end flex-wrap");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mr-3");
            builder.OpenElement(20, "small");
            builder.AddAttribute(21, "class", "text-muted");
            builder.AddContent(22, Local["Claim_CreateDate"].Value);
            builder.AddContent(23, ":");
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n                            ");
            builder.OpenElement(25, "span");
            // Uses the short date pattern of the current culture.
            builder.AddContent(26, DocumentData.Date.ToShortDateString());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n            \n            ");

            // Title and state badge
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row my-3");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-6");
            builder.OpenElement(32, "h4");
            builder.AddAttribute(33, "class", "text-primary");
            builder.OpenElement(34, "span");
            builder.AddContent(35, Local["DOCUMENT_TYPE_CLAIMS"].Value);
            builder.AddContent(36, " #");
            builder.AddContent(37, documentNumber);
            builder.CloseElement();
            builder.AddContent(38, " ");
            builder.OpenElement(39, "span");
            builder.AddAttribute(40, "class", "badge badge-primary mr-1 mb-1");
            // Shows the state name carried on the model. It is not looked up again when the
            // drop-down changes the numeric DocumentState.
            builder.AddContent(41, DocumentData.DocumentStateName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n            ");

            // Info list
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "row");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-12");
            builder.OpenElement(47, "ul");
            builder.OpenElement(48, "li");
            builder.AddContent(49, Local["POWEREDITOR_CLAIM_INFO_Text1"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(50, "\n                        ");
            builder.OpenElement(51, "li");
            builder.AddContent(52, Local["POWEREDITOR_CLAIM_INFO_Text2"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(53, "\n            <hr>");
            // Closes card-body. The items table, the notes and the controls below still sit inside
            // card-content.
            builder.CloseElement();
            builder.AddMarkupContent(54, "\n        \n        ");

            // Items table
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "invoice-product-details table-responsive mx-md-25");
            builder.OpenElement(57, "table");
            builder.AddAttribute(58, "class", "table table-borderless mb-0");
            builder.OpenElement(59, "thead");
            builder.OpenElement(60, "tr");
            builder.AddAttribute(61, "class", "border-0");
            builder.OpenElement(62, "th");
            builder.AddAttribute(63, "scope", "col");
            builder.AddAttribute(64, "class", "text-left");
            builder.AddContent(65, Local["DOCUMENT_TYPE_IDENTIFIER"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n                        ");
            builder.OpenElement(67, "th");
            builder.AddAttribute(68, "scope", "col");
            builder.AddAttribute(69, "class", "text-left");
            builder.AddContent(70, Local["DOCUMENT_TYPE_PRODUCT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(71, "\n                        ");
            builder.OpenElement(72, "th");
            builder.AddAttribute(73, "scope", "col");
            builder.AddAttribute(74, "class", "text-right");
            builder.AddContent(75, Local["DOCUMENT_TYPE_QTY"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(76, "\n                ");
            builder.OpenElement(77, "tbody");
            // A null DocumentItems collection would throw here. An empty one renders a header row
            // over an empty tbody.
            foreach (DocumentItemModel item in DocumentData.DocumentItems)
            {
                builder.OpenElement(78, "tr");
                builder.OpenElement(79, "td");
                builder.AddAttribute(80, "class", "text-left");
                builder.AddContent(81, item.Identifier);
                builder.CloseElement();
                builder.AddMarkupContent(82, "\n                            ");
                builder.OpenElement(83, "td");
                builder.AddAttribute(84, "class", "text-left");
                builder.OpenElement(85, "div");
                builder.AddAttribute(86, "style", " display: flex; align-items: center;");
                // A non-null image is inlined as a data URL. For example, ImageType "image/png"
                // gives "data:image/png;base64,…". A zero-length array still takes this branch and
                // yields an empty base64 part.
                if (item.Image != null)
                {
                    string imageData = Convert.ToBase64String(item.Image, 0, item.Image.Length);
                    string imageSource = "data:" + item.ImageType + ";base64," + imageData;
                    builder.OpenElement(87, "img");
                    builder.AddAttribute(88, "width", "100");
                    builder.AddAttribute(89, "height", "100");
                    builder.AddAttribute(90, "style", "margin-right: 10px;");
                    builder.AddAttribute(91, "src", imageSource);
                    builder.CloseElement();
                }
                else
                {
                    // Without image bytes, the static placeholder is shown at the same 100×100
                    // size and margin, so rows stay aligned.
                    builder.AddMarkupContent(92, "<img width=\"100\" height=\"100\" style=\"margin-right: 10px;\" src=\"/images/no_image.png\">");
                }
                builder.OpenElement(93, "div");
                builder.OpenElement(94, "div");
                builder.AddContent(95, item.Name);
                builder.CloseElement();
                // Note and Description each get their own italic line, and only when non-empty. An
                // item with neither shows just its name.
                if (!string.IsNullOrEmpty(item.Note))
                {
                    builder.OpenElement(96, "div");
                    builder.AddAttribute(97, "style", "font-style: italic");
                    builder.AddContent(98, item.Note);
                    builder.CloseElement();
                }
                if (!string.IsNullOrEmpty(item.Description))
                {
                    builder.OpenElement(99, "div");
                    builder.AddAttribute(100, "style", "font-style: italic");
                    builder.AddContent(101, item.Description);
                    builder.CloseElement();
                }
                // Closes the text block, the flex div and the product cell, in that order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(102, "\n                            ");
                builder.OpenElement(103, "td");
                builder.AddAttribute(104, "class", "text-right form-group");
                builder.OpenElement(105, "input");
                builder.AddAttribute(106, "type", "text");
                builder.AddAttribute(107, "class", "form-control");
                builder.AddAttribute(108, "id", "qtyInput");
                // This and the next two lines hand-write two-way binding. FormatValue turns Qty
                // into the input's text. CreateBinder parses the text on change and assigns it
                // back. SetUpdatesAttributeName tells the renderer that the change event updates
                // "value".
                builder.AddAttribute(109, "value", BindConverter.FormatValue(item.Qty, culture: null));
                // The lambda captures the loop's item, so each input writes to its own
                // DocumentItemModel inside DocumentData. Nothing is sent to the server until
                // Submit runs.
                builder.AddAttribute(110, "onchange", EventCallback.Factory.CreateBinder(this, value => item.Qty = value, item.Qty, culture: null));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(111, "\n\n        ");

            // Customer note
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "row mx-25");
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "col-12 ");
            builder.AddMarkupContent(116, "<div>Napomena klijenta:</div>\n                ");
            builder.OpenElement(117, "div");
            // Mem is added as plain content, so Blazor HTML-encodes it and any line breaks in it
            // are not turned into markup.
            builder.AddContent(118, DocumentData.Mem);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(119, "\n        <hr>\n\n\n        ");

            // Note, state selection and submit
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "row mx-25");
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "col-6");
            builder.OpenElement(124, "h6");
            builder.AddAttribute(125, "class", "invoice-from");
            builder.AddContent(126, Local["Claim_Note"].Value);
            builder.AddContent(127, ":");
            builder.CloseElement();
            builder.AddMarkupContent(128, "\n                ");
            builder.OpenElement(129, "textarea");
            builder.AddAttribute(130, "style", "width: 100%;height: 200px;border-color: #dfe3e7;");
            builder.OpenElement(131, "p");
            // A null Note shows the localized placeholder text instead. An empty string is kept
            // and shows nothing.
            string note = DocumentData.Note ?? Local["Claim_EmptyNote"].Value;
            // Encodes the note first, then swaps each line break (\r\n, \n or a lone \r) for <br
            // />. The result is cast to MarkupString so only those tags become markup. For
            // example, "a\r\nb<c" becomes "a<br />b&lt;c".
            builder.AddContent(132, (MarkupString)Regex.Replace(HttpUtility.HtmlEncode(note), "\r?\n|\r", "<br />"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(133, "\n            ");
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "col-6");
            builder.AddAttribute(136, "style", "margin-top: 25px;");
            // Binds a short value to DocumentData.DocumentState. ValueChanged writes the chosen
            // value back, and ValueExpression gives the component the bound property for binding
            // and validation.
            builder.OpenComponent<SfDropDownList<short, DocumentState>>(137);
            builder.AddAttribute(138, "Width", "100%");
            builder.AddAttribute(139, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.StartsWith);
            builder.AddAttribute(140, "Placeholder", Local["POWEREDITOR_DOCUMENTLIST_placeholder_choose_status"].Value);
            builder.AddAttribute(141, "Value", DocumentData.DocumentState);
            builder.AddAttribute(142, "ValueChanged", EventCallback.Factory.Create<short>(this, value => DocumentData.DocumentState = value));
            builder.AddAttribute(143, "ValueExpression", (Expression<Func<short>>)(() => DocumentData.DocumentState));
            builder.AddAttribute(144, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // Loads the choices through the OData v4 adaptor from an endpoint keyed by the
                // document type, sending the inherited HeaderData as request headers.
                childBuilder.OpenComponent<SfDataManager>(145);
                childBuilder.AddAttribute(146, "Url", Configuration["BasePath"] + "api/DocumentDocumentStatesPerDocumentType/" + DocumentData.DocumentType.ToString());
                childBuilder.AddAttribute(147, "Headers", HeaderData);
                childBuilder.AddAttribute(148, "Adaptor", Adaptors.ODataV4Adaptor);
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(149, "\n                    ");
                // Maps each record's "name" field to the shown text and its "type" field to the
                // short value stored in DocumentState.
                childBuilder.OpenComponent<DropDownListFieldSettings>(150);
                childBuilder.AddAttribute(151, "Text", "name");
                childBuilder.AddAttribute(152, "Value", "type");
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(153, "\n                <br>\n                ");
            // The link's target is the document list for this document type. The button-styled div
            // inside it carries the click handler.
            builder.OpenComponent<NavLink>(154);
            builder.AddAttribute(155, "href", "/Documents/" + DocumentData.DocumentType.ToString());
            builder.AddAttribute(156, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(157, "div");
                childBuilder.AddAttribute(158, "class", "btn btn-primary");
                childBuilder.AddAttribute(159, "style", "width: 100%; margin-top: 15px");
                childBuilder.AddAttribute(160, "type", "button");
                // Creating the callback with this as receiver lets Blazor re-render this component
                // once the Submit task completes.
                childBuilder.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                childBuilder.AddContent(162, Local["POWEREDITOR_CLAIM_btnSubmit"].Value);
                childBuilder.CloseElement();
            }));
            builder.CloseComponent();
            // Closes the right column, the controls row, card-content and the outer card, which
            // returns to the top level of the tree.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(163, "\n\n");

            // Info dialog
            builder.OpenComponent<Modal>(164);
            builder.AddAttribute(165, "Width", 800);
            builder.AddAttribute(166, "Title", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(167, Local["POWEREDITOR_CLAIM_INFO"].Value);
            }));
            builder.AddAttribute(168, "Body", (RenderFragment)(childBuilder => { }));
            builder.AddComponentReferenceCapture(169, value => ModalInfo = (Modal)value);
            builder.CloseComponent();
        }
    }
}
