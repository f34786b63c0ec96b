/*
 * Lists Calculus_GrupaArtUslModel rows in a Syncfusion grid with server-side paging, sorting and
 * filtering through OData v4, plus an Excel export toolbar button. The endpoint URL is composed in
 * OnInitializedAsync and passed to the nested SfDataManager on render. The grid's toolbar clicks
 * are routed to the inherited ToolbarClick, and the grid instance is captured into the inherited
 * Grid after rendering.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.ErpTables
{
    [Authorize]
    public class GrupaArtUsl : BaseGridComponent<Calculus_GrupaArtUslModel>
    {
        /// <summary>
        /// Each builder call has a literal sequence number that Blazor compares across renders, so
        /// numbers must stay constant per call site and unique within the method. Here they run
        /// from 0 to 58.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfGrid<Calculus_GrupaArtUslModel>>(0);
            __builder.AddAttribute(1, "ID", "GrupaArtUslGrid");
            __builder.AddAttribute(2, "AllowResizing", true);
            __builder.AddAttribute(3, "AllowPaging", true);
            __builder.AddAttribute(4, "AllowFiltering", true);
            __builder.AddAttribute(5, "AllowExcelExport", true);
            __builder.AddAttribute(6, "AllowReordering", true);
            __builder.AddAttribute(7, "AllowSorting", true);
            // The single ExcelExport entry puts the built-in export button on the grid toolbar.
            // Its click arrives through OnToolbarClick below.
            __builder.AddAttribute(8, "Toolbar", (object)new List<string>() { "ExcelExport" });
            __builder.AddAttribute(9, "Width", "100%");
            __builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                // GridEvents registers grid callbacks. Because this component is the EventCallback
                // receiver, Blazor re-renders it after ToolbarClick completes.
                gridContent.OpenComponent<GridEvents<Calculus_GrupaArtUslModel>>(57);
                gridContent.AddAttribute(58, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(11);
                // Each column header gets a pop-up filter menu rather than an inline filter row.
                gridContent.AddAttribute(12, "Type", (object)FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");
                gridContent.OpenComponent<GridPageSettings>(14);
                gridContent.AddAttribute(15, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(16, "PageSize", (object)DefaultPageSize);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(17, "\n    ");
                gridContent.OpenComponent<SfDataManager>(18);
                gridContent.AddAttribute(19, "Headers", (object)HeaderData);
                // Url stays null until OnInitializedAsync assigns it. Once set, the ODataV4Adaptor
                // sends the grid's paging, sorting and filtering to it as OData query options,
                // with HeaderData as request headers.
                gridContent.AddAttribute(20, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(21, "Adaptor", (object)Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(22, "\n    ");
                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    // ID, Name, ParentName, ParentId and Level are shown as flat columns. The grid
                    // applies no tree or grouping to them.
                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "ID");
                    columns.AddAttribute(27, "HeaderText", "ID");
                    // Required applies to the grid's validation when a record is edited or added.
                    // It has no effect on which rows are fetched or shown.
                    columns.AddAttribute(28, "ValidationRules", (object)new ValidationRules { Required = true });
                    // The width is in pixels. Resizing is enabled, so users can drag these columns
                    // wider.
                    columns.AddAttribute(29, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(30, "\n        ");
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddAttribute(32, "Field", "Name");
                    columns.AddAttribute(33, "HeaderText", "Name");
                    columns.AddAttribute(34, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(35, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(36, "\n        ");
                    columns.OpenComponent<GridColumn>(37);
                    columns.AddAttribute(38, "Field", "ParentName");
                    columns.AddAttribute(39, "HeaderText", "ParentName");
                    columns.AddAttribute(40, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(41, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(42, "\n        ");
                    columns.OpenComponent<GridColumn>(43);
                    columns.AddAttribute(44, "Field", "ParentId");
                    columns.AddAttribute(45, "HeaderText", "ParentId");
                    columns.AddAttribute(46, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(47, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(48, "\n        ");
                    columns.OpenComponent<GridColumn>(49);
                    columns.AddAttribute(50, "Field", "Level");
                    columns.AddAttribute(51, "HeaderText", "Level");
                    columns.AddAttribute(52, "ValidationRules", (object)new ValidationRules { Required = true });
                    columns.AddAttribute(53, "Width", "20");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // The captured instance replaces Grid after each render that produces it. Before the
            // first one, Grid is null.
            __builder.AddComponentReferenceCapture(54, value => Grid = (SfGrid<Calculus_GrupaArtUslModel>)value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(55, "\n\n");
            // A sticky header with z-index 1 stays visible and above the rows while the page
            // scrolls.
            __builder.AddMarkupContent(56, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        public string ApiAddNewSettingsUrl { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Concatenation adds no separator, so BasePath has to end with a slash. For example,
            // "/" yields "/api/GetCalculusGrupaArtUsl". A missing key gives null, leaving only the
            // relative "api/GetCalculusGrupaArtUsl".
            ApiAddNewSettingsUrl = this.Configuration["BasePath"] + "api/GetCalculusGrupaArtUsl";
        }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
