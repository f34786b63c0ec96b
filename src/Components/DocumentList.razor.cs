/*
 * Renders a server-backed, filterable document grid and a modal for changing a document's state,
 * built directly through RenderTreeBuilder calls. OnParametersSet rebuilds the inherited GridQuery
 * from the filter parameters and sets ApiUrl. BuildRenderTree then hands GridQuery, ApiUrl and
 * HeaderData to the grid and its data manager, while helper methods build the columns and cell
 * templates. A row's copy icon calls ChangeDocumentStateModal, which stores the clicked document
 * and type and opens the modal. The modal's dropdown loads the states for that type, and its Add
 * button posts the choice through SaveNewDocumentState, which refreshes the grid on success.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components
{
    /// <summary>
    /// The captured Grid and ModalChangeDocumentState references are filled only after the first
    /// render, so the event handlers below depend on that render having happened.
    /// </summary>
    [Authorize]
    public class DocumentList : BaseGridComponent<DocumentModel>
    {
        /// <summary>
        /// When set, OnParametersSet filters rows to this type and the DocumentType column is
        /// hidden; the value 11 also turns on the Add button and the edit/preview row links. The
        /// value is cast to short for the filter, and in the default unchecked context a value such
        /// as 40000 becomes -25536.
        /// </summary>
        [Parameter] public int? DocumentType { get; set; }
        /// <summary>
        /// When set, filters rows to this state and hides the state, payment and shipping columns,
        /// even if Columns lists them.
        /// </summary>
        [Parameter] public int? DocumentState { get; set; }
        /// <summary>
        /// When set, the query takes only this many rows, and paging, filtering, sorting and the
        /// filter bar status are all turned off.
        /// </summary>
        [Parameter] public int? DocumentTake { get; set; }
        /// <summary>
        /// Null shows every optional column. Otherwise only names listed here are shown, matched
        /// against the exact strings passed to ShowColumn, for example "DocumentState" rather than
        /// "DocumentStateName".
        /// </summary>
        [Parameter] public List<string> Columns { get; set; }

        /// <summary>
        /// Null or empty adds no filter; any other value must equal ClientName exactly.
        /// </summary>
        [Parameter] public string DocumentClientName { get; set; }
        /// <summary>
        /// Adds an equality filter on the ClientUid field.
        /// </summary>
        [Parameter] public Guid? DocumentClientId { get; set; }
        [Parameter] public string DocumentTypeName { get; set; }

        public string DocumentUri { get; set; }

        /// <summary>
        /// Captured at render sequence 188; it stays null until the first render completes.
        /// </summary>
        Modal ModalChangeDocumentState { get; set; }
        /// <summary>
        /// Written by ChangeDocumentStateModal and read by SaveNewDocumentState; a successful save
        /// does not reset it.
        /// </summary>
        Guid? SelectedDocument { get; set; } = null;
        /// <summary>
        /// Supplies the type segment of the dropdown's data URL; until a row is clicked it holds 0.
        /// </summary>
        short SelectedDocumentType { get; set; }

        /// <summary>
        /// Bound two-way to the modal dropdown. It is cleared only after a successful save, so
        /// Cancel or a failed request keeps the previous choice for the next time the modal opens.
        /// </summary>
        Guid? NewDocumentStateUid { get; set; } = null;

        /// <summary>
        /// Emitted as raw markup at the end of every render; the e-attrwsp rule lets the ClientName
        /// cells, which carry that class, wrap onto several lines.
        /// </summary>
        private const string DocumentListStyle = "<style>\n    .e-rowcell.e-attrwsp {\n        white-space: normal !important;\n    }\n    .mytooltip {\n        position: relative;\n        display: inline-block;\n    }\n\n    .mytooltip .tooltiptext {\n        visibility: hidden;\n        width: 120px;\n        background-color: black;\n        color: white;\n        text-align: center;\n        border-radius: 6px;\n        padding: 5px;\n        position: absolute;\n        z-index: 1;\n        bottom: 150%;\n        left: 50%;\n        margin-left: -60px;\n    }\n\n    .mytooltip:hover .tooltiptext {\n        visibility: visible;\n    }\n</style>";

        /// <summary>
        /// Each call site keeps a fixed sequence number, and the helper methods use their own
        /// non-overlapping ranges, because Blazor's diffing matches output by these numbers between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (DocumentType == 11)
            {
                builder.OpenElement(0, "a");
                builder.AddAttribute(1, "class", "btn btn-primary mb-1");
                // Produces a relative link; with type 11 this is "DocumentAdd/11".
                builder.AddAttribute(2, "href", "DocumentAdd/" + DocumentType.Value.ToString());
                builder.AddContent(3, "+ ");
                builder.AddContent(4, Local["BTN_ADD"].Value);
                builder.CloseElement();
            }

            builder.OpenComponent<SfGrid<DocumentModel>>(5);
            builder.AddAttribute(6, "ID", "DocumentListGrid");
            // A take-limited list shows a fixed set of rows, so paging, filtering and sorting are
            // disabled whenever DocumentTake has a value.
            builder.AddAttribute(7, "AllowPaging", !DocumentTake.HasValue);
            builder.AddAttribute(8, "AllowFiltering", !DocumentTake.HasValue);
            builder.AddAttribute(9, "AllowSorting", !DocumentTake.HasValue);
            builder.AddAttribute(10, "Width", "100%");
            // OnParametersSet may replace GridQuery with a new instance, and each render passes
            // the current one to the grid.
            builder.AddAttribute(11, "Query", GridQuery);
            builder.AddAttribute(12, "ChildContent", new RenderFragment(BuildGridContent));
            // SaveNewDocumentState calls Refresh through this reference.
            builder.AddComponentReferenceCapture(152, grid => Grid = grid as SfGrid<DocumentModel>);
            builder.CloseComponent();

            builder.OpenComponent<Modal>(154);
            builder.AddAttribute(155, "Width", 800);
            builder.AddAttribute(156, "Title", new RenderFragment(titleBuilder =>
            {
                titleBuilder.AddContent(157, Local["POWEREDITOR_DOCUMENT_LIST_Title"].Value);
            }));
            builder.AddAttribute(158, "Body", new RenderFragment(BuildModalBody));
            builder.AddAttribute(176, "Footer", new RenderFragment(BuildModalFooter));
            builder.AddComponentReferenceCapture(188, modal => ModalChangeDocumentState = modal as Modal);
            builder.CloseComponent();

            builder.AddMarkupContent(190, DocumentListStyle);
        }

        /// <summary>
        /// For example, with Columns = ["ID", "Total"], ShowColumn("Date") is false. Matching uses
        /// List.Contains with ordinal, case-sensitive string equality.
        /// </summary>
        private bool ShowColumn(string name)
        {
            return Columns == null || Columns.Contains(name);
        }

        /// <summary>
        /// The UrlAdaptor data manager sends the grid's paging, filtering and sorting requests to
        /// ApiUrl with HeaderData as request headers; the initial sort is Date, descending.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPageSettings>(13);
            builder.AddAttribute(14, "PageSizes", DefaultPageSizes);
            builder.AddAttribute(15, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(17);
            builder.AddAttribute(18, "Type", DefaultFilterMenu);
            // The filter bar status is hidden for take-limited lists, to match the disabled
            // filtering.
            builder.AddAttribute(19, "ShowFilterBarStatus", !DocumentTake.HasValue);
            builder.CloseComponent();

            builder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(21);
            builder.AddAttribute(22, "Headers", HeaderData);
            builder.AddAttribute(23, "Url", ApiUrl);
            builder.AddAttribute(24, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridSortSettings>(26);
            builder.AddAttribute(27, "ChildContent", new RenderFragment(sortBuilder =>
            {
                sortBuilder.OpenComponent<GridSortColumns>(28);
                sortBuilder.AddAttribute(29, "ChildContent", new RenderFragment(columnBuilder =>
                {
                    columnBuilder.OpenComponent<GridSortColumn>(30);
                    columnBuilder.AddAttribute(31, "Field", "Date");
                    columnBuilder.AddAttribute(32, "Direction", Syncfusion.Blazor.Grids.SortDirection.Descending);
                    columnBuilder.CloseComponent();
                }));
                sortBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(34);
            builder.AddAttribute(35, "ChildContent", new RenderFragment(BuildGridColumns));
            builder.CloseComponent();
        }

        /// <summary>
        /// The hidden Uid column is the primary key and is always present. Visibility of the
        /// DocumentType, state, payment and shipping columns also depends on whether the matching
        /// filter parameter is set, not only on Columns.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(36);
            builder.AddAttribute(37, "Field", "Uid");
            builder.AddAttribute(38, "HeaderText", "Uid");
            builder.AddAttribute(39, "IsPrimaryKey", true);
            builder.AddAttribute(40, "Width", "180");
            builder.AddAttribute(41, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(43);
            builder.AddAttribute(44, "Field", "ID");
            builder.AddAttribute(45, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Id"].Value);
            builder.AddAttribute(46, "IsFrozen", true);
            builder.AddAttribute(47, "Width", "90");
            builder.AddAttribute(48, "Visible", ShowColumn("ID"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(50);
            builder.AddAttribute(51, "Field", "ApplicationName");
            builder.AddAttribute(52, "HeaderText", Local["DOCUMENT_LOCAL_GRID_ApplicationName"].Value);
            builder.AddAttribute(53, "Width", "180");
            builder.AddAttribute(54, "Visible", ShowColumn("ApplicationName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(56);
            builder.AddAttribute(57, "Field", "ClientName");
            builder.AddAttribute(58, "HeaderText", Local["DOCUMENT_LOCAL_GRID_ClientName"].Value);
            builder.AddAttribute(59, "Width", "320");
            builder.AddAttribute(60, "CustomAttributes", new Dictionary<string, object> { { "class", "e-attrwsp" } });
            builder.AddAttribute(61, "Visible", ShowColumn("ClientName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(63);
            builder.AddAttribute(64, "Field", "Date");
            builder.AddAttribute(65, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Date"].Value);
            // The "d" format shows a short date in the current culture.
            builder.AddAttribute(66, "Format", "d");
            builder.AddAttribute(67, "Width", "190");
            builder.AddAttribute(68, "Visible", ShowColumn("Date"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(70);
            builder.AddAttribute(71, "Field", "DocumentType");
            builder.AddAttribute(72, "HeaderText", Local["DOCUMENT_LOCAL_GRID_DocumentType"].Value);
            builder.AddAttribute(73, "Width", "160");
            builder.AddAttribute(74, "Visible", !DocumentType.HasValue && ShowColumn("DocumentType"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(76);
            builder.AddAttribute(77, "Field", "Reference");
            builder.AddAttribute(78, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Reference"].Value);
            builder.AddAttribute(79, "Width", "180");
            builder.AddAttribute(80, "Visible", ShowColumn("Reference"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(82);
            builder.AddAttribute(83, "Field", "CreateUserName");
            builder.AddAttribute(84, "HeaderText", Local["DOCUMENT_LOCAL_GRID_CreateUserName"].Value);
            builder.AddAttribute(85, "Width", "180");
            builder.AddAttribute(86, "Visible", ShowColumn("CreateUserName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(88);
            builder.AddAttribute(89, "Field", "DocumentStateName");
            builder.AddAttribute(90, "HeaderText", Local["DOCUMENT_LOCAL_GRID_DocumentState"].Value);
            builder.AddAttribute(91, "Width", "180");
            builder.AddAttribute(92, "Visible", !DocumentState.HasValue && ShowColumn("DocumentState"));
            builder.AddAttribute(93, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
            // Shows the state name as a pill badge, with its CSS taken from the row.
            builder.AddAttribute(94, "Template", new RenderFragment<object>(StateTemplate));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(99);
            builder.AddAttribute(100, "Field", "PaymentMethod");
            builder.AddAttribute(101, "HeaderText", Local["DOCUMENT_LOCAL_GRID_PaymentMethod"].Value);
            builder.AddAttribute(102, "Width", "180");
            builder.AddAttribute(103, "Visible", !DocumentState.HasValue && ShowColumn("PaymentMethod"));
            builder.AddAttribute(104, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(106);
            builder.AddAttribute(107, "Field", "ShippingMethod");
            builder.AddAttribute(108, "HeaderText", Local["DOCUMENT_LOCAL_GRID_ShippingMethod"].Value);
            builder.AddAttribute(109, "Width", "180");
            builder.AddAttribute(110, "Visible", !DocumentState.HasValue && ShowColumn("ShippingMethod"));
            builder.AddAttribute(111, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(113);
            builder.AddAttribute(114, "Field", "Total");
            builder.AddAttribute(115, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Total"].Value);
            builder.AddAttribute(116, "Width", "180");
            builder.AddAttribute(117, "Visible", ShowColumn("Total"));
            builder.AddAttribute(118, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            builder.AddAttribute(119, "Template", new RenderFragment<object>(TotalTemplate));
            builder.CloseComponent();

            // This column has no Field, so it binds no data and only renders per-row action icons.
            builder.OpenComponent<GridColumn>(124);
            builder.AddAttribute(125, "HeaderText", "");
            builder.AddAttribute(126, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            builder.AddAttribute(127, "Width", "160");
            builder.AddAttribute(128, "Template", new RenderFragment<object>(ActionsTemplate));
            builder.CloseComponent();
        }

        /// <summary>
        /// The context is cast with as, so each row context is expected to be a DocumentModel.
        /// AdminCss is spliced into the class list; for example, a value X gives "badge badge-pill
        /// X mr-1 mb-1".
        /// </summary>
        private RenderFragment StateTemplate(object context) => builder =>
        {
            var document = context as DocumentModel;
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "badge badge-pill " + document.AdminCss + " mr-1 mb-1");
            builder.AddContent(97, document.DocumentStateName);
            builder.CloseElement();
        };

        private RenderFragment TotalTemplate(object context) => builder =>
        {
            var document = context as DocumentModel;
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "style", "display: flex; gap: 10px; justify-content: right; ");
            // n2 gives two decimals with group separators. In en-US, a Total of 1234.5 with
            // currency "EUR" shows as "1,234.50 EUR".
            builder.AddContent(122, string.Format("{0:n2} {1}", document.Total, document.CurrencyName));
            builder.CloseElement();
        };

        /// <summary>
        /// Type 11 rows get only edit and preview links. Every other row always gets the view link
        /// at the end, plus at most one extra icon, chosen from its state and type.
        /// </summary>
        private RenderFragment ActionsTemplate(object context) => builder =>
        {
            var CurrentDocument = context as DocumentModel;
            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "style", "display: flex; gap: 10px; justify-content: right; ");
            if (CurrentDocument.DocumentType == 11)
            {
                builder.OpenComponent<NavLink>(131);
                builder.AddAttribute(132, "href", "/DocumentEdit/" + CurrentDocument.Uid.ToString());
                builder.AddAttribute(133, "ChildContent", new RenderFragment(linkBuilder =>
                {
                    linkBuilder.AddMarkupContent(134, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-edit\" style=\"color: black;\"></i>");
                }));
                builder.CloseComponent();

                builder.OpenComponent<NavLink>(136);
                builder.AddAttribute(137, "href", "/DocumentPreview/" + CurrentDocument.Uid.ToString());
                builder.AddAttribute(138, "ChildContent", new RenderFragment(linkBuilder =>
                {
                    linkBuilder.AddMarkupContent(139, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-square-rounded\" style=\"color: black;\"></i>");
                }));
                builder.CloseComponent();
            }
            else
            {
                // Rows in state -1 get no extra icon, only the view link.
                if (CurrentDocument.DocumentState != -1)
                {
                    // Type 1901 rows get a cog link instead of the state modal, and only when
                    // their state is not 7, 12 or 4.
                    if (CurrentDocument.DocumentType == 1901)
                    {
                        if (CurrentDocument.DocumentState != 7 && CurrentDocument.DocumentState != 12 && CurrentDocument.DocumentState != 4)
                        {
                            builder.OpenComponent<NavLink>(140);
                            // The route is "/Document/{Uid}/{DocumentType}/{DocumentTypeName}",
                            // the same target as the view link below.
                            builder.AddAttribute(141, "href", "/Document/" + CurrentDocument.Uid.ToString() + "/" + CurrentDocument.DocumentType.ToString() + "/" + CurrentDocument.DocumentTypeName);
                            builder.AddAttribute(142, "ChildContent", new RenderFragment(linkBuilder =>
                            {
                                linkBuilder.AddMarkupContent(143, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-cog\" style=\"color: black;\"></i>");
                            }));
                            builder.CloseComponent();
                        }
                    }
                    else
                    {
                        builder.OpenElement(144, "span");
                        builder.AddAttribute(145, "style", "cursor: pointer;");
                        // The lambda captures this row's CurrentDocument, so each icon opens the
                        // modal with its own Uid and type.
                        builder.AddAttribute(146, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeDocumentStateModal(CurrentDocument.Uid, CurrentDocument.DocumentType)));
                        builder.AddMarkupContent(147, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-copy-alt\" style=\"color: black;\"></i>");
                        builder.CloseElement();
                    }
                }

                builder.OpenComponent<NavLink>(148);
                builder.AddAttribute(149, "href", "/Document/" + CurrentDocument.Uid.ToString() + "/" + CurrentDocument.DocumentType.ToString() + "/" + CurrentDocument.DocumentTypeName);
                builder.AddAttribute(150, "ChildContent", new RenderFragment(linkBuilder =>
                {
                    linkBuilder.AddMarkupContent(151, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-show\" style=\"color: black;\"></i>");
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        };

        /// <summary>
        /// The dropdown's data URL is built from SelectedDocumentType at render time. Because of
        /// this, the modal lists the states for the row that opened it only if it re-renders after
        /// ChangeDocumentStateModal sets the type. ValueExpression goes with Value and ValueChanged
        /// to complete the two-way binding.
        /// </summary>
        private void BuildModalBody(RenderTreeBuilder builder)
        {
            Expression<Func<Guid?>> valueExpression = () => NewDocumentStateUid;

            builder.AddContent(159, Local["POWEREDITOR_DOCUMENT_LIST_enAction_Add_Text"].Value);
            builder.OpenComponent<SfDropDownList<Guid?, B2BAdmin.Models.DocumentState>>(161);
            builder.AddAttribute(162, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.StartsWith);
            builder.AddAttribute(163, "Placeholder", Local["POWEREDITOR_DOCUMENTLIST_placeholder_choose_status"].Value);
            builder.AddAttribute(164, "Value", NewDocumentStateUid);
            builder.AddAttribute(165, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => NewDocumentStateUid = value));
            builder.AddAttribute(166, "ValueExpression", valueExpression);
            builder.AddAttribute(167, "ChildContent", new RenderFragment(listBuilder =>
            {
                listBuilder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(168);
                // BasePath is joined to the path without a separator, so the configured value must
                // end with a slash.
                listBuilder.AddAttribute(169, "Url", Configuration["BasePath"] + "api/DocumentDocumentStatesPerDocumentType/" + SelectedDocumentType.ToString());
                listBuilder.AddAttribute(170, "Headers", HeaderData);
                listBuilder.AddAttribute(171, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                listBuilder.CloseComponent();

                listBuilder.OpenComponent<DropDownListFieldSettings>(173);
                // The endpoint's items are read through the lowercase "name" field for display
                // text and "uid" for the bound value.
                listBuilder.AddAttribute(174, "Text", "name");
                listBuilder.AddAttribute(175, "Value", "uid");
                listBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Add starts the save; Cancel only closes the modal and leaves the dropdown value in
        /// place.
        /// </summary>
        private void BuildModalFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(177, "button");
            builder.AddAttribute(178, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(179, "type", "button");
            builder.AddAttribute(180, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveNewDocumentState()));
            builder.AddContent(181, Local["POWEREDITOR_DOCUMENTLIST_enAction_add"].Value);
            builder.CloseElement();

            builder.OpenElement(183, "button");
            builder.AddAttribute(184, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(185, "type", "button");
            builder.AddAttribute(186, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalChangeDocumentState.Close()));
            builder.AddContent(187, Local["POWEREDITOR_DOCUMENTLIST_enAction_cancel"].Value);
            builder.CloseElement();
        }

        /// <summary>
        /// Stores the selection before calling Open, so the modal body renders with this document's
        /// type.
        /// </summary>
        private void ChangeDocumentStateModal(Guid DocumentUid, short Type)
        {
            SelectedDocument = DocumentUid;
            SelectedDocumentType = Type;
            ModalChangeDocumentState.Open();
        }

        /// <summary>
        /// Both Guids go inside the parentheses of the URL. A null NewDocumentStateUid formats as
        /// an empty string, giving "UpdateDocumentState(&lt;uid&gt;,)". On a non-success status,
        /// the method returns without feedback, and the modal stays open with its values.
        /// </summary>
        private async Task SaveNewDocumentState()
        {
            var url = string.Format("{0}api/Document/UpdateDocumentState({1},{2})", Configuration["BasePath"], SelectedDocument, NewDocumentStateUid);
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            // The bearer token is set on each request, not on the shared HttpClient.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            // The using declaration disposes the response when the method exits.
            using var response = await http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                return;

            // Refreshes the grid, then clears the choice and closes the modal, so the grid reloads
            // before the modal goes away.
            await Grid.Refresh();

            NewDocumentStateUid = null;

            ModalChangeDocumentState.Close();

        }



        /// <summary>
        /// Runs the base initialization, then asks for a re-render so that state set by the base is
        /// shown.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            StateHasChanged();
        }

        /// <summary>
        /// Runs on every parameter update. It empties the query's filter and sort lists first, so
        /// filters from earlier parameters do not pile up. For example, DocumentType=1901 with
        /// DocumentState=3 adds two equality filters, and a later update with only DocumentType
        /// leaves just one.
        /// </summary>
        protected override void OnParametersSet()
        {
            GridQuery.Queries.Where = new List<Syncfusion.Blazor.Data.WhereFilter>();
            GridQuery.Queries.Sorted = new List<Syncfusion.Blazor.Data.Sort>();
            Console.WriteLine($"OnParametersSet() - {DocumentType}");

            if (DocumentType != null)
                GridQuery = GridQuery.Where("DocumentType", "equal", (short)DocumentType, false);

            if (DocumentState != null)
                GridQuery = GridQuery.Where("DocumentState", "equal", (short)DocumentState, false);

            if (DocumentClientId != null)
                GridQuery = GridQuery.Where("ClientUid", "equal", DocumentClientId, false);

            if (!String.IsNullOrEmpty(DocumentClientName))
                GridQuery = GridQuery.Where("ClientName", "equal", DocumentClientName, false);

            // Take is applied on top of the filters, so the row limit applies to the filtered set.
            if (DocumentTake != null)
                GridQuery = GridQuery.Take((int)DocumentTake);

            // Set on every parameter update; the grid's data manager reads it on the next render.
            ApiUrl = Configuration["BasePath"] + "api/GetDocuments";
        }
        [Inject] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Used only by SaveNewDocumentState, which sets its own Authorization header on each
        /// request.
        /// </summary>
        [Inject] private HttpClient http { get; set; }
        /// <summary>
        /// Supplies the header, button, placeholder and modal texts, looked up by resource key.
        /// </summary>
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        /// <summary>
        /// Supplies BasePath, the prefix for every API URL built in this component.
        /// </summary>
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
