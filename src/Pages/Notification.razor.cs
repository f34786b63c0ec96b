/*
 * Routes a notification URL with a GUID id to NotificationDetails, passing the id through as its
 * NotificationUid parameter. The page renders nothing of its own.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Notification/{NotificationUid:guid}")]
    public class Notification : ComponentBase
    {
        /// <summary>
        /// Filled from the {NotificationUid:guid} route segment; the constraint keeps non-GUID
        /// paths from matching this page.
        /// </summary>
        [Parameter] public Guid NotificationUid { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NotificationDetails>(0);
            builder.AddAttribute(1, "NotificationUid", NotificationUid);
            builder.CloseComponent();
        }
    }
}
