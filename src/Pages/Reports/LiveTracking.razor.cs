/*
 * Shows a live-tracking page. It has a strip of user cards (initials, name, sales and visit
 * badges), a map panel and a notifications panel, and it refreshes them once a minute. On
 * initialization the component sets the breadcrumb, loads the user list over HTTP and then starts
 * a timer. Each tick reloads the users and asks the map and notifications panels to refresh.
 * Clicking a card toggles the selected user, which is passed to the map only when GPS coordinates
 * exist and to the notifications panel every time. Dispose stops and releases the timer.
 */
using B2BAdmin;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Reports.LiveTracking;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;

namespace B2BAdmin50.Pages.Reports
{
    [Authorize]
    [Route("/analytic/live")]
    public class LiveTracking : BaseComponent, IDisposable
    {
        /// <summary>
        /// Created in StasrtTimer with a 60000 ms interval, so it ticks once a minute; stopped and
        /// disposed in Dispose.
        /// </summary>
        private System.Timers.Timer aTimer;
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Null until Show finishes its first request; while null, BuildRenderTree skips the filter
        /// box and the card strip entirely.
        /// </summary>
        public List<SellermanReportList> Users { get; set; }
        /// <summary>
        /// Null means no user is selected; SelectUser toggles between a Uid and null.
        /// </summary>
        public Guid? SelectedUserUid { get; set; }

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree, so it is null until the first render
        /// has run.
        /// </summary>
        SfToast ToastObj;
        /// <summary>
        /// Starts as an empty string, which matches every user; kept in sync with the text box
        /// through ValueChanged.
        /// </summary>
        public string FilterComercialName { get; set; } = "";

        /// <summary>
        /// Like ToastObj, Notifications and Map are assigned only by reference captures during
        /// rendering.
        /// </summary>
        Notifications Notifications;
        Map Map;

        /// <summary>
        /// Emitted as raw markup at the end of the render tree; it keeps the card strip on one
        /// horizontally scrolling row and styles the two badge types.
        /// </summary>
        private const string PageStyle = "<style>\n    .commercial-list\n    {\n        flex-wrap: nowrap !important;\n        overflow-x: auto;\n        overflow-y: hidden;\n    }\n\n    .seller-info{\n        position: absolute;\n        top: 3px;\n        right: 3px;\n\n    }\n\n    .seller-sales{\n        background-color: var(--red);\n        padding: 3px;\n        font-size: 10px;\n        color: white;\n        border-radius: 10px;\n        margin-bottom: 3px;\n        display: flex;\n        align-items: center;\n        width: fit-content;\n    }\n\n    .seller-visits{\n        background-color: var(--warning);\n        padding: 3px;\n        font-size: 10px;\n        color: white;\n        border-radius: 10px;\n        display: flex;\n        align-items: center;\n        width: fit-content;\n    }\n</style>";

        /// <summary>
        /// Sequence numbers are fixed per source position, not per item, so the loop reuses 16 to
        /// 47 for every card and Blazor diffs each iteration against the same positions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToast>(0);
            builder.AddAttribute(1, "ID", "toast_default");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<ToastPosition>(3);
                toastBuilder.AddAttribute(4, "X", "Right");
                toastBuilder.AddAttribute(5, "Y", "Bottom");
                toastBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(6, value => ToastObj = (SfToast)value);
            builder.CloseComponent();

