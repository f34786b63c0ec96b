/*
 * Shows a read-only, paged report grid of amounts per sales agent, filled from the report API
 * through an OData V4 data manager. Initialization runs the base setup first and then builds
 * ApiUrl from configuration, so the URL is in place before the first render reads it.
 * BuildRenderTree opens the grid and passes its body to BuildGridContent, which in turn hands the
 * column list to BuildColumns. Each fragment numbers its own sequence from zero.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using B2BAdmin.Models;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Buttons;
using Blazored.LocalStorage;
using Syncfusion.Blazor.Data;

namespace B2BAdmin50.Components.Reports
{
    [Authorize]
    public class BySalesPerson : BaseGridComponent<ReportBySalesPersonModel>
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        public string ClientDetailsUrl { get; set; } = "";

        protected override async Task OnInitializedAsync()
        {
            // Awaited first, so the base initialization completes before ApiUrl is set.
            await base.OnInitializedAsync();

            // BasePath is joined without a separator, so it must end with a slash for the route to
            // form correctly. A missing key yields just the relative path, because concatenating
            // null gives an empty string.
            ApiUrl = Configuration["BasePath"] + "api/report/bySalesPerson";
            ClientDetailsUrl = "ClientDetails";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders. They must stay constant and unique within this builder.
            builder.OpenComponent<SfGrid<ReportBySalesPersonModel>>(0);
            builder.AddAttribute(1, "ID", "BySalesPersonGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            // The grid body is supplied as a RenderFragment, so its page settings, events, data
            // manager and columns render as the grid's child content.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageSizes", DefaultPageSizes);
            builder.AddAttribute(2, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<ReportBySalesPersonModel>>(3);
            // Completed actions go to the base class's generic success handler and failures go to
            // ActionFailure. Both are bound to this component, so it re-renders after they run.
            builder.AddAttribute(4, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<ReportBySalesPersonModel>>(this, OnGridSuccess<ReportBySalesPersonModel>));
            builder.AddAttribute(5, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, ActionFailure));
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(6);
            builder.AddAttribute(7, "Headers", HeaderData);
            builder.AddAttribute(8, "Url", ApiUrl);
            // The OData V4 adaptor turns the grid's paging, sorting and filtering into OData query
            // options on ApiUrl, so the server does that work. HeaderData is sent with each
            // request.
            builder.AddAttribute(9, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Uid");
            builder.AddAttribute(2, "HeaderText", "Client ID");
            // The column is hidden, but it is marked as the primary key so the grid can tell rows
            // apart.
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "Visible", false);
            builder.AddAttribute(5, "Width", "40");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "Field", "SalesPersonName");
            builder.AddAttribute(8, "HeaderText", "Agent");
            builder.AddAttribute(9, "Type", Syncfusion.Blazor.Grids.ColumnType.String);
            builder.AddAttribute(10, "Width", "12");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(11);
            builder.AddAttribute(12, "Field", "Total");
            builder.AddAttribute(13, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
            builder.AddAttribute(14, "HeaderText", "Iznos");
            builder.AddAttribute(15, "Width", "30");
            // The filter for Total starts with the not-equal operator instead of the grid's
            // default.
            builder.AddAttribute(16, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.NotEqual });
            builder.CloseComponent();
        }
    }
}
