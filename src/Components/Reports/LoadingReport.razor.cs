/*
 * Shows or hides a loading image card on demand. A parent holding a reference to the component
 * calls Show or Hide, which set ShowLoader and request a re-render. BuildRenderTree emits the
 * markup only while the flag is true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;




using B2BAdmin.Models;
using B2BAdmin50.Localization;

using B2BAdmin.ViewModels;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Buttons;


namespace B2BAdmin50.Components.Reports
{
    [Authorize]
    public class LoadingReport: ComponentBase
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Setting this directly, instead of through Show or Hide, requests no re-render.
        /// </summary>
        public bool ShowLoader { get; set; }
        public void Show()
        {
            // StateHasChanged is needed because calling a method on a component does not by itself
            // re-render it.
            ShowLoader = true;
            StateHasChanged();
        }
        public void Hide()
        {
            ShowLoader = false;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When the flag is false nothing is rendered at all, so the component takes up no
            // space.
            if (ShowLoader)
            {
                builder.AddMarkupContent(0,
                    "<div class=\"row\"><div class=\"col-lg-7 col-md-8 col-sm-12 mx-auto\">" +
                    "<div class=\"card text-center mt-2\"><div class=\"card-content\"><div class=\"card-body py-1\">" +
                    "<img class=\"full-width\" src=\"/images/image_processing20190904-16718-1vcx7rn.gif\">" +
                    "</div></div></div></div></div>");
            }
        }
    }
}
