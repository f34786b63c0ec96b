/*
 * Shows, inside a Bootstrap-style card, a Syncfusion grid of Client rows for one
 * payment-method-client identifier, loaded from an OData v4 endpoint. OnInitializedAsync builds
 * the endpoint URL from the configured BasePath and the PaymentMethodClientUid parameter, and
 * copies that uid into HeaderData. BuildRenderTree emits the card markup and the grid.
 * BuildGridContent supplies the grid's paging, filter, event, data-manager and column children,
 * and BuildColumns defines the visible fields. The URL and header are set during initialization,
 * before the first render, so the data manager receives them when it is created.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using B2BAdmin.Models;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.ConfigSettings
{
    /// <summary>
    /// Only authorized users can render this component under ASP.NET Core authorization.
    /// </summary>
    [Authorize]
    public class PaymentMethodByClientGrid : BaseGridComponent<Client>
    {
        /// <summary>
        /// Whatever value a parent passes here is replaced in OnInitializedAsync, so the data
        /// manager always uses the URL built there.
        /// </summary>
        [Parameter]
        public string ApiPaymentMethodClientUid { get; set; }

        /// <summary>
        /// Identifies which payment-method-client record's clients are listed; it is used both in
        /// the URL path and in a request header.
        /// </summary>
        [Parameter]
        public Guid PaymentMethodClientUid { get; set; }

        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        [Inject] HttpClient Http { get; set; }
        /// <summary>
        /// With BasePath "/app/" the URL becomes "/app/api/PaymentMethodClient/" followed by the
        /// Guid in hyphenated form; no separator is inserted, so BasePath must end with a slash.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Awaited first, so the URL and header assignments below run after the base
            // initialization has finished.
            await base.OnInitializedAsync();
            ApiPaymentMethodClientUid = $"{Configuration["BasePath"]}api/PaymentMethodClient/{PaymentMethodClientUid}";
            // The grid hands HeaderData to SfDataManager as its Headers, so the uid travels with
            // each grid request.
            HeaderData["PaymentMethodClientUid"] = PaymentMethodClientUid.ToString();
        }

        /// <summary>
        /// Each Open call must be matched by a Close call. The literal sequence numbers stay fixed
        /// so Blazor can diff renders, which is why they are not computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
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

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-content");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body");

            // Paging, filtering, sorting and resizing are enabled here, and BuildGridContent
            // supplies the grid's children.
            builder.OpenComponent<SfGrid<Client>>(13);
            builder.AddAttribute(14, "ID", "PaymentMethodByClientGrid");
            builder.AddAttribute(15, "AllowResizing", true);
            builder.AddAttribute(16, "AllowPaging", true);
            builder.AddAttribute(17, "AllowFiltering", true);
            builder.AddAttribute(18, "AllowSorting", true);
            builder.AddAttribute(19, "Width", "100%");
            builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the rendered grid instance in the inherited Grid member once the grid exists.
            builder.AddComponentReferenceCapture(21, value => Grid = (SfGrid<Client>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Nested children configure the grid. Page sizes, filter type and the failure and
        /// completion handlers all come from the base component.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(2, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddAttribute(4, "Type", DefaultFilterMenu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<Client>>(5);
            builder.AddAttribute(6, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<Client>));
            builder.AddAttribute(7, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Client>>(this, OnGridSuccess<Client>));
            builder.CloseComponent();

            // Any page, filter or sort change is sent by the ODataV4Adaptor as OData query options
            // to Url, with HeaderData as headers.
            builder.OpenComponent<SfDataManager>(8);
            builder.AddAttribute(9, "Headers", HeaderData);
            builder.AddAttribute(10, "Url", ApiPaymentMethodClientUid);
            builder.AddAttribute(11, "Adaptor", Adaptors.ODataV4Adaptor);
            // Stores the data manager instance in the inherited dm member.
            builder.AddComponentReferenceCapture(12, value => dm = (SfDataManager)value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(13);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each Field string must match a property name in the JSON returned by the endpoint, or
        /// that column stays empty.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "uid");
            builder.AddAttribute(2, "HeaderText", Local["PaymentMethodByClientGrid_Uid"].Value);
            // The hidden, zero-width uid column is the grid's primary key, so rows stay
            // identifiable without showing the key.
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "Visible", false);
            builder.AddAttribute(5, "Width", "0");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "Field", "external_uid");
            builder.AddAttribute(8, "Visible", true);
            builder.AddAttribute(9, "HeaderText", Local["PaymentMethodByClientGrid_ClientExternalUid"].Value);
            builder.AddAttribute(10, "Type", ColumnType.String);
            builder.AddAttribute(11, "Width", "15");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Field", "name");
            builder.AddAttribute(14, "Type", ColumnType.String);
            builder.AddAttribute(15, "HeaderText", Local["PaymentMethodByClientGrid_Name"].Value);
            builder.AddAttribute(16, "Width", "15");
            // The name, giro and code columns share this same explicit filter operator, set from a
            // numeric cast.
            builder.AddAttribute(17, "FilterSettings", new FilterSettings { Operator = (Operator)5 });
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(18);
            builder.AddAttribute(19, "Field", "giro");
            builder.AddAttribute(20, "Visible", true);
            builder.AddAttribute(21, "HeaderText", Local["PaymentMethodByClientGrid_Giro"].Value);
            builder.AddAttribute(22, "Width", "15");
            builder.AddAttribute(23, "Type", ColumnType.String);
            builder.AddAttribute(24, "FilterSettings", new FilterSettings { Operator = (Operator)5 });
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(25);
            builder.AddAttribute(26, "Field", "code");
            builder.AddAttribute(27, "Visible", true);
            builder.AddAttribute(28, "HeaderText", Local["PaymentMethodByClientGrid_IdentificationNumber"].Value);
            builder.AddAttribute(29, "Width", "15");
            builder.AddAttribute(30, "Type", ColumnType.String);
            builder.AddAttribute(31, "FilterSettings", new FilterSettings { Operator = (Operator)5 });
            builder.CloseComponent();
        }
    }
}
