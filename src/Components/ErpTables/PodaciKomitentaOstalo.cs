/*
 * Shows a second client-related data set in the same kind of grid: paged, sortable and filterable,
 * with Excel export, loaded from its own OData endpoint. OnInitializedAsync combines the
 * "BasePath" setting with the endpoint path, and BuildRenderTree passes that URL, the inherited
 * headers, page sizes and toolbar handler to the Syncfusion grid and data manager. The rendered
 * grid is stored in Grid, and a style block after it keeps the header visible under the top
 * navigation. Unlike the client grid, this one leaves out column reordering.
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
    public class PodaciKomitentaOstalo : BaseGridComponent<Calculus_PodaciKomitentaOstaloModel>
    {
        /// <summary>
        /// The CSS is emitted as global markup, so a header offset of 56px applies to every grid on
        /// the page, not only this one.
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
        /// Set once in OnInitializedAsync; if the base initialization yields, a first render can
        /// pass a null Url before this is assigned.
        /// </summary>
        public string ApiAddNewSettingsUrl { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // With BasePath "/erp/" this gives "/erp/api/GetCalculusPodaciKomitentaOstalo";
            // without a trailing slash the path segments would run together.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusPodaciKomitentaOstalo";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Calculus_PodaciKomitentaOstaloModel>>(0);
            builder.AddAttribute(1, "ID", "PodaciKomitentaOstaloGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            // The toolbar button only raises OnToolbarClick; AllowExcelExport must stay enabled
            // for the export to work.
            builder.AddAttribute(7, "Toolbar", new List<string> { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Hooks the inherited ToolbarClick handler to toolbar clicks.
                gridContent.OpenComponent<GridEvents<Calculus_PodaciKomitentaOstaloModel>>(26);
                gridContent.AddAttribute(27, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(10);
                gridContent.AddAttribute(11, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(12);
                // Page size choices and the starting size come from the base component, so all
                // grids derived from it share them.
                gridContent.AddAttribute(13, "PageSizes", DefaultPageSizes);
                gridContent.AddAttribute(14, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                // The OData v4 adaptor has the server do the paging, sorting and filtering through
                // query options; each request carries HeaderData.
                gridContent.OpenComponent<SfDataManager>(15);
                gridContent.AddAttribute(16, "Headers", HeaderData);
                gridContent.AddAttribute(17, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(18, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(19);
                gridContent.AddAttribute(20, "ChildContent", (RenderFragment)(columns =>
                {
                    // The field names must match properties of
                    // Calculus_PodaciKomitentaOstaloModel.
                    columns.AddContent(21, RequiredColumn("ItemId", "30"));
                    columns.AddContent(22, RequiredColumn("ItemIdentifier", "30"));
                    columns.AddContent(23, RequiredColumn("ParentClientId", "20"));
                }));
                gridContent.CloseComponent();
            }));
            // Grid is assigned only when this capture runs while rendering.
            builder.AddComponentReferenceCapture(24, component => Grid = (SfGrid<Calculus_PodaciKomitentaOstaloModel>)component);
            builder.CloseComponent();
            builder.AddMarkupContent(25, StickyHeaderStyle);
        }

        /// <summary>
        /// Each column gets a required-value validation rule and the field name as its header.
        /// Because each call is a separate fragment, the sequence numbers restart at 0 for every
        /// column.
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
