/*
 * Shows documents from a configured API in a Syncfusion grid, reading them through an OData v4
 * data manager, and lets the user tick several rows. The render tree is built by hand.
 * BuildRenderTree opens the grid and stores its reference in Grid. BuildGridContent adds paging,
 * filtering, selection, events, the data source and a default descending sort on Date.
 * BuildColumns adds the columns. The row select and deselect handlers keep
 * SelectedDocumentInvoices in step and signal the parent, GetSelectedItems reloads that list from
 * the grid, and ClearSelectedItems empties both the list and the grid's selection.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.XlsIO;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.Documents;

/// <summary>
/// Grid, ApiUrl, HeaderData, the paging and filter defaults, and the OnGridFail and OnGridSuccess
/// handlers come from the base grid component.
/// </summary>
[Authorize]
public class DocumentInvoicesPickerGrid : BaseGridComponent<DocumentModel>
{
    #region Injections
    [Inject] private IStringLocalizer<Admin> Local { get; set; } = default!;
    [Inject] private IConfiguration Configuration { get; set; } = default!;
    #endregion

   
    /// <summary>
    /// Invoked after every select or deselect without a document argument, so the parent reads the
    /// current selection from SelectedDocumentInvoices.
    /// </summary>
    [Parameter] public EventCallback<DocumentModel> SelectDeselectDocumentInvoice { get; set; }

    /// <summary>
    /// Handlers add to and remove from this list. GetSelectedItems assigns a new list instance, so
    /// a reference taken earlier no longer follows it.
    /// </summary>
    public List<DocumentModel> SelectedDocumentInvoices = new();

  
    /// <summary>
    /// Read each time the columns render; when true, the checkbox column is left out.
    /// </summary>
    [Parameter] public bool ViewMode { get; set; } = false;

    /// <summary>
    /// The sequence numbers are fixed constants, so Blazor's diffing can match the same frames
    /// between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<DocumentModel>>(0);
        builder.AddAttribute(1, "ID", "DocumentInvoicesPickerGrid");
        builder.AddAttribute(2, "AllowResizing", true);
        builder.AddAttribute(3, "AllowPaging", true);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "AllowSorting", true);
        builder.AddAttribute(6, "AllowSelection", true);
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
        // Grid is set only after the grid has been rendered, so it is null before then.
        builder.AddComponentReferenceCapture(9, value => Grid = (SfGrid<DocumentModel>)value);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPageSettings>(0);
        builder.AddAttribute(1, "PageSizes", DefaultPageSizes);
        builder.AddAttribute(2, "PageSize", DefaultPageSize);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddAttribute(4, "Type", DefaultFilterMenu);
        builder.AddAttribute(5, "ShowFilterBarStatus", true);
        builder.CloseComponent();

        builder.OpenComponent<GridSelectionSettings>(6);
        builder.AddAttribute(7, "Type", SelectionType.Multiple);
        // Simple multi-row selection makes each row click toggle that row, with no modifier key
        // needed.
        builder.AddAttribute(8, "EnableSimpleMultiRowSelection", true);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<DocumentModel>>(9);
        builder.AddAttribute(10, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<DocumentModel>>(this, RowSelectHandler));
        builder.AddAttribute(11, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<DocumentModel>>(this, RowDeselectHandler));
        builder.AddAttribute(12, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(OnGridFail<DocumentModel>)));
        builder.AddAttribute(13, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<DocumentModel>>(this, new Action<ActionEventArgs<DocumentModel>>(OnGridSuccess<DocumentModel>)));
        builder.CloseComponent();

        builder.OpenComponent<SfDataManager>(14);
        builder.AddAttribute(15, "Headers", HeaderData);
        builder.AddAttribute(16, "Url", ApiUrl);
        // The grid sends its paging, filtering and sorting as OData query options to ApiUrl with
        // HeaderData attached, so the server does the work.
        builder.AddAttribute(17, "Adaptor", Adaptors.ODataV4Adaptor);
        builder.CloseComponent();

        builder.OpenComponent<GridSortSettings>(18);
        // With unsorting turned off and an initial Date descending sort, the grid always has a
        // sort order.
        builder.AddAttribute(19, "AllowUnsort", false);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(sortSettings =>
        {
            sortSettings.OpenComponent<GridSortColumns>(0);
            sortSettings.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
            {
                sortColumns.OpenComponent<GridSortColumn>(0);
                sortColumns.AddAttribute(1, "Field", "Date");
                sortColumns.AddAttribute(2, "Direction", SortDirection.Descending);
                sortColumns.CloseComponent();
            }));
            sortSettings.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(21);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        // Hidden primary key; the grid identifies rows and their selection by Uid.
        builder.AddAttribute(1, "Field", "Uid");
        builder.AddAttribute(2, "IsPrimaryKey", true);
        builder.AddAttribute(3, "Visible", false);
        builder.CloseComponent();

        if (!ViewMode)
        {
            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Type", ColumnType.CheckBox);
            builder.AddAttribute(6, "Width", "4");
            builder.CloseComponent();
        }

        builder.OpenComponent<GridColumn>(7);
        builder.AddAttribute(8, "Field", "Reference");
        builder.AddAttribute(9, "HeaderText", (string)Local["DocumentInvoice_DocumentId"]);
        builder.AddAttribute(10, "Width", "23");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(11);
        builder.AddAttribute(12, "Field", "Date");
        builder.AddAttribute(13, "HeaderText", (string)Local["DocumentInvoice_Date"]);
        builder.AddAttribute(14, "Type", ColumnType.Date);
        builder.AddAttribute(15, "Width", "27");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(16);
        builder.AddAttribute(17, "Field", "ClientName");
        builder.AddAttribute(18, "HeaderText", (string)Local["DocumentInvoice_Client"]);
        builder.AddAttribute(19, "Width", "36");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(20);
        builder.AddAttribute(21, "Field", "ShipAddressStreet");
        builder.AddAttribute(22, "HeaderText", "Adresa");
        builder.AddAttribute(23, "Width", "33");
        // Joins street, number and subnumber with spaces; a null number or subnumber becomes
        // empty, so "Main", "12", null gives "Main 12 ".
        builder.AddAttribute(24, "Template", (RenderFragment<object>)(context => cell =>
        {
            var document = context as DocumentModel;
            cell.OpenElement(0, "div");
            cell.AddContent(1, document.ShipAddressStreet);
            cell.AddContent(2, " ");
            cell.AddContent(3, document.ShipAddressStreetNumber ?? "");
            cell.AddContent(4, " ");
            cell.AddContent(5, document.ShipAddressStreetSubnumber ?? "");
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(25);
        builder.AddAttribute(26, "Field", "ShipAddressCity");
        builder.AddAttribute(27, "HeaderText", "Grad");
        builder.AddAttribute(28, "Width", "28");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(29);
        builder.AddAttribute(30, "Field", "DocumentStateName");
        builder.AddAttribute(31, "HeaderText", (string)Local["DocumentInvoice_DocumentState"]);
        builder.AddAttribute(32, "Width", "23");
        builder.AddAttribute(33, "Template", (RenderFragment<object>)(context => cell =>
        {
            var document = context as DocumentModel;
            cell.OpenElement(0, "div");
            // Builds the badge class from the state's colour: a colour of "x" gives "badge
            // badge-pill x mr-1 mb-1".
            cell.AddAttribute(1, "class", "badge badge-pill " + document.DocumentStateColor + " mr-1 mb-1");
            cell.AddContent(2, document.DocumentStateName);
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The base setup runs first, and only then is ApiUrl set from the BasePath configuration
        // value plus the fixed API path, before the grid's first data request.
        await base.OnInitializedAsync();

        //Dynamic routes
        ApiUrl = Configuration["BasePath"] + $"api/documentInvoicesAssigningToTransportDocument";
    }


    public async Task RowSelectHandler(RowSelectEventArgs<DocumentModel> args)
    {
        // Rows with null data are not added and the parent is not signalled, but the component
        // still re-renders.
        var DocumentInvoice = args.Data;

        if (DocumentInvoice is not null)
        {
            SelectedDocumentInvoices.Add(DocumentInvoice);

            await SelectDeselectDocumentInvoice.InvokeAsync();
        }


        // Re-renders this component so that anything bound to the selection reflects the change.
        StateHasChanged();
    }

    public async Task RowDeselectHandler(RowDeselectEventArgs<DocumentModel> args)
    {

        // List.Remove drops the first matching element and does nothing if the document is absent.
        // The parent is signalled in both cases.
        SelectedDocumentInvoices.Remove(args.Data);

        await SelectDeselectDocumentInvoice.InvokeAsync();

        StateHasChanged();
    }


    public async Task<List<DocumentModel>> GetSelectedItems()
    {
        // The grid's own selected records are the source of truth and replace whatever the
        // handlers collected.
        var selectedItems = await Grid.GetSelectedRecordsAsync();

        // The assignment's value is returned, so the caller gets the same list instance the field
        // now holds.
        return SelectedDocumentInvoices = selectedItems;
    }
    /// <summary>
    /// Empties the local list first, then clears the grid's selection and redraws the grid.
    /// </summary>
    public void ClearSelectedItems()
    {
        SelectedDocumentInvoices.Clear();

        // Grid is still null before the first render, so only the local list is cleared then.
        if (Grid is not null)
        {
            Grid.ClearSelectionAsync();
            Grid.Refresh();
        }
    }

}
