/*
 * Shows Calculus_VrednostiSvojstavaArtiklaModel rows in a Syncfusion grid, with the whole
 * component tree built in code in BuildRenderTree. OnInitializedAsync first awaits the base
 * initialization and then sets the data URL from the BasePath configuration value. Each render
 * hands the SfDataManager that URL together with the base's HeaderData, page sizes and
 * ToolbarClick handler. The data is fetched, paged, sorted and filtered over OData v4, and the
 * reference capture stores the rendered grid in Grid.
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
    /// Component class for VrednostiSvojstavaArtikla (Calculus_VrednostiSvojstavaArtiklaModel).
    /// It inherits from BaseGridComponent and provides functionality for displaying VrednostiSvojstavaArtikla data.
    /// </summary>
    /// <inherits>BaseGridComponent<Calculus_VrednostiSvojstavaArtiklaModel></inherits>
    [Authorize]
    public class VrednostiSvojstavaArtikla : BaseGridComponent<Calculus_VrednostiSvojstavaArtiklaModel>
    {
        [Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;
        [Inject] private IStringLocalizer<Admin> Local { get; set; } = default!;
        [Inject] private IConfiguration Configuration { get; set; } = default!;

        public string ApiAddNewSettingsUrl { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // BasePath and the route are joined as they stand: "/" yields
            // "/api/GetCalculusVrednostiSvojstavaArtikla". A missing key becomes an empty prefix
            // because null concatenates as empty.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusVrednostiSvojstavaArtikla";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers only identify call sites for Blazor's render diffing, so each
            // one must stay the same constant for its line.
            builder.OpenComponent<SfGrid<Calculus_VrednostiSvojstavaArtiklaModel>>(0);
            builder.AddAttribute(1, "ID", "VrednostiSvojstavaArtiklaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowReordering", true);
            builder.AddAttribute(6, "AllowExcelExport", true);
            builder.AddAttribute(7, "AllowSorting", true);
            // Only the Excel export button appears. GridEvents below routes its click to
            // ToolbarClick, and AllowExcelExport enables the export itself.
            builder.AddAttribute(8, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<GridEvents<Calculus_VrednostiSvojstavaArtiklaModel>>(24);
                content.AddAttribute(25, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                content.CloseComponent();
                content.OpenComponent<GridFilterSettings>(11);
                // Menu filtering opens a per-column filter popup from each header.
                content.AddAttribute(12, "Type", FilterType.Menu);
                content.CloseComponent();

                content.OpenComponent<GridPageSettings>(13);
                content.AddAttribute(14, "PageSizes", DefaultPageSizes);
                content.AddAttribute(15, "PageSize", DefaultPageSize);
                content.CloseComponent();

                content.OpenComponent<SfDataManager>(16);
                content.AddAttribute(17, "Headers", HeaderData);
                content.AddAttribute(18, "Url", ApiAddNewSettingsUrl);
                // The OData v4 adaptor sends paging, sorting and filtering as OData query options
                // to Url, so only the requested page of rows comes back.
                content.AddAttribute(19, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                content.CloseComponent();

                content.OpenComponent<GridColumns>(20);
                content.AddAttribute(21, "ChildContent", (RenderFragment)(columns =>
                {
                    // These six columns appear in this order. Each field must equal a property
                    // name on Calculus_VrednostiSvojstavaArtiklaModel because it binds the column
                    // and also serves as its header.
                    AddColumn(columns, "ID", "30");
                    AddColumn(columns, "ItemIdentifier", "30");
                    AddColumn(columns, "ItemName", "20");
                    AddColumn(columns, "AttributeName", "20");
                    AddColumn(columns, "AttributeValue", "20");
                    AddColumn(columns, "UM", "20");
                }));
                content.CloseComponent();
            }));
            // Assigns the grid instance to Grid after render. Anything that reads Grid before the
            // first render finds it unset.
            builder.AddComponentReferenceCapture(22, value => Grid = (SfGrid<Calculus_VrednostiSvojstavaArtiklaModel>)value);
            builder.CloseComponent();
            // The style is written after the grid and pins its header below the top edge while
            // scrolling, with z-index 1 keeping it over the rows beneath.
            builder.AddMarkupContent(23, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        private static void AddColumn(RenderTreeBuilder builder, string field, string width)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            // The field name doubles as the header text, so column titles are raw property names
            // and not localized.
            builder.AddAttribute(2, "HeaderText", field);
            builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(4, "Width", width);
            builder.CloseComponent();
        }
    }
}
