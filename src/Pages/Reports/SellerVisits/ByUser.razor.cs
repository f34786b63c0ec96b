/*
 * Runs a per-salesperson visit report. On start it loads the salesperson list. GetReport checks
 * the date range and the selection, fetches the visit rows from the API, and PrepareResult groups
 * them by calendar day into Data for the render code. Clicking a finished visit calls GetVisit,
 * which turns that visit's questionnaire answers into ScenarioGroups and opens the modal. Export
 * fetches the same range as an Excel file and hands it to a JavaScript download function. Every
 * API call sends tokenString as a bearer token.
 */
using B2BAdmin.Models;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Reports;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Calendars;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Headers;


namespace B2BAdmin50.Pages.Reports.SellerVisits
{
    [Authorize]
    [Route("/analitic/seller/byuser")]
    public partial class ByUser : BaseComponent
    {
        [Inject]
        IJSRuntime JSRuntime { get; set; }
        [Inject]
        HttpClient http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { set; get; }
        [Inject]
        private IConfiguration Configuration { set; get; }
        /// <summary>
        /// Raw rows from the last successful GetReport. PrepareResult reads them to build Data.
        /// </summary>
        public List<DocumentAnswerClient> Result { set; get; }
        /// <summary>
        /// One calendar day of the report. Its Date is at midnight, and Clients are sorted by
        /// PrepareResult.
        /// </summary>
        public class UserDays
        {
            public DateTime Date { set; get; }
            public List<Visits> Clients { set; get; }
        }
        /// <summary>
        /// One visit as shown in the report. Done is derived from the end time being set, and Order
        /// from an order document being present.
        /// </summary>
        public class Visits
        {
            public string ClientName { set; get; }
            public string ClientAddress { set; get; }
            public DateTime StartVisit { set; get; }
            public DateTime? EndVisit { set; get; }
            public bool Planned { set; get; }
            public bool Done { set; get; }
            public bool Order { set; get; }
            public int? TotalOrders { set; get; }
            public decimal? TotalOrdered { set; get; }
            public decimal? TotalInvoiced { set; get; }
            public Guid AnswerUid { get; set; }
        }


        /// <summary>
        /// Stays null until a report loads, and is set back to null at the start of each request.
        /// </summary>
        public List<UserDays> Data { set; get; }
        private Modal ModalVisit { set; get; }
        public LoadingReport LoadingReport { set; get; }
        public class VisitClient
        {
            public string ClientName { set; get; }
            public string ClientAddress { set; get; }
            public string Location { set; get; }
            public DateTime StartVisit { set; get; }
            public DateTime? EndVisit { set; get; }
            public List<VisitClientScenarioGroup> ScenarioGroups { set; get; }
        }
        public class VisitClientScenarioGroup
        {
            public string GroupName { set; get; }
            public List<IVisitClientScenarioQuestion> Questions { set; get; }
        }
        /// <summary>
        /// The three answer classes are what RenderVisitBody tells apart by exact type.
        /// </summary>
        public class AnswerMemo : IVisitClientScenarioQuestion
        {
            public string Question { set; get; }
            public string Answer { set; get; }
            public string QuestionType { get; set; }
        }
        public class AnswerImage : IVisitClientScenarioQuestion
        {
            public string Question { set; get; }
            public List<string> Answer { set; get; }
            public string QuestionType { get; set; }
        }
        /// <summary>
        /// Each entry in Answer is one offered option with a flag for whether it was chosen.
        /// </summary>
        public class AnswerMultichoise : IVisitClientScenarioQuestion
        {
            public string Question { set; get; }
            public List<AnswerMultichoiseAnswer> Answer { get; set; }
            public string QuestionType { get; set; }
        }

        public class AnswerMultichoiseAnswer
        {
            public string Question { set; get; }
            public bool Selected { set; get; }
        }
        public class MultichoiseAnswer
        {
            public string Answer { set; get; }
        }
        /// <summary>
        /// Shape of a multi-choice question's options JSON. Choices are matched to answers by their
        /// value text, not their key.
        /// </summary>
        public class MultichoiseOptions
        {
            public List<MultichoiseOptionsChoices> Choices { set; get; }
        }
        public class MultichoiseOptionsChoices
        {
            public Guid key { set; get; }
            public string value { set; get; }
        }
        public List<VisitClientScenarioGroup> ScenarioGroups { set; get; }
        public class MemoAnswer
        {

            public string Answer { set; get; }

        }
        /// <summary>
        /// Guid.Empty means no salesperson has been picked yet.
        /// </summary>
        public Guid SelectedUser { set; get; }
        public string ModalTitle { set; get; }




