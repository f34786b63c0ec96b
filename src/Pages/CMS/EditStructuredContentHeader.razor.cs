/*
 * Edits one structured-content header. OnInitializedAsync loads the record for ContentUid from the
 * service at BasePath into newStructureContentNewsModel, BuildRenderTree draws a form bound field
 * by field to that model, and ValidFormSubmitted posts the whole model back and then returns to
 * the header list. The uploader handlers fill the image and attachment fields of the same model
 * instance, so those edits wait there until submit like every other field. Image removal goes to
 * the server at once through RemoveImage. Route parameters Type, TypeUid, Name and Title only
 * shape breadcrumbs and navigation links. Spinner state, the token argument, request headers and
 * breadcrumbs come from the base class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using System.Net.Http.Json;
using Syncfusion.Blazor.Data;
using System.Linq.Expressions;
using Syncfusion.Blazor.QueryBuilder;
using B2BAdmin50.Models;
using System.Web;

namespace B2BAdmin50.Pages.CMS
{
    /// <summary>
    /// The route needs all five segments. Non-GUID values in the first two segments or a
    /// non-integer Type do not match, so the page is not reached. Name and Title are taken as plain
    /// text and are written back into the breadcrumb and Back links, so they must be single
    /// segments without a slash.
    /// </summary>
    [Authorize]
    [Route("/CMS/Header/Edit/{TypeUid:guid}/{ContentUid:guid}/{Type:int}/{Name}/{Title}")]
    public class EditStructuredContentHeader:BaseComponent
    {

        #region [Injects etc]

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Parameter]
        public Guid ContentUid { get; set; }

        [Parameter]
        public Guid TypeUid { get; set; }

        [Parameter]
        public int Type { get; set; }

        [Parameter]
        public string Name { get; set; }

        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// Holds the full GET address built in OnInitializedAsync, BasePath followed by the
        /// OData-style key call with ContentUid.
        /// </summary>
        string uriGetContentHeader { get; set; }

        #endregion

        #region[Client Name autocomplete]
        /// <summary>
        /// Assigned only after the record has loaded in OnInitializedAsync.
        /// </summary>
        public string ClientUrl { get; set; }
        /// <summary>
        /// Used as the data source address of the combo box in the dialog. It stays null until
        /// OnInitializedAsync has finished, including the first render that runs while the GET is
        /// awaited.
        /// </summary>
        public string ListUrl { get; set; }
        #endregion

        #region [Create Content]


        /// <summary>
        /// Starts as an empty instance so the form can render before the GET completes.
        /// OnInitializedAsync then replaces it, and the EditForm, bindings and handlers all read
        /// and write this one object.
        /// </summary>
        private NewStructureContentNewsModel newStructureContentNewsModel { get; set; } = new NewStructureContentNewsModel();

        //text editor
        private ToolbarType Tooltype = ToolbarType.Expand;
        private string DropValue { get; set; } = "Expand";
        /// <summary>
        /// One list instance is handed to both rich text editors, so a change here changes both
        /// toolbars. Separator entries split the buttons into text styling, paragraph layout,
        /// inserts, view modes and undo/redo groups.
        /// </summary>
        List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
        {
            new ToolbarItemModel() { Command = ToolbarCommand.Bold },
            new ToolbarItemModel() { Command = ToolbarCommand.Italic },
            new ToolbarItemModel() { Command = ToolbarCommand.Underline },
            new ToolbarItemModel() { Command = ToolbarCommand.StrikeThrough },
            new ToolbarItemModel() { Command = ToolbarCommand.FontName },
            new ToolbarItemModel() { Command = ToolbarCommand.FontSize },
            new ToolbarItemModel() { Command = ToolbarCommand.FontColor },
            new ToolbarItemModel() { Command = ToolbarCommand.BackgroundColor },
            new ToolbarItemModel() { Command = ToolbarCommand.LowerCase },
            new ToolbarItemModel() { Command = ToolbarCommand.UpperCase },
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },

            new ToolbarItemModel() { Command = ToolbarCommand.Formats },
            new ToolbarItemModel() { Command = ToolbarCommand.Alignments },
            new ToolbarItemModel() { Command = ToolbarCommand.OrderedList },
            new ToolbarItemModel() { Command = ToolbarCommand.UnorderedList },
            new ToolbarItemModel() { Command = ToolbarCommand.Outdent },
            new ToolbarItemModel() { Command = ToolbarCommand.Indent },
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },

            new ToolbarItemModel() { Command = ToolbarCommand.CreateLink },
            new ToolbarItemModel() { Command = ToolbarCommand.Image },
            new ToolbarItemModel() { Command = ToolbarCommand.CreateTable },
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },

            new ToolbarItemModel() { Command = ToolbarCommand.SourceCode },
            new ToolbarItemModel() { Command = ToolbarCommand.FullScreen },
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },

            new ToolbarItemModel() { Command = ToolbarCommand.Undo },
            new ToolbarItemModel() { Command = ToolbarCommand.Redo },
        };
        #endregion

        /// <summary>
        /// Runs only through the EditForm's OnValidSubmit, so the DataAnnotationsValidator rules on
        /// the model have already passed. The whole model is sent, including image bytes and
        /// attachment data set by the uploader handlers.
        /// </summary>
        public async Task ValidFormSubmitted(EditContext editContext)
        {
            // The spinner is raised before the awaited request, so it shows for the whole round
            // trip.
            SpinnerVisible = true;
            try
            {
                string url = Configuration["BasePath"];
                string uri = $"api/PostStructuredContentHeader/";
                // Navigation follows a completed request only when the service reports success.
                // An error status or a thrown exception, such as a network failure, keeps the user
                // on the page, and the finally block hides the spinner in every case.
                var response = await Http.PostAsJsonAsync(url + uri, newStructureContentNewsModel, tokenString);
                if (!response.IsSuccessStatusCode)
                {
                    return;
                }

                // The list address uses the TypeUid carried in the loaded model, not the route
                // parameter, next to the route's Type and Name. The Back button builds the same
                // kind of path from the route values.
                NavigationManager.NavigateTo($"/CMS/Headers/{newStructureContentNewsModel.TypeUid.ToString()}/{Type}/{Name}");
            }
            finally
            {
                SpinnerVisible = false;
            }
        }

        #region [File upload]
        /// <summary>
        /// Keeps the chosen image in the model instead of sending it on its own; it reaches the
        /// server only with the form submit.
        /// </summary>
        private void uploadStart(UploadingEventArgs args)
        {
            // The raw file text is expected as a data URI such as "data:image/png;base64,AAAA".
            string[] arr = new string[] { ";base64," };

            // Split with a count of 2 cuts at the first ";base64," only. For
            // "data:image/png;base64,AAAA" it gives ["data:image/png", "AAAA"], and index 1 is the
            // payload. Text without the marker yields a single element, and the index then throws.
            // Text that is not valid base64 makes FromBase64String throw.
            var stream = new MemoryStream(Convert.FromBase64String(args.FileData.RawFile.ToString().Split(arr, 2, StringSplitOptions.RemoveEmptyEntries)[1]));

            newStructureContentNewsModel.Image = stream.ToArray();
            // This value is later put between "data:" and ";base64," to build the preview source
            // in BuildRenderTree.
            newStructureContentNewsModel.ImageType = args.FileData.Type;

            Console.WriteLine("saved image");
        }

        /// <summary>
        /// Unlike uploadStart, the raw file data is stored as given, with no base64 decoding. Its
        /// type and name go along for the server.
        /// </summary>
        private void uploadStartPDF(UploadingEventArgs args)
        {
            newStructureContentNewsModel.File = args.FileData.RawFile;
            newStructureContentNewsModel.FileType = args.FileData.Type;
            newStructureContentNewsModel.FileName = args.FileData.Name;

            Console.WriteLine("saved image");
        }
        #endregion

        private void ImageUploadSuccess(Syncfusion.Blazor.RichTextEditor.ImageSuccessEventArgs args)
        {
            System.Console.WriteLine(args.Response.Headers.ToString());
        }


        public void ViewContent()
        {

        }

        #region [Client select]
        private bool VisibleLinkAdd { get; set; } = false;

        /// <summary>
        /// Base initialisation runs first so base-class state is ready before the spinner and
        /// breadcrumbs are used.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            SpinnerVisible = true;

            try
            {
                string url = Configuration["BasePath"];
                // The content key goes in parentheses in the OData key style, e.g.
                // "api/GetStructureContentHeader(3f2a…)".
                string uri = $"api/GetStructureContentHeader({ContentUid})";
                uriGetContentHeader = url + uri;

                // The returned record replaces the placeholder model wholesale. If the request
                // throws, the finally block still hides the spinner, the exception leaves this
                // method, and the two URL properties below stay unset.
                newStructureContentNewsModel = await Http.GetFromJsonAsync<NewStructureContentNewsModel>(uriGetContentHeader, tokenString);

                // Only Type 0 and Type 1 get a breadcrumb, and they differ only in the localized
                // label and link of the first crumb. Any other Type leaves the breadcrumb
                // unchanged.
                if(Type == 0)
                {
                    // The three crumbs are the type list, the header list for this type, and this
                    // edit page itself. Their paths repeat the route values, e.g. TypeUid T, Type
                    // 0, Name "News" gives "/CMS/Headers/T/0/News" for the second crumb.
                    BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
                {
                    new BreadcrumbPages() {
                        Name = Local["Breadcrumb_News"],
                        Uri = "/CMS/Types/" + Type
                    },
                    new BreadcrumbPages() {
                        Name = Name ,
                        Uri = $"/CMS/Headers/{TypeUid}/{Type}/{Name}"
                        },
                    new BreadcrumbPages() {
                        Name = Title ,
                        Uri = $"/CMS/Header/Edit/{TypeUid}/{ContentUid}/{Type}/{Name}/{Title}"
                        },
                });
                }
                else if (Type == 1)
                {
                    BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
                {
                    new BreadcrumbPages() {
                        Name = Local["Breadcrumb_Baners"],
                        Uri = "/CMS/Types/" + Type
                    },
                    new BreadcrumbPages() {
                        Name = Name ,
                        Uri = $"/CMS/Headers/{TypeUid}/{Type}/{Name}"
                        },
                    new BreadcrumbPages() {
                        Name = Title ,
                        Uri = $"/CMS/Header/Edit/{TypeUid}/{ContentUid}/{Type}/{Name}/{Title}"
                        },
                });
                }
            }
            finally
            {
                SpinnerVisible = false;
            }

            // These run after the try/finally, so they are reached only when the load succeeded.
            ClientUrl = Configuration["BasePath"] + $"api/GetClientsForBannerFilter";
            ListUrl = Configuration["BasePath"] + $"api/GetSalesList";

        }

        /// <summary>
        /// Asks the server to drop the stored image for the record's Uid through a PUT with a null
        /// body, then clears the local copy. The response status is not checked, so the preview
        /// goes away even if the server refused.
        /// </summary>
        public async Task RemoveImage()
        {
            string url = Configuration["BasePath"];
            string uri = $"api/RemoveStructureContentImage({newStructureContentNewsModel.Uid.ToString()})";
            await Http.PutAsJsonAsync(url + uri, (AutorModel)null, tokenString);

            // With Image null, the preview and delete button block in BuildRenderTree is skipped
            // on the next render.
            newStructureContentNewsModel.Image = null;

            StateHasChanged();
        }
        #endregion

        SfQueryBuilder<B2BAdmin.ViewModels.ClientForBannerModel> QueryBuilder;
        public int TypeId;

        public Query ClientDataQuery { get; set; }


        private void CreatedQuery()
        {
            ClientDataQuery = QueryBuilder.GetDataManagerQuery().Take(20);
            StateHasChanged();
        }

        private void UpdateRule()
        {
            ClientDataQuery = QueryBuilder.GetDataManagerQuery().Take(20);
            StateHasChanged();
        }

        #region [Layout]
        /// <summary>
        /// The tree is built by hand. Each sequence number is a fixed literal tied to its place in
        /// the code so the renderer's diff can match frames between renders. They must stay
        /// constant, not computed, and a new element needs its own unused number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The modal dialog's Visible value is two-way bound to VisibleLinkAdd: the dialog
            // reads it on render and writes it back through VisibleChanged, for example when its
            // close icon is used.
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "300px");
            builder.AddAttribute(2, "ShowCloseIcon", true);
            builder.AddAttribute(3, "AllowPrerender", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "Visible", VisibleLinkAdd);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => VisibleLinkAdd = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(8);
                dialog.AddAttribute(9, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(10, Local["AddStructuredContentHeader_List"].Value);
                }));
                dialog.AddAttribute(11, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(12, "label");
                    content.AddContent(13, Local["AddStructuredContentHeader_List"].Value);
                    content.CloseElement();
                    content.AddMarkupContent(14, " ");
                    // The combo box uses string values and SalesListModel items, showing each
                    // item's Name and keeping its Uid as the selected value.
                    content.OpenComponent<SfComboBox<string, SalesListModel>>(15);
                    content.AddAttribute(16, "Placeholder", Local["AddStructuredContentHeader_List"].Value);
                    content.AddAttribute(17, "ChildContent", (RenderFragment)(comboBox =>
                    {
                        // Items are fetched from ListUrl through the OData v4 adaptor, with
                        // HeaderData sent as request headers on each call.
                        comboBox.OpenComponent<SfDataManager>(18);
                        comboBox.AddAttribute(19, "Headers", HeaderData);
                        comboBox.AddAttribute(20, "Url", ListUrl);
                        comboBox.AddAttribute(21, "Adaptor", Adaptors.ODataV4Adaptor);
                        comboBox.AddAttribute(22, "CrossDomain", true);
                        comboBox.CloseComponent();
                        comboBox.OpenComponent<ComboBoxFieldSettings>(24);
                        comboBox.AddAttribute(25, "Text", "Name");
                        comboBox.AddAttribute(26, "Value", "Uid");
                        comboBox.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "card");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "card-content");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "card-body");
            builder.OpenElement(34, "form");
            builder.AddAttribute(35, "class", "form form-horizontal");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "form-body");

            // OnValidSubmit fires only when validation succeeds. An invalid submit shows the
            // ValidationMessage entries instead and does not call ValidFormSubmitted.
            builder.OpenComponent<EditForm>(38);
            builder.AddAttribute(39, "Model", newStructureContentNewsModel);
            builder.AddAttribute(40, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidFormSubmitted));
            // The EditContext argument given to ChildContent is not used. Each field binds
            // directly to newStructureContentNewsModel and names its property in
            // ValidationMessage.For.
            builder.AddAttribute(41, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(42);
                form.CloseComponent();

                form.OpenElement(44, "div");
                form.AddAttribute(45, "class", "row");

                // Name
                form.OpenElement(46, "div");
                form.AddAttribute(47, "class", "col-md-4");
                form.OpenElement(48, "label");
                form.AddContent(49, Local["EditStructuredContentHeader_Name"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(51, "div");
                form.AddAttribute(52, "class", "col-md-8 form-group");
                form.OpenElement(53, "input");
                form.AddAttribute(54, "type", "text");
                form.AddAttribute(55, "class", "form-control required");
                form.AddAttribute(56, "placeholder", Local["EditStructuredContentHeader_Name"].Value);
                // Together with the binder below, the text box shows the model value and writes it
                // back on the change event, which comes when the field is committed, not on each
                // keystroke.
                form.AddAttribute(57, "value", BindConverter.FormatValue(newStructureContentNewsModel.Name));
                form.AddAttribute(58, "onchange", EventCallback.Factory.CreateBinder(this, value => newStructureContentNewsModel.Name = value, newStructureContentNewsModel.Name));
                // Tells the renderer that the browser itself updates "value", so later diffs
                // compare against what the user typed.
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenComponent<ValidationMessage<string>>(60);
                form.AddAttribute(61, "For", (Expression<Func<string>>)(() => newStructureContentNewsModel.Name));
                form.CloseComponent();
                form.CloseElement();

                // Image
                form.OpenElement(63, "div");
                form.AddAttribute(64, "class", "col-md-4");
                form.OpenElement(65, "label");
                form.AddContent(66, Local["EditStructuredContentHeader_Image"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(68, "div");
                form.AddAttribute(69, "class", "col-md-8 form-group");
                form.OpenComponent<SfUploader>(70);
                form.AddAttribute(71, "ChildContent", (RenderFragment)(uploader =>
                {
                    uploader.OpenComponent<UploaderEvents>(72);
                    // Picking a file starts an upload, and that start event is where uploadStart
                    // copies the data into the model.
                    uploader.AddAttribute(73, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, uploadStart));
                    uploader.CloseComponent();
                    uploader.OpenComponent<UploaderAsyncSettings>(75);
                    uploader.AddAttribute(76, "SaveUrl", "api/SampleData/Save");
                    uploader.AddAttribute(77, "RemoveUrl", "api/SampleData/Remove");
                    uploader.CloseComponent();
                }));
                form.CloseComponent();
                // The preview is rebuilt from the stored bytes on every render. A PNG, for
                // example, gives "data:image/png;base64," plus the encoded bytes when ImageType is
                // "image/png".
                if (newStructureContentNewsModel.Image != null)
                {
                    string imageData = Convert.ToBase64String(newStructureContentNewsModel.Image);
                    string imageSource = "data:" + newStructureContentNewsModel.ImageType + ";base64," + imageData;
                    form.OpenElement(78, "div");
                    form.AddAttribute(79, "class", "image");
                    form.OpenElement(80, "img");
                    form.AddAttribute(81, "src", imageSource);
                    form.AddAttribute(82, "width", "300");
                    form.CloseElement();
                    form.OpenElement(83, "button");
                    form.AddAttribute(84, "type", "button");
                    form.AddAttribute(85, "class", "btn btn-outline-danger");
                    // The delete button is type "button" so it does not submit the form. Its
                    // handler is RemoveImage.
                    form.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveImage));
                    form.AddMarkupContent(87, "<i class=\"bx bx-trash\"></i> ");
                    form.AddContent(88, Local["BTN_DELETEIMAGE"].Value);
                    form.CloseElement();
                    form.CloseElement();
                }
                form.CloseElement();

                // Description
                form.OpenElement(90, "div");
                form.AddAttribute(91, "class", "col-md-4");
                form.OpenElement(92, "label");
                form.AddContent(93, Local["EditStructuredContentHeader_Description"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(95, "div");
                form.AddAttribute(96, "class", "col-md-8 form-group");
                form.OpenElement(97, "div");
                form.AddAttribute(98, "class", "control-section test-b");
                form.OpenComponent<SfRichTextEditor>(99);
                form.AddAttribute(100, "Height", "450px");
                // With sanitising on, script markup entered through the source-code view is removed
                // before it reaches Description.
                form.AddAttribute(101, "EnableHtmlSanitizer", true);
                // Value, ValueChanged and ValueExpression together bind the editor to Description.
                // ValueExpression names the property so the editor can report changes to the
                // surrounding EditForm.
                form.AddAttribute(102, "Value", newStructureContentNewsModel.Description);
                form.AddAttribute(103, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newStructureContentNewsModel.Description = value));
                form.AddAttribute(104, "ValueExpression", (Expression<Func<string>>)(() => newStructureContentNewsModel.Description));
                form.AddAttribute(105, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<RichTextEditorImageSettings>(106);
                    // Images inserted in the editor are inlined as base64 inside the HTML, so they
                    // still show after reload and for other viewers.
                    editor.AddAttribute(107, "SaveFormat", Syncfusion.Blazor.RichTextEditor.SaveFormat.Base64);
                    editor.CloseComponent();
                    editor.OpenComponent<RichTextEditorToolbarSettings>(109);
                    // Both editors share Tooltype and the Tools list, so they always show the same
                    // toolbar.
                    editor.AddAttribute(110, "Type", Tooltype);
                    editor.AddAttribute(111, "Items", Tools);
                    editor.CloseComponent();
                }));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(113);
                form.AddAttribute(114, "For", (Expression<Func<string>>)(() => newStructureContentNewsModel.Description));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // Duration from
                form.OpenElement(116, "div");
                form.AddAttribute(117, "class", "col-md-4");
                form.OpenElement(118, "label");
                form.AddContent(119, Local["EditStructuredContentHeader_DurationFrom"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(121, "div");
                form.AddAttribute(122, "class", "col-md-8 form-group");
                form.OpenComponent<SfDatePicker<DateTime>>(123);
                form.AddAttribute(124, "Placeholder", Local["EditStructuredContentHeader_DateTime"].Value);
                // From is a non-nullable DateTime, so this picker cannot hold an empty value. An
                // unset date arrives as DateTime's default.
                form.AddAttribute(125, "Value", newStructureContentNewsModel.From);
                form.AddAttribute(126, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => newStructureContentNewsModel.From = value));
                form.AddAttribute(127, "ValueExpression", (Expression<Func<DateTime>>)(() => newStructureContentNewsModel.From));
                form.CloseComponent();
                form.CloseElement();

                // Duration to
                form.OpenElement(129, "div");
                form.AddAttribute(130, "class", "col-md-4");
                form.OpenElement(131, "label");
                form.AddContent(132, Local["EditStructuredContentHeader_DurationTo"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(134, "div");
                form.AddAttribute(135, "class", "col-md-8 form-group");
                // To is nullable, so the picker may be cleared and the model then holds null.
                form.OpenComponent<SfDatePicker<DateTime?>>(136);
                form.AddAttribute(137, "Placeholder", Local["EditStructuredContentHeader_DateTime"].Value);
                form.AddAttribute(138, "Value", newStructureContentNewsModel.To);
                form.AddAttribute(139, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => newStructureContentNewsModel.To = value));
                form.AddAttribute(140, "ValueExpression", (Expression<Func<DateTime?>>)(() => newStructureContentNewsModel.To));
                form.CloseComponent();
                form.CloseElement();

                // Content
                form.OpenElement(142, "div");
                form.AddAttribute(143, "class", "col-md-4");
                form.OpenElement(144, "label");
                form.AddContent(145, Local["EditStructuredContentHeader_Content"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(147, "div");
                form.AddAttribute(148, "class", "col-md-8 form-group test-v");
                form.OpenComponent<SfRichTextEditor>(149);
                form.AddAttribute(150, "Height", "550px");
                // As with Description, script markup is removed from Content.
                form.AddAttribute(151, "EnableHtmlSanitizer", true);
                form.AddAttribute(152, "Value", newStructureContentNewsModel.Content);
                form.AddAttribute(153, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newStructureContentNewsModel.Content = value));
                form.AddAttribute(154, "ValueExpression", (Expression<Func<string>>)(() => newStructureContentNewsModel.Content));
                form.AddAttribute(155, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<RichTextEditorImageSettings>(156);
                    // Same base64 image setting as the Description editor.
                    editor.AddAttribute(157, "SaveFormat", Syncfusion.Blazor.RichTextEditor.SaveFormat.Base64);
                    editor.CloseComponent();
                    editor.OpenComponent<RichTextEditorToolbarSettings>(159);
                    editor.AddAttribute(160, "Type", Tooltype);
                    editor.AddAttribute(161, "Items", Tools);
                    editor.CloseComponent();
                }));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(163);
                form.AddAttribute(164, "For", (Expression<Func<string>>)(() => newStructureContentNewsModel.Content));
                form.CloseComponent();
                form.CloseElement();

                // Link / attachment
                form.OpenElement(166, "div");
                form.AddAttribute(167, "class", "col-md-4");
                form.OpenElement(168, "label");
                form.AddContent(169, Local["AddStructuredContentHeader_Link"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(171, "div");
                form.AddAttribute(172, "class", "col-md-8 form-group");
                form.OpenComponent<SfUploader>(173);
                form.AddAttribute(174, "ChildContent", (RenderFragment)(uploader =>
                {
                    uploader.OpenComponent<UploaderEvents>(175);
                    // Picking an attachment starts an upload, and that start event is where
                    // uploadStartPDF copies the raw data into the model.
                    uploader.AddAttribute(176, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, uploadStartPDF));
                    uploader.CloseComponent();
                    uploader.OpenComponent<UploaderAsyncSettings>(178);
                    uploader.AddAttribute(179, "SaveUrl", "api/SampleData/Save");
                    uploader.AddAttribute(180, "RemoveUrl", "api/SampleData/Remove");
                    uploader.CloseComponent();
                }));
                form.CloseComponent();
                // CustomLink sits in the same column as the attachment uploader and binds on
                // change, like Name.
                form.OpenElement(182, "input");
                form.AddAttribute(183, "type", "text");
                form.AddAttribute(184, "class", "form-control");
                form.AddAttribute(185, "placeholder", "CustomLink");
                form.AddAttribute(186, "value", BindConverter.FormatValue(newStructureContentNewsModel.CustomLink));
                form.AddAttribute(187, "onchange", EventCallback.Factory.CreateBinder(this, value => newStructureContentNewsModel.CustomLink = value, newStructureContentNewsModel.CustomLink));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenComponent<ValidationMessage<string>>(189);
                form.AddAttribute(190, "For", (Expression<Func<string>>)(() => newStructureContentNewsModel.CustomLink));
                form.CloseComponent();
                form.CloseElement();

                // Active
                form.OpenElement(192, "div");
                form.AddAttribute(193, "class", "col-md-4");
                form.OpenElement(194, "label");
                form.AddContent(195, Local["EditStructuredContentHeader_Active"].Value);
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(197, "div");
                form.AddAttribute(198, "class", "col-md-8 form-group");
                form.OpenElement(199, "div");
                form.AddAttribute(200, "class", "custom-control custom-switch custom-control-inline mt-50");
                form.OpenElement(201, "input");
                form.AddAttribute(202, "type", "checkbox");
                form.AddAttribute(203, "class", "custom-control-input");
                // The id pairs this checkbox with the empty label written below. Clicking that
                // label toggles the input, and the custom-switch classes draw the label as the
                // switch.
                form.AddAttribute(204, "id", "customSwitch3");
                form.AddAttribute(205, "checked", BindConverter.FormatValue(newStructureContentNewsModel.Active));
                form.AddAttribute(206, "onchange", EventCallback.Factory.CreateBinder(this, value => newStructureContentNewsModel.Active = value, newStructureContentNewsModel.Active));
                // The browser changes "checked" itself, so the renderer is told that attribute is
                // updated from outside.
                form.SetUpdatesAttributeName("checked");
                form.CloseElement();
                form.AddMarkupContent(207, "<label class=\"custom-control-label mr-1\" for=\"customSwitch3\"></label>");
                form.CloseElement();
                form.CloseElement();

                form.CloseElement();

                // Buttons
                form.OpenElement(209, "div");
                form.AddAttribute(210, "style", "float: right");
                form.AddAttribute(211, "class", "mb-2");
                form.OpenElement(212, "a");
                form.AddAttribute(213, "class", "btn btn-light");
                // The Back link is built from the route's TypeUid, Type and Name, e.g.
                // "/CMS/Headers/T/0/News". It is a plain link, so unsaved edits are not sent.
                form.AddAttribute(214, "href", "/CMS/Headers/" + TypeUid.ToString() + "/" + Type.ToString() + "/" + Name);
                form.AddAttribute(215, "data-i18n");
                form.AddContent(216, Local["BTN_BACK"].Value);
                form.CloseElement();
                form.AddMarkupContent(217, " ");
                // This submit input triggers the EditForm, which validates and then calls
                // ValidFormSubmitted.
                form.OpenElement(218, "input");
                form.AddAttribute(219, "type", "submit");
                form.AddAttribute(220, "class", "btn btn-lg btn-success");
                form.AddAttribute(221, "value", Local["BTN_SAVE"].Value);
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The added style hides the per-file status text in the uploader file lists on this
            // page.
            builder.AddMarkupContent(223, "<style>\n    .e-upload .e-upload-files .e-upload-file-list .e-file-container .e-file-status {\n        display: none\n    }\n</style>");
        }
        #endregion
    }
}
