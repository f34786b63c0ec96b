/*
 * An authorized Blazor component that shows client group rows in a Syncfusion grid with paging,
 * sorting, menu filtering, resizing and Excel export. After the base initialization runs, it
 * builds the data URL from the BasePath configuration value. The render tree passes that URL,
 * HeaderData and the default page sizes to an SfDataManager, which loads rows through the OData v4
 * adaptor. Six columns are added through one helper, and toolbar clicks are routed to
 * ToolbarClick.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using B2BAdmin.ViewModels;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Json;

namespace B2BAdmin50.Components.ErpTables
{
    [Authorize]
    public class GrupeKomitenta : BaseGridComponent<Calculus_GrupeKomitentaModel>
    {

        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        public string ApiAddNewSettingsUrl { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The URL is plain string concatenation, so BasePath must end with a slash. For
            // example, "/admin/" gives "/admin/api/GetCalculusGrupeKomitenta". If the key is
            // absent, the indexer yields null and only the relative path remains.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + $"api/GetCalculusGrupeKomitenta";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Calculus_GrupeKomitentaModel>>(0);
            builder.AddAttribute(1, "ID", "GrupeKomitentaGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            builder.AddAttribute(7, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "Height", "550");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Sequence numbers only need to be unique and constant within this fragment so
                // Blazor's diffing can match frames. 63 and 64 do not collide with the 11–24 range
                // used beside them.
                gridContent.OpenComponent<GridEvents<Calculus_GrupeKomitentaModel>>(63);
                gridContent.AddAttribute(64, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();
                gridContent.OpenComponent<GridFilterSettings>(11);
                // Menu filtering opens a per-column filter menu rather than a filter row.
                gridContent.AddAttribute(12, "Type", FilterType.Menu);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");

                gridContent.OpenComponent<GridPageSettings>(14);
                gridContent.AddAttribute(15, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(16, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(17, "\n    ");

                // With the OData v4 adaptor, the grid sends paging, sorting and filtering as OData
                // query options to the URL. The server therefore returns only the requested page.
                gridContent.OpenComponent<SfDataManager>(18);
                // HeaderData is attached to every request the data manager sends.
                gridContent.AddAttribute(19, "Headers", (object)HeaderData);
                gridContent.AddAttribute(20, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(21, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(22, "\n    ");

                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    // Each helper call uses sequence through sequence+4, and the markup after it
                    // takes sequence+5. The next column therefore starts six higher: 25–29, markup
                    // 30, then 31.
                    AddRequiredColumn(columns, 25, "ClientIdentifier", "30");
                    columns.AddMarkupContent(30, "\n        ");
                    AddRequiredColumn(columns, 31, "ClientName", "30");
                    columns.AddMarkupContent(36, "\n        ");
                    AddRequiredColumn(columns, 37, "GroupIdentifier", "20");
                    columns.AddMarkupContent(42, "\n        ");
                    AddRequiredColumn(columns, 43, "GroupName", "30");
                    columns.AddMarkupContent(48, "\n        ");
                    AddRequiredColumn(columns, 49, "GroupType", "20");
                    columns.AddMarkupContent(54, "\n        ");
                    AddRequiredColumn(columns, 55, "Vrsta", "20");
                }));
                gridContent.CloseComponent();
            }));
            // The captured instance is assigned to Grid once the component renders, so Grid is not
            // available before the first render.
            builder.AddComponentReferenceCapture(60, value => Grid = (SfGrid<Calculus_GrupeKomitentaModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(61, "\n\n");
            // The sticky header stays pinned 56 pixels from the top while rows scroll beneath it.
            builder.AddMarkupContent(62, "<style>\n    .e-grid .e-gridheader {\n        position: -webkit-sticky;\n        position: sticky;\n        top: 56px; /* The height of top nav menu. */\n        z-index: 1;\n    }\n</style>");
        }

        /// <summary>
        /// Adds one column whose header text is the raw field name and whose value is marked
        /// required for validation.
        /// </summary>
        private static void AddRequiredColumn(RenderTreeBuilder builder, int sequence, string field, string width)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "HeaderText", field);
            builder.AddAttribute(sequence + 3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(sequence + 4, "Width", width);
            builder.CloseComponent();
        }
    }
}
