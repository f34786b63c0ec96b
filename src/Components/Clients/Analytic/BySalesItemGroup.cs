/*
 * Blazor component, limited by [Authorize], that draws a Syncfusion accumulation chart of totals
 * per item group. BuildRenderTree binds the chart series to StatisticsDetails, whose rows are set
 * in its field initializer. OnInitializedAsync reads the signed-in user's oid claim, requests an
 * access token, records it in HeaderData and composes a report address with an optional ClientUid
 * query. It leaves StatisticsDetails unchanged.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Net.Http.Json;
using System;
using System.Collections.Generic;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using System.Linq;
using Microsoft.AspNetCore.Components.Web;

namespace B2BAdmin50.Components.Clients.Analytic
{
    [Authorize]
    public class BySalesItemGroup : ComponentBase
    {
        /// <summary>
        /// One chart slice, with GroupName as the label and Total as the value. The chart finds
        /// these properties through the strings given as XName and YName in BuildRenderTree, so
        /// renaming a property means changing those strings as well.
        /// </summary>
        public class Statistics
        {
            public string GroupName { get; set; }
            public double Total { get; set; }
        }
        /// <summary>
        /// Builds nested RenderFragments for the chart's ChildContent: a series collection holding
        /// one series, followed by legend and tooltip settings. The sequence numbers are fixed per
        /// call site so that Blazor's diff can match frames between renders. Keep them unique and
        /// unchanged when editing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Syncfusion.Blazor.Charts.SfAccumulationChart>(0);
            __builder.AddAttribute(1, "Title", "Mobile Browser Statistics");
            __builder.AddAttribute(2, "EnableAnimation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(3, "EnableSmartLabels", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.AccumulationChartSeriesCollection>(5);
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Charts.AccumulationChartSeries>(7);
                    // List<Statistics> is accepted as IEnumerable<object> because IEnumerable<T>
                    // is covariant. The chart reads each row through the property names given
                    // next.
                    __builder3.AddAttribute(8, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Object>>(StatisticsDetails));
                    __builder3.AddAttribute(9, "XName", "GroupName");
                    __builder3.AddAttribute(10, "YName", "Total");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(11, "\n\n        ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.AccumulationChartLegendSettings>(12);
                __builder2.AddAttribute(13, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\n        ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.Charts.AccumulationChartTooltipSettings>(15);
                __builder2.AddAttribute(16, "Enable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// When ClientId is null, no ClientUid query is added to the composed address.
        /// </summary>
        [Parameter]
        public Guid? ClientId { get; set; }

        [Parameter]
        public short Type { get; set; }

        [Inject]
        private System.Net.Http.HttpClient http { get; set; }

        protected AccessTokenResult accessTokenResult { get; set; }
        protected string tokenString = "";
        protected string UserId { get; set; }
        /// <summary>
        /// Filled once in OnInitializedAsync. Dictionary.Add would throw on a second Authorization
        /// key, but initialisation runs once per component instance.
        /// </summary>
        protected IDictionary<string, string> HeaderData { get; set; } = new Dictionary<string, string>();
        protected string ErrorMessage { get; set; } = "";

        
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
                // Any guards the FirstOrDefault that follows, so Value is read only when an oid
                // claim exists. If there are several, the first one is taken.
                if (user.Claims.Any(x => x.Type == "oid"))
                {
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
                }
            }

            // If TryGetToken fails, tokenString stays empty and no Authorization entry is added.
            accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = string.Empty;
            AccessToken accessToken;
            if (accessTokenResult.TryGetToken(out accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);

            }

            string url;
            // BasePath is joined without a separator, so it must end with a slash. With BasePath
            // "/" and a ClientId, the result is "/api/report/client/BestSalesItems?ClientUid="
            // followed by the GUID in its hyphenated 36-character form.
            url = Configuration["BasePath"] + "api/report/client/BestSalesItems";
            if (ClientId.HasValue){
                url = $"{url}{"?ClientUid="}{ClientId.ToString()}";
                
            }

        }


        /// <summary>
        /// Chart data, created with the component and not replaced anywhere here. Totals use
        /// exponent notation; for example, 7.65009971120e+06 is 7,650,099.7112.
        /// </summary>
        public List<Statistics> StatisticsDetails = new List<Statistics>()
        {
            new Statistics{GroupName= "KUĆNA OPREMA I PRIBOR", Total=  7.65009971120e+06},
            new Statistics{GroupName= "KUĆNI ELEKTRIČNI APARATI", Total=  8.60288030350e+06},
            new Statistics{GroupName= "KUHINJSKA OPREMA I PRIBOR", Total=  3.18773397418e+07},
            new Statistics{GroupName= "KUHINJSKI ELEKTRIČNI APARATI", Total=  1.91542148717e+07},
            new Statistics{GroupName= "NEELEKTRICNI APARATI", Total=  8.35762000000e+03},
            new Statistics{GroupName= "RASVETA", Total=  7.23213734690e+06}
        };



    }
}
