/*
 * Renders a Syncfusion grid of Calculus_CenovnikArtUslModel rows that loads from an OData v4
 * endpoint built from the BasePath configuration value, with paging, menu filtering, sorting,
 * resizing and an Excel export toolbar button. OnInitializedAsync runs first: it builds the
 * endpoint URL, asks the access token provider for a token, puts it into a bearer Authorization
 * header when one is obtained, and only then sets the flag that lets BuildRenderTree emit the
 * grid. The toolbar handler uses the grid reference captured during rendering to start the export.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.ErpTables
{
    [Authorize]
    public class CenovnikArtUsl : ComponentBase
    {
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        public string ApiAddNewSettingsUrl { get; set; }
        private SfGrid<Calculus_CenovnikArtUslModel> Grid;
        private string tokenString = "";
        /// <summary>
        /// Stays false until OnInitializedAsync has finished the token request; until then
        /// BuildRenderTree emits nothing.
        /// </summary>
        private bool tokenRequested;
        /// <summary>
        /// Shared with the data manager. During initialization it receives at most one entry, the
        /// Authorization header.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders once at the first incomplete await of OnInitializedAsync, so without
            // this early return the data manager would be created and could request data before
            // the Authorization header exists.
            if (!tokenRequested)
            {
                return;
            }
            builder.OpenComponent<SfGrid<Calculus_CenovnikArtUslModel>>(0);
            builder.AddAttribute(1, "ID", "CenovnikArtUslGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowExcelExport", true);
            builder.AddAttribute(6, "AllowSorting", true);
            builder.AddAttribute(7, "Toolbar", (object)new List<string> { "ExcelExport" });
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Calculus_CenovnikArtUslModel>>(10);
                gridContent.AddAttribute(11, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", FilterType.Menu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(14);
                // Passing true for PageSizes shows a page-size selector. PageSize sets 50 rows as
                // the initial page length.
                gridContent.AddAttribute(15, "PageSizes", (object)true);
                gridContent.AddAttribute(16, "PageSize", 50);
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(17);
                // The same dictionary instance is passed to the data manager, and the grid is built
                // only after the token request, so its first request already carries the header.
                gridContent.AddAttribute(18, "Headers", HeaderData);
                gridContent.AddAttribute(19, "Url", ApiAddNewSettingsUrl);
                gridContent.AddAttribute(20, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(21);
                gridContent.AddAttribute(22, "ChildContent", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 23, "PriceListIdentifier", "PriceListIdentifier");
                    AddColumn(columns, 24, "ItemIdentifier", "Identifier");
                    AddColumn(columns, 25, "ItemName", "Name");
                    AddColumn(columns, 26, "Price", "Price");
                }));
                gridContent.CloseComponent();
            }));
            // This reference is filled only once the grid has been rendered, and ToolbarClick
            // depends on it. Before that point Grid is null.
            builder.AddComponentReferenceCapture(27, grid => Grid = (SfGrid<Calculus_CenovnikArtUslModel>)grid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each column is wrapped in a region opened at the caller's sequence number. This lets the
        /// inner sequence numbers 0 to 4 repeat for every column without clashing in the render
        /// tree diff. Every column is marked required and given a width of "30".
        /// </summary>
        private static void AddColumn(RenderTreeBuilder columns, int sequence, string field, string headerText)
        {
            columns.OpenRegion(sequence);
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", field);
            columns.AddAttribute(2, "HeaderText", headerText);
            columns.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            columns.AddAttribute(4, "Width", "30");
            columns.CloseComponent();
            columns.CloseRegion();
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // The id is the grid ID "CenovnikArtUslGrid" followed by "_excelexport". Clicks on any
            // other toolbar item are ignored.
            if (args.Item.Id == "CenovnikArtUslGrid_excelexport")
            {
                await this.Grid.ExportToExcelAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // BasePath is concatenated without a separator, so it needs a trailing slash to
            // produce a well-formed ".../api/GetCalculusCenovnikArtUsl" path.
            ApiAddNewSettingsUrl = Configuration["BasePath"] + "api/GetCalculusCenovnikArtUsl";
            AccessTokenResult tokenRes = await TokenProvider.RequestAccessToken();
            tokenString = String.Empty;
            // The boolean result is ignored and the null check below decides instead. When no
            // token is obtained, no header is added, the grid still renders, and its requests go
            // out without Authorization.
            tokenRes.TryGetToken(out var token);
            if (token != null)
            {
                tokenString = token.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Set only after the header is added, so the grid's first render already sees the
            // header.
            tokenRequested = true;
        }
    }

}
