/*
 * Takes a list of questionnaire answers as a parameter, writes it to the console as JSON when
 * initialized, and renders only a heading.
 */
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using B2BAdmin50.Localization;
using System.Threading.Tasks;
using Syncfusion.Blazor.RichTextEditor;
using System;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;
using System.Collections.Generic;

using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using B2BAdmin50.Shared;
using Microsoft.Extensions.Configuration;

using Microsoft.AspNetCore.Authorization;
using B2BAdmin.Models;

namespace B2BAdmin50.Components.Reports.Seller
{
    [Authorize]
    public class SellerVisit : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Set by the parent. It is read only once, during initialization, so later changes are not
        /// logged.
        /// </summary>
        [Parameter]
        public List<QuestionnaireAnswerQuestion> Data { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Serialized with Newtonsoft.Json. A null Data is written as the text null.
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(Data));
        }

        public async Task GetData()
        {

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>SellerVisit</h3>");
        }
    }
}
