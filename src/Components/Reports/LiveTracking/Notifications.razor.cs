/*
 * Shows a scrollable list of notifications fetched as JSON from the report endpoint under
 * BasePath, optionally limited to one user. OnInitializedAsync awaits the base component's
 * initialization before Get loads the list, and nothing is rendered until the list arrives.
 * SetUserUid changes the filter and re-renders without fetching again, while Get can be called
 * again to reload the data. Each shown item gets a bell icon, the message and its creation time,
 * and a highlighted style when it is recent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Web;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.JSInterop;

namespace B2BAdmin50.Components.Reports.LiveTracking
{
    [Authorize]
    public class Notifications : BaseComponent
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        public List<NotificationModel> Data { get; set; }

        /// <summary>
        /// Null means notifications for every user are shown.
        /// </summary>
        public Guid? SelectedUserUid { get; set; }

        /// <summary>
        /// Only the filter changes and a re-render is requested. Data is kept as it is and is not
        /// reloaded.
        /// </summary>
        public void SetUserUid(Guid? UserId)
        {
            SelectedUserUid = UserId;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Data stays null until Get completes, so the component renders empty output until
            // then.
            if (Data == null)
            {
                return;
            }

            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "notification-container list-group list-group-flush");
            builder.AddAttribute(2, "style", " height: 60vh; overflow:auto ");

            // Elements opened in the loop reuse sequence numbers 3 to 24 on every pass. Blazor
            // therefore matches list items by position when the filter or the data changes.
            foreach (NotificationModel c in Data)
            {
                // Entries with a null or empty message are skipped entirely.
                if (string.IsNullOrEmpty(c.Message))
                {
                    continue;
                }
                // When a user is selected, entries whose UserUid differs from the selection are
                // skipped.
                if (SelectedUserUid.HasValue && SelectedUserUid != c.UserUid)
                {
                    continue;
                }

                // The comparison uses the local clock. At 10:30, an item created at 10:16 counts
                // as recent and gets the warning colour and the tada animation, while one from
                // 10:14 does not.
                bool isRecent = c.CreateDate >= DateTime.Now.AddMinutes(-15);

                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", "list-group-item list-group-item-action border-0 d-flex align-items-center justify-content-start px-1");

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "list-left d-flex");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "list-icon mr-1");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "avatar m-0 p-25 " + (isRecent ? "bg-rgba-warning" : "bg-rgba-primary"));
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "avatar-content");
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", "bx bx-bell font-medium-5 " + (isRecent ? "bx-tada text-warning" : "text-primary"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(15, "\n");

                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "list-content");
                builder.OpenElement(18, "span");
                builder.AddAttribute(19, "class", "list-title");
                builder.AddContent(20, c.Message);
                builder.CloseElement();
                builder.AddMarkupContent(21, "\n");
                builder.OpenElement(22, "small");
                builder.AddAttribute(23, "class", "text-muted d-block");
                // Shows the time as hours:minutes, then a slash, then day.month.year followed by a
                // trailing dot.
                builder.AddContent(24, c.CreateDate.ToString("HH:mm / dd.MM.yyyy."));
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Awaited first so the base component's initialization finishes before the request is
            // made.
            await base.OnInitializedAsync();
            await Get();
        }

        public async Task Get()
        {
            Data = await http.GetFromJsonAsync<List<NotificationModel>>(Configuration["BasePath"] + "api/report/GetLiveNotifications",tokenString);
            // Requests a re-render so a reload started from outside the lifecycle also shows the
            // new list.
            StateHasChanged();
        }
    }
}
