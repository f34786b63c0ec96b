/*
 * Builds a report of one seller's client visits and the scenario questionnaire answers given at
 * each visit, for a chosen date range and optional client. On start it sets the breadcrumb and
 * loads the seller list; the picker handlers store the chosen dates, seller and client. Show runs
 * PrepareResult, which validates those choices, fetches the flat answer rows with a bearer token
 * and folds them into a tree of seller, day, client, question group and typed answer that the page
 * renders. Export sends the same date range and seller to the server and hands the returned
 * spreadsheet to a browser-side download function.
 */
#pragma warning disable 1591

namespace B2BAdmin50.Pages.Reports.SellerVisits
{
    using Blazored.SessionStorage;
    using B2BAdmin.Models;
    using B2BAdmin50.Components;
    using B2BAdmin50.Components.Reports;
    using B2BAdmin50.Localization;
    using B2BAdmin50.Models;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Newtonsoft.Json;
    using Syncfusion.Blazor.DropDowns;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;

    [Authorize]
    [Route("/analitic/seller/ByScenario")]
    public partial class ByScenario : BaseComponent
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private HttpClient http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        private string uriGetUsers;
        private string uriGetClients;
        private LoadingReport Loader;

        public DateTime? DateValueFrom { get; set; }
        public DateTime? DateValueTo { get; set; }
        public string ApiUrl { get; set; }
        /// <summary>
        /// Guid.Empty means no seller is chosen yet, and PrepareResult refuses to run in that
        /// state; SelectedClient may stay null and is replaced before the request is built.
        /// </summary>
        public Guid SelectedUser { get; set; }
        public Guid? SelectedClient { get; set; }
        private bool IsReportLoaded { get; set; } = false;
        public bool LoadingData { get; set; } = false;
        public bool ShowReport { get; set; } = false;
        
        /// <summary>
        /// Marks the report as loaded and re-renders once PrepareResult finishes, including when it
        /// stopped early on a validation error.
        /// </summary>
        private async void Show()
        {
            await PrepareResult();

            IsReportLoaded = true;

            StateHasChanged();
        }

        /// <summary>
        /// Result holds the flat rows exactly as the server returned them; Visits is the tree
        /// PrepareResult builds from them for display.
        /// </summary>
        public List<QuestionnaireAnswer> Result { get; set; }
        public List<Visit> Visits { get; set; }

        public List<Client> Clients { get; set; }
        public List<User> SellerUsers { get; set; }

        public class Games
        {
            public string ID { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// One entry per seller, holding that seller's days in ascending date order.
        /// </summary>
        public class Visit
        {
            public string UserName { get; set; }
            public Guid UserUid { get; set; }
            public List<VisitDays> Days { get; set; }
        }

        /// <summary>
        /// One calendar day at midnight, holding the clients visited that day in order of visit
        /// start.
        /// </summary>
        public class VisitDays
        {
            public DateTime Date { get; set; }
            public List<VisitClient> VisitClients { get; set; }
        }

        public class VisitClient
        {
            public string ClientName { get; set; }
            public string ClientAddress { get; set; }

            public string Latitude { get; set; }
            public string Longitude { get; set; }

            public DateTime StartVisit { get; set; }
            public DateTime? EndVisit { get; set; }

            public List<VisitClientScenarioGroup> ScenarioGroups { get; set; }
        }

        /// <summary>
        /// Questions in one group are added in the question sort order, and each entry is one of
        /// the Answer classes below, told apart by QuestionType.
        /// </summary>
        public class VisitClientScenarioGroup
        {
            public string GroupName { get; set; }
            public List<IVisitClientScenarioQuestion> Questions { get; set; }
        }

        public class AnswerMemo : IVisitClientScenarioQuestion
        {
            public string Question { get; set; }
            public string Answer { get; set; }
            public string QuestionType { get; set; }
        }

        /// <summary>
        /// Answer keeps the image names from the stored answer, and Images keeps only the bytes
        /// that could be fetched, so the two lists may differ in length.
        /// </summary>
        public class AnswerImage : IVisitClientScenarioQuestion
        {
            public string Question { get; set; }
            public List<string> Answer { get; set; }
            public List<byte[]> Images { get; set; }
            public string QuestionType { get; set; }
        }

        public class AnswerMultichoise : IVisitClientScenarioQuestion
        {
            public string Question { get; set; }
            public List<AnswerMultichoiseAnswer> Answer { get; set; }
            public string QuestionType { get; set; }
        }

        /// <summary>
        /// One offered choice, with Selected true when the seller picked that choice's text.
        /// </summary>
        public class AnswerMultichoiseAnswer
        {
            public string Question { get; set; }
           
            public bool Selected { get; set; }

        }

        /// <summary>
        /// MultichoiseAnswer, MultichoiseOptions and MemoAnswer give the shapes of the JSON held in
        /// an answer's value or a question's options, used only for deserializing.
        /// </summary>
        public class MultichoiseAnswer
        {
            public string Answer { get; set; }
        }

        public class MultichoiseOptions
        {
            public List<MultichoiseOptionsChoices> Choices { get; set; }
        }

        public class MultichoiseOptionsChoices
        {
            public Guid key { get; set; }
            public string value { get; set; }
        }

        public class MemoAnswer
        {
            public string Answer { get; set; }
        }

        /// <summary>
        /// Loads the seller list before the first render that needs it, so the seller picker has
        /// data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            uriGetUsers = Configuration["BasePath"] + "api/report/GetSellermans";
            uriGetClients = Configuration["BasePath"] + "api/client";
            
            await base.OnInitializedAsync();

            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
               new()
               {
                  Name = Local["Breadcrumb_VisitScenariosOverview"],
                  Uri = "/analitic/seller/ByScenario",
               },
            });

