/*
 * A Blazor component that loads a ranked list of clients with their totals from the report API and
 * draws them as a bar chart. OnInitializedAsync does the work: it reads the signed-in user's oid
 * claim, requests an access token, builds the request URI from the BasePath setting and the
 * optional ClientId, and fills Data from the JSON response. BuildRenderTree draws nothing while
 * Data is null, so the chart appears on the render that follows a completed load. A failed status,
 * a null body or unreadable JSON leaves Data null and puts a reason in ErrorMessage.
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
    public class BestClients : ComponentBase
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
        /// this list, which is held in reversed server order.
        /// </summary>
        public List<BestClient>? Data { get; set; }

        /// <summary>
        /// Builds the chart as nested render fragments, from the outside in: SfChart holds the X
        /// axis, tooltip, series collection and legend; the collection holds one bar series; the
        /// series holds a marker whose data label draws labelTemplate.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Data != null)
            {
                RenderFragment<ChartDataPointInfo> labelTemplate = context => label =>
                {
                    label.OpenElement(21, "div");
                    label.AddAttribute(22, "style", "color: white; font-weight:700");
                    // The point's Y value is turned to text, parsed as a decimal, divided by 1000
                    // and rounded to two places: a Total of 1234567 reads "1,234.57 k", with
                    // separators following the current culture. The "#" before the point drops a
                    // leading zero, so 500 reads ".50 k".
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
                    // XName and YName are property names looked up on each BestClient row:
                    // ClientName gives the bar's category and Total its length.
                    collection.AddAttribute(12, "XName", "ClientName");
                    collection.AddAttribute(13, "YName", "Total");
                    collection.AddAttribute(14, "Type", ChartSeriesType.Bar);
                    collection.AddAttribute(15, "ChildContent", seriesContent);
                    collection.CloseComponent();
                };

                RenderFragment chartContent = chart =>
                {
                    chart.OpenComponent<ChartPrimaryXAxis>(2);
                    // A category axis gives each ClientName its own label instead of placing it on
                    // a numeric scale.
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
                // Blazor's diff can match frames; changing them makes the diff treat the content
                // as new.
                builder.OpenComponent<SfChart>(0);
                builder.AddAttribute(1, "ChildContent", chartContent);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authenticationState.User;

            // The first oid claim becomes UserId; an anonymous user, or one without that claim,
            // leaves it null.
            if (user.Identity.IsAuthenticated)
            {
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                }
            }

            var result = await TokenProvider.RequestAccessToken();
            accessTokenResult = result;
            tokenString = string.Empty;
            // If no token is granted, tokenString stays empty and the request below is still sent
            // with that empty Bearer value.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }

            // BasePath is joined with no separator, so it needs a trailing slash. When ClientId is
            // set it adds the only query parameter: the URI ends in BestClients?ClientUid=
            // followed by the Guid in its hyphenated form.
            var uri = Configuration["BasePath"] + "api/report/client/BestClients";
            if (ClientId != null)
            {
                uri = String.Format("{0}{1}{2}", uri, "?ClientUid=", ClientId.ToString());
            }

            HttpRequestMessage requestMessageBC = new HttpRequestMessage(HttpMethod.Get, uri);
            requestMessageBC.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            HttpResponseMessage httpResponse = await http.SendAsync(requestMessageBC);
            try
            {
                // A non-success status ends the load with Data null; ReasonPhrase is used when the
                // response has one, otherwise the status name such as NotFound.
                if (!httpResponse.IsSuccessStatusCode)
                {
                    ErrorMessage = httpResponse.ReasonPhrase ?? httpResponse.StatusCode.ToString();
                    return;
                }
                var data = await httpResponse.Content.ReadFromJsonAsync<List<BestClient>>();
                // A JSON null body is reported as "No data"; an empty array passes this check and
                // is kept as an empty list.
                if (data == null)
                {
                    ErrorMessage = "No data";
                    return;
                }
                Data = data;
                // Reversing in place flips the server's order before the chart's next render reads
                // Data.
                Data.Reverse();
                Console.WriteLine(Data);
            }
            catch (System.Text.Json.JsonException ex)
            {
                // Malformed JSON lands here with Data still null, so no chart is drawn.
                ErrorMessage = ex.Message;
            }
            finally
            {
                // The response is disposed even when JSON reading throws; an unreadable body
                // leaves Data null and sets ErrorMessage.
                httpResponse?.Dispose();
            }
        }
    }
}
