/*
 * Shows a paged, filterable, sortable grid of documents that the server returns, and lets the user
 * link each row to an open transport document. On initialization the page sets the grid's data
 * URL, fetches the transport-document list once and refreshes the grid. Every row's drop-down
 * reads that shared list. Picking an entry stores the row's Uid and the chosen transport Uid in
 * component state and opens a confirmation modal. Confirming posts a new relation with a fresh
 * Uid, closes the modal and forces a full page reload, which runs initialization again and reloads
 * both lists.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Authorize requires an authenticated user, and the route is the same path that the confirm
    /// handler navigates back to after saving.
    /// </summary>
    [Authorize]
    [Route("/DocumentDispatchRelationList")]
    public class DocumentDispatchRelation : BaseGridComponent<DocumentModel>
    {
        [Inject]
        private NavigationManager uriHelper { get; set; }
        [Inject]
        private IJSRuntime js { get; set; }
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Assigned by the reference capture in RenderAssignInvoiceModal, so it holds a value only
        /// after the first render.
        /// </summary>
        private Modal AssignInvoiceModal {get;set;}
        /// <summary>
        /// CurrentDocumentUid and TransportDocumentUid carry the pending selection from
        /// AssignInvoice to the confirm button, and they stay set until the next selection
        /// overwrites them.
        /// </summary>
        private Guid CurrentDocumentUid { get; set; }
        private Guid TransportDocumentUid { get; set; }
        /// <summary>
        /// Filled by GetTransportDocuments during initialization and given to every row's drop-down
        /// as its data source.
        /// </summary>
        public List<TransportDocumentModel> TransportDocuments { get; set; } 
        public List<User> SellerUsers { get; set; }
        public DocumentRelation Relation { get; set; }

        /// <summary>
        /// The literal sequence numbers let Blazor's diff match frames between renders, so any new
        /// frame needs its own fixed constant rather than a renumbering. The six CloseElement calls
        /// at the end pair, in reverse order, with the six OpenElement calls.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Dodeljivanje dokumenata</h3>\n\n");
            builder.OpenElement(1, "section");
            builder.AddAttribute(2, "id", "basic-datatable");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-12");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card");
            builder.AddMarkupContent(9, "<div class=\"card-header\" style=\"display: block\"><h4 class=\"card-title\">Veze faktura sa adresnicama</h4></div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body card-dashboard");
            builder.AddMarkupContent(14, "<p class=\"card-text\"></p>");
            // The grid and the modal both render inside the card body, after the empty paragraph.
            RenderDocumentGrid(builder);
            RenderAssignInvoiceModal(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderDocumentGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<DocumentModel>>(15);
            builder.AddAttribute(16, "ID", "DocumentDispatchRelationGrid");
            builder.AddAttribute(17, "AllowPaging", true);
            builder.AddAttribute(18, "AllowFiltering", true);
            builder.AddAttribute(19, "AllowResizing", true);
            builder.AddAttribute(20, "AllowSorting", true);
            builder.AddAttribute(21, "Width", "100%");
            // GridQuery, DefaultPageSizes, DefaultPageSize, DefaultFilterMenu, HeaderData and
            // ApiUrl are inherited from BaseGridComponent.
            builder.AddAttribute(22, "Query", GridQuery);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(24);
                grid.AddAttribute(25, "PageSizes", (object)DefaultPageSizes);
                grid.AddAttribute(26, "PageSize", DefaultPageSize);
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(28);
                grid.AddAttribute(29, "Type", DefaultFilterMenu);
                grid.AddAttribute(30, "ShowFilterBarStatus", true);
                grid.CloseComponent();

                // With the UrlAdaptor the grid sends its paging, filtering and sorting requests to
                // ApiUrl, and the server applies them. HeaderData goes with each request.
                grid.OpenComponent<SfDataManager>(32);
                grid.AddAttribute(33, "Headers", HeaderData);
                // ApiUrl is read each time this fragment renders, so the grid uses the value that
                // OnInitializedAsync assigns.
                grid.AddAttribute(34, "Url", ApiUrl);
                grid.AddAttribute(35, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                grid.CloseComponent();

                // Sorts by Date in descending order at the start, so the newest documents come
                // first.
                grid.OpenComponent<GridSortSettings>(37);
                grid.AddAttribute(38, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(39);
                    sortSettings.AddAttribute(40, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(41);
                        sortColumns.AddAttribute(42, "Field", "Date");
                        sortColumns.AddAttribute(43, "Direction", Syncfusion.Blazor.Grids.SortDirection.Descending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(45);
                grid.AddAttribute(46, "ChildContent", (RenderFragment)RenderGridColumns);
                grid.CloseComponent();
            }));
            // Stores the rendered grid in the inherited Grid property, which OnInitializedAsync
            // then refreshes.
            builder.AddComponentReferenceCapture(93, component => Grid = (SfGrid<DocumentModel>)component);
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder columns)
        {
            // Uid is the hidden primary key that the grid uses to tell rows apart.
            columns.OpenComponent<GridColumn>(47);
            columns.AddAttribute(48, "Width", "180");
            columns.AddAttribute(49, "Field", "Uid");
            columns.AddAttribute(50, "HeaderText", "Uid");
            columns.AddAttribute(51, "IsPrimaryKey", true);
            columns.AddAttribute(52, "Visible", false);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(54);
            columns.AddAttribute(55, "Width", "180");
            columns.AddAttribute(56, "Field", "Date");
            columns.AddAttribute(57, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Date"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(59);
            columns.AddAttribute(60, "Width", "180");
            columns.AddAttribute(61, "Field", "Reference");
            columns.AddAttribute(62, "HeaderText", Local["DOCUMENT_LOCAL_GRID_Reference"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(64);
            columns.AddAttribute(65, "Width", "240");
            columns.AddAttribute(66, "Field", "CreateUserName");
            columns.AddAttribute(67, "HeaderText", "Person Name");
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(69);
            columns.AddAttribute(70, "Width", "180");
            columns.AddAttribute(71, "Field", "Total");
            columns.AddAttribute(72, "HeaderText", "Total");
            columns.CloseComponent();

            // This column binds Uid again but shows no text. Its template renders a drop-down for
            // each row.
            columns.OpenComponent<GridColumn>(74);
            columns.AddAttribute(75, "Width", "180");
            columns.AddAttribute(76, "Field", "Uid");
            columns.AddAttribute(77, "HeaderText", "");
            columns.AddAttribute(78, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            columns.AddAttribute(79, "Template", (RenderFragment<object>)(context => template =>
            {
                // The row's item is cast to DocumentModel, and the ValueChange lambda captures it
                // so the handler receives this row's Uid.
                DocumentModel currentDocument = context as DocumentModel;
                template.OpenComponent<SfDropDownList<Guid, TransportDocumentModel>>(80);
                template.AddAttribute(81, "Placeholder", "Odaberite transportni dokument");
                template.AddAttribute(82, "PopupHeight", "350px");
                template.AddAttribute(83, "Width", "220px");
                template.AddAttribute(84, "AllowFiltering", true);
                template.AddAttribute(85, "DataSource", TransportDocuments);
                template.AddAttribute(86, "ChildContent", (RenderFragment)(dropDown =>
                {
                    // Text shows Name and Value binds Uid, so the Value in the ValueChange
                    // arguments is the selected transport document's Guid.
                    dropDown.OpenComponent<DropDownListFieldSettings>(87);
                    dropDown.AddAttribute(88, "Text", "Name");
                    dropDown.AddAttribute(89, "Value", "Uid");
                    dropDown.CloseComponent();

                    dropDown.OpenComponent<DropDownListEvents<Guid, TransportDocumentModel>>(91);
                    // Choosing an entry saves nothing. It only records the pair and asks for
                    // confirmation.
                    dropDown.AddAttribute(92, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<Guid, TransportDocumentModel>>(this, args => AssignInvoice(args, currentDocument.Uid)));
                    dropDown.CloseComponent();
                }));
                template.CloseComponent();
            }));
            columns.CloseComponent();
        }

        private void RenderAssignInvoiceModal(RenderTreeBuilder builder)
        {
            // The footer lambdas read CurrentDocumentUid and TransportDocumentUid when clicked,
            // not when the fragment was built, so they use the latest selection.
            builder.OpenComponent<Modal>(95);
            builder.AddAttribute(96, "Width", 800);
            builder.AddAttribute(97, "Title", (RenderFragment)(title =>
            {
                title.AddContent(98, "Da li stvarno zelite da dodelite vrednsti?");
            }));
            builder.AddAttribute(99, "Body", (RenderFragment)(body =>
            {
                body.OpenElement(100, "h3");
                body.AddContent(101, Local["TransportDocument_question_to_close"].Value);
                body.CloseElement();
            }));
            builder.AddAttribute(102, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(103, "button");
                footer.AddAttribute(104, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(105, "type", "button");
                // Confirming runs the insert, which closes the modal and reloads the page.
                footer.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AssignInvoicetoTransportDocument(CurrentDocumentUid, TransportDocumentUid)));
                footer.AddContent(107, "Dodeli");
                footer.CloseElement();

                footer.OpenElement(109, "button");
                footer.AddAttribute(110, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(111, "type", "button");
                // Cancel only closes the modal. The stored Uids and the drop-down's shown
                // selection remain.
                footer.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AssignInvoiceModal.Close()));
                footer.AddContent(113, "Odustani");
                footer.CloseElement();
            }));
            builder.AddComponentReferenceCapture(114, component => AssignInvoiceModal = (Modal)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// The base initialization runs first, then ApiUrl is set and the transport list loaded,
        /// and only then is the grid refreshed so that it fetches from the new URL.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            ApiUrl = Configuration["BasePath"] + "api/DocumentsDispatchRelation";
            await GetTransportDocuments();
            await Grid.Refresh();
            StateHasChanged();
        }

        
        private async Task GetTransportDocuments() 
        {
            // Replaces the whole list with the server's response. The inherited tokenString is
            // passed as the second argument.
            TransportDocuments = await http.GetFromJsonAsync<List<TransportDocumentModel>>(Configuration["BasePath"] + "api/GetNoClosedTransportDocument",tokenString);
        }
        private async Task AssignInvoice(ChangeEventArgs<Guid, TransportDocumentModel> args, Guid currentDocumentUid)
        {  
            // Remembers which invoice row and which transport document were chosen until the modal
            // is confirmed or another selection is made.
            CurrentDocumentUid = currentDocumentUid;
            TransportDocumentUid = args.Value;
            AssignInvoiceModal.Open();
        }

        /// <summary>
        /// Builds a relation with the invoice as the child document and the transport document as
        /// the master, then posts it.
        /// </summary>
        private async void AssignInvoicetoTransportDocument (Guid invoiceUid, Guid tranportDocumentUid) 
        {
            DocumentRelation relation = new DocumentRelation();
            // A new random Uid is generated here for every relation inserted.
            relation.uid = Guid.NewGuid(); 
            relation.child_document_uid = invoiceUid;
            relation.master_document_uid = tranportDocumentUid;
            // Reassigns the same ApiUrl that the grid's data manager reads. The reload that
            // follows runs OnInitializedAsync again, which sets it back to the grid endpoint.
            ApiUrl = Configuration["BasePath"] + "api/InsertDocumentRelation";
            await http.PostAsJsonAsync(ApiUrl, relation,tokenString);
            AssignInvoiceModal.Close();
            // forceLoad set to true reloads the page from the server, so the grid and the
            // transport list are both fetched fresh.
            uriHelper.NavigateTo("DocumentDispatchRelationList", true);
        }
    }
}
