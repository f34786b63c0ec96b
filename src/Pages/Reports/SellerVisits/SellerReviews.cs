/*
 * Fetches seller visit review rows for a chosen date range, groups them per seller into visit and
 * order totals with a dated review list, and derives two chart slices from those totals. GetReport
 * checks the dates, sends a bearer-authorized GET, stores the rows in Result and then calls
 * PrepareData, which reads Result and so must follow it. Export asks the API for a spreadsheet for
 * the same range and passes it to a JavaScript download function. SelectUser records the clicked
 * seller before opening the ModalVisit dialog.
 */
using B2BAdmin.Models;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Reports;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages.Reports.SellerVisits
{
    [Authorize]
    public partial class SellerReviews
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Rows from the latest successful GetReport; it is null until then, and PrepareData needs
        /// it set.
        /// </summary>
        public List<SellersReview> Result { get; set; }

        public DateTime? DateValueFrom { get; set; }
        public DateTime? DateValueTo { get; set; }
        public LoadingReport LoadingReport { get; set; }




        /// <summary>
        /// Per-seller totals rebuilt by each PrepareData call, ordered by seller name.
        /// </summary>
        public List<SellerReviewUserData> Data { get; set; }

        Modal ModalVisit { get; set; }

        public SellerReviewUserData SelectedUser { get; set; }

        public List<Chart> ChartData { get; set; }

        /// <summary>
        /// Becomes true after the first successful load and stays true even if a later request
        /// fails.
        /// </summary>
        private bool IsReportLoaded { get; set; }


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            #region BreadCrumbPath
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
                new BreadcrumbPages()
                {
                    Name = Local["Breadcrumb_DailyReportReview"],
                    Uri = "/analitic/seller/SellerReviews"
                }
            });
            #endregion
        }

        private async Task GetReport()
        {
            // Checks run in order: missing start, missing end, then start after end. Each failure
            // only sets the message and sends no request. Equal dates pass as a one-day range.
            if (!DateValueFrom.HasValue)
                BaseComponent.ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
            else if (!DateValueTo.HasValue)
                BaseComponent.ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
            else if (DateValueFrom > DateValueTo)
                BaseComponent.ErrorMessage = Local["VALIDATION_DATETIME_GREATER"];
            else
            {
                // Clears the message left by an earlier failed validation.
                BaseComponent.ErrorMessage = "";

                LoadingReport.Show();

                // Both dates go into the path as yyyy-MM-dd, so any time of day is dropped.
                string url = Configuration["BasePath"] + "api/GetSellersReviews/" + DateValueFrom.Value.ToString("yyyy-MM-dd") + "/" + DateValueTo.Value.ToString("yyyy-MM-dd");
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

                using (HttpResponseMessage httpResponse = await http.SendAsync(request))
                {
                    // On a failed status the spinner is hidden, and Result, Data and ChartData
                    // keep their earlier values.
                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        LoadingReport.Hide();
                        Console.WriteLine("Report failed: {0}", httpResponse.StatusCode);
                        StateHasChanged();
                        return;
                    }

                    // Result is replaced before PrepareData runs, so the grouping sees the new
                    // rows.
                    Result = await httpResponse.Content.ReadFromJsonAsync<List<SellersReview>>();

                    PrepareData();

                    LoadingReport.Hide();

                    IsReportLoaded = true;

                    StateHasChanged();
                }

            }
        }

        private async Task Export()
        {
            string url = Configuration["BasePath"] + "api/ExportToExcelSellerReviewsReport/SellersReview/" + DateValueFrom.ToString() + "/" + DateValueTo.ToString();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

            // Reading only the headers first lets the status be checked before the body is
            // buffered.
            HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            if (response.IsSuccessStatusCode)
            {
                MediaTypeHeaderValue contentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                // The file bytes are base64 encoded because the interop call passes them as a
                // string.
                string fileContent = Convert.ToBase64String(await response.Content.ReadAsByteArrayAsync());
                string fileName = Local["ExcelFile_SellerReviews"] + ".xlsx";

                await JSRuntime.InvokeVoidAsync("downloadFile", fileContent, contentType, fileName);
            }
            else
            {
                Console.WriteLine("Export failed: {0}", response.StatusCode);
            }
        }

        private void SelectUser(SellerReviewUserData User)
        {
            SelectedUser = User;

            // Re-renders so the dialog shows the newly selected seller before it opens.
            StateHasChanged();

            ModalVisit.Open();
        }



        private void PrepareData()
        {
            Data = new List<SellerReviewUserData>();

            // Rows are grouped by seller name, so different sellers with the same name merge.
            // Percentage is done over planned as a fraction, and 0 when planned is 0. For example,
            // 3 done of 4 planned gives 0.75, not 75. Each seller's reviews are sorted by date.
            Data = Result.GroupBy(ex => ex.seller_name).Select(ex => new SellerReviewUserData()
            {
                Name = ex.Key,
                TotalPlannedVisits = ex.Sum(ex => ex.calendar_total),
                TotalDoneVisits = ex.Sum(ex => ex.visit_count),
                TotalOrders = ex.Sum(ex => ex.order_count),
                Percentage = ex.Sum(ex => ex.calendar_total) > 0 ? Convert.ToDecimal(ex.Sum(ex => ex.visit_count)) / Convert.ToDecimal(ex.Sum(ex => ex.calendar_total)) : 0,
                Reviews = ex.Select(r => new SellerReviewData { Date = r.date, Review = r.review }).OrderBy(r => r.Date).ToList()
            }).OrderBy(ex => ex.Name).ToList();


            ChartData = new List<Chart>();

            // The first slice is all done visits and the second is planned minus done. For
            // example, 30 planned and 24 done gives 24 and 6. The second slice is negative when
            // done exceeds planned.
            ChartData.Add(new Chart()
            {
                Name = "Realizovane posete",
                Value = Data.Sum(ex => ex.TotalDoneVisits)
            });

            ChartData.Add(new Chart()
            {
                Name = "Ne realizovane posete",
                Value = Data.Sum(ex => ex.TotalPlannedVisits) - Data.Sum(ex => ex.TotalDoneVisits)
            });

            // Writes the grouped data as JSON to the console.
            Console.WriteLine(JsonConvert.SerializeObject(Data));
        }

        /// <summary>
        /// One chart slice: a label and an integer count.
        /// </summary>
        public class Chart
        {
            public string Name { get; set; }
            public int Value { get; set; }
        }

        public class SellerReviewUserData
        {
            public string Name { get; set; }

            public int TotalPlannedVisits { get; set; }
            public int TotalDoneVisits { get; set; }
            public int TotalOrders { get; set; }
            /// <summary>
            /// A fraction rather than a value scaled to 100; it is above 1 when done visits exceed
            /// planned.
            /// </summary>
            public decimal Percentage { get; set; }

            public List<SellerReviewData> Reviews { get; set; }
        }

        public class SellerReviewData
        {
            public DateTime Date { get; set; }
            public string Review { get; set; }
        }
    }
}