            if (Users != null)
            {
                // The search box appears only when there are more than five users; with five or
                // fewer it is not rendered and all users are listed.
                if (Users.Count > 5)
                {
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "live-tracking filter-search mb-1");
                    builder.OpenComponent<SfTextBox>(9);
                    builder.AddAttribute(10, "Placeholder", "Pretazi komercijaliste");
                    builder.AddAttribute(11, "Value", FilterComercialName);
                    builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => FilterComercialName = value));
                    builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => FilterComercialName));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "row mx-0 commercial-list");

                // Case-insensitive substring match sorted by name, e.g. filter "mar" keeps "Marko
                // Horvat" and "Ana Mar" but drops "Ivan Kos".
                var filteredUsers = Users
                    .Where(ex => ex.Name.ToLower().Contains(FilterComercialName.ToLower()) || FilterComercialName == "")
                    .OrderBy(ex => ex.Name);

                foreach (var user in filteredUsers)
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "col-12 col-sm-6 col-md-4 col-lg-3 col-xl-3 col-xxl-2");
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "card text-center mt-0 mb-1");
                    builder.AddAttribute(20, "style", SelectedUserUid == user.Uid ? "box-shadow: 0 0 10px 2px var(--primary);" : "");
                    // The lambda captures the foreach variable, which is a fresh variable per
                    // iteration, so each card passes its own Uid.
                    builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectUser(user.Uid)));
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "card-content");
                    builder.OpenElement(24, "div");
                    builder.AddAttribute(25, "class", "card-body py-1");

                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "avatar bg-primary mr-1");
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", "avatar-content");
                    // Builds initials from each space-separated word, e.g. "Ana Marija Kovac"
                    // gives "AMK"; RemoveEmptyEntries already drops the empty words from repeated
                    // spaces.
                    builder.AddContent(30, string.Concat(user.Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Where(x => x.Length >= 1)
                        .Select(x => char.ToUpper(x[0]))));
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "text-muted line-ellipsis");
                    builder.AddContent(33, user.Name);
                    builder.CloseElement();

                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "seller-info");
                    // The sales badge is shown only for a nonzero total, rounded to a whole number
                    // with group separators, e.g. 12345.6 becomes "12,346" under an English
                    // culture.
                    if (user.TotalSales != 0)
                    {
                        builder.OpenElement(36, "div");
                        builder.AddAttribute(37, "class", "seller-sales");
                        builder.AddMarkupContent(38, "<i class=\"bx bx-money\" style=\"margin-right: 3px;\"></i> ");
                        builder.AddContent(39, Math.Round(user.TotalSales, 0).ToString("#,0"));
                        builder.AddContent(40, " ");
                        builder.AddContent(41, user.CurrencyIso);
                        builder.CloseElement();
                    }
                    // The visits badge appears when either count is nonzero and reads done over
                    // planned, e.g. "3 / 5".
                    if (user.TotalVisitsPlan != 0 || user.TotalVisitsDone != 0)
                    {
                        builder.OpenElement(42, "div");
                        builder.AddAttribute(43, "class", "seller-visits");
                        builder.AddMarkupContent(44, "<i class=\"bx bxs-map-pin\" style=\"margin-right: 3px;\"></i> ");
                        builder.AddContent(45, user.TotalVisitsDone);
                        builder.AddContent(46, " / ");
                        builder.AddContent(47, user.TotalVisitsPlan);
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // The lower card splits into a wider map column and a narrower notifications column
            // beside it.
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "row mt-2");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-12");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "card mb-0");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "card-header");
            builder.OpenElement(56, "h4");
            builder.AddAttribute(57, "class", "card-title");
            builder.AddContent(58, (string)Local["LiveTracking"]);
            builder.CloseElement();
            builder.OpenElement(59, "p");
            builder.AddAttribute(60, "class", "card-text");
            builder.AddContent(61, (string)Local[""]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "card-content");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "card-body card-dashboard p-0");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "row");

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "col-12 col-md-7 col-lg-8 col-xl-9");
            builder.OpenComponent<Map>(70);
            builder.AddComponentReferenceCapture(71, value => Map = (Map)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-12 col-md-5 col-lg-4 col-xl-3 pl-md-0");
            builder.OpenComponent<Notifications>(74);
            builder.AddComponentReferenceCapture(75, value => Notifications = (Notifications)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(76, PageStyle);
        }

        /// <summary>
        /// The order matters: users are loaded before the timer starts, so the first automatic
        /// refresh comes about a minute after the initial data arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
                new BreadcrumbPages()
                {
                    Name = Local["LiveTracking"],
                    Uri = "/analytic/live"
                },
            });

            await Show();

            StasrtTimer();
        }

        private async Task Show()
        {
            // Replaces the whole Users list on every call, so the selection survives a reload only
            // through SelectedUserUid, not through object identity.
            Users = await Http.GetFromJsonAsync<List<SellermanReportList>>(Configuration["BasePath"] + "api/report/GetSellermansWithAddtional(true,true)", tokenString);

            StateHasChanged();
        }

        /// <summary>
        /// Clicking the selected card again clears the selection and sends null to the map.
        /// Selecting another user moves the map only when that user has coordinates. Notifications
        /// receives the resulting selection in every case.
        /// </summary>
        private async Task SelectUser(Guid Uid)
        {
            if (SelectedUserUid != Uid)
                SelectedUserUid = Uid;
            else
            {
                Console.WriteLine("SelectedUserUid = null");
                SelectedUserUid = null;
                await Map.SetUserUid(SelectedUserUid);
            }

            if (SelectedUserUid != null)
            {
                var user = Users.Where(ex => ex.Uid == SelectedUserUid).FirstOrDefault();
                if (user != null)
                {
                    // A zero in either coordinate counts as missing, just like null, so a position
                    // on the equator or prime meridian would also trigger the warning.
                    if (user.last_latitude == 0 || user.last_longitude == 0 || user.last_latitude == null || user.last_longitude == null)
                    {
                        ToastObj.Title = Local["NOTIFY_GeneralTitle"];
                        ToastObj.Content = "Za komercijalistu " + user.Name + " ne postoje podaci o GPS lokaciji.";
                        ToastObj.CssClass = "e-toast-warning";
                        ToastObj.Icon = "bx bx-x";
                        ToastObj.Timeout = 2500;
                        // The warning closes after 2500 ms; in this branch the map is not called,
                        // so it keeps whatever it showed before.
                        await ToastObj.ShowAsync();
                    }
                    else
                        await Map.SetUserUid(SelectedUserUid);
                }

            }

            // Runs after both branches above, so notifications follow the selection even when the
            // map was not updated.
            Notifications.SetUserUid(SelectedUserUid);

            StateHasChanged();
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already completed task.
        /// </summary>
        public async Task StasrtTimer()
        {
            aTimer = new System.Timers.Timer(60000);
            aTimer.Elapsed += new ElapsedEventHandler(TimerOnElapsed);
            aTimer.Start();
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread rather than the render thread. Show
        /// is started without being awaited, so RenderUsers and Get run immediately instead of
        /// after the new Users list arrives.
        /// </summary>
        private void TimerOnElapsed(Object sender, ElapsedEventArgs e)
        {
            Console.WriteLine("timer");
            Show();

            Map.RenderUsers();
            Notifications.Get();
        }

        /// <summary>
        /// The null-conditional calls cover a component that is disposed before the timer was ever
        /// created.
        /// </summary>
        public void Dispose()
        {
            aTimer?.Stop();
            aTimer?.Dispose();
        }
    }
}