        #region GET REPORT

        public DateTime? DateValueFrom { get; set; }
        public DateTime? DateValueTo { get; set; }

        /// <summary>
        /// Generise se izvestaj
        /// </summary>
        private async Task GetReport()
        {
            // The checks run in order, and only the first failure sets ErrorMessage, so only one
            // message is shown at a time. The from/to comparison uses the full DateTime, including
            // any time part.
            if (DateValueFrom == null)
                ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
            else if (DateValueTo == null)
                ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
            else if (DateValueFrom > DateValueTo)
                ErrorMessage = Local["VALIDATION_DATETIME_GREATER"];

            else if (SelectedUser == Guid.Empty)
                ErrorMessage = Local["VALIDATION_FIELD_GENERIC_NONULL"];
            else
            {
                // Clearing the message and Data first hides the old report while the new one
                // loads.
                ErrorMessage = "";
                Data = null;
                LoadingReport.Show();
                // Dates go into the path as yyyy-MM-dd, followed by the seller's Guid in its
                // default form.
                var httpRequest = new HttpRequestMessage(HttpMethod.Get, Configuration["BasePath"] + "api/ByUser/" + DateValueFrom.Value.ToString("yyyy-MM-dd") + "/" + DateValueTo.Value.ToString("yyyy-MM-dd") + "/" + SelectedUser);
                httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                using var httpResponse = await http.SendAsync(httpRequest);
                // On a failed status the loader is hidden and Data stays null, so the report area
                // stays empty and no error message is set.
                if (!httpResponse.IsSuccessStatusCode)
                {
                    LoadingReport.Hide();
                    StateHasChanged();
                    return;
                }
                var result = await httpResponse.Content.ReadFromJsonAsync<List<DocumentAnswerClient>>();
                this.Result = result;
                PrepareResult();
                LoadingReport.Hide();
                // Setting IsReportLoaded makes the Export button appear.
                IsReportLoaded = true;
                StateHasChanged();
            }
        }
        public List<User> SellerUsers { set; get; }
        bool IsReportLoaded { set; get; }

