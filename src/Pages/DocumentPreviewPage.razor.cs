/*
 * Shows a document preview page for an authorized user, reached either with the transport and
 * dispatch document context or with the document id alone. On initialization it sets the
 * breadcrumb trail back to the transport document list and to the dispatch list of the given
 * transport document, and the provisioning button opens the settings page for the same document.
 */
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/DocumentPreview/{TransportDocumentUid:guid}/{DispatchDocumentUid:guid}/{DocumentId:guid}/{TransportDocumentName}")]
    [Route("/DocumentPreview/{DocumentId:guid}")]
    public partial class DocumentPreviewPage : BaseGridComponent<DocumentModel>
    {
        #region Properties

        [Parameter]
        public Guid DocumentId { get; set; }

        [Parameter]
        public Guid TransportDocumentUid { get; set; }

        [Parameter]
        public Guid DispatchDocumentUid { get; set; }

        [Parameter]
        public String TransportDocumentName { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Base initialization runs first, then the two-level breadcrumb is set. The second entry
        /// uses TransportDocumentName and TransportDocumentUid, which only the longer route fills;
        /// via the short route they keep their defaults.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>() {
                new BreadcrumbPages
                {
                    Name = Local["Breadcrumb_TransportDocuments"],
                    Uri = "/TransportDocuments"
                },
                new BreadcrumbPages
                {
                    Name = TransportDocumentName,
                    Uri = "/DispatchDocumentList/" + TransportDocumentUid.ToString()
                }
            });
        }

        #endregion

        #region Event handlers

        private void OnProvisioningClick(MouseEventArgs args)
        {
            // Passing false, false navigates without a full page reload and adds a history entry.
            this.NavManager.NavigateTo("DocumentProvisioning/" + DocumentId.ToString(), false, false);
        }

        #endregion
    }
}
