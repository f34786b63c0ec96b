/*
 * Shows a Smart API usage dashboard for the client whose id is kept in browser local storage under
 * "selectedClientUid". On initialization it shows a loading image and fetches that client's API
 * keys with one GET that carries the id in a client_id header. It then renders the summed call
 * count, a table of keys and a pie chart of calls per client. Clicking a table row opens a modal
 * and fetches that key's call history, and a month selector inside the modal refetches history for
 * the same key, which SelectedApiKey remembers between the two calls.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages.SmartApi
{
    /// <summary>
    /// Only authenticated users reach this route; the page builds its whole UI in BuildRenderTree
    /// instead of Razor markup.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/SmartApi/Dashboard")]
    public class Dashboard : ComponentBase
    {
        [Inject]
        private ILocalStorageService localStorage { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Shape of each element in the GetApiKeys JSON array; ReadFromJsonAsync uses web defaults,
        /// so property names match case-insensitively.
        /// </summary>
        public class ApiData
        {
            public Guid Uid { get; set; }
            public Guid ClientUid { get; set; }
            public string ClientName { get; set; }
            public string Key { get; set; }
            public int NumberOfCalls { get; set; }
            public DateTime CreateDate { get; set; }
        }

        /// <summary>
        /// One logged call returned by GetCallHistory; the modal table shows CallDate, Key,
        /// ClientName and Url for each entry.
        /// </summary>
        public class CallHistory
        {
            public Guid Uid { get; set; }
            public string ClientName { get; set; }
            public string Key { get; set; }
            public string Function { get; set; }
            public string Url { get; set; }
            public DateTime CallDate { get; set; }
        }
        /// <summary>
        /// Name and count pair built for each key in GetApiKeys.
        /// </summary>
        public class PieData
        {
            public string Name { get; set; }
            public int Count { get; set; }


        }

        /// <summary>
        /// Option labels for the month selector. The array index is also the option value, so index
        /// 0 is the prompt entry and sends Month=0, the same value a table row click sends, while
        /// indexes 1 to 12 are the months.
        /// </summary>
        private static readonly string[] MonthNames =
        {
            "Odaberi mesec", "Januar", "Februar", "Mart", "April", "Maj", "Jun",
            "Jul", "Avgust", "Septembar", "Oktobar", "Novembar", "Decembar"
        };

        /// <summary>
        /// Null until GetApiKeys finishes; both the key table and the chart's data source read it.
        /// </summary>
        private List<ApiData> ApiKeys;

        private List<CallHistory> History;

        /// <summary>
        /// Set by GetCallHistory so that ChangeMonth can refetch history for the key whose row was
        /// clicked.
        /// </summary>
        private Guid? SelectedApiKey;

        /// <summary>
        /// Only tested for null before the chart is drawn; the chart series reads ApiKeys directly.
        /// </summary>
        List<PieData> PieChartPoints;

        /// <summary>
        /// Client id read from local storage and sent as the client_id header on both requests.
        /// </summary>
        private string ClientUid = "";

        #region chart
        /// <summary>
        /// Chart geometry passed to the series: a full 0 to 360 degree pie whose slice at index 1,
        /// the second key, is pulled out by 10%.
        /// </summary>
        public string OuterRadius = "75%";
        public double ExplodeIndex { get; set; } = 1;
        public string ExplodeRadius = "10%";
        public int EndAngle = 360;
        public int StartAngle;
        #endregion

        /// <summary>
        /// True from initialization until the key list arrives; chooses between the report and the
        /// loading image.
        /// </summary>
        private bool LoadingReport { get; set; }

        /// <summary>
        /// Filled by the component reference capture in RenderHistoryModal.
        /// </summary>
        private B2BAdmin50.Components.Modal Modal { get; set; }

        /// <summary>
        /// Sum of NumberOfCalls over all keys; stays 0 until the keys load.
        /// </summary>
        private int TotalCount;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!LoadingReport)
            {
                RenderReport(builder);
            }
            if (LoadingReport)
            {
                builder.AddMarkupContent(0,
                    "<div class=\"row\"><div class=\"col-3\"></div>" +
                    "<div class=\"col-6\"><div class=\"card text-center mt-2\"><div class=\"card-content\"><div class=\"card-body py-1\">" +
                    "<img src=\"/images/image_processing20190904-16718-1vcx7rn.gif\"></div></div></div></div>" +
                    "<div class=\"col-3\"></div></div>");
            }
            // Rendered after either branch so the Modal reference is captured whatever the loading
            // state, before any row can be clicked.
            RenderHistoryModal(builder);
        }

        /// <summary>
        /// Nests row, col-12, card, card-content, card-body and a flex row that holds a left column
        /// (total and key table) and a right column (chart); the six closes at the end unwind that
        /// chain innermost first.
        /// </summary>
        private void RenderReport(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card");
            builder.AddMarkupContent(6, "<div class=\"card-header\"><h3 class=\"greeting-text\">Smart API</h3><p class=\"mb-0\">Dashboard</p></div>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-content");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex justify-content-between align-items-end");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "dashboard-content-left");
            builder.AddMarkupContent(15, "<div style=\"width: 100%\">Ukupno API poziva</div>");
            builder.OpenElement(16, "h1");
            builder.AddAttribute(17, "class", "text-primary font-large-2 text-bold-500");
            builder.AddContent(18, TotalCount);
            builder.CloseElement();
            // The table waits for the key list, while the heading above renders at once with
            // TotalCount.
            if (ApiKeys != null)
            {
                RenderApiKeyTable(builder);
            }
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "dashboard-content-right");
            builder.AddAttribute(21, "style", "min-width:50%");
            if (PieChartPoints != null)
            {
                RenderChart(builder);
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderApiKeyTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "table-responsive");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-hover mb-0");
            builder.AddMarkupContent(4, "<thead><tr><th>Api key</th><th>Klijent</th><th>Poziva</th></tr></thead>");
            builder.OpenElement(5, "tbody");
            // Each row's click handler captures its own apiKey, because a foreach variable is
            // fresh on every iteration, and opens that key's history for month 0; sequence numbers
            // repeat on each iteration because every row comes from the same code position.
            foreach (var apiKey in ApiKeys)
            {
                builder.OpenElement(6, "tr");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetCallHistory(apiKey.Uid, 0)));
                builder.OpenElement(8, "td");
                builder.AddContent(9, apiKey.Key);
                builder.CloseElement();
                builder.OpenElement(10, "td");
                builder.AddContent(11, apiKey.ClientName);
                builder.CloseElement();
                builder.OpenElement(12, "td");
                builder.AddAttribute(13, "class", "text-bold-500");
                builder.AddContent(14, apiKey.NumberOfCalls);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the Syncfusion pie through nested RenderFragments: tooltip on, legend hidden, and
        /// one series whose points take ClientName as x and NumberOfCalls as y from ApiKeys.
        /// </summary>
        private void RenderChart(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfAccumulationChart>(0);
            builder.AddAttribute(1, "EnableAnimation", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<AccumulationChartTooltipSettings>(0);
                chart.AddAttribute(1, "Enable", true);
                chart.CloseComponent();
                chart.OpenComponent<AccumulationChartLegendSettings>(2);
                chart.AddAttribute(3, "Visible", false);
                chart.CloseComponent();
                chart.OpenComponent<AccumulationChartSeriesCollection>(4);
                chart.AddAttribute(5, "ChildContent", (RenderFragment)(seriesCollection =>
                {
                    seriesCollection.OpenComponent<AccumulationChartSeries>(0);
                    seriesCollection.AddAttribute(1, "DataSource", (IEnumerable<object>)ApiKeys);
                    seriesCollection.AddAttribute(2, "XName", "ClientName");
                    seriesCollection.AddAttribute(3, "YName", "NumberOfCalls");
                    seriesCollection.AddAttribute(4, "Name", "Naziv kanala");
                    seriesCollection.AddAttribute(5, "Radius", OuterRadius);
                    seriesCollection.AddAttribute(6, "StartAngle", (double)StartAngle);
                    seriesCollection.AddAttribute(7, "EndAngle", (double)EndAngle);
                    // A 0% inner radius draws a solid pie rather than a ring.
                    seriesCollection.AddAttribute(8, "InnerRadius", "0%");
                    seriesCollection.AddAttribute(9, "ExplodeIndex", ExplodeIndex);
                    seriesCollection.AddAttribute(10, "Explode", true);
                    seriesCollection.AddAttribute(11, "ExplodeOffset", ExplodeRadius);
                    seriesCollection.AddAttribute(12, "ChildContent", (RenderFragment)(series =>
                    {
                        // Each slice is labeled with its client name, placed outside the pie.
                        series.OpenComponent<AccumulationDataLabelSettings>(0);
                        series.AddAttribute(1, "Visible", true);
                        series.AddAttribute(2, "Name", "ClientName");
                        series.AddAttribute(3, "Position", AccumulationLabelPosition.Outside);
                        series.CloseComponent();
                    }));
                    seriesCollection.CloseComponent();
                }));
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderHistoryModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<B2BAdmin50.Components.Modal>(0);
            builder.AddAttribute(1, "Width", 1440);
            builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(0, "Istorija Poziva")));
            // Passing the method as the Body fragment makes the modal read History afresh each
            // time it renders.
            builder.AddAttribute(3, "Body", (RenderFragment)RenderHistory);
            builder.AddComponentReferenceCapture(4, component => Modal = (B2BAdmin50.Components.Modal)component);
            builder.CloseComponent();
        }

        private void RenderHistory(RenderTreeBuilder body)
        {
            // The modal body stays empty until the first history request returns.
            if (History == null)
            {
                return;
            }

            body.OpenElement(0, "select");
            body.AddAttribute(1, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeMonth));
            for (var month = 0; month < MonthNames.Length; month++)
            {
                body.OpenElement(2, "option");
                body.AddAttribute(3, "value", month.ToString());
                body.AddContent(4, MonthNames[month]);
                body.CloseElement();
            }
            body.CloseElement();

            // An empty list, such as a month with no calls, shows a message instead of an empty
            // table.
            if (History.Count > 0)
            {
                body.OpenElement(5, "table");
                body.AddAttribute(6, "class", "table");
                body.AddMarkupContent(7, "<thead><tr><th>Datum i vreme</th><th>Api key</th><th>Ime klijenta</th><th>Url</th></tr></thead>");
                body.OpenElement(8, "tbody");
                foreach (var call in History)
                {
                    body.OpenElement(9, "tr");
                    body.OpenElement(10, "td");
                    body.AddAttribute(11, "class", "text-bold-500");
                    body.AddContent(12, call.CallDate);
                    body.CloseElement();
                    body.OpenElement(13, "td");
                    body.AddContent(14, call.Key);
                    body.CloseElement();
                    body.OpenElement(15, "td");
                    body.AddAttribute(16, "class", "text-bold-500");
                    body.AddContent(17, call.ClientName);
                    body.CloseElement();
                    body.OpenElement(18, "td");
                    body.AddContent(19, call.Url);
                    body.CloseElement();
                    body.CloseElement();
                }
                body.CloseElement();
                body.CloseElement();
            }
            else
            {
                body.AddMarkupContent(20, "<div>Za odabani period ne postoje informacije!</div>");
            }
        }

        private async void ChangeMonth(ChangeEventArgs e)
        {
            // The option value is the month index, so picking the fourth option yields 3.
            // SelectedApiKey has a value here because the selector only renders after
            // GetCallHistory has stored a key and loaded History.
            var month = Convert.ToInt32(e.Value.ToString());
            Console.WriteLine($"Month: {month}");
            await GetCallHistory(SelectedApiKey.Value, month);

        }

        protected override async Task OnInitializedAsync()
        {
            var token = await localStorage.GetItemAsync<string>("selectedClientUid");
            ClientUid = token;
            Console.WriteLine("LocalState.SelectedClientId "+ ClientUid + " --" );
            // Calling StateHasChanged before the await paints the loading image while the key
            // request is in flight.
            LoadingReport = true;
            StateHasChanged();
            await GetApiKeys();
        }
        public async Task GetApiKeys()
        {
            // The endpoint name is appended directly after SmartApiBasePath, so that setting has
            // to end with a path separator.
            var httpRequst = new HttpRequestMessage(HttpMethod.Get, $"{Configuration["SmartApiBasePath"]}GetApiKeys");
            httpRequst.Headers.Add("client_id", ClientUid);
            using (HttpResponseMessage httpResponse = await Http.SendAsync(httpRequst))
            {

                List<ApiData> result = await httpResponse.Content.ReadFromJsonAsync<System.Collections.Generic.List<ApiData>>();

                ApiKeys = result;

                // With two keys that have 5 and 7 calls, TotalCount becomes 12.
                TotalCount = ApiKeys.Sum(ex => ex.NumberOfCalls);

                PieChartPoints = ApiKeys.Select(ex => new PieData() { Name = ex.ClientName, Count = ex.NumberOfCalls }).ToList();

                Console.WriteLine($"PieChartPoints: {PieChartPoints}");

                // Clearing the flag and re-rendering swaps the loading image for the report.
                LoadingReport = false;
                StateHasChanged();
            }


        }
        public async Task GetCallHistory(Guid ApiKeyUid, int Month)
        {
            // The modal opens before the request is sent, so it shows whatever History already
            // holds until the new list arrives.
            Modal.Open();
            SelectedApiKey = ApiKeyUid;
            // Month 0 comes from a row click or the prompt option, and 1 to 12 come from the
            // selector.
            var httpRequst = new HttpRequestMessage(HttpMethod.Get, $"{Configuration["SmartApiBasePath"]}GetCallHistory?apiKeyUid={ApiKeyUid.ToString()}&Month={Month.ToString()}");
            httpRequst.Headers.Add("client_id", ClientUid);
            using (HttpResponseMessage httpResponse = await Http.SendAsync(httpRequst))
            {

                List<CallHistory> result = await httpResponse.Content.ReadFromJsonAsync<System.Collections.Generic.List<CallHistory>>();
                History = result;

                // Re-render so the modal body shows the new History.
                StateHasChanged();
            }
        }

    }
}
