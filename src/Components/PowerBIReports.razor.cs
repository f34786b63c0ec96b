/*
 * Lists Power BI reports in a Syncfusion grid whose data comes through an OData v4 data manager at
 * the configured API endpoint. Each row links to that report's page. Paging defaults, request
 * headers, result handlers and the dm and Grid references come from BaseGridComponent.
 * OnInitializedAsync sets ApiUrl only after base initialization and then re-renders, so the data
 * manager is rebuilt with the final URL.
 */
using B2BAdmin.ViewModels;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components;

[Authorize]
public class PowerBIReports : BaseGridComponent<PowerBIReportByClientModel>
{
    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The base call is awaited first, so any render while it is pending sees the earlier
        // ApiUrl. The StateHasChanged below re-renders and passes this URL to SfDataManager.
        ApiUrl = Configuration["BasePath"] + "api/PowerBIReports";
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // These are the grid's initial group columns, so rows start grouped by Category.
        string[] Hide = new string[] { "Category" };
        builder.OpenComponent<SfGrid<PowerBIReportByClientModel>>(0);
        builder.AddAttribute(1, "ID", "PowerBIReportsGrid");
        builder.AddAttribute(2, "AllowResizing", true);
        builder.AddAttribute(3, "AllowPaging", true);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "AllowSorting", true);
        builder.AddAttribute(6, "AllowGrouping", true);
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(builder2 =>
        {
            // Page sizes, the default page size and the filter type below all come from the base
            // class, so this grid shares those settings with the others built on it.
            builder2.OpenComponent<GridPageSettings>(9);
            builder2.AddAttribute(10, "PageSizes", DefaultPageSizes);
            builder2.AddAttribute(11, "PageSize", DefaultPageSize);
            builder2.CloseComponent();
            builder2.AddMarkupContent(12, "\n    ");
            builder2.OpenComponent<GridFilterSettings>(13);
            builder2.AddAttribute(14, "Type", DefaultFilterMenu);
            builder2.CloseComponent();
            builder2.AddMarkupContent(15, "\n    ");
            builder2.OpenComponent<GridGroupSettings>(16);
            // With the drop area hidden, the user cannot drag columns in to regroup, and the grid
            // stays grouped by Category.
            builder2.AddAttribute(17, "ShowDropArea", false);
            builder2.AddAttribute(18, "Columns", Hide);
            // Each group header shows only the group key, that is the Category value, in bold.
            // CaptionTemplateContext is reached through an "as" cast of the template context.
            builder2.AddAttribute(19, "CaptionTemplate", new RenderFragment<object>((context) => builder =>
            {
                var caption = context as CaptionTemplateContext;
                builder.OpenElement(20, "div");
                builder.OpenElement(21, "b");
                builder.AddContent(22, caption.Key);
                builder.CloseElement();
                builder.CloseElement();
            }));
            builder2.CloseComponent();
            builder2.AddMarkupContent(23, "\n    ");
            builder2.OpenComponent<GridEvents<PowerBIReportByClientModel>>(24);
            // Failure and completion events go to the base class's generic handlers, closed over
            // this grid's row type.
            builder2.AddAttribute(25, "OnActionFailure", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FailureEventArgs>(this, this.OnGridFail<PowerBIReportByClientModel>));
            builder2.AddAttribute(26, "OnActionComplete", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ActionEventArgs<PowerBIReportByClientModel>>(this, this.OnGridSuccess<PowerBIReportByClientModel>));
            builder2.CloseComponent();
            builder2.AddMarkupContent(27, "\n    ");
            builder2.OpenComponent<SfDataManager>(28);
            // HeaderData from the base is attached to every request the data manager sends to
            // ApiUrl.
            builder2.AddAttribute(29, "Headers", HeaderData);
            builder2.AddAttribute(30, "Url", ApiUrl);
            // The OData v4 adaptor turns paging, sorting and filtering into query options on
            // ApiUrl, so the server does that work rather than the browser.
            builder2.AddAttribute(31, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            // dm is assigned after render, so it is null until the grid has rendered once.
            builder2.AddComponentReferenceCapture(32, (__value) => { dm = (SfDataManager)__value; });
            builder2.CloseComponent();
            builder2.AddMarkupContent(33, "\n    ");
            builder2.OpenComponent<GridColumns>(34);
            builder2.AddAttribute(35, "ChildContent", (RenderFragment)(builder3 =>
            {
                builder3.OpenComponent<GridColumn>(36);
                // The grid identifies rows by this key. The column is hidden and zero width, so it
                // never shows.
                builder3.AddAttribute(37, "Field", "Id");
                builder3.AddAttribute(38, "IsPrimaryKey", true);
                builder3.AddAttribute(39, "Visible", false);
                builder3.AddAttribute(40, "Width", "0");
                builder3.CloseComponent();
                builder3.AddMarkupContent(41, "\n        ");
                builder3.OpenComponent<GridColumn>(42);
                builder3.AddAttribute(43, "Field", "Name");
                // Only the Name header is localized. Category is left without header text.
                builder3.AddAttribute(44, "HeaderText", (string)Local["PowerBIReportByClientModel_Name"]);
                builder3.AddAttribute(45, "Width", "50");
                builder3.CloseComponent();
                builder3.AddMarkupContent(46, "\n        ");
                builder3.OpenComponent<GridColumn>(47);
                builder3.AddAttribute(48, "Field", "Category");
                builder3.AddAttribute(49, "Width", "50");
                builder3.CloseComponent();
                builder3.AddMarkupContent(50, "\n        ");
                builder3.OpenComponent<GridColumn>(51);
                // An unbound column with an empty header that holds just the per-row link icon.
                builder3.AddAttribute(52, "HeaderText", "");
                builder3.AddAttribute(53, "TextAlign", TextAlign.Right);
                builder3.AddAttribute(54, "Width", "20");
                builder3.AddAttribute(55, "Template", new RenderFragment<object>((context) => builder =>
                {
                    // The row object arrives untyped, so it is cast back to the model to read its
                    // ids and name.
                    var powerBiReport = context as PowerBIReportByClientModel;
                    builder.OpenComponent<NavLink>(56);
                    // The route is built from dataset id, report id and name. For example, a
                    // report "Sales" gives
                    // "/analitic/seller/PowerBIReports/<DatasetId>/<Id>/Sales".
                    builder.AddAttribute(57, "href", "/analitic/seller/PowerBIReports/" + powerBiReport.DatasetId.ToString() + "/" + powerBiReport.Id.ToString() + "/" + powerBiReport.Name);
                    builder.AddAttribute(58, "ChildContent", (RenderFragment)(builder2 =>
                    {
                        builder2.AddMarkupContent(59, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-show\" style=\"color: black;\"></i>");
                    }));
                    builder.CloseComponent();
                }));
                builder3.CloseComponent();
            }));
            builder2.CloseComponent();
        }));
        // Grid is assigned after render, so the base class can only use it once the first render
        // is done.
        builder.AddComponentReferenceCapture(60, (__value) => { Grid = (SfGrid<PowerBIReportByClientModel>)__value; });
        builder.CloseComponent();
    }
}
