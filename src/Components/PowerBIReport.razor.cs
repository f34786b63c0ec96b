/*
 * Embeds a single Power BI report. It renders a fixed-height div, captures that div into
 * PowerBIElement, and builds ReportUrl from the configured base path and the two id parameters
 * before base initialization runs.
 */
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace B2BAdmin50.Components;

[Authorize]
public class PowerBIReport : BasePowerBiReportComponent<EmbedParams>, IAsyncDisposable
{
    [Parameter]
    public Guid DataSetId { get; set; }

    [Parameter]
    public Guid PowerBiReportId { get; set; }

    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "height:800px");
        // The captured reference is only assigned after render. During OnInitializedAsync
        // PowerBIElement still holds its default value.
        builder.AddElementReferenceCapture(2, value => { PowerBIElement = value; });
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // BasePath is joined with no separator, so it must end with "/". For example, "/app/"
        // gives "/app/api/PowerBIReports/<DataSetId>/<PowerBiReportId>".
        ReportUrl = $"{Configuration["BasePath"]}api/PowerBIReports/{DataSetId}/{PowerBiReportId}";
        // ReportUrl is set before this call so that base initialization already sees the URL.
        await base.OnInitializedAsync();
        StateHasChanged();
    }
}
