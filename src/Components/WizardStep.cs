/*
 * Defines one page of a wizard. On initialization the step registers itself with the cascaded
 * parent Wizard, and it renders its child content only while the parent reports it as the active
 * step. The wrapping div gets a 1-based id, so the step at index 0 in the parent's list gets
 * "step-1".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class WizardStep : ComponentBase
    {

        
        [CascadingParameter] protected internal Wizard Parent { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string? Name { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Requires a cascaded Wizard; Parent is used without a null check.
        /// </summary>
        protected override void OnInitialized() => Parent.AddStep(this);
        
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (Parent.ActiveStep == this)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "id", "step-" + (Parent.StepsIndex(this) + 1));
                __builder.AddContent(2, ChildContent);
                __builder.CloseElement();
            }
        }
    }
}
