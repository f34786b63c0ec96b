/*
 * Authorized page at /testuploadpage that renders a heading and an ExcelDataUploader. The upload
 * and delete endpoint URLs it passes to the uploader are built from the configured BasePath during
 * initialization.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using B2BAdmin50.Components;
using B2BAdmin.ViewModels;
using System.Net.Http;
using Blazored.LocalStorage;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/testuploadpage")]
    public class TestUploadPage : ComponentBase
    {
        private string uploadUri;
        private string deleteUri;

        /// <summary>
        /// The uploader receives both URIs as component parameters, so it gets whatever values the
        /// fields hold at render time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h5>upload test</h5>\n\n\n");
            builder.OpenComponent<ExcelDataUploader>(1);
            builder.AddAttribute(2, "UploadUri", uploadUri);
            builder.AddAttribute(3, "DeleteUri", deleteUri);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            uploadUri = Configuration["BasePath"] + "api/UploadData";
            deleteUri = Configuration["BasePath"] + "api/DeleteData";
            await base.OnInitializedAsync();
        }

        [Inject] HttpClient Http { get; set; }
        [Inject] ILocalStorageService localStore { get; set; }
        [Inject] CreateDiscountWizardModel WizardModel { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

    }
}
