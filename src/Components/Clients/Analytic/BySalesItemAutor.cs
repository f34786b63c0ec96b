/*
 * A Blazor component that loads sales totals grouped by author, optionally for one client, and
 * draws them as a bar chart. OnInitializedAsync reads the user's oid claim, requests an access
 * token, builds the URI from the BasePath setting and the optional ClientId, and stores the JSON
 * list in Data. BuildRenderTree draws nothing while Data is null, so the chart appears once the
 * load completes. A failed status puts the status name in ErrorMessage and leaves Data null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Charts;

namespace B2BAdmin50.Components.Clients.Analytic
{
    [Authorize]
    public class BySalesItemAutor : ComponentBase
    {
        [Inject]
        private HttpClient http { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// client and token authorization
        /// </summary>
        [Parameter]
        public Guid? ClientId { get; set; }
        protected AccessTokenResult? accessTokenResult { get; set; }
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
        protected string ErrorMessage { get; set; } = "";
        protected string tokenString = "";
        /// <summary>
        /// Set only when the user is authenticated and carries an oid claim; otherwise it stays
        /// null.
        /// </summary>
        protected string UserId { get; set; } = null;
        /// <summary>
        /// Null until a success response with a non-null body is read; the chart binds directly to
        /// this list.
        /// </summary>
        public List<ReportBySalesItemAutorModel>? Data { get; set; }

        /// <summary>
        /// Nests render fragments from the outside in: SfChart holds the X axis, tooltip, series
        /// collection and legend; the collection holds one bar series; its marker carries a data
        /// label drawn by labelTemplate.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Data != null)
            {
                RenderFragment<ChartDataPointInfo> labelTemplate = context => label =>
                {
                    label.OpenElement(21, "div");
                    label.AddAttribute(22, "style", "color: white; font-weight:700");
                    // The Y value is parsed from text, divided by 1000 and rounded with
                    // decimal.Round's default to-even rule: 98765 gives 98.765, a midpoint, which
                    // rounds to 98.76 and reads "98.76 k".
                    label.AddContent(23, decimal.Round(decimal.Parse($"{context.Y}") / 1000, 2).ToString("##,#.00"));
                    label.AddContent(24, " k");
                    label.CloseElement();
                };

                RenderFragment markerContent = marker =>
                {
                    marker.OpenComponent<ChartDataLabel>(18);
                    marker.AddAttribute(19, "Visible", true);
                    marker.AddAttribute(20, "Template", labelTemplate);
                    marker.CloseComponent();
                };

                RenderFragment seriesContent = series =>
                {
                    series.OpenComponent<ChartMarker>(16);
                    series.AddAttribute(17, "ChildContent", markerContent);
                    series.CloseComponent();
                };

                RenderFragment seriesCollectionContent = collection =>
                {
                    collection.OpenComponent<ChartSeries>(10);
                    collection.AddAttribute(11, "DataSource", Data);
                    // AutorName and Total are property names looked up on each
                    // ReportBySalesItemAutorModel row, for the category and the bar length.
                    collection.AddAttribute(12, "XName", "AutorName");
                    collection.AddAttribute(13, "YName", "Total");
                    collection.AddAttribute(14, "Type", ChartSeriesType.Bar);
                    collection.AddAttribute(15, "ChildContent", seriesContent);
                    collection.CloseComponent();
                };

                RenderFragment chartContent = chart =>
                {
                    chart.OpenComponent<ChartPrimaryXAxis>(2);
                    // A category axis gives each author name its own label instead of a place on a
                    // numeric scale.
                    chart.AddAttribute(3, "ValueType", Syncfusion.Blazor.Charts.ValueType.Category);
                    chart.CloseComponent();
                    chart.OpenComponent<ChartTooltipSettings>(5);
                    chart.AddAttribute(6, "Enable", true);
                    chart.CloseComponent();
                    chart.OpenComponent<ChartSeriesCollection>(8);
                    chart.AddAttribute(9, "ChildContent", seriesCollectionContent);
                    chart.CloseComponent();
                    chart.OpenComponent<ChartLegendSettings>(26);
                    chart.AddAttribute(27, "Visible", true);
                    chart.CloseComponent();
                };

                // Sequence numbers must stay constant for each call site across renders so
                // Blazor's diff can match frames.
                builder.OpenComponent<SfChart>(0);
                builder.AddAttribute(1, "ChildContent", chartContent);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authenticationState.User;

            if (user.Identity.IsAuthenticated)
            {
                // The first oid claim becomes UserId; an anonymous user, or one without that
                // claim, leaves it null.
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                }
            }

            var result = await TokenProvider.RequestAccessToken();
            accessTokenResult = result;
            tokenString = string.Empty;
            // If no token is granted, tokenString stays empty and the request is still sent with
            // that empty Bearer value.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }

            // BasePath is joined with no separator, so it needs a trailing slash; ClientId, when
            // set, adds the only query parameter as ?ClientUid= and the hyphenated Guid.
            var uri = Configuration["BasePath"] + "api/report/client/BySalesItemAutor";
            if (ClientId != null)
            {
                uri = String.Format("{0}{1}{2}", uri, "?ClientUid=", ClientId.ToString());
            }
          
            HttpRequestMessage requestMessageBC = new HttpRequestMessage(HttpMethod.Get, uri);
            requestMessageBC.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            // The request is sent before the try block, so finally only disposes a response that
            // was actually received.
            HttpResponseMessage httpResponse = await http.SendAsync(requestMessageBC);
            try
            {
                // Only the status enum's name is kept, for example Unauthorized for a 401, and
                // Data stays null.
                if (!httpResponse.IsSuccessStatusCode)
                {
                    ErrorMessage = httpResponse.StatusCode.ToString();
                    return;
                }
                // No JsonException is caught in this method, so malformed JSON propagates to the
                // caller.
                Data = await httpResponse.Content.ReadFromJsonAsync<List<ReportBySalesItemAutorModel>>();
                // The in-place reverse puts the server's first row at the top of the bar chart; a
                // null body leaves Data null and no chart is drawn.
                Data?.Reverse();
                Console.WriteLine(Data);
            }
            finally
            {
                httpResponse?.Dispose();
            }
        }
    }
}
