/*
 * Backs a Blazor form page for creating a structured content header (news or banner) under a given
 * content type. On start it sets a breadcrumb trail chosen by Type and builds the client and sales
 * endpoint URLs from the BasePath setting. One model instance collects the form fields and the
 * data from the image and file upload callbacks. ValidFormSubmitted then stamps that model with
 * the type and a new Uid, posts it, and returns to the header list on success. The query builder
 * callbacks rebuild a 20-row query whenever its rules are created or changed.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.QueryBuilder;
using Syncfusion.Blazor.RichTextEditor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages.CMS
{
    public partial class AddStructuredContentHeader : BaseComponent
    {
        /// <summary>
        /// Copied into the model at submit and embedded in every breadcrumb and navigation URL.
        /// </summary>
        [Parameter]
        public Guid TypeUid { get; set; }

        /// <summary>
        /// Chooses the breadcrumb set: 0 gives the news trail, 1 the banner trail, and any other
        /// value sets no breadcrumb.
        /// </summary>
        [Parameter]
        public int Type { get; set; }

        /// <summary>
        /// Used as a breadcrumb label and appended unencoded as the last URL segment.
        /// </summary>
        [Parameter]
        public string Name { get; set; } 


      
        /// <summary>
        /// Dereferenced by CreatedQuery and UpdateRule, so it must be assigned before either runs
        /// or they throw NullReferenceException.
        /// </summary>
        private SfQueryBuilder<ClientForBannerModel>? QueryBuilder;
        public string ClientUrl { get; set; }
        public string ListUrl { get; set; }

        private bool VisibleLinkAdd { get; set; } = false;
        [Inject]
        NavigationManager? NavigationManager { get; set; }

        /// <summary>
        /// Rebuilt from the query builder's current rules, always capped to 20 records.
        /// </summary>
        public Query ClientDataQuery { get; set; }

        /// <summary>
        /// GetDataManagerQuery turns the builder's rules into a data query, and Take(20) limits it
        /// to the first 20 rows. StateHasChanged re-renders so anything bound to ClientDataQuery
        /// picks up the new query.
        /// </summary>
        private void CreatedQuery()
        {
            this.ClientDataQuery = QueryBuilder.GetDataManagerQuery(null).Take(20);
            this.StateHasChanged();
        }
        /// <summary>
        /// Same logic as CreatedQuery, so a change to the row cap has to be made in both.
        /// </summary>
        private void UpdateRule()
        {
            this.ClientDataQuery = QueryBuilder.GetDataManagerQuery(null).Take(20);
            this.StateHasChanged();
        }
       
        [Inject]
        AuthenticationStateProvider? AuthenticationStateProvider { get; set; }

        [Inject]
        IAccessTokenProvider? TokenProvider { get; set; }

        [Inject]
        HttpClient? Http { get; set; }

        [Inject]
        IStringLocalizer<Admin>? Local { get; set; }

        [Inject]
        IConfiguration? Configuration { get; set; }



        /// <summary>
        /// Shared by the form, both upload callbacks, submit and image removal. From holds local
        /// time at component creation, not at submit.
        /// </summary>
        NewStructureContentNewsModel newStructureContentNewsModel = new NewStructureContentNewsModel()
        {
            Active = true,
            From = DateTime.Now
        };

        string? DropValue { get; set; } = "Expand";

        ToolbarType Tooltype = ToolbarType.MultiRow;
        /// <summary>
        /// Toolbar items appear in list order, and each Separator entry splits them into groups.
        /// </summary>
        List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
        {
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Bold
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Italic
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Underline
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.StrikeThrough
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.FontName
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.FontSize
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.FontColor
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.BackgroundColor
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.LowerCase
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.UpperCase
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Separator
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Formats
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Alignments
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.OrderedList
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.UnorderedList
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Outdent
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Indent
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Separator
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.CreateLink
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Image
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.CreateTable
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Separator
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.ClearFormat
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Print
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Separator
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Undo
            },
            new ToolbarItemModel()
            {
                Command = ToolbarCommand.Redo
            },
    };



        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Both branches build a three-level trail: type list, header list, new-header page.
            // For example, TypeUid g, Type 1 and Name "Promo" give the middle link
            // "/CMS/Headers/g/1/Promo".
            if (this.Type == 0)
            {
                this.BreadcrumbService.SetBreadcrumbPath
                    (new List<BreadcrumbPages>
    {
                new BreadcrumbPages { Name = Local["Breadcrumb_News"], Uri = "/CMS/Types/" + this.Type.ToString() },
                new BreadcrumbPages { Name = Name, Uri = "/CMS/Headers/" + this.TypeUid.ToString() + "/" + this.Type.ToString() + "/" + this.Name },
                new BreadcrumbPages { Name = Local["Breadcrumb_News_New"], Uri = "/CMS/Header/New/" + this.TypeUid.ToString() + "/" + this.Type.ToString() + "/" + this.Name }
    });
            }

            else if (this.Type == 1)
            {
                this.BreadcrumbService.SetBreadcrumbPath
                    (new List<BreadcrumbPages>
    {
                new BreadcrumbPages { Name = Local["Breadcrumb_Baners"], Uri = "/CMS/Types/" + this.Type.ToString() },
                new BreadcrumbPages { Name = Name, Uri = "/CMS/Headers/" + this.TypeUid.ToString() + "/" + this.Type.ToString() + "/" + this.Name },
                new BreadcrumbPages { Name = Local["Breadcrumb_Baners_New"], Uri = "/CMS/Header/New/" + this.TypeUid.ToString() + "/" + this.Type.ToString() + "/" + this.Name }
    });
            }

            // BasePath is concatenated with no separator, so it must end with "/" for these URLs
            // to be well formed.
            this.ClientUrl = this.Configuration["BasePath"] + "api/GetClientsForBannerFilter";
            this.ListUrl = this.Configuration["BasePath"] + "api/GetSalesList";
        }


        /// <summary>
        /// Posts the model and navigates away only on a success status. On a failure status it
        /// returns and the form stays open.
        /// </summary>
        public async Task ValidFormSubmitted(EditContext editContext)
        {
          
            SpinnerVisible = true;

            try
            {
                        var Stringurl = this.Configuration["BasePath"] + "api/PostStructuredContentHeader/";

                        newStructureContentNewsModel.TypeUid = TypeUid;
                        // A fresh Uid is generated on each attempt, so resubmitting after a
                        // failure posts a different Uid than the first try.
                        newStructureContentNewsModel.Uid = Guid.NewGuid();

                        // Navigation below happens only when the service reports success;
                        // otherwise the entry stays on the form. An exception skips navigation,
                        // but the finally block still hides the spinner.
                        var response = await this.Http.PostAsJsonAsync(Stringurl, newStructureContentNewsModel, tokenString);
                        if (!response.IsSuccessStatusCode)
                        {
                            Console.WriteLine("save failed: " + (int)response.StatusCode);
                            return;
                        }

                // Goes to the same header list URL that the breadcrumb's middle entry uses.
                NavigationManager.NavigateTo("/CMS/Headers/" + newStructureContentNewsModel.TypeUid.ToString() + "/" + this.Type.ToString() + "/" + this.Name);

            }
            finally
            {
                // Runs on success, on the early return and on an exception, so the spinner never
                // stays visible.
                this.SpinnerVisible = false;
            }
        }

        /// <summary>
        /// RawFile's string form is expected to be a data URL. Splitting on ";base64," into at most
        /// two parts and taking index 1 keeps only the payload, so
        /// "data:image/png;base64,&lt;payload&gt;" yields "&lt;payload&gt;". Without the marker,
        /// the array has one element and indexing throws.
        /// </summary>
        private void uploadStart(Syncfusion.Blazor.Inputs.UploadingEventArgs args)
        {

            var FileToTake = args.FileData.RawFile.ToString().Split(new string[] { ";base64," }, 2, StringSplitOptions.RemoveEmptyEntries)[1];
            // The bytes are base64-decoded; ToArray then copies them out of the stream into the
            // model.
            var stream = new MemoryStream(Convert.FromBase64String(FileToTake));


            newStructureContentNewsModel.Image = stream.ToArray();
            // The MIME type is kept alongside the bytes so the image can be served with the right
            // type later.
            newStructureContentNewsModel.ImageType = args.FileData.Type;
            Console.WriteLine("saved image");   
        }
        private void uploadStartPDF(Syncfusion.Blazor.Inputs.UploadingEventArgs args)
        {
           
            // Unlike the image, the raw file value is stored as is, with no data-URL stripping or
            // base64 decoding.
            newStructureContentNewsModel.File = args.FileData.RawFile;
            newStructureContentNewsModel.FileName = args.FileData.Name;
            newStructureContentNewsModel.FileType = args.FileData.Type;

            Console.WriteLine("saved File");
        }


        /// <summary>
        /// Sends a PUT with a null body to an endpoint whose path embeds the model's current Uid.
        /// </summary>
        public async Task RemoveImage()
        {
            var Stringurl = Configuration["BasePath"] + "api/RemoveStructureContentImage(" + newStructureContentNewsModel.Uid.ToString() + ")";
            // The response status is not checked. The local image is cleared and the view
            // refreshed in every case where the call completes.
            await Http.PutAsJsonAsync(Stringurl, (AutorModel?)null, tokenString);
            newStructureContentNewsModel.Image = null;
            StateHasChanged();

        }

    }
}
