/*
 * Embeds a Power BI report into a page: on first render it loads a JavaScript module, fetches
 * embed parameters from ReportUrl and passes the first report's ID, URL and dataset ID, the embed
 * token and the PowerBIElement reference to the module's embedReport function. The component
 * itself renders only a span holding ErrorMessage, which receives any failure during embedding,
 * and DisposeAsync releases the loaded module.
 */
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class BasePowerBiReportComponent<TItem> : BaseComponent
    {
        protected SfGrid<TItem> Grid;
        public ElementReference PowerBIElement;
        public IJSObjectReference embedModule;
        [Inject] IJSRuntime JS { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        [Parameter]
        public string ReportUrl { get; set; }
        public string TokenUrl = string.Empty;
        public EmbedParams reportViewModel;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Fixed sequence numbers let the Blazor renderer match this element between renders.
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "error");
            builder.AddContent(2, ErrorMessage);
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Appends the path to the BasePath setting, so BasePath needs a trailing slash.
            TokenUrl = Configuration["BasePath"] + "api/AzureAdToken";
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
           

            // Runs once, after the first render, when PowerBIElement is bound to a rendered
            // element; later renders skip the import and the fetch.
            if (firstRender)
            {
                try
                {
                    var _embedModule = await JS.InvokeAsync<IJSObjectReference>("import", "./powerbi-embed.js");
                    this.embedModule = _embedModule;
                    var _embedToken = await Http.GetFromJsonAsync<EmbedParams>(ReportUrl);
                    this.reportViewModel = _embedToken;

                    if (this.embedModule != null && this.reportViewModel != null)
                    {
                        ErrorMessage = string.Empty;
                        // Only the first report in EmbedReport is shown; an empty list embeds
                        // nothing and leaves no message.
                        var reportToEmbed = reportViewModel.EmbedReport.FirstOrDefault();
                       if(reportToEmbed != null)
                       {
                            await this.embedModule.InvokeVoidAsync("embedReport", this.PowerBIElement,
                                reportToEmbed.ReportId, reportToEmbed.EmbedUrl, reportViewModel.EmbedToken.Token, reportToEmbed.DatasetId);
                       }
                       
                    }


                }
                catch (Exception ex)
                {
                    // Import, fetch and embed failures are written to the browser console and also
                    // kept in ErrorMessage for the error span.
                    Console.WriteLine("Error during Power BI embed: " + ex.Message);
                    ErrorMessage = "Error during Power BI embed: " + ex.Message;
                }
            }
        }

        public async ValueTask DisposeAsync()
        {
            // Skipped when the import never finished, as after a failure on first render.
            if (this.embedModule != null)
            {
                await this.embedModule.DisposeAsync();
            }
        }

    }
}
