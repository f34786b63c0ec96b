/*
 * Serves the users settings page by rendering a single ClientUsersGrid with ClientId set to
 * Guid.Empty, and adds no markup of its own.
 */
using System;
using B2BAdmin50.Components.Clients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Pages.Config
{
    [Authorize]
    [Route("/Settings/Users")]
    public class Users : ComponentBase
    {
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Fixed sequence numbers 0 and 1 keep the frame identity stable across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ClientUsersGrid>(0);
            builder.AddAttribute(1, "ClientId", Guid.Empty);
            builder.CloseComponent();
        }
    }
}
