/*
 * Renders a bootstrap card widget that lists documents filtered by a stored query rule. The first
 * render builds the card with a hidden Syncfusion query builder whose columns describe the
 * document fields. After that render, OnAfterRenderAsync loads the JSON rule into the builder,
 * turns it into a data manager Query, sets ShowGrid and renders again. The second render adds a
 * paged, sortable grid that sends that Query to an OData v4 endpoint under the configured base
 * path. The Columns parameter decides which grid columns are visible, and InitialSortColumn with
 * InitialSortDirection set the starting sort.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.QueryBuilder;
using B2BAdmin.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Newtonsoft.Json;
using QueryColumnType = Syncfusion.Blazor.QueryBuilder.ColumnType;

namespace B2BAdmin50.Components.Widget; 

/// <summary>
/// Clase para componente de lectura de datos de documento desde widget dinamico
/// </summary>
[Authorize]
public class DocumentQuery : ComponentBase
{
    [Inject] private IStringLocalizer<Admin> Local { get; set; }

    /// <summary>
    /// Configuracion de la aplicación
    /// </summary>
    [Inject] private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Estructura que contiene la regla en caso de que exista
    /// </summary>
    [Parameter] public string QueryRule { get; set; }

    /// <summary>
    /// Variable para nombrar el widget
    /// </summary>
    [Parameter] public string WidgetName { get; set; }

    /// <summary>
    /// Variable para escribir la leyenda del widget
    /// </summary>
    [Parameter] public string WidgetDescription { get; set; }

    /// <summary>
    /// Variable de entrada al widget para indicar las columnas que se mostraran
    /// </summary>
    [Parameter] public string Columns { get; set; }

    /// <summary>
    /// Variabe de entrada al widget para indicar el ancho del widget, se sigue el estándar de bootstrap,
    /// donde 12 es el máximo ancho, y 1 el mínimo
    /// </summary>
    [Parameter] public string Width { get; set; }

    /// <summary>
    /// Variable de entrada al widget para indicar el campo de ordenamiento inicial
    /// </summary>
    [Parameter]
    public string InitialSortColumn { get; set; }

    /// <summary>
    /// Variable de entrada al widget para indicar la dirección del ordenamiento inicial
    /// </summary>
    [Parameter]
    public string InitialSortDirection { get; set; }

    /// <summary>
    /// Set by the component reference capture during rendering, so it is null until the first
    /// render has finished; that is why it is only used in OnAfterRenderAsync.
    /// </summary>
    public SfQueryBuilder<DocumentModel> dinamicQueryBuilder;
    /// <summary>
    /// Captured only once ShowGrid is true and the grid has been rendered.
    /// </summary>
    public SfGrid<DocumentModel> DocumentGrid;
    /// <summary>
    /// Null until the first render completes; it is built from the rule and then passed to the grid
    /// as its Query attribute.
    /// </summary>
    public Query Query;
    /// <summary>
    /// Stays false on the first render, so the grid is not created before Query exists.
    /// </summary>
    public bool ShowGrid;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Width goes straight into the bootstrap column classes: Width "6" gives "col-xl-6
        // col-md-6 col-sm-12", so on small screens the widget takes the full row.
        builder.AddAttribute(1, "class", "col-xl-" + Width + " col-md-" + Width + " col-sm-12");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card");
        builder.AddAttribute(4, "name", "card9");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-header");
        builder.OpenElement(7, "h4");
        builder.AddAttribute(8, "class", "card-title");
        builder.AddContent(9, WidgetName);
        builder.CloseElement();
        builder.AddMarkupContent(10, "<a class=\"heading-elements-toggle\"><i class=\"bx bx-dots-vertical font-medium-3\"></i></a>\n            ");
        builder.AddMarkupContent(11, "<div class=\"heading-elements\"><ul class=\"list-inline mb-0\"><li><a data-action=\"collapse\"><i class=\"bx bx-chevron-down\"></i></a></li>\n                    <li><a data-action=\"expand\"><i class=\"bx bx-fullscreen\"></i></a></li>\n                    <li><a data-action=\"reload\"><i class=\"bx bx-revision\"></i></a></li>\n                    <li><a data-action=\"close\"><i class=\"bx bx-x\"></i></a></li></ul></div>");
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "card-content");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "card-body");
        builder.OpenElement(16, "p");
        builder.AddAttribute(17, "class", "card-text");
        builder.AddContent(18, WidgetDescription);
        builder.CloseElement();

        // The builder is kept out of view with display: none; here it only converts the stored
        // rule into a query and takes no user input.
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col-lg-12 control-section");
        builder.AddAttribute(21, "style", "display: none");
        builder.OpenComponent<SfQueryBuilder<DocumentModel>>(22);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)BuildQueryBuilderColumns);
        // The reference is assigned when the component is rendered, which OnAfterRenderAsync
        // relies on before calling Reset and SetRules.
        builder.AddComponentReferenceCapture(24, value => dinamicQueryBuilder = (SfQueryBuilder<DocumentModel>)value);
        builder.CloseComponent();
        builder.CloseElement();

        // Skipped on the first render; it runs only after OnAfterRenderAsync has built Query and
        // set this flag.
        if (ShowGrid)
        {
            builder.OpenElement(25, "div");
            // Shows the literal text "InitialSortColumn: " followed by the parameter value above
            // the grid.
            builder.AddContent(26, "InitialSortColumn: ");
            builder.AddContent(27, InitialSortColumn);
            builder.AddContent(28, "  --");
            builder.CloseElement();

            builder.OpenComponent<SfGrid<DocumentModel>>(29);
            builder.AddAttribute(30, "ID", "DocumentQueryGrid");
            // The grid applies this rule-based query to every request it sends to the data
            // manager.
            builder.AddAttribute(31, "Query", Query);
            builder.AddAttribute(32, "AllowResizing", true);
            builder.AddAttribute(33, "AllowPaging", true);
            builder.AddAttribute(34, "AllowSorting", true);
            builder.AddAttribute(35, "AllowFiltering", false);
            builder.AddAttribute(36, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(37, value => DocumentGrid = (SfGrid<DocumentModel>)value);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Columnas disponibles para el constructor de consultas
    /// </summary>
    private void BuildQueryBuilderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<QueryBuilderColumns>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(columns =>
        {
            // The types must match the document fields used in the rule: DocumentType,
            // DocumentState and ID are compared as numbers. ClientName passes no label, so no
            // Label attribute is emitted.
            AddQueryBuilderColumn(columns, 0, "ClientName", null, QueryColumnType.String);
            AddQueryBuilderColumn(columns, 1, "DocumentType", "Document type", QueryColumnType.Number);
            AddQueryBuilderColumn(columns, 2, "DocumentState", "Document state", QueryColumnType.Number);
            AddQueryBuilderColumn(columns, 3, "CreateUserName", "CreateUserName", QueryColumnType.String);
            AddQueryBuilderColumn(columns, 4, "ApplicationName", "ApplicationName", QueryColumnType.String);
            AddQueryBuilderColumn(columns, 5, "ID", "ID", QueryColumnType.Number);
            AddQueryBuilderColumn(columns, 6, "Date", "Date", QueryColumnType.Date, "d");
            AddQueryBuilderColumn(columns, 7, "Reference", "Reference", QueryColumnType.String);
            AddQueryBuilderColumn(columns, 8, "CreateDate", "CreateDate", QueryColumnType.Date);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each column sits in its own region keyed by the caller's sequence, so the inner sequence
    /// numbers 0 to 4 can repeat for every column without clashing. Optional attributes are left
    /// out when null rather than sent as null.
    /// </summary>
    private static void AddQueryBuilderColumn(RenderTreeBuilder builder, int sequence, string field, string label, QueryColumnType type, string format = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<QueryBuilderColumn>(0);
        builder.AddAttribute(1, "Field", field);
        if (label != null)
        {
            builder.AddAttribute(2, "Label", label);
        }
        builder.AddAttribute(3, "Type", type);
        if (format != null)
        {
            builder.AddAttribute(4, "Format", format);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Contenido del grid: ordenamiento inicial, origen de datos y columnas
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        // Sort settings are emitted only when a sort column is given; a null or empty value leaves
        // the grid unsorted at start.
        if (!string.IsNullOrEmpty(InitialSortColumn))
        {
            builder.OpenComponent<GridSortSettings>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(sortSettings =>
            {
                sortSettings.OpenComponent<GridSortColumns>(0);
                sortSettings.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(0);
                    // The direction is parsed ignoring case, so "ascending" works. Text that is
                    // not a SortDirection name, such as "up", also falls back to Descending.
                    sortColumns.AddAttribute(1, "Field", InitialSortColumn);
                    // The initial sort follows InitialSortDirection and is descending when it is not given.
                    sortColumns.AddAttribute(2, "Direction", System.Enum.TryParse<Syncfusion.Blazor.Grids.SortDirection>(InitialSortDirection, true, out var direction) ? direction : Syncfusion.Blazor.Grids.SortDirection.Descending);
                    sortColumns.CloseComponent();
                }));
                sortSettings.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Sequence numbers continue from 2 after the sort block (0 and 1), so they stay distinct
        // whether or not that block is emitted.
        builder.OpenComponent<SfDataManager>(2);
        // BasePath is concatenated without a separator, so it must end with "/": "/b2b/" gives
        // "/b2b/api/GetDocuments". If the key is missing, the null concatenates as empty and the
        // URL becomes "api/GetDocuments".
        builder.AddAttribute(3, "Url", Configuration["BasePath"] + "api/GetDocuments");
        // With the OData v4 adaptor, the grid sends paging, sorting and the rule's filter as OData
        // query options to that URL.
        builder.AddAttribute(4, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
        builder.AddAttribute(5, "CrossDomain", true);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(columns =>
        {
            // The header text is the field name itself. EndDate is listed here but not among the
            // query builder columns.
            AddGridColumn(columns, 0, "ID", "120", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(columns, 1, "Date", "180");
            AddGridColumn(columns, 2, "Reference", "150");
            AddGridColumn(columns, 3, "ClientName", "120", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(columns, 4, "DocumentType", "150");
            AddGridColumn(columns, 5, "DocumentState", "150");
            AddGridColumn(columns, 6, "CreateDate", "150");
            AddGridColumn(columns, 7, "ApplicationName", "150");
            AddGridColumn(columns, 8, "EndDate", "150");
            AddGridColumn(columns, 9, "CreateUserName", "150");
        }));
        builder.CloseComponent();
    }

    private void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string width, Syncfusion.Blazor.Grids.TextAlign? textAlign = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "HeaderText", field);
        if (textAlign.HasValue)
        {
            builder.AddAttribute(3, "TextAlign", textAlign.Value);
        }
        builder.AddAttribute(4, "Width", width);
        // Every column is visible when Columns is null or empty. Otherwise the test is a
        // case-sensitive substring match: Columns "ID,Date" shows ID and Date, and also CreateDate
        // and EndDate, because both contain "Date".
        builder.AddAttribute(5, "Visible", string.IsNullOrEmpty(Columns) || Columns.Contains(field));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs only once, after the first render, when the query builder reference has been
        // captured.
        if (firstRender)
        {
            // Clears any rules in the builder before the stored rule is applied.
            dinamicQueryBuilder.Reset();
            // QueryRule must be JSON that fits RuleModel; Json.NET throws ArgumentNullException
            // when the string is null.
            var ruleModel = JsonConvert.DeserializeObject<RuleModel>(QueryRule);
            // The rule's top-level conditions are combined with "and".
            dinamicQueryBuilder.SetRules(ruleModel.Rules, "and", false);
            // Converts the rules now in the builder into a Query that the grid can send through
            // its data manager.
            Query = dinamicQueryBuilder.GetDataManagerQuery();
            ShowGrid = true;
            // Starts the second render, which shows the grid. firstRender is false from then on,
            // so this block does not run again.
            StateHasChanged();
        }
    }
}
