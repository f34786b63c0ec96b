/*
 * Shows Calculus_StanjeArtiklaModel rows in a Syncfusion grid whose whole component tree is built
 * in code in BuildRenderTree rather than in markup. OnInitializedAsync runs the base
 * initialization and then builds the data URL from the BasePath configuration value. The grid's
 * SfDataManager reads that URL, along with the base's HeaderData, page-size settings and
 * ToolbarClick handler, each time it renders. Paging, sorting and filtering go through OData v4
 * requests, and the rendered grid is stored in Grid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.ErpTables
{
    /// <summary>
    /// Component class for the <see cref="StanjeArtikla"/> grid.
    /// </summary>
    /// <remarks>
    /// This component is used to display the stock of items per warehouse.
    /// It shows various details of the items like quantity, unit measure, reserved and loan.
    /// </remarks>
    /// <inherits>BaseGridComponent<Calculus_StanjeArtiklaModel></inherits>
    [Authorize]
    public class StanjeArtikla : BaseGridComponent<Calculus_StanjeArtiklaModel>
    {
        [Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;
        [Inject] private IStringLocalizer<Admin> Local { get; set; } = default!;
        [Inject] private IConfiguration Configuration { get; set; } = default!;

        public string ApiAddNewSettingsUrl { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // This is plain string concatenation: a BasePath of "/" gives
            // "/api/GetCalculusStanjeArtikla", and a BasePath without a trailing slash is joined
            // with no separator. A missing key reads as null, which concatenates as empty and
            // leaves the relative "api/GetCalculusStanjeArtikla".
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusStanjeArtikla";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each sequence number marks a frame's fixed position in this source so Blazor's
            // renderer can match frames between renders. Keep them literal constants rather than
            // computed values.
            builder.OpenComponent<SfGrid<Calculus_StanjeArtiklaModel>>(0);
            builder.AddAttribute(1, "ID", "StanjeArtiklaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowReordering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // The Excel export button is the only toolbar item and pairs with AllowExcelExport.
            // Its clicks reach ToolbarClick through the GridEvents child registered below.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<GridEvents<Calculus_StanjeArtiklaModel>>(24);
                content.AddAttribute(25, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                content.CloseComponent();
                content.OpenComponent<GridFilterSettings>(11);
                // Menu filtering gives each column header its own filter menu instead of a filter
                // row under the headers.
                content.AddAttribute(12, "Type", FilterType.Menu);
                content.CloseComponent();

                content.OpenComponent<GridPageSettings>(13);
                content.AddAttribute(14, "PageSizes", DefaultPageSizes);
                content.AddAttribute(15, "PageSize", DefaultPageSize);
                content.CloseComponent();

                content.OpenComponent<SfDataManager>(16);
                content.AddAttribute(17, "Headers", HeaderData);
                content.AddAttribute(18, "Url", ApiAddNewSettingsUrl);
                // With the OData v4 adaptor, the data manager turns the grid's paging, sorting and
                // filtering into OData query options on requests to Url. The server therefore does
                // that work, not the browser.
                content.AddAttribute(19, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                content.CloseComponent();

                content.OpenComponent<GridColumns>(20);
                content.AddAttribute(21, "ChildContent", (RenderFragment)(columns =>
                {
                    // These are the seven columns in display order. Each field string binds to the
                    // Calculus_StanjeArtiklaModel property of that name and is also used as the
                    // header.
                    AddColumn(columns, "WarehouseIdentifier", "30");
                    AddColumn(columns, "ItemIdentifier", "30");
                    AddColumn(columns, "ItemName", "20");
                    AddColumn(columns, "UnitMeasure", "20");
                    AddColumn(columns, "Qty", "20");
                    AddColumn(columns, "Reserve", "20");
                    AddColumn(columns, "Loan", "20");
                }));
                content.CloseComponent();
            }));
            // Runs after the grid renders and stores the instance in Grid, so members that use
            // Grid act on this grid. Grid holds the instance only once the grid has rendered.
            builder.AddComponentReferenceCapture(22, value => Grid = (SfGrid<Calculus_StanjeArtiklaModel>)value);
            builder.CloseComponent();
            // Emitted after the grid, this style keeps the grid header pinned while the page
            // scrolls. The -webkit- line is for older Safari, and z-index 1 keeps the header above
            // the scrolling rows.
            builder.AddMarkupContent(23, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        private static void AddColumn(RenderTreeBuilder builder, string field, string width)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            // The header text is the field name itself, so headers show raw property names rather
            // than text from the localizer.
            builder.AddAttribute(2, "HeaderText", field);
            builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(4, "Width", width);
            builder.CloseComponent();
        }
    }
}
