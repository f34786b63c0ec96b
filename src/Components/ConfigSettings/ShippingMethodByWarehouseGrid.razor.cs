/*
 * Shows a Syncfusion grid of Warehouse rows inside a card, loaded from an OData v4 endpoint for
 * one ShippingMethodWarehouse record. Initialization builds the endpoint URL from the BasePath
 * setting and the ShippingMethodWarehouseUid parameter and stores that Uid in HeaderData.
 * Rendering then passes both to an SfDataManager, so the grid's paging, filtering and sorting
 * become requests against that URL. The render tree is built by hand with RenderTreeBuilder, and
 * the grid and data manager are captured into Grid and dm once rendered. Grid failures and
 * completed actions go to OnGridFail and OnGridSuccess.
 */
using B2BAdmin.Models;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;

using B2BAdmin50.Shared;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;


namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public class ShippingMethodByWarehouseGrid : BaseGridComponent<Warehouse>
    {
        /// <summary>
        /// Keys both the endpoint URL and the request header, so it must be set by the parent
        /// before initialization runs.
        /// </summary>
        [Parameter]
        public Guid ShippingMethodWarehouseUid { get; set; }//Uid de ShippingMethodWarehouse elemento padre
        /// <summary>
        /// Any value the parent passes is overwritten in OnInitializedAsync, so in practice this
        /// always holds the URL built there.
        /// </summary>
        [Parameter]
        public string ApiShippingMethodWarehouse { get; set; }

        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers must stay fixed for each call site so Blazor can diff renders; gaps
            // are allowed, but reusing or reordering numbers breaks diffing.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-header");
            builder.OpenElement(6, "p");
            builder.AddAttribute(7, "class", "card-text");
            builder.AddContent(8, Local[""].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body");

            builder.OpenComponent<SfGrid<Warehouse>>(14);
            builder.AddAttribute(15, "ID", "ShippingMethodByWarehouseGrid");
            builder.AddAttribute(16, "AllowResizing", true);
            builder.AddAttribute(17, "AllowPaging", true);
            builder.AddAttribute(18, "AllowFiltering", true);
            builder.AddAttribute(19, "AllowSorting", true);
            builder.AddAttribute(20, "Width", "100%");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridPageSettings>(22);
                gridContent.AddAttribute(23, "PageSizes", (object)DefaultPageSizes);
                gridContent.AddAttribute(24, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(26);
                gridContent.AddAttribute(27, "Type", DefaultFilterMenu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<Warehouse>>(29);
                gridContent.AddAttribute(30, "OnActionFailure",
                    EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<Warehouse>));
                gridContent.AddAttribute(31, "OnActionComplete",
                    EventCallback.Factory.Create<ActionEventArgs<Warehouse>>(this, OnGridSuccess<Warehouse>));
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(33);
                // Headers are sent with each data request, so the ShippingMethodWarehouseUid
                // header set during initialization goes to the API along with the grid's queries.
                gridContent.AddAttribute(34, "Headers", (IDictionary<string, string>)HeaderData);
                gridContent.AddAttribute(35, "Url", ApiShippingMethodWarehouse);
                // With the OData v4 adaptor, the grid's page, filter and sort state is sent as
                // query options to Url rather than handled in memory.
                gridContent.AddAttribute(36, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                // dm is assigned only after this render, so it stays null until the grid has
                // rendered once.
                gridContent.AddComponentReferenceCapture(37, value => dm = (SfDataManager)value);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(39);
                gridContent.AddAttribute(40, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(41);
                    columns.AddAttribute(42, "Field", "ExternalWarehouseID");
                    columns.AddAttribute(43, "Visible", true);
                    columns.AddAttribute(44, "HeaderText", Local["ShippingMethodByWarehouseGrid_WarehouseExternalUid"].Value);
                    columns.AddAttribute(45, "Type", ColumnType.String);
                    columns.AddAttribute(46, "Width", "15");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(48);
                    // Field names are matched against the row data exactly as written, including
                    // the lowercase "name".
                    columns.AddAttribute(49, "Field", "name");
                    columns.AddAttribute(50, "Type", ColumnType.String);
                    columns.AddAttribute(51, "HeaderText", Local["ShippingMethodByWarehouseGrid_Name"].Value);
                    columns.AddAttribute(52, "Width", "15");
                    // Name filtering matches substrings rather than whole values.
                    columns.AddAttribute(53, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Grid stays null until after the first render, like dm.
            builder.AddComponentReferenceCapture(54, value => Grid = (SfGrid<Warehouse>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Base initialization finishes before the URL and header are set. Blazor renders again
            // once this method completes, so the data manager receives the final values.
            await base.OnInitializedAsync();
            // Plain concatenation adds no separator, so BasePath must end with a slash: with
            // BasePath "X/" and a Uid g, the result is "X/api/ShippingMethodWarehouse/g". A
            // missing BasePath concatenates as empty, leaving a relative path.
            ApiShippingMethodWarehouse = Configuration["BasePath"] + "api/ShippingMethodWarehouse/" + ShippingMethodWarehouseUid.ToString();
            // Setting the entry through the indexer replaces any earlier value under this key
            // instead of adding a second one.
            HeaderData["ShippingMethodWarehouseUid"] = ShippingMethodWarehouseUid.ToString();
        }
    }
}
