/*
 * Hosts the DocumentEdit component for the document whose Guid comes from the route, next to a
 * save button. DocumentId is passed to the child as a nullable Guid. The child instance is
 * captured so that the button can call its Save method. The layout puts a wide card for the editor
 * beside a narrow action column.
 */
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace B2BAdmin50.Pages
{
    /// <summary>
    /// The guid constraint means the route matches only when the last segment parses as a Guid.
    /// </summary>
    [Authorize]
    [Route("/DocumentEdit/{DocumentId:guid}")]
    public class DocumentEditPage : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Bound from the route segment, so it always holds a parsed Guid while this page is shown.
        /// </summary>
        [Parameter]
        public Guid DocumentId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "invoice-view-wrapper");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-xl-9 col-md-8 col-12");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card invoice-print-area");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body pb-0 mx-25");
            builder.OpenComponent<Components.DocumentEdit>(12);
            // The route guarantees a value, so the child always receives a non-null id from this
            // page.
            builder.AddAttribute(13, "DocumentId", (Guid?)DocumentId);
            // EditComponent is set once the child renders, and OnSaveClick depends on it.
            builder.AddComponentReferenceCapture(14, component => EditComponent = (Components.DocumentEdit)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-xl-3 col-md-4 col-12");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card invoice-action-wrapper shadow-none border");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card-body");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "invoice-action-btn");
            builder.OpenElement(24, "button");
            // The handler returns a Task, so the component renders again after Save completes.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveClick));
            builder.AddAttribute(26, "class", "btn btn-primary btn-block invoice-send-btn");
            builder.AddMarkupContent(27, "<i class=\"bx bx-send\"></i>");
            builder.OpenElement(28, "span");
            builder.AddContent(29, Local["BTN_SAVE"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // These two closes end the row div and the outer section opened at the top.
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        private Components.DocumentEdit EditComponent { get; set; }

        /// <summary>
        /// Saving is handed entirely to the child component. This page adds no validation or
        /// navigation of its own.
        /// </summary>
        private async Task OnSaveClick() 
        {
            await EditComponent.Save();
        }
    }
}
