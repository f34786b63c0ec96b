/*
 * Loads one notification from the API by its uid and renders it as a card with the localized
 * subject and message, followed by an optional sub-view picked from the notification's content.
 * OnParametersSetAsync fetches the model and chooses the sub-view. BuildRenderTree only reads
 * NotificationD and NotificationArea, so until the fetch has set the model it draws nothing but an
 * empty div.
 */
using B2BAdmin.ViewModels;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.RichTextEditor;
using System.Net.Http.Headers;

namespace B2BAdmin50.Components;
[Authorize]
public class NotificationDetails : BaseComponent
{
    [Parameter]
    public Guid NotificationUid { get; set; }

    [Inject]
    private HttpClient Http { get; set; }

    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Sub-view rendered under the message. It stays null when the content matches neither known
    /// component name, and AddContent then renders nothing.
    /// </summary>
    public RenderFragment NotificationArea { get; set; }

    public NotificationModel NotificationD { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This empty div is emitted on every render, so before the fetch finishes it is the whole
        // output.
        builder.AddMarkupContent(0, "<div></div>");
        if (NotificationD != null)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-content");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.OpenElement(7, "h4");
            builder.AddAttribute(8, "class", "card-title");
            // Subject is used as a resource key. When no resource has that key, IStringLocalizer
            // returns the key itself, so the raw subject text is shown.
            builder.AddContent(9, (string)Local[NotificationD.Subject]);
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n                ");
            builder.OpenElement(11, "p");
            builder.AddAttribute(12, "class", "card-text");
            builder.AddContent(13, (string)Local[NotificationD.Message]);
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n                ");
            builder.AddContent(15, NotificationArea);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // The fetch runs on every parameter set (after the base initialization has read the token),
        // so opening another notification on the same page loads that one.
        NotificationArea = null;
        // NotificationArea is already cleared, so a new notification whose content matches no
        // marker does not keep the previous sub-view. The Guid is appended in its default
        // hyphenated form, giving "api/Notification/<uid>".
        NotificationD = await Http.GetFromJsonAsync<NotificationModel>("api/Notification/" + NotificationUid.ToString(), tokenString);

        // Ordinal substring test on the raw content. The first match wins, so content naming both
        // components gets the bulk image result view.
        if (NotificationD.Content.Contains("NotificationBulkImageResult"))
        {
            // The lambda reads NotificationD.Content when it renders, not when it is assigned, and
            // passes the content unchanged to the sub-component.
            NotificationArea = builder =>
            {
                builder.OpenComponent(0, typeof(Components.NotificationType.NotificationBulkImageResult));
                builder.AddAttribute(1, "Content", NotificationD.Content);
                builder.CloseComponent();
            };
        }
        else if (NotificationD.Content.Contains("NotificationBulkSalesListItemResult"))
        {
            // Same pattern as the image branch, but mounts the bulk sales list item result
            // component.
            NotificationArea = builder =>
            {
                builder.OpenComponent(0, typeof(Components.NotificationType.NotificationBulkSalesListItemResult));
                builder.AddAttribute(1, "Content", NotificationD.Content);
                builder.CloseComponent();
            };
        }
    }

}
