/*
 * Renders a dispatch document's address and shipment form as a hand-built render tree, binding
 * each input directly to properties of the DispatchDocument parameter. When editable is false, a
 * client dropdown comes first. Picking a client fetches that client's stored direction and client
 * record, then fills or clears the address depending on whether the stored address is validated,
 * and sets selectedClient so the zip and change-address row appears. Picking a city clears every
 * street-level field, and the street autocomplete's data URL carries the chosen city, so the
 * address is entered top down. On initialization the document states are loaded, and the entries
 * with ids "60" and "0" are copied into their own lists.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using B2BAdmin50.Localization;

using System;
using System.Collections.Generic;

using System.Net.Http;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Calendars;

using Syncfusion.Blazor.Notifications;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class EditDispatchDocumentAddress : ComponentBase
    {
        /// <summary>
        /// Used for the REST calls made outside the Syncfusion data managers; each call also passes
        /// tokenString.
        /// </summary>
        [Inject] HttpClient http { get; set; }

        [Inject] private IStringLocalizer<Admin> Local { get; set; }

        [Inject] IConfiguration Configuration { get; set; }
        [Parameter] public DispatchDocumentModel DispatchDocument { get; set; }
        /// <summary>
        /// Appended to the client-list URL, so the dropdown offers only the clients that endpoint
        /// returns for this transport document.
        /// </summary>
        [Parameter] public Guid TransportDocumentUid { get; set; }

        /// <summary>
        /// Sent as request headers by every SfDataManager in the form; it starts as an empty
        /// dictionary so those managers never receive null.
        /// </summary>
        [Parameter] public IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Passed as the second argument to every http call in this component: receipt number,
        /// client direction, client and document states.
        /// </summary>
        [Parameter] public string tokenString { get; set; }

        [Parameter] public short transportDocumentState { get; set; }
        /// <summary>
        /// False shows the client picker and fills name and contact from the chosen client. True
        /// hides the picker, shows the receipt-number row and always shows the zip and
        /// change-address row.
        /// </summary>
        [Parameter] public bool editable { get; set; } = true;


        /// <summary>
        /// Whole state list returned by GetDocumentStatus; it is replaced, not appended to, when
        /// that call completes.
        /// </summary>
        List<KeyValueModel> documentStates = new List<KeyValueModel>();
        /// <summary>
        /// Holds the "60" entry from documentStates if the server list contains one, otherwise it
        /// stays empty.
        /// </summary>
        List<KeyValueModel> state60 = new List<KeyValueModel>();
        /// <summary>
        /// Holds the "0" entry from documentStates if present, filled the same way as state60.
        /// </summary>
        List<KeyValueModel> state0 = new List<KeyValueModel>();
        /// <summary>
        /// Set to true only at the end of ValueChangeHandlerClients and never reset here; once a
        /// client is chosen, the zip and change-address row stays visible.
        /// </summary>
        private bool selectedClient { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals because Blazor's diff matches frames by them. They
        /// must stay unique and must not be computed in loops or conditions; gaps such as 7, 20 and
        /// 23 are harmless. Enabled flags are recomputed on every render from DispatchDocument,
        /// which is how the fields unlock step by step.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The client picker exists only in non-editable mode, so ValueChangeHandlerClients can
            // fire only from this branch.
            if (!editable)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "form-row");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "form-group col-md-12");
                builder.OpenElement(4, "label");
                builder.AddAttribute(5, "class", "e-float-text e-label-top");
                builder.AddContent(6, Local["DispatchDocumentList_Client"].Value);
                builder.CloseElement();
                builder.OpenComponent<SfDropDownList<Guid, KeyValueModel>>(8);
                builder.AddAttribute(9, "Placeholder", Local["Placeholder_choose_client"].Value);
                builder.AddAttribute(10, "AllowFiltering", true);
                builder.AddAttribute(11, "EnableVirtualization", true);
                // Value and ValueChanged together form a two-way binding: the selected Id lands in
                // ClientUid before or alongside the ValueChange event handled below.
                builder.AddAttribute(12, "Value", DispatchDocument.ClientUid);
                builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => DispatchDocument.ClientUid = value));
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfDataManager>(15);
                    content.AddAttribute(16, "Headers", HeaderData);
                    // BasePath is concatenated without a separator, so the configured value must
                    // end in a slash for the URL to be well formed.
                    content.AddAttribute(17, "Url", Configuration["BasePath"] + "api/ClientsForDispatchDocument/" + TransportDocumentUid.ToString());
                    content.AddAttribute(18, "CrossDomain", true);
                    // OData v4 is used here, so the filtering and virtual scrolling turned on
                    // above are sent to the server as OData queries.
                    content.AddAttribute(19, "Adaptor", Adaptors.ODataV4Adaptor);
                    content.CloseComponent();
                    content.OpenComponent<DropDownListEvents<Guid, KeyValueModel>>(21);
                    // Selecting a client triggers the direction and client fetches that fill the
                    // address and contact fields.
                    content.AddAttribute(22, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<Guid, KeyValueModel>>(this, ValueChangeHandlerClients));
                    content.CloseComponent();
                    content.OpenComponent<DropDownListFieldSettings>(24);
                    // Maps KeyValueModel.Name to the shown text and KeyValueModel.Id to the bound
                    // value, so ClientUid receives the Id.
                    content.AddAttribute(25, "Text", "Name");
                    content.AddAttribute(26, "Value", "Id");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Wrapper for the rest of the form; it is closed by the final CloseElement at the end
            // of this method.
            builder.OpenElement(27, "div");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "form-row");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-group col-md-12");
            builder.OpenElement(32, "label");
            builder.AddAttribute(33, "class", "e-float-text e-label-top");
            builder.AddContent(34, Local["DispatchDocumentList_City"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfAutoComplete<string, KeyValueModel>>(36);
            // City is editable while the address is unvalidated or no client is set. Example: a
            // client whose stored address is validated gives IsAddressValid true and a non-empty
            // ClientUid, so the field is locked until EditAddressEnable resets validity.
            builder.AddAttribute(37, "Enabled", DispatchDocument.IsAddressValid == false || DispatchDocument.ClientUid == Guid.Empty);
            builder.AddAttribute(38, "Value", DispatchDocument.City);
            builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.City = value));
            // ValueExpression lets the EditContext identify the City field, so the
            // ValidationMessage below can report errors for it.
            builder.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.City));
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(42);
                content.AddAttribute(43, "Headers", HeaderData);
                // Settlements use UrlAdaptor, unlike the OData client list, so this endpoint must
                // answer in the UrlAdaptor result shape.
                content.AddAttribute(44, "Url", Configuration["BasePath"] + "api/Settlements");
                content.AddAttribute(45, "CrossDomain", true);
                content.AddAttribute(46, "Adaptor", Adaptors.UrlAdaptor);
                content.CloseComponent();
                content.OpenComponent<AutoCompleteEvents<string, KeyValueModel>>(48);
                content.AddAttribute(49, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, KeyValueModel>>(this, ValueChangeHandlerCity));
                content.CloseComponent();
                content.OpenComponent<AutoCompleteFieldSettings>(51);
                content.AddAttribute(52, "Text", "Name");
                // Because Value maps to Id, choosing a suggestion stores the settlement's Id in
                // City, while ValueChangeHandlerCity stores its Name in CityName.
                content.AddAttribute(53, "Value", "Id");
                content.CloseComponent();
            }));
            // Runs on each render and keeps CityAutoComplete pointing at the current city
            // component instance.
            builder.AddComponentReferenceCapture(54, component => CityAutoComplete = (SfAutoComplete<string, KeyValueModel>)component);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(56);
            builder.AddAttribute(57, "For", (Expression<Func<string>>)(() => DispatchDocument.City));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "form-row");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "form-group col-md-12");
            builder.OpenElement(63, "label");
            builder.AddAttribute(64, "class", "e-float-text e-label-top");
            builder.AddContent(65, Local["DispatchDocumentList_Street"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfAutoComplete<string, KeyValueModel>>(67);
            // Street needs a non-empty City plus one of the same unlock conditions used for City.
            // Example: ClientUid empty and City set gives enabled; City empty gives disabled
            // whatever the validity.
            builder.AddAttribute(68, "Enabled",
                (DispatchDocument.IsAddressValid == false && !string.IsNullOrEmpty(DispatchDocument.City))
                || (DispatchDocument.ClientUid == Guid.Empty && !string.IsNullOrEmpty(DispatchDocument.City)));
            builder.AddAttribute(69, "Value", DispatchDocument.Street);
            builder.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.Street = value));
            builder.AddAttribute(71, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.Street));
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(73);
                content.AddAttribute(74, "Headers", HeaderData);
                // City's current value forms the last URL segment, so the street suggestions
                // follow whichever city is selected at render time.
                content.AddAttribute(75, "Url", Configuration["BasePath"] + "api/Streets/" + DispatchDocument.City);
                content.AddAttribute(76, "CrossDomain", true);
                content.AddAttribute(77, "Adaptor", Adaptors.UrlAdaptor);
                content.CloseComponent();
                content.OpenComponent<AutoCompleteEvents<string, KeyValueModel>>(79);
                // The handler only records the street's display name; Street itself is set through
                // ValueChanged above.
                content.AddAttribute(80, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, KeyValueModel>>(this, ValueChangeHandlerStreet));
                content.CloseComponent();
                content.OpenComponent<AutoCompleteFieldSettings>(82);
                content.AddAttribute(83, "Text", "Name");
                content.AddAttribute(84, "Value", "Id");
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(86);
            builder.AddAttribute(87, "For", (Expression<Func<string>>)(() => DispatchDocument.Street));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Number and sub-number unlock only after both city and street are filled, under the
            // same validity or no-client conditions used above.
            bool streetDetailsEnabled =
                (DispatchDocument.IsAddressValid == false && !string.IsNullOrEmpty(DispatchDocument.City) && !string.IsNullOrEmpty(DispatchDocument.Street))
                || (DispatchDocument.ClientUid == Guid.Empty && !string.IsNullOrEmpty(DispatchDocument.City) && !string.IsNullOrEmpty(DispatchDocument.Street));

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "form-row");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "form-group col-md-12");
            builder.OpenElement(93, "label");
            builder.AddAttribute(94, "class", "e-float-text e-label-top");
            builder.AddContent(95, Local["DispatchDocumentList_StreetNumber"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(97);
            builder.AddAttribute(98, "Enabled", streetDetailsEnabled);
            builder.AddAttribute(99, "Value", DispatchDocument.StreetNumber);
            builder.AddAttribute(100, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.StreetNumber = value));
            builder.AddAttribute(101, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.StreetNumber));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(103);
            builder.AddAttribute(104, "For", (Expression<Func<string>>)(() => DispatchDocument.StreetNumber));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "form-row");
            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "form-group col-md-12");
            builder.OpenElement(110, "label");
            builder.AddAttribute(111, "class", "e-float-text e-label-top");
            builder.AddContent(112, Local["DispatchDocumentList_StreetSubNumber"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(114);
            builder.AddAttribute(115, "Enabled", streetDetailsEnabled);
            builder.AddAttribute(116, "Value", DispatchDocument.StreetSubNumber);
            builder.AddAttribute(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.StreetSubNumber = value));
            builder.AddAttribute(118, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.StreetSubNumber));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Shown in editable mode, or in picker mode once a client has been chosen; before
            // that, the picker form has no zip or change-address row.
            if (selectedClient || editable)
            {
                builder.OpenElement(119, "div");
                builder.AddAttribute(120, "class", "form-row");
                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "form-group col-md-12");
                builder.OpenElement(123, "label");
                builder.AddAttribute(124, "class", "e-float-text e-label-top");
                builder.AddContent(125, Local["DispatchDocumentList_Zip"].Value);
                builder.CloseElement();
                builder.OpenComponent<SfTextBox>(127);
                // Zip is always read-only here; it changes only through ValueChangeHandlerClients
                // or when a handler clears it.
                builder.AddAttribute(128, "Enabled", false);
                builder.AddAttribute(129, "Value", DispatchDocument.Zip);
                builder.AddAttribute(130, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.Zip = value));
                builder.AddAttribute(131, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.Zip));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "form-row");
                builder.OpenElement(135, "div");
                builder.AddAttribute(136, "class", "form-group col-md-6");
                builder.OpenComponent<SfButton>(137);
                // Resets the address so the user can re-enter it; the button is disabled while
                // IsAddressValid is false because the fields are already unlocked then.
                builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => EditAddressEnable()));
                builder.AddAttribute(139, "Disabled", DispatchDocument.IsAddressValid == false);
                builder.AddAttribute(140, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(141, Local["DispatchDocumentList_ChangeAddressButton"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(143, "div");
                builder.AddAttribute(144, "class", "form-group col-md-6");
                builder.OpenComponent<SfCheckBox<bool>>(145);
                builder.AddAttribute(146, "Value", "false");
                // Saving the entered address back to the client is only offered while the address
                // is not validated, for example after EditAddressEnable or when the stored address
                // was unvalidated.
                builder.AddAttribute(147, "Disabled", DispatchDocument.IsAddressValid == true);
                builder.AddAttribute(148, "Label", Local["DispatchDocument_SaveNewAddress"].Value);
                builder.AddAttribute(149, "Checked", DispatchDocument.SaveClientDirection);
                builder.AddAttribute(150, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => DispatchDocument.SaveClientDirection = value));
                builder.AddAttribute(151, "CheckedExpression", (Expression<Func<bool>>)(() => DispatchDocument.SaveClientDirection));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "class", "form-row");
            builder.OpenElement(154, "div");
            builder.AddAttribute(155, "class", "col");
            // Both radio buttons share the group name "options" and bind the same nullable
            // IsPerson; this one stands for true.
            builder.OpenComponent<SfRadioButton<bool?>>(156);
            builder.AddAttribute(157, "Label", Local["Person"].Value);
            builder.AddAttribute(158, "Name", "options");
            builder.AddAttribute(159, "Value", "true");
            builder.AddAttribute(160, "Checked", DispatchDocument.IsPerson);
            builder.AddAttribute(161, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => DispatchDocument.IsPerson = value));
            builder.AddAttribute(162, "CheckedExpression", (Expression<Func<bool?>>)(() => DispatchDocument.IsPerson));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "col");
            // Second option of the same group, standing for false, so selecting it writes false
            // into IsPerson.
            builder.OpenComponent<SfRadioButton<bool?>>(166);
            builder.AddAttribute(167, "Label", Local["LocalEntity"].Value);
            builder.AddAttribute(168, "Name", "options");
            builder.AddAttribute(169, "Value", "false");
            builder.AddAttribute(170, "Checked", DispatchDocument.IsPerson);
            builder.AddAttribute(171, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => DispatchDocument.IsPerson = value));
            builder.AddAttribute(172, "CheckedExpression", (Expression<Func<bool?>>)(() => DispatchDocument.IsPerson));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(173, "\n    <br>");

            // The receipt-number row appears only in editable mode.
            if (editable)
            {
                builder.OpenElement(174, "div");
                builder.AddAttribute(175, "class", "form-row");
                builder.AddAttribute(176, "style", "align-items: flex-end");
                builder.OpenElement(177, "div");
                builder.AddAttribute(178, "class", "form-group col-md-6");
                builder.OpenElement(179, "label");
                builder.AddAttribute(180, "class", "e-float-text e-label-top");
                builder.AddContent(181, Local["ReceiptNumber"].Value);
                builder.CloseElement();
                builder.OpenComponent<SfTextBox>(183);
                // Read-only; the only way to fill it is the button next to it.
                builder.AddAttribute(184, "Enabled", false);
                builder.AddAttribute(185, "Value", DispatchDocument.ReceiptNumber);
                builder.AddAttribute(186, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.ReceiptNumber = value));
                builder.AddAttribute(187, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.ReceiptNumber));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(189, "div");
                builder.AddAttribute(190, "class", "form-group col-md-6");
                builder.OpenElement(191, "button");
                builder.AddAttribute(192, "class", "btn btn-primary btn-sm");
                builder.AddAttribute(193, "type", "button");
                // Requests a new number for the document's DeliveryCompanyUid. The assignment
                // happens after the await, so a failed request leaves the previous number
                // untouched. StateHasChanged then redraws the read-only box with the new number.
                builder.AddAttribute(194, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                {
                    string url = Configuration["BasePath"] + "api/CreateReceiptNumber/" + DispatchDocument.DeliveryCompanyUid.ToString();
                    DispatchDocument.ReceiptNumber = await http.GetStringAsync(url, tokenString);
                    StateHasChanged();
                }));
                builder.AddContent(195, Local["CreateReceiptNumber"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(196, "div");
            builder.AddAttribute(197, "class", "form-row");
            builder.OpenElement(198, "div");
            builder.AddAttribute(199, "class", "form-group col-md-12");
            builder.OpenElement(200, "label");
            builder.AddAttribute(201, "class", "e-float-text e-label-top");
            builder.AddContent(202, Local["DispatchDocumentList_WeightTotal"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfNumericTextBox<decimal>>(204);
            // Weight and Total are shown with two decimals; PayTotal below sets no Decimals and
            // uses the component default.
            builder.AddAttribute(205, "Decimals", (int?)2);
            builder.AddAttribute(206, "Value", DispatchDocument.WeightTotal);
            builder.AddAttribute(207, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => DispatchDocument.WeightTotal = value));
            builder.AddAttribute(208, "ValueExpression", (Expression<Func<decimal>>)(() => DispatchDocument.WeightTotal));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<decimal>>(210);
            builder.AddAttribute(211, "For", (Expression<Func<decimal>>)(() => DispatchDocument.WeightTotal));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(213, "div");
            builder.AddAttribute(214, "class", "form-row");
            builder.OpenElement(215, "div");
            builder.AddAttribute(216, "class", "form-group col-md-12");
            builder.OpenElement(217, "label");
            builder.AddAttribute(218, "class", "e-float-text e-label-top");
            builder.AddContent(219, Local["DispatchDocumentList_Total"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfNumericTextBox<decimal>>(221);
            builder.AddAttribute(222, "Decimals", (int?)2);
            builder.AddAttribute(223, "Value", DispatchDocument.Total);
            builder.AddAttribute(224, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => DispatchDocument.Total = value));
            builder.AddAttribute(225, "ValueExpression", (Expression<Func<decimal>>)(() => DispatchDocument.Total));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<decimal>>(227);
            builder.AddAttribute(228, "For", (Expression<Func<decimal>>)(() => DispatchDocument.Total));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(230, "div");
            builder.AddAttribute(231, "class", "form-row");
            builder.OpenElement(232, "div");
            builder.AddAttribute(233, "class", "form-group col-md-12");
            builder.OpenElement(234, "label");
            builder.AddAttribute(235, "class", "e-float-text e-label-top");
            builder.AddContent(236, Local["DispatchDocumentList_PayTotal"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfNumericTextBox<decimal>>(238);
            builder.AddAttribute(239, "Value", DispatchDocument.PayTotal);
            builder.AddAttribute(240, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => DispatchDocument.PayTotal = value));
            builder.AddAttribute(241, "ValueExpression", (Expression<Func<decimal>>)(() => DispatchDocument.PayTotal));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<decimal>>(243);
            builder.AddAttribute(244, "For", (Expression<Func<decimal>>)(() => DispatchDocument.PayTotal));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(246, "div");
            builder.AddAttribute(247, "class", "form-row");
            builder.OpenElement(248, "div");
            builder.AddAttribute(249, "class", "form-group col-md-12");
            builder.OpenElement(250, "label");
            builder.AddAttribute(251, "class", "e-float-text e-label-top");
            builder.AddContent(252, Local["DispatchDocumentList_Content"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(254);
            // The field labelled as content is bound to ChildReference.
            builder.AddAttribute(255, "Value", DispatchDocument.ChildReference);
            builder.AddAttribute(256, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.ChildReference = value));
            builder.AddAttribute(257, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.ChildReference));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(259);
            builder.AddAttribute(260, "For", (Expression<Func<string>>)(() => DispatchDocument.ChildReference));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(262, "div");
            builder.AddAttribute(263, "class", "form-row");
            builder.OpenElement(264, "div");
            builder.AddAttribute(265, "class", "form-group col-md-12");
            builder.OpenElement(266, "label");
            builder.AddAttribute(267, "class", "e-float-text e-label-top");
            builder.AddContent(268, Local["DispatchDocumentList_ReceiptName"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(270);
            builder.AddAttribute(271, "Value", DispatchDocument.Name);
            builder.AddAttribute(272, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.Name = value));
            builder.AddAttribute(273, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.Name));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(275);
            builder.AddAttribute(276, "For", (Expression<Func<string>>)(() => DispatchDocument.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(278, "div");
            builder.AddAttribute(279, "class", "form-row");
            builder.OpenElement(280, "div");
            builder.AddAttribute(281, "class", "form-group col-md-12");
            builder.OpenElement(282, "label");
            builder.AddAttribute(283, "class", "e-float-text e-label-top");
            builder.AddContent(284, Local["DispatchDocumentList_ContactPerson"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(286);
            builder.AddAttribute(287, "Value", DispatchDocument.Contact);
            builder.AddAttribute(288, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.Contact = value));
            builder.AddAttribute(289, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.Contact));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(291, "div");
            builder.AddAttribute(292, "class", "form-row");
            builder.OpenElement(293, "div");
            builder.AddAttribute(294, "class", "form-group col-md-12");
            builder.OpenElement(295, "label");
            builder.AddAttribute(296, "class", "e-float-text e-label-top");
            builder.AddContent(297, Local["DispatchDocumentList_ContactPhone"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(299);
            builder.AddAttribute(300, "Value", DispatchDocument.ContactPhone);
            builder.AddAttribute(301, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DispatchDocument.ContactPhone = value));
            builder.AddAttribute(302, "ValueExpression", (Expression<Func<string>>)(() => DispatchDocument.ContactPhone));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Blazor renders once before this await completes, so the form first appears while
        /// documentStates is still empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await GetDocumentStatus();
        }



        /// <summary>
        /// Clears every address part and marks the address invalid. On the next render City
        /// unlocks, Street waits for a city again, the change button disables and the save-address
        /// checkbox enables.
        /// </summary>
        private void EditAddressEnable()
        {
            DispatchDocument.City = "";
            DispatchDocument.CityName = "";
            DispatchDocument.Street = "";
            DispatchDocument.StreetName = "";
            DispatchDocument.StreetNumber = "";
            DispatchDocument.StreetSubNumber = "";
            DispatchDocument.Zip = "";
            DispatchDocument.Pak = "";
            DispatchDocument.IsAddressValid = false;
            StateHasChanged();
        }

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree during each render.
        /// </summary>
        SfAutoComplete<string, KeyValueModel> CityAutoComplete;

        /// <summary>
        /// City itself arrives through the ValueChanged binding. This handler clears street,
        /// numbers, zip and Pak, because they belonged to the previous city and the street list is
        /// now fetched for the new one.
        /// </summary>
        private async Task ValueChangeHandlerCity(ChangeEventArgs<string, KeyValueModel> args)
        {
            DispatchDocument.StreetName = "";
            DispatchDocument.Street = "";

            DispatchDocument.StreetNumber = "";
            DispatchDocument.StreetSubNumber = "";

            DispatchDocument.Zip = "";
            DispatchDocument.Pak = "";


            // CityName changes only when a suggestion's data arrives; without ItemData it keeps
            // its previous value, while the street-level fields are still cleared.
            if (args.ItemData != null)
            {
                DispatchDocument.CityName = args.ItemData.Name;
            }
        }

        private async Task ValueChangeHandlerStreet(ChangeEventArgs<string, KeyValueModel> args)
        {
            // Records the street's display name next to the Id that the binding stores in Street;
            // without ItemData, StreetName is left unchanged.
            if (args.ItemData != null)
            {
                DispatchDocument.StreetName = args.ItemData.Name;
            }
        }

        /// <summary>
        /// Runs two sequential GETs keyed by the chosen client's Id: the stored direction first,
        /// then the client record. The address and contact fields are filled from both before the
        /// form is redrawn.
        /// </summary>
        private async Task ValueChangeHandlerClients(ChangeEventArgs<Guid, KeyValueModel> args)
        {
            string baseUrl = Configuration["BasePath"] + "api/ClientDirection/" + args.ItemData.Id;
            ClientDirrection dir = await http.GetFromJsonAsync<ClientDirrection>(baseUrl, tokenString);

            // A missing validated_address counts as false. Example: a null value gives
            // IsAddressValid false, so every address field below is set to an empty string and the
            // user must enter the address by hand.
            DispatchDocument.IsAddressValid = dir.validated_address ?? false;
            // Here City and CityName both receive the direction's city text, whereas selecting
            // from the city autocomplete puts the settlement Id into City.
            DispatchDocument.City = (DispatchDocument.IsAddressValid == true)? dir.city : "";
            DispatchDocument.CityName = (DispatchDocument.IsAddressValid == true) ? dir.city : "";

            DispatchDocument.Street = (DispatchDocument.IsAddressValid == true) ? dir.street : "";
            DispatchDocument.StreetName = (DispatchDocument.IsAddressValid == true) ? dir.street : "";

            DispatchDocument.StreetNumber = (DispatchDocument.IsAddressValid == true) ? dir.street_number : "";
            DispatchDocument.StreetSubNumber = (DispatchDocument.IsAddressValid == true) ? dir.street_subnumber : "";

            DispatchDocument.Zip = (DispatchDocument.IsAddressValid == true) ? dir.zip : "";
            DispatchDocument.Pak = (DispatchDocument.IsAddressValid == true) ? dir.pak : "";

            // The recipient name, contact and phone come from the client only in non-editable
            // mode; otherwise they are blanked.
            DispatchDocument.Name = (editable == false) ? args.ItemData.Name : "";

            baseUrl = Configuration["BasePath"] + "api/getclient/" + args.ItemData.Id;
            EditClientModel client = await http.GetFromJsonAsync<EditClientModel>(baseUrl, tokenString);
            DispatchDocument.Contact = (editable == false) ? client.Contact : "";
            DispatchDocument.ContactPhone = (editable == false) ? client.Phone : "";


            // Reveals the zip and change-address row, and StateHasChanged redraws with the new
            // values and enable states.
            selectedClient = true;
            StateHasChanged();
        }


        /// <summary>
        /// Loads the state list, then picks the entries with ids "60" and "0" into single-item
        /// lists. Ids are compared as strings, so they must match exactly.
        /// </summary>
        private async Task GetDocumentStatus()
        {
            string baseUrl = Configuration["BasePath"] + "api/GetDocumentStateForDispatchDocuments";
            documentStates = await http.GetFromJsonAsync<List<KeyValueModel>>(baseUrl, tokenString);

            // FirstOrDefault keeps only the first match; if the list contains duplicate "60"
            // entries, the later ones are ignored.
            KeyValueModel state = documentStates.FirstOrDefault(x => x.Id == "60");
            if (state != null)
            {
                state60.Add(state);
            }

            state = documentStates.FirstOrDefault(x => x.Id == "0");
            if (state != null)
            {
                state0.Add(state);
            }

        }
    }
}
