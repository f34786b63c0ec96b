/*
 * Shows a notification bell with a count badge and a dropdown listing the current notifications,
 * each linking to its own page. GetNotifications fetches the list from the API into Notifications
 * and stores its size in notificationsCount; it runs on initialization and again whenever
 * parameters are set, so on first load it runs twice. ReadAll asks the API to mark everything read
 * and, on a true reply, sets Notifications to null, which switches the dropdown to its empty
 * message. Rendering reads Notifications for the badge, header and list, and notificationsCount
 * for the read-all label.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Shared;

[Authorize]
public class Notify : BaseComponent
{
    /// <summary>
    /// Null before the first fetch returns and after a successful ReadAll; the markup treats null
    /// and empty differently.
    /// </summary>
    private List<NotificationModel> Notifications;
    /// <summary>
    /// Written only by GetNotifications, so after ReadAll it keeps the last fetched count until the
    /// next fetch.
    /// </summary>
    private int notificationsCount;

    [Inject] IAccessTokenProvider TokenProvider { get; set; }
    [Inject] HttpClient Http { get; set; }
    [Inject] IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "a");
        __builder.AddAttribute(1, "class", "dropdown-toggle nav-link nav-link-label");
        __builder.AddAttribute(2, "href", "#");
        __builder.AddAttribute(3, "role", "button");
        __builder.AddAttribute(4, "data-toggle", "dropdown");
        __builder.AddAttribute(5, "aria-expanded", "false");
        __builder.AddMarkupContent(6, "<i class=\"ficon bx bx-bell bx-tada bx-flip-horizontal\"></i>");
        // The badge appears only for a non-empty list: three notifications show 3, while null or
        // empty shows no badge.
        if (Notifications != null && Notifications.Count > 0)
        {
            __builder.OpenElement(7, "span");
            __builder.AddAttribute(8, "class", "badge badge-pill badge-danger badge-up");
            __builder.AddContent(9, Notifications.Count);
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\n");

        __builder.OpenElement(11, "ul");
        __builder.AddAttribute(12, "class", "dropdown-menu dropdown-menu-media dropdown-menu-right");

        __builder.OpenElement(13, "li");
        __builder.AddAttribute(14, "class", "dropdown-menu-header");
        __builder.OpenElement(15, "div");
        __builder.AddAttribute(16, "class", "dropdown-header px-1 py-75 d-flex justify-content-between");
        __builder.OpenElement(17, "span");
        __builder.AddAttribute(18, "class", "notification-title");
        // While the list is null the header shows 0.
        __builder.AddContent(19, Notifications != null ? Notifications.Count : 0);
        __builder.AddContent(20, " ");
        __builder.AddContent(21, Local["NOTIFY_NewNotifications"].Value);
        __builder.CloseElement();
        __builder.AddMarkupContent(22, "\n                ");
        __builder.OpenElement(23, "span");
        __builder.AddAttribute(24, "class", "text-bold-400 cursor-pointer");
        __builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReadAll));
        // The click handler stays attached even when the label is left out, so the span is present
        // in every state.
        if (notificationsCount > 0)
        {
            __builder.AddContent(26, Local["NOTIFY_ReadAll"].Value);
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(27, "\n    ");

        __builder.OpenElement(28, "li");
        __builder.AddAttribute(29, "class", "scrollable-container media-list ps");
        // A non-null empty list renders no rows and no message; the no-notifications text appears
        // only while the list is null.
        if (Notifications != null)
        {
            foreach (var notification in Notifications)
            {
                __builder.OpenElement(30, "div");
                __builder.AddAttribute(31, "class", "d-flex justify-content-between read-notification cursor-pointer");
                __builder.OpenElement(32, "div");
                __builder.AddAttribute(33, "class", "media d-flex align-items-center");
                __builder.OpenComponent<NavLink>(34);
                __builder.AddAttribute(35, "class", "nav-link");
                // Relative link built from the notification's Uid, resolved against the base URI:
                // a Uid of x gives Notification/x.
                __builder.AddAttribute(36, "href", "Notification/" + notification.Uid.ToString());
                __builder.AddAttribute(37, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddMarkupContent(38, "<div class=\"media-left pr-0\"></div>\n                            ");
                    link.OpenElement(39, "div");
                    link.AddAttribute(40, "class", "media-body");
                    link.OpenElement(41, "h6");
                    link.AddAttribute(42, "class", "media-heading");
                    // Subject and Message are used as localizer keys rather than being displayed
                    // directly.
                    link.AddContent(43, Local[notification.Subject].Value);
                    link.CloseElement();
                    link.AddMarkupContent(44, "\n                                ");
                    link.OpenElement(45, "small");
                    link.AddAttribute(46, "class", "notification-text");
                    link.AddContent(47, Local[notification.Message].Value);
                    link.CloseElement();
                    link.CloseElement();
                }));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        else
        {
            __builder.OpenElement(48, "div");
            __builder.AddAttribute(49, "style", " padding: 20px; text-align: center;");
            __builder.AddContent(50, Local["NOTIFY_GENERAL_No_new_notifications"].Value);
            __builder.CloseElement();
        }
        // Static scrollbar rail and thumb elements with zero offsets and sizes, written as raw
        // markup.
        __builder.AddMarkupContent(51, "<div class=\"ps__rail-x\" style=\"left: 0px; bottom: 0px;\"><div class=\"ps__thumb-x\" tabindex=\"0\" style=\"left: 0px; width: 0px;\"></div></div>");
        __builder.AddMarkupContent(52, "<div class=\"ps__rail-y\" style=\"top: 0px; right: 0px;\"><div class=\"ps__thumb-y\" tabindex=\"0\" style=\"top: 0px; height: 0px;\"></div></div>");
        __builder.CloseElement();
        __builder.AddMarkupContent(53, "\n    ");

        __builder.OpenElement(54, "li");
        __builder.AddAttribute(55, "class", "dropdown-menu-footer");
        __builder.OpenElement(56, "a");
        __builder.AddAttribute(57, "class", "dropdown-item p-50 text-primary justify-content-center");
        __builder.AddAttribute(58, "href", "javascript:void(0)");
        __builder.AddContent(59, Local["NOTIFY_GENERAL_No_new_notifications"].Value);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The base class's initialization finishes before the fetch starts.
        await base.OnInitializedAsync();
        await GetNotifications();
    }

    private async Task ReadAll(MouseEventArgs e)
    {
       // GET with no cancellation; the JSON body must be a boolean, and only true clears the list.
       var responsa = await Http.GetFromJsonAsync<bool>(Configuration["BasePath"] + "api/Notification/ReadAll", default(CancellationToken));

        if (responsa)
        {
 // Setting the list to null rather than emptying it hides the badge and makes the dropdown show
 // its no-notifications message.
 Notifications = null;
        StateHasChanged();
        }

        
    }

    private async Task GetNotifications()
    {
        // tokenString is passed along with the request URI; Count is read immediately after, so
        // the call needs a JSON array back.
        Notifications = await Http.GetFromJsonAsync<List<NotificationModel>>(Configuration["BasePath"] + "api/Notification/GetAll", tokenString);
        notificationsCount = Notifications.Count;
        // Re-renders immediately so the badge and list reflect the new data, even partway through
        // the lifecycle.
        StateHasChanged();
    }


    protected override async Task OnParametersSetAsync()
    {
        // Runs after OnInitializedAsync on first load and again on every parameter update,
        // refetching the whole list each time.
        await GetNotifications();
    }
}
