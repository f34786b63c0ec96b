/*
 * Renders one purchase order as a printable card by writing the markup straight into a
 * RenderTreeBuilder instead of through a Razor template. The caller supplies a DocumentModel
 * through the DocumentData parameter. A single BuildRenderTree pass reads it from top to bottom
 * and produces three parts: a header with the reference, dates, source application and addresses;
 * a table with one row per DocumentItems entry; and a footer with the note, payment and shipping
 * method and the summed totals. Every visible caption is looked up through the injected localizer,
 * and money values are formatted to two decimals. No state is kept between renders, so each render
 * shows whatever DocumentData holds at that moment.
 */
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace B2BAdmin50.Components.Documents.DocumentTypes
{
    /// <summary>
    /// The whole structure is written by hand in BuildRenderTree, so any change to the layout means
    /// editing matching OpenElement/CloseElement pairs and their sequence numbers rather than
    /// editing markup.
    /// </summary>
    [Authorize]
    public class PurchaseOrder : ComponentBase
    {
        /// <summary>
        /// Supplies every caption shown below by key; each lookup is read through .Value.
        /// </summary>
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Must be set and non-null before rendering, and its DocumentItems must be non-null. The
        /// render method dereferences both without checks and enumerates DocumentItems four times:
        /// once for the rows and once for each of three footer sums.
        /// </summary>
        [Parameter]
        public DocumentModel DocumentData { get; set; }

        /// <summary>
        /// Emits the whole card in one pass. The integer passed to each builder call is a sequence
        /// number that Blazor uses to match nodes between renders. Each call site keeps its own
        /// fixed literal, and the literals rise in source order. New elements need new, unused
        /// literals rather than reused or computed ones. The loop body uses the same numbers on
        /// every iteration, which is expected because they come from the same code location.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Falls back to a generated reference when the stored one is null or empty; for
            // example, ID 42 gives "WEB-42". The same value is shown twice, in the top-left corner
            // and in the title.
            string reference = !string.IsNullOrEmpty(DocumentData.Reference)
                ? DocumentData.Reference
                : "WEB-" + DocumentData.ID.ToString();

            // Outer card. It and the card-content div below stay open until the final run of
            // CloseElement calls at the end of the method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card invoice-print-area");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-content");

            // Header: reference, dates, source application and addresses
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body pb-0 mx-25");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-xl-4 col-md-4");
            // AddMarkupContent inserts a static literal as raw HTML; the newlines and spaces
            // inside these literals only mirror template whitespace.
            builder.AddMarkupContent(10, "<span class=\"invoice-number mr-50\">#</span>\n                    ");
            builder.OpenElement(11, "span");
            builder.AddContent(12, reference);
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
            builder.AddContent(22, Local["PurchaseOrder_DateIssue"].Value);
            builder.AddContent(23, ":");
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n                            ");
            builder.OpenElement(25, "span");
            // Uses a fixed day-first pattern with a trailing dot after the year, followed by
            // 24-hour time; DueDate below uses the same pattern.
            builder.AddContent(26, DocumentData.Date.ToString("dd.MM.yyyy. HH:mm:ss"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n                        ");
            builder.OpenElement(28, "div");
            builder.OpenElement(29, "small");
            builder.AddAttribute(30, "class", "text-muted");
            builder.AddContent(31, Local["PurchaseOrder_DateDue"].Value);
            builder.AddContent(32, ":");
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n                            ");
            builder.OpenElement(34, "span");
            builder.AddContent(35, DocumentData.DueDate.ToString("dd.MM.yyyy. HH:mm:ss"));
            builder.CloseElement();
            builder.CloseElement();
            // These three calls close, in order, the flex container, the right-hand column and the
            // first header row.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n            \n            ");

            // Title row: the localized document type, then " #", then the same reference as the
            // corner label.
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "row my-3");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "col-6");
            builder.OpenElement(41, "h4");
            builder.AddAttribute(42, "class", "text-primary");
            builder.OpenElement(43, "span");
            builder.AddContent(44, Local["DOCUMENT_TYPE_ORDER"].Value);
            builder.AddContent(45, " #");
            builder.AddContent(46, reference);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(47, "\n            ");

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "row");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-xl-4 col-md-4");
            builder.OpenElement(52, "h6");
            builder.AddAttribute(53, "class", "invoice-from");
            // Label, colon and ApplicationName are joined into one string, so a null name just
            // leaves the text after the colon empty.
            builder.AddContent(54, Local["ApplicationFromWhichThePurchaseWasMade"].Value + ": " + DocumentData.ApplicationName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(55, "\n            <hr>\n            \n            ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "row invoice-info");
            // String != compares values, so identical texts (including both being null) collapse
            // into one combined block. Any difference at all, even whitespace or line endings,
            // produces two separate columns.
            if (DocumentData.BillAddress != DocumentData.ShipAddress)
            {
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "col-6 mt-1");
                builder.OpenElement(60, "h6");
                builder.AddAttribute(61, "class", "invoice-from");
                builder.AddContent(62, Local["DOCUMENT_TYPE_BILLING_ADDRESS"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(63, "\n                        ");
                // Encodes the address first and only then turns line breaks into <br />, so
                // characters from the address are escaped while the inserted tags stay real
                // markup. The null-coalesce covers a null address, for which HtmlEncode returns
                // null. For example, "Main St 1\r\nTown" becomes "Main St 1<br />Town"; the
                // pattern accepts CRLF, LF and a lone CR.
                builder.AddContent(64, new MarkupString(Regex.Replace(HttpUtility.HtmlEncode(DocumentData.BillAddress) ?? string.Empty, "\r?\n|\r", "<br />")));
                builder.CloseElement();
                builder.AddMarkupContent(65, "\n                    ");
                builder.OpenElement(66, "div");
                builder.AddAttribute(67, "class", "col-6 mt-1");
                builder.OpenElement(68, "h6");
                builder.AddAttribute(69, "class", "invoice-to");
                builder.AddContent(70, Local["DOCUMENT_TYPE_SHIPPING_ADDRESS"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(71, "\n                        ");
                builder.AddContent(72, new MarkupString(Regex.Replace(HttpUtility.HtmlEncode(DocumentData.ShipAddress) ?? string.Empty, "\r?\n|\r", "<br />")));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "col-6 mt-1");
                builder.OpenElement(75, "h6");
                builder.AddAttribute(76, "class", "invoice-from");
                // Combined caption used when both addresses match; BillAddress is rendered because
                // it equals ShipAddress in this branch.
                builder.AddContent(77, Local["DOCUMENT_TYPE_BILLING_ADDRESS/SHIPPING_ADDRESS"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(78, "\n                        ");
                builder.AddContent(79, new MarkupString(Regex.Replace(HttpUtility.HtmlEncode(DocumentData.BillAddress) ?? string.Empty, "\r?\n|\r", "<br />")));
                builder.CloseElement();
            }
            // Closes the invoice-info row. The horizontal rule and the next close then finish the
            // header card-body opened with sequence number 4.
            builder.CloseElement();
            builder.AddMarkupContent(80, "\n            <hr>");
            builder.CloseElement();
            builder.AddMarkupContent(81, "\n        \n        ");

            // Item table
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "invoice-product-details table-responsive mx-md-25");
            builder.OpenElement(84, "table");
            builder.AddAttribute(85, "class", "table table-borderless mb-0");
            builder.OpenElement(86, "thead");
            builder.OpenElement(87, "tr");
            builder.AddAttribute(88, "class", "border-0");
            builder.OpenElement(89, "th");
            builder.AddAttribute(90, "scope", "col");
            builder.AddAttribute(91, "class", "text-left");
            // First of eight header cells. Each body row below must emit its cells in the same
            // order, so adding or moving a column means changing both places.
            builder.AddContent(92, Local["DOCUMENT_TYPE_IDENTIFIER"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(93, "\n                        ");
            builder.OpenElement(94, "th");
            builder.AddAttribute(95, "scope", "col");
            builder.AddAttribute(96, "class", "text-left");
            builder.AddContent(97, Local["DOCUMENT_TYPE_PRODUCT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n                        ");
            builder.OpenElement(99, "th");
            builder.AddAttribute(100, "scope", "col");
            builder.AddAttribute(101, "class", "text-right");
            builder.AddContent(102, Local["DOCUMENT_TYPE_QTY"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(103, "\n                        ");
            builder.OpenElement(104, "th");
            builder.AddAttribute(105, "scope", "col");
            builder.AddAttribute(106, "class", "text-right");
            builder.AddContent(107, Local["DOCUMENT_TYPE_UM"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(108, "\n                        ");
            builder.OpenElement(109, "th");
            builder.AddAttribute(110, "scope", "col");
            builder.AddAttribute(111, "class", "text-right");
            builder.AddContent(112, Local["DOCUMENT_TYPE_REBATE"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(113, "\n                        ");
            builder.OpenElement(114, "th");
            builder.AddAttribute(115, "scope", "col");
            builder.AddAttribute(116, "class", "text-right");
            builder.AddContent(117, Local["PurchaseOrder_WhitoutVAT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(118, "\n                        ");
            builder.OpenElement(119, "th");
            builder.AddAttribute(120, "scope", "col");
            builder.AddAttribute(121, "class", "text-right");
            builder.AddContent(122, Local["DOCUMENT_TYPE_VAT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(123, "\n                        ");
            builder.OpenElement(124, "th");
            builder.AddAttribute(125, "scope", "col");
            builder.AddAttribute(126, "class", "text-right");
            builder.AddContent(127, Local["PurchaseOrder_Total"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(128, "\n                ");

            builder.OpenElement(129, "tbody");
            // One table row per item, in list order. An empty list leaves tbody empty and makes
            // all three computed footer sums show 0.00.
            foreach (DocumentItemModel item in DocumentData.DocumentItems)
            {
                builder.OpenElement(130, "tr");
                builder.OpenElement(131, "td");
                builder.AddAttribute(132, "class", "text-left");
                builder.AddContent(133, item.Identifier);
                builder.CloseElement();
                builder.AddMarkupContent(134, "\n                            ");
                builder.OpenElement(135, "td");
                builder.AddAttribute(136, "class", "text-left");
                builder.OpenElement(137, "div");
                builder.AddAttribute(138, "style", " display: flex; align-items: center;");
                // Stored image bytes are inlined as a data URI; for example, ImageType "image/png"
                // gives "data:image/png;base64," followed by the encoded bytes. With no bytes, a
                // fixed placeholder from /images is used instead. Both branches keep the same
                // 100x100 size and right margin so the rows line up.
                if (item.Image != null)
                {
                    string imageSource = "data:" + item.ImageType + ";base64," + Convert.ToBase64String(item.Image);
                    builder.OpenElement(139, "img");
                    builder.AddAttribute(140, "width", "100");
                    builder.AddAttribute(141, "height", "100");
                    builder.AddAttribute(142, "style", "margin-right: 10px;");
                    builder.AddAttribute(143, "src", imageSource);
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(144, "<img width=\"100\" height=\"100\" style=\"margin-right: 10px;\" src=\"/images/no_image.png\">");
                }
                builder.OpenElement(145, "div");
                builder.OpenElement(146, "div");
                builder.AddContent(147, item.Name);
                builder.CloseElement();
                // The italic note line is emitted only for a non-empty Note, so rows without one
                // keep just the name line.
                if (!string.IsNullOrEmpty(item.Note))
                {
                    builder.OpenElement(148, "div");
                    builder.AddAttribute(149, "style", "font-style: italic");
                    builder.AddContent(150, item.Note);
                    builder.CloseElement();
                }
                // Closes, in order, the name/note wrapper, the flex container and the product
                // cell.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(151, "\n                            ");
                builder.OpenElement(152, "td");
                builder.AddAttribute(153, "class", "text-right");
                // The cast selects the object overload, which renders the quantity through its
                // default string form, without the two-decimal formatting used for the money
                // columns.
                builder.AddContent(154, (object)item.Qty);
                builder.CloseElement();
                builder.AddMarkupContent(155, "\n                            ");
                builder.OpenElement(156, "td");
                builder.AddAttribute(157, "class", "text-right");
                // Two decimals with group separators taken from the current culture, because
                // string.Format gets no format provider; the other money cells in this row use the
                // same format.
                builder.AddContent(158, string.Format("{0:N2}", item.UnitPrice));
                builder.CloseElement();
                builder.AddMarkupContent(159, "\n                            ");
                builder.OpenElement(160, "td");
                builder.AddAttribute(161, "class", "text-right");
                // The discount cell shows the item's own preformatted string unchanged.
                builder.AddContent(162, item.DiscountString);
                builder.CloseElement();
                builder.AddMarkupContent(163, "\n                            ");
                builder.OpenElement(164, "td");
                builder.AddAttribute(165, "class", "text-right");
                builder.AddContent(166, string.Format("{0:N2}", item.VatBase));
                builder.CloseElement();
                builder.AddMarkupContent(167, "\n                            ");
                builder.OpenElement(168, "td");
                builder.AddAttribute(169, "class", "text-right");
                // VAT per line is derived rather than stored: a LineTotal of 121.00 with a VatBase
                // of 100.00 shows 21.00.
                builder.AddContent(170, string.Format("{0:N2}", item.LineTotal - item.VatBase));
                builder.CloseElement();
                builder.AddMarkupContent(171, "\n                            ");
                builder.OpenElement(172, "td");
                builder.AddAttribute(173, "class", "text-primary text-right font-weight-bold");
                builder.AddContent(174, string.Format("{0:N2}", item.LineTotal));
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes tbody, the table and the table wrapper div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(175, "\n\n        \n        ");

            // Footer: note, payment and shipping method, totals
            builder.OpenElement(176, "div");
            builder.AddAttribute(177, "class", "card-body pt-0 mx-25");
            builder.AddMarkupContent(178, "<hr>\n            ");
            builder.OpenElement(179, "div");
            builder.AddAttribute(180, "class", "row");
            builder.OpenElement(181, "div");
            builder.AddAttribute(182, "class", "col-4 col-sm-6 mt-75");
            builder.OpenElement(183, "h6");
            builder.AddAttribute(184, "class", "invoice-from");
            builder.AddContent(185, Local["PurchaseOrder_Note"].Value);
            builder.AddContent(186, ":");
            builder.CloseElement();
            builder.AddMarkupContent(187, "\n                    ");
            builder.OpenElement(188, "p");
            // A null Note falls back to a localized placeholder before encoding, while an empty
            // string is kept and gives an empty paragraph. The encoded text then gets the same
            // line-break replacement as the addresses.
            string encodedNote = HttpUtility.HtmlEncode(DocumentData.Note ?? Local["PurchaseOrder_EmptyNote"].Value);
            builder.AddContent(189, new MarkupString(Regex.Replace(encodedNote, "\r?\n|\r", "<br />")));
            builder.CloseElement();
            builder.AddMarkupContent(190, "\n                        ");
            builder.OpenElement(191, "h6");
            builder.AddAttribute(192, "class", "invoice-from");
            builder.AddContent(193, Local["PaymentMethod"].Value);
            builder.AddContent(194, ":");
            builder.CloseElement();
            builder.AddMarkupContent(195, "\n                        ");
            builder.AddContent(196, new MarkupString(DocumentData.PaymentMethod));
            builder.AddMarkupContent(197, "\n                        ");
            builder.OpenElement(198, "h6");
            builder.AddAttribute(199, "class", "invoice-from");
            builder.AddContent(200, Local["ShippingMethod"].Value);
            builder.AddContent(201, ":");
            builder.CloseElement();
            builder.AddMarkupContent(202, "\n                        ");
            builder.AddContent(203, new MarkupString(DocumentData.ShippingMethod));
            // Closes the left footer column that holds the note, payment method and shipping
            // method.
            builder.CloseElement();
            builder.AddMarkupContent(204, "\n                ");

            // Right footer column holding the totals block. Its col-8/col-6 widths pair with the
            // col-4/col-6 widths of the left column to fill the row.
            builder.OpenElement(205, "div");
            builder.AddAttribute(206, "class", "col-8 col-sm-6 d-flex justify-content-end mt-75");
            builder.OpenElement(207, "div");
            builder.AddAttribute(208, "class", "invoice-subtotal");

            builder.OpenElement(209, "div");
            builder.AddAttribute(210, "class", "invoice-calc d-flex justify-content-between font-weight-bold");
            builder.OpenElement(211, "span");
            builder.AddAttribute(212, "class", "invoice-title");
            builder.AddContent(213, Local["PurchaseOrder_CurrentDiscount"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(214, "\n                            ");
            builder.OpenElement(215, "span");
            builder.AddAttribute(216, "class", "invoice-value");
            // Computed from the items: each one adds UnitPrice * Qty - VatBase. For example, a
            // UnitPrice of 10.00, a Qty of 3 and a VatBase of 27.00 adds 3.00.
            builder.AddContent(217, string.Format("{0:N2}", DocumentData.DocumentItems.Sum(i => i.UnitPrice * i.Qty - i.VatBase)));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(218, "\n                        ");

            builder.OpenElement(219, "div");
            builder.AddAttribute(220, "class", "invoice-calc d-flex justify-content-between");
            builder.OpenElement(221, "span");
            builder.AddAttribute(222, "class", "invoice-title");
            builder.AddAttribute(223, "style", "margin-right: 30px");
            builder.AddContent(224, Local["DOCUMENT_TYPE_TOTAL_WITHOUT_VAT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(225, "\n                            ");
            builder.OpenElement(226, "span");
            builder.AddAttribute(227, "class", "invoice-value");
            // Sum of VatBase over all items, so it adds up the per-row base column.
            builder.AddContent(228, string.Format("{0:N2}", DocumentData.DocumentItems.Sum(i => i.VatBase)));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(229, "\n                        ");

            builder.OpenElement(230, "div");
            builder.AddAttribute(231, "class", "invoice-calc d-flex justify-content-between");
            builder.OpenElement(232, "span");
            builder.AddAttribute(233, "class", "invoice-title");
            builder.AddContent(234, Local["DOCUMENT_TYPE_TOTAL_VAT"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(235, "\n                            ");
            builder.OpenElement(236, "span");
            builder.AddAttribute(237, "class", "invoice-value");
            // Sum of the per-row VAT column, LineTotal - VatBase for each item; for example, rows
            // of 21.00 and 4.20 give 25.20.
            builder.AddContent(238, string.Format("{0:N2}", DocumentData.DocumentItems.Sum(i => i.LineTotal - i.VatBase)));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(239, "\n                        <hr>\n                        ");

            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "invoice-calc d-flex justify-content-between text-primary font-weight-bold");
            builder.OpenElement(242, "span");
            builder.AddAttribute(243, "class", "invoice-title");
            builder.AddContent(244, Local["DOCUMENT_TYPE_TOTAL"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(245, "\n                            ");
            builder.OpenElement(246, "span");
            builder.AddAttribute(247, "class", "invoice-value");
            // The grand total comes from DocumentData.Total itself, not from summing the rows
            // above.
            builder.AddContent(248, string.Format("{0:N2}", DocumentData.Total));
            builder.CloseElement();
            builder.CloseElement();

            // These six calls close, in order, invoice-subtotal, the right column, the footer row,
            // the footer card-body, card-content and the outer card. Each one must match an
            // earlier OpenElement for the tree to stay balanced.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
