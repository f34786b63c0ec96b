/*
 * A Blazor component that fetches the best-selling sales items, optionally for one client, and
 * draws them as a bar chart whose bar length is either quantity or total, chosen by Type.
 * OnInitializedAsync reads the user's oid claim, requests an access token, builds the URI from the
 * BasePath setting, Type and the optional ClientId, and stores the JSON list in Data.
 * BuildRenderTree draws nothing while Data is null, so the chart shows once the load finishes.
 * Unlike a failed JSON read, a failed status is not reported: Data stays null and ErrorMessage
 * stays empty.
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
    public class BestSalesItemsPerClient : ComponentBase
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

        /// <summary>
        /// Sent to the API as the Type query value and also read by the render code to pick which
        /// property the bars measure.
        /// </summary>
        [Parameter]
        public short Type { get; set; }

        protected AccessTokenResult? accessTokenResult { get; set; }
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
        protected string ErrorMessage { get; set; } = "";
        protected string tokenString = "";
        protected string UserId { get; set; } = null;
        /// <summary>
        /// Null until a success response with a non-null body is read; the chart binds directly to
        /// this list.
        /// </summary>
        public List<ClientBestSalesItemsModel>? Data { get; set; }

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
                    // Every Y value is divided by 1000 and rounded to two places, quantities
                    // included: with Type 0 a Qty of 250 reads ".25 k", since the "#" before the
                    // point drops the leading zero.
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
                    collection.AddAttribute(12, "XName", "SalesItemName");
                    // Type 0 binds the bar length to each row's Qty property; any other value,
                    // such as 1, binds it to Total.
                    collection.AddAttribute(13, "YName", Type == 0 ? "Qty" : "Total");
                    collection.AddAttribute(14, "Type", ChartSeriesType.Bar);
                    collection.AddAttribute(15, "ChildContent", seriesContent);
                    collection.CloseComponent();
                };

                RenderFragment chartContent = chart =>
                {
                    chart.OpenComponent<ChartPrimaryXAxis>(2);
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

            // Type always opens the query string, so ClientId is added with "&": for Type 1 and a
            // client the URI ends in BestSalesItems?Type=1&ClientUid= and the hyphenated Guid.
            // BasePath is joined with no separator, so it needs a trailing slash.
            var uri = Configuration["BasePath"] + "api/report/client/BestSalesItems?Type=" + Type.ToString();
            if (ClientId != null)
            {
                uri = String.Format("{0}{1}{2}", uri, "&ClientUid=", ClientId.ToString());
            }

            HttpRequestMessage requestMessageBC = new HttpRequestMessage(HttpMethod.Get, uri);
            requestMessageBC.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            // The request is sent before the try block, so finally only disposes a response that
            // was actually received.
            HttpResponseMessage httpResponse = await http.SendAsync(requestMessageBC);
            try
            {
                // A non-success status skips the read and leaves Data null. No JsonException is
                // caught here, so malformed JSON propagates out of this method.
                if (httpResponse.IsSuccessStatusCode)
                {
                    Data = await httpResponse.Content.ReadFromJsonAsync<List<ClientBestSalesItemsModel>>();
                    // Reversing in place flips the server order so the first row appears at the top of
                    // the bar chart; a null body leaves Data null.
                    Data?.Reverse();
                }
            }
            finally
            {
                httpResponse?.Dispose();
            }
        }
    }
}
