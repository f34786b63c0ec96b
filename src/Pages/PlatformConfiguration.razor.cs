/*
 * Serves an authorized-only page at /PlatformConfiguration whose whole output is one
 * ApplicationSelector component, built by hand in BuildRenderTree with no parameters or markup.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Pages
{
    [Authorize()]
    [Route("/PlatformConfiguration")]
    public class PlatformConfiguration : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence number 0 only has to be unique and stable within this render tree,
            // which holds this single frame.
            builder.OpenComponent<B2BAdmin50.Components.ApplicationSelector>(0);
            builder.CloseComponent();
        }
    }

}
