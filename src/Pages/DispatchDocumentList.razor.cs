/*
 * Shows the dispatch documents of one transport document, named by the route Guid, in a
 * server-paged grid, and offers actions on them: reassigning them to another transport document,
 * assigning invoices, creating or editing entries, viewing delivery errors and printing labels.
 * OnInitializedAsync loads the transport document header, the delivery companies and the endpoint
 * URLs; the grid then fetches its own rows through a URL adaptor. Toolbar, selection and save
 * events go to handlers that PUT or PATCH JSON, and most of them pass the reply to handleResponse,
 * which refreshes the grid and shows a toast. Fields such as editable, preventClosing and
 * currentDocument carry state from a UI event to the handler that later reads it, so the event
 * that sets them must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Documents;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Action = Syncfusion.Blazor.Grids.Action;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// The :guid route constraint keeps any other segment from matching this route, so
    /// TransportDocumentUid always holds a parsed Guid.
    /// </summary>
    [Authorize]
    [Route("/DispatchDocumentList/{TransportDocumentUid:guid}")]
    public class DispatchDocumentList : BaseGridComponent<DispatchDocumentModel>
    {
        /// <summary>
        /// Bound from the route and used in every endpoint URL, in the invoices link and in the
        /// breadcrumb, so one page instance always works on a single transport document.
        /// </summary>
        [Parameter]
        public Guid TransportDocumentUid { get; set; }
        [Inject]
        NavigationManager NavManager { get; set; }
        [Inject] private IJSRuntime js { get; set; }
        [Inject] private HttpClient http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Filled once in OnInitializedAsync through GetDeliveryCompany and used as the data source
        /// of the delivery company dropdown in the change-transport-document modal.
        /// </summary>
        List<DeliveryCompany> listDeliveryCompany = new List<DeliveryCompany>();
        /// <summary>
        /// Taken from the grid's checkbox selection when SaveDate runs; only the Uids are sent.
        /// </summary>
        List<DispatchDocumentModel> SelectedDocuments = new List<DispatchDocumentModel>();
        Modal transferInvoiceModal { get; set; }
        private Modal assignInvoiceModal { get; set; }
        /// <summary>
        /// Chooses what a grid Save does. The toolbar Add sets it to false, and ActionBegin then
        /// creates a special dispatch document. Edit and a row double-click set it to true, and
        /// Save then updates the row. It is also passed to the edit template.
        /// </summary>
        bool editable = true;
        /// <summary>
        /// Bound two-way to the date picker in the change modal; the Change button stays disabled
        /// while this or deliveryCompanyUid has no value.
        /// </summary>
        DateTime? selectedDate;
        /// <summary>
        /// Bound to the delivery company dropdown. SaveDate has a parameter of the same name that
        /// hides this field inside that method.
        /// </summary>
        Guid? deliveryCompanyUid;
        private Modal ModalAlert { get; set; }
        /// <summary>
        /// Null until the fetch in OnInitializedAsync finishes; the header block checks for null,
        /// because Blazor can render once while that fetch is still awaited.
        /// </summary>
        public TransportDocumentModel DocumentData { get; set; }
        /// <summary>
        /// Set by OpenPrintAlert before the alert modal opens, and read by that modal's OK button,
        /// so the printed label belongs to the row whose print icon was clicked.
        /// </summary>
        private DispatchDocumentModel currentDocument { get; set; }
        List<object> ToolbarItems = new();
        /// <summary>
        /// References to item objects inside ToolbarItems; setting Disabled on them changes the
        /// toolbar the grid shows.
        /// </summary>
        ItemModel ChangeTransportDocumentToolbarItem;
        ItemModel AssignDocumentInvoicesToolbarItem;
        public string ApiUrlTransportDocuments { get; set; }
        private int selectedRowCount = 0;
        /// <summary>
        /// Replaced by HandleCheckInvoice with the picker's current selection, and cleared on
        /// cancel or after the assign request has been built.
        /// </summary>
        public List<DocumentModel> selectedDocumentInvoices = new List<DocumentModel>();
        /// <summary>
        /// Starts true, so the Add button of the assign modal stays disabled until the picker
        /// reports at least one selected invoice.
        /// </summary>
        public bool IsButtonAddDisabled { get; set; } = true;
        /// <summary>
        /// Entries for the PrintState filter dropdown; the Id values 1, 2 and 3 match the
        /// PrintState tests in the action column.
        /// </summary>
        public List<KeyValue> printStates = new List<KeyValue>();
        /// <summary>
        /// Result of the latest ShowErrors call, rendered by the errors modal body; it stays null
        /// until the first call.
        /// </summary>
        DeliveryCompanyRequest DeliveryCompanyRequest;
        public SfToast ToastObjFail;
        public SfToast ToastObjSuccess;
        /// <summary>
        /// When true, ActionBegin cancels the grid save, so the edit dialog stays open.
        /// UpdateDispatchDocument sets it around its request, and handleResponse sets it when the
        /// server returns an error list.
        /// </summary>
        private bool preventClosing;
        private Modal ModalDispatchDocumentErrors { get; set; }
        private DocumentInvoicesPickerGrid documentInvoicesPickerGridRef;

        /// <summary>
        /// Filter operators for the PrintState column, filled in OnInitializedAsync and handed to
        /// the filter dialog by FilterDialogOpeningHandler.
        /// </summary>
        private List<IFilterOperator> NumberOperator = new List<IFilterOperator>();

        /// <summary>
        /// Builds the markup directly with RenderTreeBuilder: the header card, the grid, four
        /// modals, two toasts and a style block. The integer in each call is the sequence number
        /// Blazor uses to diff renders, so each must stay a constant tied to its place in this
        /// method. Every Open call needs its matching Close in nesting order. Component references
        /// such as Grid and the modals are captured only when those components render.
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
            builder.AddContent(10, (string)Local["DispatchDocuments"]);
            builder.CloseElement();
            builder.OpenElement(12, "p");
            builder.AddAttribute(13, "class", "card-text");
            builder.AddContent(14, (string)Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card-content");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body card-dashboard");
            builder.OpenElement(20, "p");
            builder.AddAttribute(21, "class", "card-text");
            // Skipped while DocumentData is still null. Once loaded, it shows three columns: name,
            // state badge, and either driver or delivery company.
            if (DocumentData != null)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "row");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "col-4");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "form-group");
                builder.AddMarkupContent(28, "<label>Transportni dokument</label>");
                builder.OpenElement(29, "div");
                builder.AddContent(30, DocumentData.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "col-4");
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "form-group");
                builder.AddMarkupContent(36, "<label>Status</label>");
                builder.OpenElement(37, "div");
                builder.OpenElement(38, "div");
                // The badge colour comes from the CssAdmin class name that the server supplies.
                builder.AddAttribute(39, "class", "badge badge-pill " + DocumentData.CssAdmin + " mr-1 mb-1");
                builder.AddContent(40, DocumentData.DocumentStateName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // Internal delivery shows the driver; otherwise the column shows the delivery
                // company name under a different fixed label.
                if (DocumentData.IsInternalDeliveryCompany)
                {
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "col-4");
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "form-group");
                    builder.AddMarkupContent(45, "<label>Vozač</label>");
                    builder.OpenElement(46, "div");
                    builder.AddContent(47, DocumentData.Driver);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(48, "div");
                    builder.AddAttribute(49, "class", "col-4");
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "form-group");
                    builder.AddMarkupContent(52, "<label>Kurirska služba</label>");
                    builder.OpenElement(53, "div");
                    builder.AddContent(54, DocumentData.DeliveryCompanyName);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            // Grid with paging, filtering, sorting and resizing, plus the toolbar from
            // OnInitializedAsync. The "DispatchDocumentListGrid" ID also prefixes the built-in
            // toolbar item IDs that ToolbarClickHandler compares against, so renaming it breaks
            // those checks.
            builder.OpenComponent<SfGrid<DispatchDocumentModel>>(56);
            builder.AddAttribute(57, "ID", "DispatchDocumentListGrid");
            builder.AddAttribute(58, "AllowResizing", true);
            builder.AddAttribute(59, "AllowPaging", true);
            builder.AddAttribute(60, "AllowFiltering", true);
            builder.AddAttribute(61, "AllowSorting", true);
            builder.AddAttribute(62, "Width", "100%");
            builder.AddAttribute(63, "Query", GridQuery);
            builder.AddAttribute(64, "Toolbar", (object)ToolbarItems);
            // Persistence keeps the grid's state, such as paging, sorting and filters, between
            // visits under the grid ID.
            builder.AddAttribute(65, "EnablePersistence", true);
            builder.AddAttribute(66, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEditSettings>(67);
                gridContent.AddAttribute(68, "AllowAdding", true);
                gridContent.AddAttribute(69, "AllowEditing", true);
                // Adding and editing open a dialog whose whole body is the
                // EditDispatchDocumentAddress template, checked against the model's data
                // annotations.
                gridContent.AddAttribute(70, "Mode", EditMode.Dialog);
                gridContent.AddAttribute(71, "Validator", (RenderFragment<object>)(validatorContext => validatorBuilder =>
                {
                    validatorBuilder.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(72);
                    validatorBuilder.CloseComponent();
                }));
                gridContent.AddAttribute(73, "Template", (RenderFragment<object>)(editContext => editBuilder =>
                {
                    // The template receives the edited row, the request headers, the route Guid,
                    // the token, the editable flag and the transport document state, which the
                    // component can use to decide what may be changed.
                    var editedDocument = editContext as DispatchDocumentModel;
                    editBuilder.OpenComponent<EditDispatchDocumentAddress>(74);
                    editBuilder.AddAttribute(75, "DispatchDocument", editedDocument);
                    editBuilder.AddAttribute(76, "HeaderData", HeaderData);
                    editBuilder.AddAttribute(77, "TransportDocumentUid", TransportDocumentUid);
                    editBuilder.AddAttribute(78, "tokenString", tokenString);
                    editBuilder.AddAttribute(79, "editable", editable);
                    editBuilder.AddAttribute(80, "transportDocumentState", DocumentData.DocumentState);
                    editBuilder.CloseComponent();
                }));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<DispatchDocumentModel>>(82);
                // Links grid events to this page's handlers: selecting can be cancelled, selection
                // changes toggle a toolbar item, and the save action is handled in ActionBegin.
                gridContent.AddAttribute(83, "RowSelecting", EventCallback.Factory.Create<RowSelectingEventArgs<DispatchDocumentModel>>(this, RowSelectingHandler));
                gridContent.AddAttribute(84, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClickHandler));
                gridContent.AddAttribute(85, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<DispatchDocumentModel>>(this, ActionBegin));
                gridContent.AddAttribute(86, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<DispatchDocumentModel>));
                gridContent.AddAttribute(87, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<DispatchDocumentModel>>(this, RowSelectHandler));
                gridContent.AddAttribute(88, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<DispatchDocumentModel>>(this, RowDeselectHandler));
                gridContent.AddAttribute(89, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<DispatchDocumentModel>>(this, RecordDoubleClickHandler));
                gridContent.AddAttribute(90, "FilterDialogOpening", EventCallback.Factory.Create<FilterDialogOpeningEventArgs>(this, FilterDialogOpeningHandler));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(92);
                gridContent.AddAttribute(93, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(94, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(96);
                gridContent.AddAttribute(97, "Type", DefaultFilterMenu);
                gridContent.CloseComponent();

                // With the URL adaptor the grid POSTs its paging, sorting and filtering request to
                // ApiUrl with HeaderData as headers, and the server returns only the current page.
                // ApiUrl is set at the end of OnInitializedAsync.
                gridContent.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(99);
                gridContent.AddAttribute(100, "Headers", HeaderData);
                gridContent.AddAttribute(101, "Url", ApiUrl);
                gridContent.AddAttribute(102, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                gridContent.CloseComponent();

                // Rows start sorted by Name ascending until the user sorts otherwise.
                gridContent.OpenComponent<GridSortSettings>(104);
                gridContent.AddAttribute(105, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(106);
                    sortSettings.AddAttribute(107, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(108);
                        sortColumns.AddAttribute(109, "Field", "Name");
                        sortColumns.AddAttribute(110, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                gridContent.CloseComponent();

                // Multiple selection happens only through the checkbox column, so clicking a row's
                // cells does not select it; Grid.SelectedRecords feeds SaveDate and the toolbar
                // state.
                gridContent.OpenComponent<GridSelectionSettings>(112);
                gridContent.AddAttribute(113, "Type", SelectionType.Multiple);
                gridContent.AddAttribute(114, "CheckboxOnly", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(116);
                gridContent.AddAttribute(117, "ChildContent", (RenderFragment)(columns =>
                {
                    // The hidden Uid column is the primary key the grid uses to identify rows for
                    // selection and editing.
                    columns.OpenComponent<GridColumn>(118);
                    columns.AddAttribute(119, "Width", "100");
                    columns.AddAttribute(120, "Field", "Uid");
                    columns.AddAttribute(121, "IsPrimaryKey", true);
                    columns.AddAttribute(122, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(124);
                    columns.AddAttribute(125, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(126, "Width", "50");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(128);
                    columns.AddAttribute(129, "Width", "240");
                    columns.AddAttribute(130, "Field", "Name");
                    columns.AddAttribute(131, "HeaderText", (string)Local["DispatchDocumentList_Name"]);
                    columns.AddAttribute(132, "AllowEditing", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(134);
                    columns.AddAttribute(135, "Width", "200");
                    columns.AddAttribute(136, "HeaderText", (string)Local["DispatchDocumentList_ClientDirrection"]);
                    // Shows the address as city, street, number, sub-number and zip, each in its
                    // own div, and has no Field, so it is not sortable or filterable by value.
                    columns.AddAttribute(137, "Template", (RenderFragment<object>)(addressContext => addressBuilder =>
                    {
                        var addressDocument = addressContext as DispatchDocumentModel;
                        addressBuilder.OpenElement(138, "div");
                        addressBuilder.AddContent(139, addressDocument.City);
                        addressBuilder.CloseElement();
                        addressBuilder.OpenElement(141, "div");
                        addressBuilder.AddContent(142, addressDocument.Street);
                        addressBuilder.CloseElement();
                        addressBuilder.OpenElement(144, "div");
                        addressBuilder.AddContent(145, addressDocument.StreetNumber);
                        addressBuilder.CloseElement();
                        addressBuilder.OpenElement(147, "div");
                        addressBuilder.AddContent(148, addressDocument.StreetSubNumber);
                        addressBuilder.CloseElement();
                        addressBuilder.OpenElement(150, "div");
                        addressBuilder.AddContent(151, addressDocument.Zip);
                        addressBuilder.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(153);
                    columns.AddAttribute(154, "Width", "200");
                    columns.AddAttribute(155, "Field", "DocumentStateName");
                    columns.AddAttribute(156, "HeaderText", "Status");
                    columns.AddAttribute(157, "AllowEditing", false);
                    // The state badge colour comes from the row's ColorClass.
                    columns.AddAttribute(158, "Template", (RenderFragment<object>)(stateContext => stateBuilder =>
                    {
                        var stateDocument = stateContext as DispatchDocumentModel;
                        stateBuilder.OpenElement(159, "div");
                        stateBuilder.AddAttribute(160, "class", "badge badge-pill " + stateDocument.ColorClass + " mr-1 mb-1");
                        stateBuilder.AddContent(161, stateDocument.DocumentStateName);
                        stateBuilder.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(163);
                    columns.AddAttribute(164, "Width", "180");
                    columns.AddAttribute(165, "Field", "ChildReference");
                    columns.AddAttribute(166, "HeaderText", (string)Local["DispatchDocumentList_Reference"]);
                    columns.AddAttribute(167, "AllowEditing", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(169);
                    columns.AddAttribute(170, "Width", "180");
                    columns.AddAttribute(171, "Field", "Total");
                    columns.AddAttribute(172, "HeaderText", (string)Local["DispatchDocumentList_Total"]);
                    columns.AddAttribute(173, "AllowEditing", false);
                    // Formats Total with two decimals and group separators in the current culture;
                    // for example 1234.5 shows as 1,234.50 under en-US.
                    columns.AddAttribute(174, "Template", (RenderFragment<object>)(totalContext => totalBuilder =>
                    {
                        var totalDocument = totalContext as DispatchDocumentModel;
                        totalBuilder.AddContent(175, string.Format("{0:N2}", totalDocument.Total));
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(177);
                    columns.AddAttribute(178, "Width", "180");
                    columns.AddAttribute(179, "Field", "PayTotal");
                    columns.AddAttribute(180, "HeaderText", (string)Local["DispatchDocumentList_PayTotal"]);
                    // Unlike the other data columns, PayTotal carries no AllowEditing = false.
                    columns.AddAttribute(181, "Template", (RenderFragment<object>)(payContext => payBuilder =>
                    {
                        var payDocument = payContext as DispatchDocumentModel;
                        payBuilder.AddContent(182, string.Format("{0:N2}", payDocument.PayTotal));
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(184);
                    columns.AddAttribute(185, "Width", "180");
                    columns.AddAttribute(186, "Field", "PrintState");
                    columns.AddAttribute(187, "HeaderText", "");
                    columns.AddAttribute(188, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(189, "AllowFiltering", true);
                    // The filter UI for PrintState is a dropdown over printStates, writing the
                    // chosen Id into the predicate value; only the equal and not-equal operators
                    // are offered.
                    columns.AddAttribute(190, "FilterTemplate", (RenderFragment<object>)(filterContext => filterBuilder =>
                    {
                        var predicate = filterContext as PredicateModel<int>;
                        filterBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<int, KeyValue>>(191);
                        filterBuilder.AddAttribute(192, "Placeholder", (string)Local["ChoosePrintState"]);
                        filterBuilder.AddAttribute(193, "DataSource", (IEnumerable<KeyValue>)printStates);
                        filterBuilder.AddAttribute(194, "Value", predicate.Value);
                        filterBuilder.AddAttribute(195, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { predicate.Value = value; }));
                        filterBuilder.AddAttribute(196, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => predicate.Value));
                        filterBuilder.AddAttribute(197, "ChildContent", (RenderFragment)(fieldBuilder =>
                        {
                            fieldBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(198);
                            fieldBuilder.AddAttribute(199, "Value", "Id");
                            fieldBuilder.AddAttribute(200, "Text", "Name");
                            fieldBuilder.CloseComponent();
                        }));
                        filterBuilder.CloseComponent();
                    }));
                    // Action icons of each row, right-aligned. Which icons appear depends on the
                    // row's DocumentState, InternalDelivery, PrintState and IsSpecialDocument.
                    columns.AddAttribute(201, "Template", (RenderFragment<object>)(actionContext => actionBuilder =>
                    {
                        var CurrentDocument = actionContext as DispatchDocumentModel;
                        actionBuilder.OpenElement(202, "div");
                        actionBuilder.AddAttribute(203, "style", "display: flex; gap: 10px; justify-content: right; ");
                        // Rows in state 7 get an error icon that loads and shows the delivery
                        // errors for that row.
                        if (CurrentDocument.DocumentState == 7)
                        {
                            actionBuilder.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(204);
                            actionBuilder.AddAttribute(205, "title", (string)Local["ShowErrors"]);
                            actionBuilder.AddAttribute(206, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowErrors(TransportDocumentUid, CurrentDocument.Uid)));
                            actionBuilder.AddAttribute(207, "class", "badge-circle badge-circle-light-secondary font-medium-1 red-icon");
                            actionBuilder.AddAttribute(208, "style", "cursor: pointer");
                            actionBuilder.AddAttribute(209, "ChildContent", (RenderFragment)(iconBuilder =>
                            {
                                iconBuilder.AddMarkupContent(210, "<i class=\"bx bxs-error\"></i>");
                            }));
                            actionBuilder.CloseComponent();
                        }
                        // The print icon appears only for rows that are not internal delivery and
                        // whose state is neither 2 nor 7.
                        if (CurrentDocument.DocumentState != 2 && CurrentDocument.DocumentState != 7 && !CurrentDocument.InternalDelivery)
                        {
                            // PrintState picks the icon colour: 1 has no colour class, 2 uses
                            // red-icon and 3 uses green-icon (both set in the style block). Any
                            // other value shows no print icon. Every print icon opens the same
                            // alert first.
                            if (CurrentDocument.PrintState == 1)
                            {
                                actionBuilder.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(211);
                                actionBuilder.AddAttribute(212, "title", (string)Local["DispatchDocument_PrintLabel"]);
                                actionBuilder.AddAttribute(213, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPrintAlert(CurrentDocument)));
                                actionBuilder.AddAttribute(214, "class", "badge-circle badge-circle-light-secondary font-medium-1");
                                actionBuilder.AddAttribute(215, "style", "cursor: pointer");
                                actionBuilder.AddAttribute(216, "ChildContent", (RenderFragment)(iconBuilder =>
                                {
                                    iconBuilder.AddMarkupContent(217, "<i class=\"bx bx-printer\"></i>");
                                }));
                                actionBuilder.CloseComponent();
                            }
                            if (CurrentDocument.PrintState == 2)
                            {
                                actionBuilder.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(218);
                                actionBuilder.AddAttribute(219, "title", (string)Local["DispatchDocument_PrintLabel"]);
                                actionBuilder.AddAttribute(220, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPrintAlert(CurrentDocument)));
                                actionBuilder.AddAttribute(221, "class", "badge-circle badge-circle-light-secondary font-medium-1 red-icon");
                                actionBuilder.AddAttribute(222, "style", "cursor: pointer");
                                actionBuilder.AddAttribute(223, "ChildContent", (RenderFragment)(iconBuilder =>
                                {
                                    iconBuilder.AddMarkupContent(224, "<i class=\"bx bx-printer\"></i>");
                                }));
                                actionBuilder.CloseComponent();
                            }
                            if (CurrentDocument.PrintState == 3)
                            {
                                actionBuilder.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(225);
                                actionBuilder.AddAttribute(226, "title", (string)Local["DispatchDocument_PrintLabel"]);
                                actionBuilder.AddAttribute(227, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPrintAlert(CurrentDocument)));
                                actionBuilder.AddAttribute(228, "class", "badge-circle badge-circle-light-secondary font-medium-1 green-icon");
                                actionBuilder.AddAttribute(229, "style", "cursor: pointer");
                                actionBuilder.AddAttribute(230, "ChildContent", (RenderFragment)(iconBuilder =>
                                {
                                    iconBuilder.AddMarkupContent(231, "<i class=\"bx bx-printer\"></i>");
                                }));
                                actionBuilder.CloseComponent();
                            }
                        }
                        // Special documents have no invoice view. For the rest, the link carries
                        // the transport document Uid, the row Uid and the transport document name
                        // as route segments.
                        if (!CurrentDocument.IsSpecialDocument)
                        {
                            actionBuilder.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(232);
                            actionBuilder.AddAttribute(233, "title", (string)Local["DispatchDocument_ShowDocumentInvoices"]);
                            actionBuilder.AddAttribute(234, "href", "/DocumentInvoices/" + TransportDocumentUid + "/" + CurrentDocument.Uid + "/" + DocumentData.Name);
                            actionBuilder.AddAttribute(235, "class", "badge-circle badge-circle-light-secondary font-medium-1");
                            actionBuilder.AddAttribute(236, "ChildContent", (RenderFragment)(iconBuilder =>
                            {
                                iconBuilder.AddMarkupContent(237, "<i class=\"bx bx-dots-horizontal\"></i>");
                            }));
                            actionBuilder.CloseComponent();
                        }
                        actionBuilder.CloseElement();
                    }));
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Captures the grid instance into Grid, which the handlers use for selection, refresh
            // and item count.
            builder.AddComponentReferenceCapture(238, value => Grid = (SfGrid<DispatchDocumentModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Modal for moving the selected dispatch documents to another transport document by
            // date and delivery company.
            builder.OpenComponent<Modal>(240);
            builder.AddAttribute(241, "Width", 800);
            builder.AddAttribute(242, "Title", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(243, (string)Local["BTN_ChangeTransportDocument"]);
            }));
            builder.AddAttribute(244, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(245, "div");
                bodyBuilder.OpenComponent<Syncfusion.Blazor.Calendars.SfDatePicker<DateTime?>>(246);
                bodyBuilder.AddAttribute(247, "Placeholder", (string)Local["ChooseDate"]);
                bodyBuilder.AddAttribute(248, "Format", "dd.MM.yyyy");
                // The earliest date that can be picked is tomorrow.
                bodyBuilder.AddAttribute(249, "Min", DateTime.Today.AddDays(1));
                bodyBuilder.AddAttribute(250, "Value", selectedDate);
                bodyBuilder.AddAttribute(251, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { selectedDate = value; }));
                bodyBuilder.AddAttribute(252, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => selectedDate));
                bodyBuilder.CloseComponent();
                bodyBuilder.CloseElement();
                bodyBuilder.AddMarkupContent(253, "<br>");
                bodyBuilder.OpenElement(254, "div");
                bodyBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<Guid?, DeliveryCompany>>(255);
                bodyBuilder.AddAttribute(256, "Placeholder", (string)Local["ChooseDeliveryCompany"]);
                bodyBuilder.AddAttribute(257, "DataSource", (IEnumerable<DeliveryCompany>)listDeliveryCompany);
                bodyBuilder.AddAttribute(258, "Value", deliveryCompanyUid);
                bodyBuilder.AddAttribute(259, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => { deliveryCompanyUid = value; }));
                bodyBuilder.AddAttribute(260, "ValueExpression", (System.Linq.Expressions.Expression<Func<Guid?>>)(() => deliveryCompanyUid));
                // Value and Text must match the DeliveryCompany member names exactly as spelled
                // ("uid" and "name"), or the dropdown shows no text and returns no value.
                bodyBuilder.AddAttribute(261, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(262);
                    fieldBuilder.AddAttribute(263, "Value", "uid");
                    fieldBuilder.AddAttribute(264, "Text", "name");
                    fieldBuilder.CloseComponent();
                }));
                bodyBuilder.CloseComponent();
                bodyBuilder.CloseElement();
                bodyBuilder.AddMarkupContent(265, "<br>");
                bodyBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(266);
                bodyBuilder.AddAttribute(267, "CssClass", "btn-primary mt-2");
                bodyBuilder.AddAttribute(268, "Style", "float: right;");
                // Passes the current bound values; the button stays disabled until both the date
                // and the company are chosen.
                bodyBuilder.AddAttribute(269, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveDate(selectedDate, deliveryCompanyUid)));
                bodyBuilder.AddAttribute(270, "Disabled", !selectedDate.HasValue || !deliveryCompanyUid.HasValue);
                bodyBuilder.AddAttribute(271, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(272, (string)Local["BTN_CHANGE"]);
                }));
                bodyBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(273, value => transferInvoiceModal = (Modal)value);
            builder.CloseComponent();

            // Modal with the invoice picker. Its Add button sends the picked invoices through
            // OnAssignInvoicesOK, and Cancel clears the selection.
            builder.OpenComponent<Modal>(275);
            builder.AddAttribute(276, "Width", 1400);
            builder.AddAttribute(277, "Title", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(278, (string)Local["POWEREDITOR_DocumentInvoices_enAction_Assign_Title"]);
            }));
            builder.AddAttribute(279, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<DocumentInvoicesPickerGrid>(280);
                // The picker calls HandleCheckInvoice on each select or deselect, which re-reads
                // the full selection.
                bodyBuilder.AddAttribute(281, "SelectDeselectDocumentInvoice", EventCallback.Factory.Create<DocumentModel>(this, HandleCheckInvoice));
                bodyBuilder.AddAttribute(282, "ViewMode", false);
                bodyBuilder.AddComponentReferenceCapture(283, value => documentInvoicesPickerGridRef = (DocumentInvoicesPickerGrid)value);
                bodyBuilder.CloseComponent();
            }));
            builder.AddAttribute(284, "Footer", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenElement(285, "button");
                footerBuilder.AddAttribute(286, "class", "btn btn-primary btn-sm");
                footerBuilder.AddAttribute(287, "type", "button");
                // Reflects IsButtonAddDisabled from the latest render, so Add works only after
                // HandleCheckInvoice has seen at least one selected invoice.
                footerBuilder.AddAttribute(288, "disabled", IsButtonAddDisabled);
                footerBuilder.AddAttribute(289, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAssignInvoicesOK()));
                footerBuilder.AddContent(290, (string)Local["POWEREDITOR_DocumentInvoices_enAction_Add"]);
                footerBuilder.CloseElement();
                footerBuilder.OpenElement(292, "button");
                footerBuilder.AddAttribute(293, "class", "btn btn-primary btn-sm");
                footerBuilder.AddAttribute(294, "type", "button");
                footerBuilder.AddAttribute(295, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAssignInvoicesCancel()));
                footerBuilder.AddContent(296, (string)Local["BTN_CANCEL"]);
                footerBuilder.CloseElement();
            }));
            builder.AddComponentReferenceCapture(297, value => assignInvoiceModal = (Modal)value);
            builder.CloseComponent();

            // Modal listing the delivery errors that ShowErrors has loaded for one dispatch
            // document.
            builder.OpenComponent<Modal>(299);
            builder.AddAttribute(300, "Width", 800);
            builder.AddAttribute(301, "Title", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(302, (string)Local["POWEREDITOR_DISPATCH_DOCUMENT_ERRORS"]);
            }));
            builder.AddAttribute(303, "Body", (RenderFragment)(bodyBuilder =>
            {
                if (DeliveryCompanyRequest != null)
                {
                    // The reply text "Empty result" shows a fixed no-information message in place
                    // of the error list.
                    if (DeliveryCompanyRequest.response == "Empty result")
                    {
                        bodyBuilder.AddMarkupContent(304, "<div>Nema informacija o greškama</div>");
                        return;
                    }
                    if (!string.IsNullOrEmpty(DeliveryCompanyRequest.error_message))
                    {
                        bodyBuilder.OpenElement(305, "div");
                        // Each ';'-separated part becomes its own paragraph; for example "a;b"
                        // gives two paragraphs.
                        foreach (string error in DeliveryCompanyRequest.error_message.Split(';'))
                        {
                            bodyBuilder.OpenElement(306, "p");
                            bodyBuilder.AddContent(307, error);
                            bodyBuilder.CloseElement();
                        }
                        bodyBuilder.CloseElement();
                    }
                }
            }));
            builder.AddAttribute(308, "Footer", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenElement(309, "button");
                footerBuilder.AddAttribute(310, "class", "btn btn-primary btn-sm");
                footerBuilder.AddAttribute(311, "type", "button");
                footerBuilder.AddAttribute(312, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalDispatchDocumentErrors.Close()));
                footerBuilder.AddContent(313, (string)Local["BTN_CANCEL"]);
                footerBuilder.CloseElement();
            }));
            builder.AddComponentReferenceCapture(314, value => ModalDispatchDocumentErrors = (Modal)value);
            builder.CloseComponent();

            // Confirmation shown before printing; its OK button prints currentDocument, which
            // OpenPrintAlert has just set.
            builder.OpenComponent<Modal>(316);
            builder.AddAttribute(317, "Width", 800);
            builder.AddAttribute(318, "Title", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(319, "Upozorenje");
            }));
            builder.AddAttribute(320, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.AddMarkupContent(321, "\n        Proverite da li je aktivan Zebra Browser Print!\n    ");
            }));
            builder.AddAttribute(322, "Footer", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenElement(323, "button");
                footerBuilder.AddAttribute(324, "class", "btn btn-primary btn-sm");
                footerBuilder.AddAttribute(325, "type", "button");
                // The OK button calls PrintDispatchDocument, which also closes this modal.
                footerBuilder.AddAttribute(326, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrintDispatchDocument(currentDocument)));
                footerBuilder.AddMarkupContent(327, "\n            Uredu\n        ");
                footerBuilder.CloseElement();
            }));
            builder.AddComponentReferenceCapture(328, value => ModalAlert = (Modal)value);
            builder.CloseComponent();

            // Success toast, top right, hidden after 5000 ms; the handlers set its Content before
            // showing it.
            builder.OpenComponent<SfToast>(330);
            builder.AddAttribute(331, "Timeout", 5000);
            builder.AddAttribute(332, "CssClass", "e-toast-success");
            builder.AddAttribute(333, "Height", "400");
            builder.AddAttribute(334, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<ToastPosition>(335);
                toastBuilder.AddAttribute(336, "X", "Right");
                toastBuilder.AddAttribute(337, "Y", "Top");
                toastBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(338, value => ToastObjSuccess = (SfToast)value);
            builder.CloseComponent();

            // Failure toast, set up the same way as the success toast.
            builder.OpenComponent<SfToast>(340);
            builder.AddAttribute(341, "Timeout", 5000);
            builder.AddAttribute(342, "CssClass", "e-toast-danger");
            builder.AddAttribute(343, "Height", "400");
            builder.AddAttribute(344, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<ToastPosition>(345);
                toastBuilder.AddAttribute(346, "X", "Right");
                toastBuilder.AddAttribute(347, "Y", "Top");
                toastBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(348, value => ToastObjFail = (SfToast)value);
            builder.CloseComponent();

            // Also defines the red-icon and green-icon classes that the print icon uses for
            // PrintState 2 and 3.
            builder.AddMarkupContent(350, "<style>\n    .form-group.col-md-6 {\n        width: 200px;\n    }\n\n    label.e-float-text {\n        position: relative;\n        padding-left: 0;\n        top: 10%;\n    }\n\n    .red-icon {\n        background: red;\n    }\n\n    .green-icon {\n        background: green;\n    }\n</style>");
        }

        /// <summary>
        /// Runs the base initialization first, then builds the toolbar, loads the delivery
        /// companies, sets the PrintState filter values, fetches the transport document and finally
        /// sets the breadcrumb and the grid URLs. The breadcrumb reads DocumentData.Name, so it
        /// must come after the fetch.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // "Add" and "Edit" are built-in grid items; the custom ItemModels carry Ids that
            // ToolbarClickHandler compares against. ChangeTransportDocument starts disabled until
            // a row is selected.
            ToolbarItems = new List<object>()
            {
                "Add",
                "Edit",
                new ItemModel() { Text = Local["BTN_ChangeTransportDocument"], TooltipText = Local["BTN_ChangeTransportDocument_Tooltip"], PrefixIcon = "bx bx-transfer", Id = "ChangeTransportDocument", Disabled = true },

                new ItemModel() { Text = Local["BTN_AssignDocumentInvoices"], TooltipText = Local["BTN_AssignDocumentInvoices"], PrefixIcon = "bx bx-transfer", Id = "AssignDocumentInvoice"},
                new ItemModel() { Text = Local["BTN_REFRESH"], TooltipText = Local["BTN_REFRESH"], PrefixIcon = "bx bx-reset", Id = "RefreshGrid"}
            };

            // References are taken from the list itself, so later changes to Disabled reach the
            // toolbar the grid renders.
            ChangeTransportDocumentToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "ChangeTransportDocument") as ItemModel;
            AssignDocumentInvoicesToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "AssignDocumentInvoice") as ItemModel;

            await GetDeliveryCompany();
            printStates = new List<KeyValue>()
            {
                new KeyValue() { Id = 1, Name = Local["DispatchDocument_NotPrinted"] },
                new KeyValue() { Id = 2, Name = Local["DispatchDocument_PrintAgain"] },
                new KeyValue() { Id = 3, Name = Local["DispatchDocument_Printed"] },
            };

            // Offers only equal and not-equal for the numeric PrintState filter, since its values
            // are the three codes in printStates.
            NumberOperator = new List<IFilterOperator> { new Operators { Value = "equal", Text = Local["Equal"] }, new Operators { Value = "notequal", Text = Local["Not Equal"] } };

            // Loads the transport document header, whose state gates row selection, adding and the
            // state remapping in UpdateDispatchDocument.
            var transportDoc = await http.GetFromJsonAsync<TransportDocumentModel>(Configuration["BasePath"] + "api/GetTransportDocument?DocumentUid=" + TransportDocumentUid, tokenString);
            DocumentData = transportDoc;
           
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>() {
                new BreadcrumbPages { Name = Local["Breadcrumb_TransportDocuments"], Uri = "/TransportDocuments" },
                new BreadcrumbPages { Name = DocumentData.Name, Uri = "/DispatchDocumentList/" + TransportDocumentUid } });
            // Grid data endpoint scoped to this transport document; the data manager reads it when
            // the grid renders.
            ApiUrl = Configuration["BasePath"] + "api/DispatchDocument/" + TransportDocumentUid;
            ApiUrlTransportDocuments = Configuration["BasePath"] + "api/TransportDocument";
        }

        /// <summary>
        /// Updates the selected count and enables the change-transport-document item once a row
        /// with data is selected.
        /// </summary>
        public void RowSelectHandler(RowSelectEventArgs<DispatchDocumentModel> args)
        {
            selectedRowCount = Grid.SelectedRecords.Count;
            if (args.Data != null)
                ChangeTransportDocumentToolbarItem.Disabled = false;
        }

        /// <summary>
        /// Cancels selection unless the transport document state is 0, 7 or 60, so in other states
        /// no rows can be checked and the change action never enables.
        /// </summary>
        public void RowSelectingHandler(RowSelectingEventArgs<DispatchDocumentModel> args)
        {
            if (DocumentData.DocumentState != 0 &&
                DocumentData.DocumentState != 7 &&
                DocumentData.DocumentState != 60)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Disables the change item again once a deselect leaves no selected rows.
        /// </summary>
        public void RowDeselectHandler(RowDeselectEventArgs<DispatchDocumentModel> args)
        {
            selectedRowCount = Grid.SelectedRecords.Count;
            if (selectedRowCount == 0)
                ChangeTransportDocumentToolbarItem.Disabled = true;
        }

        /// <summary>
        /// Dispatches on the clicked item's Id: the two custom items open their modals, the
        /// built-in add and edit set the editable flag, and RefreshGrid reloads the data.
        /// </summary>
        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            var itemId = args.Item.Id;
            if (itemId == "AssignDocumentInvoice")
            {
                
                assignInvoiceModal.Open();
            }

            else if (itemId == "ChangeTransportDocument")
            {
                transferInvoiceModal.Open();
            }
            else if (itemId == "DispatchDocumentListGrid_add")
            {
                // Adding is allowed only while the transport document state is 0 or 60; otherwise
                // the click is cancelled.
                if (DocumentData.DocumentState != 0 && DocumentData.DocumentState != 60)
                {
                    args.Cancel = true;
                }

                // Marks the next Save as a creation; ActionBegin then calls
                // CreateSpecialDispatchDocument.
                editable = false;
            }
            else if (itemId == "DispatchDocumentListGrid_edit")
            {
                editable = true;
            }
            else if (itemId == "RefreshGrid")
            {
                // Reloads the current page from the server with the same query settings.
                await Grid.Refresh();
            }
        }

        /// <summary>
        /// A double-click opens the edit dialog, so this marks the next Save as an update, like the
        /// Edit button.
        /// </summary>
        public void RecordDoubleClickHandler()
        {
            editable = true;
        }

        /// <summary>
        /// Limits the PrintState filter dialog to NumberOperator; other columns keep their default
        /// operators.
        /// </summary>
        public async Task FilterDialogOpeningHandler(FilterDialogOpeningEventArgs args)
        {
            if (args.ColumnName == "PrintState")
            {
                args.FilterOperators = NumberOperator;
            }
        }

        /// <summary>
        /// Runs the JavaScript printer setup once, after the first render, because JS interop is
        /// not available before then; printing relies on it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
                await js.InvokeVoidAsync("ZebraPrinter.setup");
        }

        /// <summary>
        /// Handler of the change modal's button. It closes the modal, shows the spinner, PUTs the
        /// selected row Uids with the new date and company, and passes the reply to handleResponse.
        /// Being async void, the click handler does not wait for it.
        /// </summary>
        async void SaveDate(DateTime? date, Guid? deliveryCompanyUid)
        {
            transferInvoiceModal.Close();
            StartSpinner();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                if (date.HasValue && deliveryCompanyUid.HasValue)
                {
                   
                    // Snapshots the grid's current checkbox selection.
                    SelectedDocuments = Grid.SelectedRecords.Cast<DispatchDocumentModel>().ToList();
                    // The date goes in the query as "yyyy-MM-dd HH:mm:ss"; the picker returns a
                    // date at midnight, so the time part is 00:00:00.
                    string url = Configuration["BasePath"] + "api/AssignDispatchDocumentToTransportDocument" + "?myDateTime=" + date?.ToString("yyyy-MM-dd HH:mm:ss") + "&DeliveryCompanyUid=" + deliveryCompanyUid;
                    var request = new HttpRequestMessage(HttpMethod.Put, url);
                    // The body is a JSON array of the selected dispatch document Uids.
                    request.Content = new StringContent(JsonConvert.SerializeObject(SelectedDocuments.Select(x => x.Uid).ToList()), Encoding.UTF8, "application/json");
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                    response = await http.SendAsync(request);
                }

            }
            catch (Exception ex)
            {

                // handle exceptions
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                // stop the spinner
                StopSpinner();
                await handleResponse(response);
            }
        }


        /// <summary>
        /// Shared reply handler for save, assign, create and update. On success it refreshes the
        /// grid, shows the success toast and, when the refreshed grid reports zero items, navigates
        /// back to the transport document list.
        /// </summary>
        private async Task handleResponse(HttpResponseMessage response)
        {

            if (response.IsSuccessStatusCode)
            {
                // refresh the grid
                await Grid.Refresh();
                ToastObjSuccess.Content = Local["Successful"];
                await ToastObjSuccess.ShowAsync();

                // Uses the count after the refresh above, so the page is left once the last
                // dispatch document has been moved away.
                if (Grid.TotalItemCount == 0)
                {
                    NavManager.NavigateTo("/TransportDocuments", false);
                }

            }
            else
            {
                // A failed response body is read as a JSON list of KeyValueModel, and only the
                // first Name is shown. An empty body deserializes to null and shows nothing. A
                // body that is not JSON is treated like an empty one.
                List<KeyValueModel> errors = null;
                try
                {
                    errors = JsonConvert.DeserializeObject<List<KeyValueModel>>(await response.Content.ReadAsStringAsync());
                }
                catch (JsonException)
                {
                }
                if (errors != null && errors.Any())
                {
                    ToastObjFail.Content = errors.First().Name;
                    await ToastObjFail.ShowAsync();
                    // Keeps the edit dialog open when this reply came from a grid save;
                    // ActionBegin checks the flag after UpdateDispatchDocument returns.
                    preventClosing = true;
                }
            }


        }

        /// <summary>
        /// Loads all delivery companies for the change modal dropdown, passing the base class's
        /// token.
        /// </summary>
        private async Task GetDeliveryCompany()
        {
            string url = Configuration["BasePath"] + "api/GetDeliveryCompany";
            listDeliveryCompany = await http.GetFromJsonAsync<List<DeliveryCompany>>(url, tokenString);

        }

        /// <summary>
        /// Clears the page's list and the picker's own selection, so the next opening starts empty,
        /// then closes the modal.
        /// </summary>
        private async Task OnAssignInvoicesCancel()
        {

            selectedDocumentInvoices.Clear();
            documentInvoicesPickerGridRef.ClearSelectedItems();
            assignInvoiceModal.Close();

        }
        /// <summary>
        /// Closes the modal, PUTs the picked invoice Uids to the transport document's assign
        /// endpoint and passes the reply to handleResponse.
        /// </summary>
        private async Task OnAssignInvoicesOK()
        {

            assignInvoiceModal.Close();
            StartSpinner();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {

                string url = Configuration["BasePath"] + "api/AssignDocumentInvoicesToTransportDocument" + "/" + TransportDocumentUid;
                var request = new HttpRequestMessage(HttpMethod.Put, url);
                // The Uid list is serialized here, before the selection is cleared two lines
                // below, so clearing does not empty the request body.
                request.Content = new StringContent(JsonConvert.SerializeObject(selectedDocumentInvoices.Select(x => x.Uid).ToList()), Encoding.UTF8, "application/json");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                // Clears the selection before sending, so the picker starts fresh whatever the
                // reply is.
                selectedDocumentInvoices.Clear();
                documentInvoicesPickerGridRef.ClearSelectedItems();
                response = await http.SendAsync(request);

            }
            catch (Exception ex)
            {
                
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                // stop the spinner
                StopSpinner();
                await handleResponse(response);
            }
        }

        /// <summary>
        /// Replaces the whole list with the picker's current selection rather than toggling one
        /// item, and disables Add when it is empty.
        /// </summary>
        public async Task HandleCheckInvoice()
        {
            selectedDocumentInvoices = await documentInvoicesPickerGridRef.GetSelectedItems();
            IsButtonAddDisabled = selectedDocumentInvoices.Count == 0;  //disable Add button
        }

        /// <summary>
        /// Remaps the row state against the transport document state, then PATCHes the row to its
        /// update endpoint and passes the reply to handleResponse. preventClosing tells ActionBegin
        /// whether to keep the dialog open.
        /// </summary>
        private async Task UpdateDispatchDocument(DispatchDocumentModel selectedDispatchDocument)
        {

            StartSpinner();
            // Example: transport document in state 0 and row in state 7 sends the row as 0;
            // transport document in state 7 or 60 and row in state 7 sends it as 60. Other
            // combinations send the row state unchanged.
            if (DocumentData.DocumentState == 0 && selectedDispatchDocument.DocumentState == 7)
            {
                selectedDispatchDocument.DocumentState = 0;
            }

            if (DocumentData.DocumentState == 7 || DocumentData.DocumentState == 60)
            {
                if (selectedDispatchDocument.DocumentState == 7)
                {
                    selectedDispatchDocument.DocumentState = 60;
                }
            }
            string url = Configuration["BasePath"] + "api/UpdateDispatchDocument/" + selectedDispatchDocument.Uid;
            // Starts as a failure status, so if the request throws, handleResponse takes the error
            // branch instead of reporting success.
            HttpResponseMessage response = new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError);
            try
            {
                // Set before the request and cleared only after it returns, so an exception leaves
                // it true and the dialog stays open.
                preventClosing = true;
                response = await http.PatchAsJsonAsync(url, selectedDispatchDocument, tokenString);
                preventClosing = false;
                
            }
            catch (Exception ex)
            {
                
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                // stop the spinner
                StopSpinner();
                await handleResponse(response);
            }
        }

        /// <summary>
        /// Grid action hook. On Save it creates or updates according to editable, and cancels the
        /// save when preventClosing is set, so the dialog stays open. The flag is reset first so a
        /// previous failure does not block this save.
        /// </summary>
        public async Task ActionBegin(ActionEventArgs<DispatchDocumentModel> args)
        {
            preventClosing = false;
            DispatchDocumentModel dispatchDocument = args.Data;
            if (args.RequestType.Equals(Action.Save))
            {
                if (!editable)
                {
                    await CreateSpecialDispatchDocument(dispatchDocument);
                }
                else if (editable)
                {
                    await UpdateDispatchDocument(dispatchDocument);
                    if (preventClosing)
                        args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// PATCHes the new row to the transport document's special-document endpoint and passes the
        /// reply to handleResponse. Unlike the update, it does not touch preventClosing.
        /// </summary>
        private async Task CreateSpecialDispatchDocument(DispatchDocumentModel newDispatchDocument)
        {

            StartSpinner();
            HttpResponseMessage response = new HttpResponseMessage();
            string url = Configuration["BasePath"] + "api/CreateSpecialDispatchDocument/" + TransportDocumentUid;
            try
            {
                 response = await http.PatchAsJsonAsync(url, newDispatchDocument, tokenString);
               
            }
            catch (Exception ex)
            {
                
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
            }
            finally
            {
                // stop the spinner
                StopSpinner();
                await handleResponse(response);
            }
        }

        /// <summary>
        /// Fetches the delivery error record for one dispatch document, stores it in
        /// DeliveryCompanyRequest for the errors modal body and then opens the modal.
        /// </summary>
        private async Task ShowErrors(Guid TransportDocumentUid, Guid DispatchDocumentUid)
        {
            string url = Configuration["BasePath"] + "api/ErrorsForDispatchDocument/" + TransportDocumentUid + "/" + DispatchDocumentUid;
            DeliveryCompanyRequest = await http.GetFromJsonAsync<DeliveryCompanyRequest>(url, tokenString);
            ModalDispatchDocumentErrors.Open();
        }

        /// <summary>
        /// Stores the row so the alert's OK button knows what to print, then opens the alert.
        /// </summary>
        private async Task OpenPrintAlert(DispatchDocumentModel document)
        {
            currentDocument = document;
            ModalAlert.Open();
        }

        /// <summary>
        /// Closes the alert, PATCHes the row to its print-date endpoint, refreshes the grid so the
        /// print icon updates, then builds the label text from the row and sends it through JS
        /// interop to the selected printer.
        /// </summary>
        private async Task PrintDispatchDocument(DispatchDocumentModel CurrentDocument)
        {
            ModalAlert.Close();
            string url = Configuration["BasePath"] + "api/UpdatePrintDateDispatchDocument/" + CurrentDocument.Uid;
            await http.PatchAsJsonAsync(url, CurrentDocument, tokenString);
            await Grid.Refresh();

            string childReference = "";
            // With a ';' the label reference joins the part before the first ';' with the third
            // '-'-separated segment of the whole string; without one it is the reference as is,
            // and null gives an empty string.
            if (CurrentDocument.ChildReference != null)
            {
                if (CurrentDocument.ChildReference.Contains(";"))
                {
                    childReference = CurrentDocument.ChildReference.Split(';')[0] + CurrentDocument.ChildReference.Split('-')[2];

                }
                else
                {
                    childReference = CurrentDocument.ChildReference;
                }
            }

            // UkupanIznos is Total plus ShippingPrice, rounded to two places; for example 1000.456
            // + 300 gives 1300.46. Otkup adds ShippingPrice to PayTotal only when IsPerson is
            // true. Both read .Value, so ShippingPrice and IsPerson must have values.
            decimal UkupanIznos = Math.Round(CurrentDocument.Total + CurrentDocument.ShippingPrice.Value, 2);
            decimal Otkup= CurrentDocument.IsPerson.Value ? Math.Round(CurrentDocument.PayTotal + CurrentDocument.ShippingPrice.Value, 2) : Math.Round(CurrentDocument.PayTotal, 2);
            string printDate = "";
            // Uses the stored print date, or today when none is stored, and appends a '.'. The '/'
            // in the format is the current culture's date separator.
            if (CurrentDocument.PrintDate != null)
            {
                printDate = CurrentDocument.PrintDate.Value.Date.ToString("dd/MM/yyyy") + ".";
            }
            else
            {
                printDate = DateTime.Now.Date.ToString("dd/MM/yyyy") + ".";
            }
            // An empty or null phone prints as an empty field.
            string phone = string.IsNullOrEmpty(CurrentDocument.ContactPhone) ? "" : CurrentDocument.ContactPhone;
            // The label text embeds row values with interpolation. Street lines are uppercased,
            // followed by the number and, only when a sub-number exists, "/" and the sub-number,
            // so street "x", number "12" and sub-number "b" print as "X 12/b". The weight is
            // rounded to whole units with " g" appended, so 1234.6 prints "1235 g". Several fields
            // appear only when PayTotal > 0.
            await js.InvokeVoidAsync("ZebraPrinter.writeToSelectedPrinter",
            $@"
        ^XA
        ~TA000
        ~JSN
        ^LT0
        ^MNW
        ^MTT
        ^PON
        ^PMN
        ^LH0,0
        ^JMA
        ^PR6,6
        ~SD15
        ^JUS
        ^LRN
        ^CI27
        ^PA0,1,1,0
        ^XZ
        ^XA
        ^MMT
        ^PW599
        ^LL999
        ^LS0
        ^FO2,563^GFA,237,724,4,:Z64:eJxjYGBhYFBuYWBIP8LAcCwFgs9AcQ1QrAIoB1JzAAknAPH/JxAMkoPjFChGEiPGbFLUybRAxN4gqQHhN0C31APF5VmIcy9IHUj9A6DYgRQETgCK/f8HwSB1DSoQ8UKguD3Qbj4WCA3ig8RB8qS4C+w2iF3sQPew/z8CcSMpYYDL7Q+w2EWsP3HF4QMg/gE1hx0UfkDMD8R1UDkQzQ8VB8nLQ9U/GDi9AFhAl7U=:0128
        ^FO4,285^GFA,237,1040,4,:Z64:eJzNkbERAiEURJchIEEp4Vq4CrQVAgswvJDS6OBSMynBDnC/eDcYnCOM47gzL+D/ZfmABeDILgL2Rg7EJVhFWBcWqQyYHLGH9PyKrKUu/UV6oPdI75le71fMGKHpReXdkv3j2eAC9DXCXBJzuH+szlPMUeGDkCoupwda7hIKvd6Wt3iviZxeKnoOJXtK5c5PZC116ffM0ZK7pZbzet+o5Z9+Mdu3/+MOCG2frA==:5FF1
        ^FO31,588^GFA,673,1092,7,:Z64:eJxl0rFuE0EQBuDZ25O9IEd3ShorBvkUWamhIRRB3jgu/BgHslA6+wGQbiWaPAIFz4K24EEoKShcbmHd5Z+ZI7bhJPuT1ruznvnPDogfq/z31BFfmWBaWemxSyFbEHlwRfN4zEPAlmta4Tfzg5aAviskZBmto3ADpi1d4ECx15p0jHklNc0tNeD8HdVYvLziW+nlCViswPknPfBTDgC99YQkmL0cMLnsxAga/Uty+zOvdTwfwmiMnbMI9tpKOu5IcWAdhwm/zcIwYec8nJU2pym9cFLTPf6LbXajbya3TRok20Vy2VboI2BtE4/oF9FDrhTpGJldpVE1sWeTJLFN4sRIMuIqYKrMg+PEaoDEvM85Me+15l/kaBW0ZuopkuXlIunISsWdYhQrb89YKHayJnBiePB3HWrW5HiLp9F7yx0NthkzjKAiGzI+YILhA4B3NskqmY7gQKXIJBTbv8ItnT58O/0GCO4PEed3jTJnJQ/LIz8GiR2I7hEzawLym4EBB47btvyC6bC8l+A6Cc50mO6kC/yeTLqo+XmS4DzpkOdYnrRgxTyEFVdZeWls6eeKowNrbexGG7sImySNbbjYF22sw2dI5msofxWYWni7G0dL8WNZ+owWd465V+7ulYUuKgvFfx5PW7Ry+0YYb7V6/QTMHrIF:8366
        ^FO135,414^GB161,463,2,,2^FS
        ^FO109,752^GFA,181,316,4,:Z64:eJxjMGxgYCg8wMDw4AEDw4EECAax64Fi8gxIQAEoBhT/DxQ/A8JAdcegOB0onnwArpL//wMwJkcvz/8/QPwPyGIDY3SzeIBsHmSzlRsYONIPMPAAzWIDYaDZPEDMUQM0s6IBoQ7kl3o0f+LwKzNQiP0DAwOfBdA+CUwMcxMAvA5HJQ==:6FA0
        ^FO326,414^GB237,463,2,,1^FS
        ^FO299,755^GFA,145,292,4,:Z64:eJxjMGxgYCg8wMDw4AEDw4EECAax64Fi8gxIQAEoBhT/DxQ/A8JAdcegOB0onnwArpL//wMwJkcvRB3ILQwIDFTGYI9D/D9UHAp4gGweGJ+AWmYgk/0DAwOfBVCfBCaG+QMACmpCUw==:8F0F
        ^FO103,101^GFA,313,860,4,:Z64:eJyt0jEKwjAUBuA/RHgOohcoeoWOHQQ9ikfo2M2Cg5sn8CCO2Ry9Qo6QsUMh/olRawsF0QdfC83rS154AKZQvoFOxFvIuYRkOWRWQObJqYK+MufqgCMpixATkh5t+I613rohKJ6U51qw9w6bsHeq8cod1An7lpRT0VGlHJcYDOJgoHn20IPcmthT7G1JWdKyz8ZFyu7403ZYZzR+u89HcL0mQ5YcVbROZ12QXCCa9RWhif1/HT/fxz96ZXzUoLo3TwG/KTM+V/84j26Bla85i4YzadFqx9t1ik9mVaM4x1138dHJCQ==:E542
        ^FO511,18^GB0,393,2^FS
        ^FO422,18^GB0,393,2^FS
        ^FO358,18^GB0,393,2^FS
        ^FO159,164^GFA,289,964,4,:Z64:eJylkjEOwjAMRb/EwBLRlQEJJC7BxlUywRFgQGqPlomp4gxmYerAyIAoP03TRopKG2HpDXV+nG+7MBqwhLEqgIsBKubLgEqAnPl1oK1f5A3oG+sceuRBbUmtCrTiAGtA9zR508kyfmeNro0t/Rx5ftUO78d6PBfJ9Qdjat/Fhk8wdycn3tnbu0T94T1vvRv06LCnxB6tV+tZxO3Xo5mrP44xrUi0764/W2dEOxSK91XY01Ck/IdT5/djLtHuUt6fuueEWc+Ymj+BxY4zW8Z4v1/t2suK:E1C3
        ^FO196,323^GFA,181,332,4,:Z64:eJxjOJDAwADCyAAqxv7/ARAfALKh4soNDAzpQM6xBAg+A8U1QLGKBoR+eSCuB4o9eAA3C4xBfJC4PJJd9UCx/w8gdsAwyDn/oeJQwA9kgzBDwgHCZso0QNz0BsmNIPwGTS0eO/lAdgKNYf4AZNTAOA8gCkE0iF8DkQcxQeoBusRHzQ==:A21F
        ^FO217,315^GFA,209,364,4,:Z64:eJyNj0EKwkAMRX8ptJtiL1DQm3iVgguP0KUDXmxWrjzE9CLG/22i466BB5Ofn2SCPAPiL07ArQCWgadg/eFcqV/yz/rxEUmBxpnrHgPfQ5Xv7cNRXhZL2f4ZzNTstRHx7Y1hjvktisTbMvOVLAk4U5v0QWCkb6x3+66eWq/+OJsrGwPae0JH8QDexj010lSTR171vAFG11PW:26A7
        ^FO238,220^GFA,277,744,4,:Z64:eJylUjEOwjAMPImBBdEPIFGJh/QrlRj6BDpEap+WiYlHmL0DPwjnJm6LIIIKS6fE9jm+xIGvAcWLlUAnQPDATcH8NaFh/OxnaqrfBiEYt9RYL9E3aJuQ4maHHnBMDnXsYxjI6Rg/LmTlzqx+7DX5RkgI6a5qPe/u6d+JC7VVqpHYAQV5xfI81aYaRaZ3GCHv2qfa2n/lfrQ1unIzWaE3b+X/f+NE/Y2f62zm+g/aPtUiO8s9UZC2eXDjzJFI1FV9F/O6Vf4TqvufBQ==:3004
        ^FO261,341^GFA,173,260,4,:Z64:eJyFjr0JgDAUhA9SpBFs7XQER3pgYeMOOkFmeiBYZYhMYrxn/Os8+CBc7h4HCHDyqs7p5FFLZgUSPZUXoZf3wq863mA/sxMN9reLkf6gJaYfbJbtIBWflRZsmzf/ztmfZT6bnV/ga0VoFLERTH0hkiDsJ4VbWXbAAdV3OGk=:7784
        ^FO284,356^GFA,117,196,4,:Z64:eJxjYFBgYD7wgIH98QMGvvIGBh47BgYeCyA2QGD+/w/AGAZ4sGCYGmxyCJAAxVBwAAmDhEF2INnDwN7AwHz+AAP7D6DbChKAbkHFMDsBHL8gRQ==:9AA6
        ^FO307,354^GFA,117,204,4,:Z64:eJzj//+AgR+I4UCmgYGh5gADw5sEBoYzSPgNUE09UFweoZQfpjcBKH4gAYEfYKoFs0FiIDlCapHM5gey2T8Aif8gQZA7H0Do/xBxfiS1AP4ZMUU=:667E
        ^FO330,306^GFA,209,396,4,:Z64:eJxjYEhgYABjKDiAhEHC/x9AMAzIA3E9UPIBUOxAAgInHGDgB6rjR1aLEygAzQCZCzTnDAgD9R+D4nSgePIBhNJ6qP2E3IUNgNT+AGJ7IGYHcR5AaHuoONQaHqA5PDCzHgAN/wDEP4D4DhCfA+LjQHwYKH/wAcQMEMAVDiA+SFwe4QxmkLUfGBj4LIB2SWBiWLgBANH0TPw=:360B
        ^FO359,354^GFA,121,204,4,:Z64:eJxjOJDAwADCKECBgaH+AQPD/wMMDGdAGCh/DIrTgeLJBxBKlRuAYgcQ8meguAYoVtFAnplAwP//AQQD2ewfgMR/kCBQHcMDCP0fIs6PpBYAxJ0uuw==:DFE9
        ^FO382,337^GFA,193,276,4,:Z64:eJyNjrEKwkAQRAcOcimOpE1nPsFPWrDwM+KnrQS0CfkCi/0ESwvxnOVOktKBB8Mwyw5UAGenlN/kQ9dURmAyICuwOOzfKmfmJy2HJmifgvQSNA+y0t+ZzexczQv8hQ1/m61Q1dM7EC27fhizidlhv/TPXVSIF8Re0Q2KNHDXcaMTQzRFmNkPwBfER0J6:9966
        ^FT448,407^A0B,25,25^FH\^CI28^FDPošiljalac po fakturi^FS^CI27
        ^FO459,320^GFA,189,340,4,:Z64:eJxjOJDAwADCKECBgaH+AQPD/wMMDGdAGCh/DIrTgeLJBxBKweqAGCQEwyDj/kPFoYAHyOaB8QmoJcl+qPvZgfrZQephUsoNDBzpBxh4gHrYQBhoBg8Qc9QAFVQ0IPTLg/wAFHvwAG4WGIP4IHF5hFJmoBD7BwYGPgugfyQwMT/QDSAMAIcPSzc=:F9BF
        ^FO481,247^GFA,297,632,4,:Z64:eJylkjEKwkAQRb8E3BRLbO0UvITHCVjYWloIBrzYiqCNeAKRPYKlhRj/X7OJYiCIA6+YP39mM5uFywFRxxgpctieR5Y4GAMkF6B3Z2lBpsCg9IEYtoXoaauFeHBmydmbAn04ZJA3/0CaavLIq57uGANrflvpgKPgbvuKOfWZe9k88yu5kTM5kQPZ0bPVbs1+f52jCD4iKUJb0N7vUfcV8w7vT+dX/9iw38gfS5MC6dzBsqcvOMOSdEXDsmj6R9qBmvf1rIBy6aPGmlAyVyDjO7HDb+K7eALie3mq:CFBC
        ^FO511,309^GFA,185,388,4,:Z64:eJxjOJDAwADCKECBgaH+AQPD/wMMDGdAGCh/DIrTgeLJBxBKweqAGCQEwyDj/kPFYUCmgYGhBij5JgFiHgy/AaqpB4rLI1mPy0x7Iu0CmQUy88EDiN9g+AEWu3CpTQCK/f8HwWSECz/QPSDMwAgUYwf6XQ4oaAHEHxgYmEFCSGoATAdahQ==:90C4
        ^FO4,773^GFA,969,1512,8,:Z64:eJyFlEFqG0EQRf9MNEg0FnhhES8c0FLoFG1I9hPQoI10BxnUeJNFo5WYUzReNXWK8Q18AOku+VU9jiGBWBiG79f/V1dPTyFG/O83Q5z988/V+GzJIwNyLiH+iFqfL5JMd68D/WdIzqarygPLJVAXjmag/4yI4r8lqbFEfs//jtmZPEvhP4Ov67SEvBR/49Wf4foxb+pdnVYf+VB//pPH6uQZKRXlB5hf0rjfR298bfvn6v3genI2ULqtCl+C3HtsmGf+WE6jG/PZ/wS+hVc/e5es61ssPNzJ8mEc+6LB/Vf+oDVNswPjO2hrJV/50+jn36QaWrRt0aKavGlL/VoK5/lafbg0KfmjH4X7UUuMjfnftaQb5fvruH8pHItxv5qn+RhMRyTj/iPf/Dwi8/N+GH96LP3x/ZFvuD3zRyfqPwJflUvNfPKd7bfP0rMieaiOli96vcj3w/ViOon5n/2iM39a2/73wzfbv2TLP4RDE1gvizjlb/tLQ34SkV755rmr1E99Un69XqF+6ii5qUIIVSjra0lzcvOTZ/qn1fP20ND/IlZ//nq9Wn2zM/8pBIRgmhFpTjsjVNNO/3Z7mHb0U68Lp71wWnITgg/HqWq2eyK/gAmqT6qn22PVbUy7wt+awjWuT03wi2A8SeF8u8aj6emm6tqFatrXdZqzuQsP0fHwMg+xaRfhwJfu2FzmIfNuG0fUBqjRda1yXm4hv+HlNn9ET3/i1arML4D6b3547JT3OVoeHnDfMA9McOX7fSDX4aP1bTzQv8bon4B+aH/Q+tXmFve85LWs6de8iXLeSInZ5sMd/aqLX587asfRlfkRN780n9V5t1asr1Zd73R8uHP8wv1xPHGyrI2jfbCPVL+N3HMGNpsyY/jtrdzH/HFn4MwhND2Mmv2vatj+y/2O5Ky/fbdHLGubbeOCjNlM5+PdmFjj71+cfTLEueQ3Fjya8w==:1B5B
        ^FT549,604^A0B,23,23^FH\^CI28^FDPAK:^FS^CI27
        ^FT76,240^A0B,28,28^FH\^CI28^FDB2B^FS^CI27
        ^FO157,16^GB0,393,2^FS
        ^FT549,752^A0B,23,23^FH\^CI28^FDZONA:^FS^CI27
        ^FO87,16^GB480,395,2,,1^FS
        ^BY3,3,78^FT93,965^BCN,,Y,N,,A
        ^FD{CurrentDocument.ReceiptNumber}^FS
        ^FT453,868^A0B,23,23^FH\^CI28^FD{CurrentDocument.City}^FS^CI27
        ^FT485,868^A0B,23,23^FH\^CI28^FD{CurrentDocument.Zip}^FS^CI27
        ^FT162,867^A0B,23,23^FH\^CI28^FD{CurrentDocument.EmitClientName}^FS^CI27
        ^FT211,866^A0B,23,23^FH\^CI28^FD{CurrentDocument.EmitClientStreet.ToUpper()} {CurrentDocument.EmitClientStreetNumber}{(string.IsNullOrEmpty(CurrentDocument.EmitClientStreetSubnumber) ? "" : "/" + CurrentDocument.EmitClientStreetSubnumber)}^FS^CI27
        ^FT257,868^A0B,23,23^FH\^CI28^FD{CurrentDocument.EmitClientZip}^FS^CI27
        ^FT257,797^A0B,23,23^FH\^CI28^FD{CurrentDocument.EmitClientCity}^FS^CI27
        ^FT281,867^A0B,23,23^FH\^CI28^FD{CurrentDocument.EmitClientPhone}^FS^CI27
        ^FT216,213^A0B,20,20^FH\^CI28^FD{UkupanIznos.ToString()}^FS^CI27
        ^FT237,213^A0B,20,20^FH\^CI28^FD{Otkup.ToString()}^FS^CI27
        ^FPH,1^FT378,335^A0B,20,20^FH\^CI28^FD{Math.Round(CurrentDocument.WeightTotal,0).ToString() + " g"}^FS^CI27
        ^FT402,331^A0B,20,20^FH\^CI28^FD{childReference}^FS^CI27
        ^FT400,868^A0B,23,23^FH\^CI28^FD{CurrentDocument.Street.ToUpper()} {CurrentDocument.StreetNumber}{(string.IsNullOrEmpty(CurrentDocument.StreetSubNumber) ? "" : "/" + CurrentDocument.StreetSubNumber)}^FS^CI27
        ^FT531,301^A0B,20,20^FH\^CI28^FD{childReference}^FS^CI27
        ^FT485,802^A0B,23,23^FH\^CI28^FD{CurrentDocument.PostOffice}^FS^CI27
        ^FT549,553^A0B,23,23^FH\^CI28^FD{CurrentDocument.Pak}^FS^CI27
        ^FT514,868^A0B,23,23^FH\^CI28^FD{phone}^FS^CI27
        ^FT65,572^A0B,17,20^FH\^CI28^FD{printDate}^FS^CI27
        ^FT350,296^A0B,20,20^FH\^CI28^FD{(CurrentDocument.PayTotal > 0 ? childReference : "")}^FS^CI27
        ^FT48,572^A0B,17,18^FH\^CI28^FD11202 BEOGRAD^FS^CI27
        ^FT179,151^A0B,20,20^FH\^CI28^FD{(CurrentDocument.PayTotal > 0 ? "VD, PNA, OTK" : "VD, PNA")}^FS^CI27
        ^FT352,866^A0B,23,23^FH\^CI28^FD{CurrentDocument.ClientName}^FS^CI27
        ^FT327,331^A0B,20,20^FH\^CI28^FD^FS^CI27
        ^FT281,331^A0B,20,20^FH\^CI28^FD{(CurrentDocument.PayTotal > 0 ? "189" : "")}^FS^CI27
        ^FT304,331^A0B,20,20^FH\^CI28^FD{(CurrentDocument.PayTotal > 0 ? "000-0000000000000-00" : "")}^FS^CI27
        ^FT258,213^A0B,20,20^FH\^CI28^FD{(CurrentDocument.PayTotal > 0 ? "NU" : "")}^FS^CI27
        ^FT479,240^A0B,20,20^FH\^CI28^FDPO UGOVORU^FS^CI27
        ^FT499,240^A0B,20,20^FH\^CI28^FD^FS^CI27
        ^PQ1,,,Y
        ^XZ
        ");
        }

        /// <summary>
        /// Minimal filter operator: Value is the operator key sent in the filter request, and Text
        /// is the label shown in the dialog.
        /// </summary>
        public class Operators : IFilterOperator
        {
            public string Value { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// Id and Name pair used as the PrintState filter dropdown items; the dropdown maps its
        /// Value to Id and its Text to Name.
        /// </summary>
        public class KeyValue
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

     
    }
}
