/*
 * Renders a read-only Syncfusion grid of Calculus_ZaduzenjeKomitenataModel rows loaded from a
 * server endpoint through an OData v4 data manager, with paging, sorting, menu filtering, column
 * reordering and Excel export. OnInitializedAsync first awaits the base grid initialization and
 * then builds the endpoint address from the BasePath setting. BuildRenderTree reads that address
 * on each render, together with the header dictionary, page settings, grid reference and toolbar
 * handler that this class inherits from BaseGridComponent.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components.ErpTables
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class ZaduzenjeKomitenata : BaseGridComponent<Calculus_ZaduzenjeKomitenataModel>
    {
        /// <summary>
        /// Emitted as an ordinary style element after the grid, so its rule applies to every
        /// .e-grid header on the page: the header row stays pinned while rows scroll, and z-index 1
        /// keeps it above them.
        /// </summary>
        private const string StickyHeaderStyle = "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Supplies BasePath, which OnInitializedAsync uses to build the data endpoint.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync assigns it; it is read on every render, so a render after
        /// initialization passes the final address to the data manager.
        /// </summary>
        public string ApiAddNewSettingsUrl { get; set; }

        /// <summary>
        /// Hand-written render tree equivalent to Razor markup. Each sequence number identifies one
        /// call site for the render-tree diff and must stay the same across renders; renumbering or
        /// reusing one changes how Blazor matches old and new frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Calculus_ZaduzenjeKomitenataModel>>(0);
            builder.AddAttribute(1, "ID", "ZaduzenjeKomitenataGrid");
            builder.AddAttribute(2, "AllowPaging", true);
            builder.AddAttribute(3, "AllowReordering", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            // Only the built-in ExcelExport item is shown; its clicks reach the handler wired in
            // GridEvents below.
            builder.AddAttribute(7, "Toolbar", (object)new List<string>() { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridContent =>
            {
                // The callback is created with this component as receiver, so this component
                // re-renders after the handler finishes.
                gridContent.OpenComponent<GridEvents<Calculus_ZaduzenjeKomitenataModel>>(68);
                gridContent.AddAttribute(69, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(10);
                gridContent.AddAttribute(11, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(12, "\n    ");

                gridContent.OpenComponent<GridPageSettings>(13);
                // The page-size choices and the initial size come from inherited members rather
                // than being fixed here.
                gridContent.AddAttribute(14, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(15, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(16, "\n    ");

                // With the OData v4 adaptor, the grid sends paging, sorting and filtering as OData
                // query options to Url, so the endpoint must accept them and answer in OData form;
                // HeaderData goes with each request.
                gridContent.OpenComponent<SfDataManager>(17);
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(20, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(21, "\n    ");

                gridContent.OpenComponent<GridColumns>(22);
                gridContent.AddAttribute(23, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(24);
                    // Field names must match the property names returned by the endpoint, spelled
                    // exactly as here, or the column stays empty.
                    columns.AddAttribute(25, "Field", "CientID");
                    columns.AddAttribute(26, "HeaderText", "CientID");
                    columns.AddAttribute(27, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(28, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(29, "\n        ");

                    columns.OpenComponent<GridColumn>(30);
                    columns.AddAttribute(31, "Field", "ClientName");
                    columns.AddAttribute(32, "HeaderText", "ClientName");
                    columns.AddAttribute(33, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(34, "Width", "30");
                    columns.CloseComponent();
                    columns.AddMarkupContent(35, "\n        ");

                    columns.OpenComponent<GridColumn>(36);
                    columns.AddAttribute(37, "Field", "DocumentNumber");
                    columns.AddAttribute(38, "HeaderText", "DocumentNumber");
                    columns.AddAttribute(39, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(40, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(41, "\n        ");

                    columns.OpenComponent<GridColumn>(42);
                    columns.AddAttribute(43, "Field", "DueDate");
                    columns.AddAttribute(44, "HeaderText", "DueDate");
                    columns.AddAttribute(45, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(46, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(47, "\n        ");

                    columns.OpenComponent<GridColumn>(48);
                    columns.AddAttribute(49, "Field", "Debt");
                    columns.AddAttribute(50, "HeaderText", "Debt");
                    columns.AddAttribute(51, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(52, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(53, "\n        ");

                    columns.OpenComponent<GridColumn>(54);
                    columns.AddAttribute(55, "Field", "ToPay");
                    columns.AddAttribute(56, "HeaderText", "ToPay");
                    columns.AddAttribute(57, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(58, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(59, "\n        ");

                    columns.OpenComponent<GridColumn>(60);
                    columns.AddAttribute(61, "Field", "Type");
                    columns.AddAttribute(62, "HeaderText", "Type");
                    columns.AddAttribute(63, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(64, "Width", "20");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the created grid in the inherited Grid member so the inherited handlers can
            // call it; it is not set until the grid has been rendered.
            builder.AddComponentReferenceCapture(65, value => Grid = (SfGrid<Calculus_ZaduzenjeKomitenataModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(66, "\n\n");
            builder.AddMarkupContent(67, StickyHeaderStyle);
        }

        protected override async Task OnInitializedAsync()
        {
            // The base initialization is awaited before the address is assigned, so whatever it
            // prepares is in place first.
            await base.OnInitializedAsync();

            // Plain concatenation adds no separator: a BasePath of "/" gives
            // "/api/GetCalculusZaduzenjeKomitenata", so the setting must end with a slash. A
            // missing key makes the indexer return null, which leaves only the relative part.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusZaduzenjeKomitenata";
        }

    }
}
