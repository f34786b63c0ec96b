/*
 * Blazor component, limited by [Authorize], that loads a client's revenue per month from the
 * report API and draws it as a Syncfusion line chart with labels in thousands. OnInitializedAsync
 * reads the user's oid claim, requests an access token, composes the address with an optional
 * ClientUid query and sends a GET carrying the token. A successful response is read into Data and
 * sorted by Month. A failed status stores the status name in ErrorMessage and leaves Data null.
 * BuildRenderTree renders nothing until Data is set and Graph is true, and Blazor renders again
 * once OnInitializedAsync completes.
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
    public class ThisYearRevenue : ComponentBase
    {
        /// <summary>
        /// Blazor renders once while OnInitializedAsync is still awaiting, and Data is null at that
        /// point. This guard keeps the chart out until the request has finished.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if(Data != null && Graph)
            {
                __builder.OpenComponent<global::Syncfusion.Blazor.Charts.SfChart>(0);
                __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartPrimaryXAxis>(2);
                    // Month is plotted as a number, so each point sits at its numeric month value
                    // rather than in a text category.
                    __builder2.AddAttribute(3, "ValueType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Charts.ValueType>(global::Syncfusion.Blazor.Charts.ValueType.Double));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(4, "\n            ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartTooltipSettings>(5);
                    __builder2.AddAttribute(6, "Enable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(7, "\n            ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartSeriesCollection>(8);
                    __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Syncfusion.Blazor.Charts.ChartSeries>(10);
                        __builder3.AddAttribute(11, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Object>>(Data));
                        // These strings must match the Month and Revenue properties of
                        // ClientThisYearRevenueModel, the same members used for sorting in
                        // OnInitializedAsync.
                        __builder3.AddAttribute(12, "XName", "Month");
                        __builder3.AddAttribute(13, "YName", "Revenue");
                        __builder3.AddAttribute(14, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Charts.ChartSeriesType>(global::Syncfusion.Blazor.Charts.ChartSeriesType.Line));
                        __builder3.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Syncfusion.Blazor.Charts.ChartMarker>(16);
                            __builder4.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Charts.ChartDataLabel>(18);
                                __builder5.AddAttribute(19, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddAttribute(20, "Template", (Microsoft.AspNetCore.Components.RenderFragment<global::Syncfusion.Blazor.Charts.ChartDataPointInfo>)((context) =>
                                (__builder6) =>
                                {
                                    // This local shadows the component's Data list inside the
                                    // template and holds the point being labelled.
                                    var Data = context;
                                    __builder6.OpenElement(21, "div");
                                    __builder6.AddAttribute(22, "style", "background-color: aliceblue");
                                    // The point's Y value is converted through its string form
                                    // into a decimal, divided by 1000 and rounded to two places.
                                    // For example, Y = 1234567 gives 1234.567, which rounds to
                                    // 1234.57 and shows as "1,234.57k". Every integer digit in the
                                    // format is optional, so Y = 500 shows ".50k".
                                    __builder6.AddContent(23, decimal.Round(decimal.Parse(Data.Y.ToString()) / 1000, 2).ToString("##,#.00"));
                                    __builder6.AddContent(24, "k");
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
                    __builder2.AddMarkupContent(25, "\n            ");
                    __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.ChartLegendSettings>(26);
                    __builder2.AddAttribute(27, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
        }
        /// <summary>
        /// A null ClientId sends the request without a ClientUid query.
        /// </summary>
        [Parameter]
        public Guid? ClientId { get; set; }

        [Parameter]
        public bool YTDReview { get; set; } = false;

        /// <summary>
        /// Setting Graph to false hides the chart, but OnInitializedAsync still fetches and sorts
        /// Data.
        /// </summary>
        [Parameter]
        public bool Graph { get; set; }=true;
        [Inject]
        private HttpClient http { get; set; }

        protected AccessTokenResult accessTokenResult { get; set; }
        protected string tokenString = "";
        protected string UserId { get; set; }
        /// <summary>
        /// The request below sets its own Authorization header. This dictionary only records the
        /// same token with a lower-case scheme.
        /// </summary>
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
        protected string ErrorMessage { get; set; } = "";

        /// <summary>
        /// Stays null until a successful response has been read, and the render guard depends on
        /// that.
        /// </summary>
        public List<ClientThisYearRevenueModel> Data { get; set; }
        public List<ClientThisYearRevenueModel> ThisYear { get; set; }
        public List<ClientThisYearRevenueModel> LastYear { get; set; }
        
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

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
            // When no token is available, tokenString stays empty and the request is still sent.
            if (accessTokenResult.TryGetToken(out accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);

            }

            string url;
            // BasePath is joined without a separator, so it needs a trailing slash for the address
            // to be well formed.
            url = Configuration["BasePath"] + "api/report/client/ThisYearRevenue";
            if (ClientId.HasValue){
                url = $"{url}{"?ClientUid="}{ClientId.ToString()}";
                
            }

            var request = new HttpRequestMessage(HttpMethod.Get,url);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);
            // SendAsync returns non-success status codes without throwing, so the status is
            // checked before the body is read.
            HttpResponseMessage httpResponse = await http.SendAsync(request);
            // The finally block disposes the response on every exit, including the early return
            // and any exception from reading the body. There is no catch, so such an exception
            // leaves OnInitializedAsync.
            try
            {
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // HttpStatusCode.ToString gives the enum name, for example "NotFound" for 404.
                    // Data stays null, so no chart is drawn.
                    ErrorMessage = httpResponse.StatusCode.ToString();
                    return;
                }
                // ReadFromJsonAsync uses System.Text.Json with web defaults, so property names
                // match case-insensitively.
                Data = await httpResponse.Content.ReadFromJsonAsync<List<ClientThisYearRevenueModel>>();
                // Ascending Month order makes the line join the points in calendar order. Months
                // with the same value keep their received order because OrderBy is stable.
                Data = Data.OrderBy(ex=>ex.Month).ToList();
                Console.WriteLine(Data);

            }
            finally
            {
                httpResponse?.Dispose();

            }

        }
    }
}
