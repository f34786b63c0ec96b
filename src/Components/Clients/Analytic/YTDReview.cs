/*
 * Blazor component, limited by [Authorize], that loads a client's revenue per year from the report
 * API. It shows the data as a Syncfusion column chart beside the percentage change from last year
 * to this year. OnInitializedAsync gets the user's oid claim and an access token, composes the
 * address with an optional ClientUid query and sends a GET. A successful body is sorted by Year,
 * newest first, and the rows for the current and previous calendar year feed Percente.
 * BuildRenderTree draws the chart in a wide cell and, when Percente is non-zero, a coloured trend
 * figure in a narrow cell, but only once Data is set and Graph is true.
 */
using B2BAdmin50.Localization;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace B2BAdmin50.Components.Clients.Analytic
{
    [Authorize]
    public class YTDReview : ComponentBase
    {
        /// <summary>
        /// Data is null during the first render while OnInitializedAsync awaits. The whole row,
        /// including the percentage, therefore appears only after a successful load.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if(Data != null && Graph )
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "row");
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "col-10");
                __builder.OpenComponent<global::Syncfusion.Blazor.Charts.SfChart>(4);
                __builder.AddAttribute(5, "Height", "200px");
                __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartPrimaryXAxis>(7);
                    // Year is plotted as a number, so each column sits at its year value whatever
                    // order Data is in.
                    __builder2.AddAttribute(8, "ValueType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Charts.ValueType>(global::Syncfusion.Blazor.Charts.ValueType.Double));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(9, "\n                    ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartTooltipSettings>(10);
                    __builder2.AddAttribute(11, "Enable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(12, "\n                    ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartSeriesCollection>(13);
                    __builder2.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Syncfusion.Blazor.Charts.ChartSeries>(15);
                        __builder3.AddAttribute(16, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Object>>(Data));
                        // These strings must match the Year and Revenue properties of
                        // ClientThisYearRevenueModel.
                        __builder3.AddAttribute(17, "XName", "Year");
                        __builder3.AddAttribute(18, "YName", "Revenue");
                        __builder3.AddAttribute(19, "ColumnWidth", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Double>(0.5));
                        __builder3.AddAttribute(20, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Charts.ChartSeriesType>(global::Syncfusion.Blazor.Charts.ChartSeriesType.Column));
                        __builder3.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Syncfusion.Blazor.Charts.ChartMarker>(22);
                            __builder4.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Charts.ChartDataLabel>(24);
                                __builder5.AddAttribute(25, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddAttribute(26, "Template", (Microsoft.AspNetCore.Components.RenderFragment<global::Syncfusion.Blazor.Charts.ChartDataPointInfo>)((context) =>
                                (__builder6) =>
                                {
                                    var Data = context;
                                    __builder6.OpenElement(27, "div");
                                    __builder6.AddAttribute(28, "style", "background-color: aliceblue");
                                    // Column labels are shown in thousands; for example, a Revenue
                                    // of 2500000 becomes 2500 and shows as "2,500.00k".
                                    __builder6.AddContent(29, decimal.Round(decimal.Parse(Data.Y.ToString()) / 1000, 2).ToString("##,#.00"));
                                    __builder6.AddContent(30, "k");
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(31, "\n                    ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartLegendSettings>(32);
                    __builder2.AddAttribute(33, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(34, "\n            ");
                __builder.OpenElement(35, "div");
                __builder.AddAttribute(36, "class", "col-2");
                // Zero covers both a missing comparison and revenue that did not change. In either
                // case the right-hand cell is left empty.
                if (Percente != Decimal.Zero)
                {
                    __builder.OpenElement(37, "div");
                    // The sign picks the colour class here and the trend icon below. A positive
                    // value gives color-green with bx-trending-up, and a negative value gives
                    // color-red with bx-trending-down.
                    __builder.AddAttribute(38, "class", "report " + ((Percente > Decimal.Zero) ? "color-green" : "color-red"));
                    __builder.AddAttribute(39, "style", "text-align: center");
                    __builder.OpenElement(40, "div");
                    __builder.OpenElement(41, "i");
                    __builder.AddAttribute(42, "class", "bx " + ((Percente > Decimal.Zero) ? "bx-trending-up" : "bx-trending-down"));
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(43, "\n                        ");
                    __builder.OpenElement(44, "div");
                    // The value is rounded to two places, so -12.346 shows as "-12.35 %". The
                    // format has no required integer digit, so 0.5 shows as ".50 %".
                    __builder.AddContent(45, decimal.Round(Percente, 2).ToString("##,#.00"));
                    __builder.AddContent(46, " %");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        [Parameter]
        public Guid? ClientId { get; set; }

        /// <summary>
        /// Setting Graph to false hides both the chart and the percentage, though the data is still
        /// loaded and Percente is still computed.
        /// </summary>
        [Parameter]
        public bool Graph { get; set; }=true;

        [Inject]
        private HttpClient http { get; set; }

        protected AccessTokenResult accessTokenResult { get; set; }
        protected string tokenString = "";
        protected string UserId { get; set; }
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
        protected string ErrorMessage { get; set; } = "";

        public List<ClientThisYearRevenueModel> Data { get; set; }
        
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Stays zero unless both comparison years are found and last year's revenue is non-zero.
        /// </summary>
        public decimal Percente { get; set; }

        protected override async Task OnInitializedAsync()
        {
        
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authState.User;
            if (user.Identity.IsAuthenticated)
            {
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                }
            }

            accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            AccessToken accessToken;
            if (accessTokenResult.TryGetToken(out accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);

            }

            string url;
            url = Configuration["BasePath"] + "api/report/client/YTDReview";
            if (ClientId.HasValue){
                url = $"{url}{"?ClientUid="}{ClientId.ToString()}";
                
            }

            var request = new HttpRequestMessage(HttpMethod.Get,url);
            // The request is sent even when no token was obtained, in which case tokenString is
            // empty.
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);
            HttpResponseMessage httpResponse = await http.SendAsync(request);
            // The catch handles only a JsonException from a malformed body. The finally disposes
            // the response on every exit, including the early returns.
            try
            {
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // A failed status leaves Data and Percente as they were, which on first load
                    // means null and zero, so nothing renders.
                    return;
                }
                var data = await httpResponse.Content.ReadFromJsonAsync<List<ClientThisYearRevenueModel>>();
                // A body of JSON null deserialises to null. Returning here keeps Data unset
                // instead of passing null to OrderByDescending.
                if (data == null)
                {
                    return;
                }
                Data = data;
                // Sorts newest year first. OrderByDescending is stable, so rows with the same year
                // keep their received order, and FirstOrDefault below takes the one received
                // first.
                Data = Data.OrderByDescending(ex => ex.Year).ToList();
                // DateTime.Now takes the year from the local clock where the component runs, so
                // the comparison follows that clock's calendar year.
                ClientThisYearRevenueModel ClientThisYear = Data.Where(ex => ex.Year == DateTime.Now.Year).FirstOrDefault();
                ClientThisYearRevenueModel ClientLastYear = Data.Where(ex => ex.Year == DateTime.Now.Year-1).FirstOrDefault();
                // Decimal division by zero throws DivideByZeroException. This check therefore
                // excludes a zero last-year revenue, along with the case where either year is
                // absent.
                if (ClientThisYear != null && ClientLastYear !=null && ClientLastYear.Revenue != decimal.Zero)
                {
                    // Growth relative to last year: 120000 this year against 100000 last year
                    // gives (20000 / 100000) * 100 = 20, shown green and rising. 50 against 100
                    // gives -50, shown red and falling.
                    Percente = (ClientThisYear.Revenue - ClientLastYear.Revenue) / ClientLastYear.Revenue * 100;
                }
                else
                {
                    Percente = decimal.Zero;
                }

            }
            catch (System.Text.Json.JsonException)
            {
                // With Data null, the render guard hides both the chart and the percentage.
                // Percente keeps its previous value.
                Data = null;
            }
            finally
            {
                httpResponse?.Dispose();

            }

        }
    }
}