        /// <summary>
        /// The base initialization runs first. The breadcrumb is set next, then the seller list
        /// loads before the re-render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(
                       new List<BreadcrumbPages>() 
                       {
                           new BreadcrumbPages() {
                               Name=Local["Breadcrumb_BySalesperson"],Uri="/analitic/seller/ByUser"
                           }
                       });
            await GetSellerUsers();
            StateHasChanged();
        }


        private async Task Export()
        {
            // Unlike GetReport, the dates are put into the path through their default ToString,
            // which depends on the current culture and includes the time part.
            string ajaxUrl = Configuration["BasePath"] + "api/ExportToExcelDocumentAnswerClientReport/DocumentAnswerClient/" + DateValueFrom.ToString() + "/" + DateValueTo.ToString() + "/" + SelectedUser.ToString();
           
            
                var httpRequest = new HttpRequestMessage(HttpMethod.Get, ajaxUrl);
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
               
                 // With ResponseHeadersRead, the call returns once headers arrive. The body is
                 // then read in full, base64-encoded, and passed with its content type and file
                 // name to the JavaScript downloadFile function.
                 HttpResponseMessage httpResponse = await http.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead);
                 if (httpResponse.IsSuccessStatusCode)
                 {
                     var contentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"); 
                     var data = Convert.ToBase64String(await httpResponse.Content.ReadAsByteArrayAsync());
                     var filename = Local["ExcelFile_DocumentAnswerClient"] + ".xlsx";
                     await JSRuntime.InvokeVoidAsync("downloadFile", data, contentType, filename);
                }
                 else
                 {
                    Console.WriteLine("Export failed: {0}", httpResponse.StatusCode);
                 }
        }
        /// <summary>
        /// Loads the salesperson list for the dropdown. The response body is read without checking
        /// the status code first.
        /// </summary>
        async Task GetSellerUsers()
        {
            var httpRequest = new HttpRequestMessage(HttpMethod.Get, Configuration["BasePath"] + "api/report/GetSellermans");
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            using var httpResponse = await http.SendAsync(httpRequest);
            var result = await httpResponse.Content.ReadFromJsonAsync<List<User>>();
            SellerUsers = result;
        }


        #endregion
        /// <summary>
        /// Only finished visits open the modal. A click on an unfinished row does nothing.
        /// </summary>
        private async Task GetVisit(Visits visit)
        {
            if (visit.Done)
            {

                var questions = await http.GetFromJsonAsync<List<QuestionnaireAnswerQuestion>>(Configuration["BasePath"] + $"api/GetQuestionaryAnswer({visit.AnswerUid})", tokenString);
                this.ScenarioGroups = new List<VisitClientScenarioGroup>();
                ModalTitle = visit.ClientName;
                // Questions are taken by sort_order. Groups are created in the order their name
                // first appears, so group order follows the first question of each group.
                foreach (var q in questions.OrderBy(ex => ex.QuestionnaireQuestion.sort_order).ToList())
                {

                    if (!ScenarioGroups.Any(ex => ex.GroupName == q.QuestionnaireQuestion.group))
                    {
                        ScenarioGroups.Add(new VisitClientScenarioGroup() { GroupName = q.QuestionnaireQuestion.group, Questions = new List<IVisitClientScenarioQuestion>() });
                    }
                    var groupExist = ScenarioGroups.Where(ex => ex.GroupName == q.QuestionnaireQuestion.group).FirstOrDefault();
                    // Only MEMO, IMAGES and MULTICHOICE questions are converted, and any other
                    // type is left out of the modal. The answer JSON is in q.value.
                    if (q.QuestionnaireQuestion.type == "MEMO")
                    {
                        var quest = JsonConvert.DeserializeObject<MemoAnswer>(q.value);
                        groupExist.Questions.Add(new AnswerMemo() { Question = q.QuestionnaireQuestion.title, Answer = quest.Answer, QuestionType = "MEMO" });

                    }

                    if (q.QuestionnaireQuestion.type == "IMAGES")
                    {
                        var imagesUrl = JsonConvert.DeserializeObject<List<string>>(q.value);
                        groupExist.Questions.Add(new AnswerImage() { Question = q.QuestionnaireQuestion.title, Answer = imagesUrl, QuestionType = "IMAGES" });

                    }
                    if (q.QuestionnaireQuestion.type == "MULTICHOICE")
                    {
                        // The options JSON gives the offered choices. The answer JSON holds an
                        // Answer string that is itself a JSON list of chosen values. For example,
                        // with choices A, B and C and a chosen list of ["B"], only B is ticked.
                        var quest = JsonConvert.DeserializeObject<MultichoiseOptions>(q.QuestionnaireQuestion.options);
                        var answer = JsonConvert.DeserializeObject<MultichoiseAnswer>(q.value);

                        var multiselect = JsonConvert.DeserializeObject<List<string>>(answer.Answer);
                        var answers = new List<AnswerMultichoiseAnswer>();

                        foreach (var Option in quest.Choices)
                        {
                            answers.Add(new AnswerMultichoiseAnswer() { Question = Option.value, Selected = multiselect.Any(ex => ex == Option.value) });
                        }
                        groupExist.Questions.Add(new AnswerMultichoise() { Question = q.QuestionnaireQuestion.title, Answer = answers, QuestionType = "MULTICHOICE" });

                    }




                }
                // Re-rendering before Open means the modal body is built from the new groups and
                // title.
                StateHasChanged();
                ModalVisit.Open();
            }
        }

        /// <summary>
        /// Rebuilds Data from Result. Each row goes to the day of its start date, with the time cut
        /// to midnight, and a new day is appended the first time its date appears.
        /// </summary>
        private void PrepareResult()
        {
            Data = new List<UserDays>();
            foreach (var r in Result)
            {
                var CurrentDate = new DateTime(r.start_date.Year, r.start_date.Month, r.start_date.Day);
                if (!Data.Any(ex => ex.Date == CurrentDate))
                {
                    Data.Add(new UserDays() { Date = CurrentDate, Clients = new List<Visits>() });
                }

                var ud = Data.Where(ex => ex.Date == CurrentDate).FirstOrDefault();
                ud.Clients.Add(new Visits()
                {
                    ClientName = r.client_name,
                    ClientAddress = r.client_address,
                    StartVisit = r.start_date,
                    EndVisit = r.end_date,
                    Planned = r.InCalendar,
                    Done = r.end_date.HasValue,
                    Order = r.order_document_uid != null,
                    TotalOrders = r.total_orders,
                    TotalOrdered = r.total_orders_sum,
                    TotalInvoiced = r.total_invoices_sum,
                    AnswerUid = r.questionnaire_answer_uid

                });
                // The day is re-sorted after every insertion. Finished visits come first, then
                // unfinished, and each part is ordered by start time. For example, a finished
                // 09:00 visit is placed before an unfinished 08:00 one.
                ud.Clients = ud.Clients.OrderByDescending(ex => ex.Done == false ? 0 : 1).ThenBy(ex => ex.StartVisit).ToList();
            }
        }
    }
}