            await GetSellerUsers();

            StateHasChanged();
        }

        /// <summary>
        /// Sends a GET with the bearer token and reads the JSON body as the list of sellers shown
        /// in the seller picker.
        /// </summary>
        private async Task GetSellerUsers()
        {
            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, Configuration["BasePath"] + "api/report/GetSellermans");
            httpRequestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);
            using var httpResponse = await http.SendAsync(httpRequestMessage);
            SellerUsers = await httpResponse.Content.ReadFromJsonAsync<List<User>>();
        }

        /// <summary>
        /// Each picker handler just stores the new value and re-renders; validation waits until
        /// PrepareResult.
        /// </summary>
        private void onChangeValueFrom(Syncfusion.Blazor.Calendars.ChangedEventArgs<DateTime?> args)
        {
            DateValueFrom = args.Value;
            StateHasChanged();
        }

        private void onChangeValueTo(Syncfusion.Blazor.Calendars.ChangedEventArgs<DateTime?> args)
        {
            DateValueTo = args.Value;
            StateHasChanged();
        }

        private void onChangeSelectedUser(ChangeEventArgs<Guid, User> args)
        {
            SelectedUser = args.Value;
            StateHasChanged();
        }

        private void onChangeSelectedClient(ChangeEventArgs<Guid?, Client> args)
        {
            SelectedClient = args.Value;
            StateHasChanged();
        }

        /// <summary>
        /// Each failed check sets ErrorMessage and returns before the loader is shown or any
        /// request is made.
        /// </summary>
        private async Task PrepareResult()
        {
            if (DateValueFrom is null)
            {
                ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
                return;
            }

            if (DateValueTo is null)
            {
                ErrorMessage = Local["VALIDATION_DATETIME_NONULL"];
                return;
            }
            
            if (DateValueFrom > DateValueTo)
            {
                ErrorMessage = Local["VALIDATION_DATETIME_GREATER"];
                return;
            }

            // Limits the range to 14 days; for example From on the 1st with To on the 15th passes,
            // since the 15th minus 14 days is the 1st and not later, while To on the 16th fails.
            if (DateValueTo.Value.AddDays(-14) > DateValueFrom.Value)
            {
                ErrorMessage = Local["VALIDATION_DATETIME_OUTOFRANGE"];
                return;
            }

            if (SelectedUser == Guid.Empty)
            {
                ErrorMessage = Local["VALIDATION_FIELD_GENERIC_NONULL"];
                return;
            }

            // A missing client becomes Guid.Empty, so the request URL always carries four values.
            if (SelectedClient == null)
            {
                SelectedClient = Guid.Empty;
            }

            ErrorMessage = "";

            LoadingData = true;

            Loader.Show();

            // Dates are written as yyyy-MM-dd, so the time of day picked in the calendar does not
            // reach the server.
            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, Configuration["BasePath"] + 
                                                                @"api/ByScenarioVisit(" + DateValueFrom.Value.ToString("yyyy-MM-dd") + "," + DateValueTo.Value.ToString("yyyy-MM-dd") + "," + SelectedUser.ToString() + "," + SelectedClient.ToString() + ")");
            httpRequestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);

            using var httpResponse = await http.SendAsync(httpRequestMessage);
            Result = await httpResponse.Content.ReadFromJsonAsync<List<QuestionnaireAnswer>>();

            Visits = new List<Visit>();

            // Each row is one visit's answers; its seller, day and client are found or created in
            // turn, so several rows for the same seller, day and client name share one node.
            foreach (var visit in Result)
            {
                if (!Visits.Any(ex => ex.UserUid == visit.user_uid))
                {
                    Visits.Add(new Visit()
                    {
                        UserUid = visit.user_uid,
                        UserName = visit.username,
                        Days = new List<VisitDays>(),
                    });
                }
                var CurrentVisitUser = Visits.Where(ex => ex.UserUid == visit.user_uid).FirstOrDefault();
                if (CurrentVisitUser != null)
                {
                    // Drops the time of day so that all visits on one date fall into the same day
                    // entry.
                    DateTime datetoday = new DateTime(visit.date.Year, visit.date.Month, visit.date.Day);
                    if (!CurrentVisitUser.Days.Any(ex => ex.Date == datetoday))
                    {
                        CurrentVisitUser.Days.Add(new VisitDays()
                        {
                            Date = datetoday,
                            VisitClients = new List<VisitClient>()
                        });
                    }
                    // The list is re-sorted after each possible insert, which keeps days in date
                    // order whatever order the rows arrive in.
                    CurrentVisitUser.Days = CurrentVisitUser.Days.OrderBy((ex) => ex.Date).ToList();
                    var CurrentDay = CurrentVisitUser.Days.Where(ex => ex.Date == datetoday).FirstOrDefault();
                    // Clients are matched by name within a day, so a second visit to a client of
                    // the same name keeps the first visit's times and location, and its answers
                    // are added to the first visit's groups.
                    if (!CurrentDay.VisitClients.Any(ex => ex.ClientName == visit.client_name))
                    {
                        CurrentDay.VisitClients.Add(new VisitClient()
                        {
                            ClientName = visit.client_name,
                            ClientAddress = visit.client_address,
                            StartVisit = visit.start_visit,
                            EndVisit = visit.end_visit,
                            Latitude = visit.latitude.ToString(),
                            Longitude = visit.longitude.ToString(),
                            ScenarioGroups = new List<VisitClientScenarioGroup>()
                        });
                    }
                    // Re-sorting after each insert keeps the day's clients ordered by visit start.
                    CurrentDay.VisitClients = CurrentDay.VisitClients.OrderBy((ex) => ex.StartVisit).ToList();
                    var CurrentClient = CurrentDay.VisitClients.Where(ex => ex.ClientName == visit.client_name).FirstOrDefault();
                    // Questions are taken in sort order, which sets both the order of groups,
                    // created on first use, and the order of questions within each group.
                    foreach (var q in visit.QuestionnaireAnswerQuestions.OrderBy(ex => ex.QuestionnaireQuestion.sort_order).ToList())
                    {
                        if (!CurrentClient.ScenarioGroups.Any(ex => ex.GroupName == q.QuestionnaireQuestion.group))
                        {
                            CurrentClient.ScenarioGroups.Add(new VisitClientScenarioGroup()
                            {
                                GroupName = q.QuestionnaireQuestion.group,
                                Questions = new List<IVisitClientScenarioQuestion>()
                            });
                        }
                        var CurrentGroup = CurrentClient.ScenarioGroups.Where(ex => ex.GroupName == q.QuestionnaireQuestion.group).FirstOrDefault();
                        // Only MEMO, IMAGES and MULTICHOICE questions produce an entry; a question
                        // of any other type still creates its group but adds nothing to it.
                        if (q.QuestionnaireQuestion.type == "MEMO")
                        {
                            var o = JsonConvert.DeserializeObject<MemoAnswer>(q.value);
                            CurrentGroup.Questions.Add(new AnswerMemo()
                            {
                                Question = q.QuestionnaireQuestion.title,
                                Answer = o.Answer,
                                QuestionType = "MEMO"
                            });
                        }

                        if (q.QuestionnaireQuestion.type == "IMAGES")
                        {
                            // The stored value is a JSON array of image names, and each name's
                            // bytes are requested from the server one at a time, inside the row
                            // loop.
                            var CurrentImages = JsonConvert.DeserializeObject<List<string>>(q.value);

                            var ImagesFiles = new List<byte[]>();

                            foreach (var Image in CurrentImages)
                            {
                                if (!File.Exists($"https://files.example/images/{Image.ToUpper()}.jpg"))
                                {
                                    var responseImage = await http.GetFromJsonAsync<UploadedFile?>($"{Configuration["BasePath"]}api/GetScenarioImage/{Image}", tokenString);
                                    // An image the server returns nothing for is left out of
                                    // Images, while its name stays in Answer.
                                    if (responseImage != null)
                                    {
                                        ImagesFiles.Add(responseImage.FileContents);
                                    }
                                }
                            }

                            CurrentGroup.Questions.Add(new AnswerImage()
                            {
                                Question = q.QuestionnaireQuestion.title,
                                Answer = CurrentImages,
                                Images = ImagesFiles,
                                QuestionType = "IMAGES"
                            });
                        }

                        if (q.QuestionnaireQuestion.type == "MULTICHOICE")
                        {
                            // The options JSON lists every choice, and the answer's Answer field
                            // is itself a JSON array string of the chosen texts, so it is
                            // deserialized a second time.
                            var options = JsonConvert.DeserializeObject<MultichoiseOptions>(q.QuestionnaireQuestion.options);
                            var an = JsonConvert.DeserializeObject<MultichoiseAnswer>(q.value);
                            var MultiSelected = JsonConvert.DeserializeObject<List<string>>(an.Answer);

                            var objans = new List<AnswerMultichoiseAnswer>();

                            // Every offered choice appears in the result, matched to the answers
                            // by exact text; for example choices Yes and No with the answer
                            // ["Yes"] give Yes selected and No not selected.
                            foreach (var Option in options.Choices)
                            {
                                objans.Add(new AnswerMultichoiseAnswer() { Question = Option.value, Selected = MultiSelected.Any(ex => ex == Option.value) });
                            }

                            CurrentGroup.Questions.Add(new AnswerMultichoise()
                            {
                                Question = q.QuestionnaireQuestion.title,
                                Answer = objans,
                                QuestionType = "MULTICHOICE"
                            });
                        }
                    }
                }
            }

            // Clears the loading state only after every row and image has been handled.
            Loader.Hide();

            LoadingData = false;
        }

        /// <summary>
        /// Builds the export URL from the date range and seller only; the client choice is not
        /// sent.
        /// </summary>
        private async Task Export()
        {
            var url = Configuration["BasePath"] + "api/ExportToExcelByScenarioVisitReport/" + DateValueFrom.ToString() + "/" + DateValueTo.ToString() + "/" + SelectedUser.ToString();

            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);

            // ResponseHeadersRead lets the status be checked before the body is read.
            var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            if (response.IsSuccessStatusCode)
            {
                var contentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                // The spreadsheet bytes go to the browser as Base64 because the downloadFile
                // script function takes them as a string together with the content type and file
                // name.
                var documentBase64String = Convert.ToBase64String(await response.Content.ReadAsByteArrayAsync());
                var documentName = Local["ExcelFile_ByScenarioVisit"] + ".xlsx";

                await JSRuntime.InvokeVoidAsync("downloadFile", documentBase64String, contentType, documentName);
            }
            else
            {
                // A failed export only writes the status code to the console and shows nothing on
                // the page.
                Console.WriteLine("Export failed: {0}", response.StatusCode);
            }
        }
    }
}
#pragma warning restore 1591
