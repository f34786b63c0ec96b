/*
 * Partial class of an invoice component marked [Authorize], which takes its document model from
 * the parent and has a localizer and configuration injected.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components.Documents.DocumentTypes
{
    [Authorize]
    public partial class Invoice : ComponentBase
    {
        /// <summary>
        /// Supplied by the parent component through a Blazor parameter attribute.
        /// </summary>
        [Parameter]
        public DocumentModel DocumentData { get; set; }
        /// <summary>
        /// Filled by dependency injection before the component first renders.
        /// </summary>
        [Inject] 
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

    }
}
