/*
 * Renders a paged, sortable, filterable Syncfusion grid of client records whose rows are fetched
 * from a configured OData endpoint, with an Excel export button in the toolbar. OnInitializedAsync
 * builds the endpoint URL from the "BasePath" setting, and BuildRenderTree hands that URL to the
 * grid's data manager together with the headers, page sizes and toolbar handler taken from the
 * base grid component. The rendered grid instance is stored in Grid once rendering runs, and a
 * style block is emitted after it to pin the header below the top navigation.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Helpers;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace B2BAdmin50.Components.ErpTables
{

    [Authorize]
    public class PodaciKomitenta : BaseGridComponent<Calculus_PodaciKomitentaModel>
    {
        /// <summary>
        /// Raw CSS that keeps the grid header fixed 56px from the top of the viewport while rows
        /// scroll beneath it; it is written out as markup, so the selector targets every Syncfusion
        /// grid on the page.
        /// </summary>
        private const string StickyHeaderStyle =
            "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>";

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// The endpoint the data manager queries; it stays null until OnInitializedAsync sets it.
        /// </summary>
        public string ApiAddNewSettingsUrl { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Plain concatenation, so BasePath needs a trailing slash: "/erp/" gives
            // "/erp/api/GetCalculusPodaciKomitenta". A missing key yields null, which leaves the
            // relative "api/GetCalculusPodaciKomitenta".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusPodaciKomitenta";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Calculus_PodaciKomitentaModel>>(0);
            builder.AddAttribute(1, "ID", "PodaciKomitentaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowReordering", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // The "ExcelExport" toolbar item only shows a button; the export itself runs in the
            // ToolbarClick handler, and AllowExcelExport above must stay true for the grid to
            // export.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Routes toolbar clicks to the inherited ToolbarClick handler.
                gridContent.OpenComponent<GridEvents<Calculus_PodaciKomitentaModel>>(29);
                gridContent.AddAttribute(30, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(11);
                // Menu filtering gives each column header a filter menu instead of a filter row.
                gridContent.AddAttribute(12, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(13);
                gridContent.AddAttribute(14, "PageSizes", DefaultPageSizes);
                gridContent.AddAttribute(15, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                // The ODataV4Adaptor turns paging, sorting and filtering into OData query options
                // on requests to Url, so the endpoint must answer in OData v4 form; HeaderData is
                // attached to each request.
                gridContent.OpenComponent<SfDataManager>(16);
                gridContent.AddAttribute(17, "Headers", HeaderData);
                gridContent.AddAttribute(18, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(19, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(20);
                gridContent.AddAttribute(21, "ChildContent", (RenderFragment)(columns =>
                {
                    // Each Field must match a property name of Calculus_PodaciKomitentaModel, or
                    // the column binds to nothing.
                    columns.AddContent(22, RequiredColumn("ClientID", "30"));
                    columns.AddContent(23, RequiredColumn("Identifier", "30"));
                    columns.AddContent(24, RequiredColumn("Name", "20"));
                    columns.AddContent(25, RequiredColumn("City", "30"));
                    columns.AddContent(26, RequiredColumn("Discount", "20"));
                }));
                gridContent.CloseComponent();
            }));
            // Grid stays null until this capture runs during rendering, so code that uses it must
            // not run before the first render.
            builder.AddComponentReferenceCapture(27, component => Grid = (SfGrid<Calculus_PodaciKomitentaModel>)component);
            builder.CloseComponent();
            builder.AddMarkupContent(28, StickyHeaderStyle);
        }

        /// <summary>
        /// Builds one column whose header text is the raw field name. Each call produces its own
        /// fragment, so the sequence numbers 0 to 4 can repeat across columns.
        /// </summary>
        private static RenderFragment RequiredColumn(string field, string width) => column =>
        {
            column.OpenComponent<GridColumn>(0);
            column.AddAttribute(1, "Field", field);
            column.AddAttribute(2, "HeaderText", field);
            column.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            column.AddAttribute(4, "Width", width);
            column.CloseComponent();
        };

    }
}
