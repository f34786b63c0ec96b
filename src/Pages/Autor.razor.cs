/*
 * Shows an authorized admin page that lists records in a paged, sortable and filterable Syncfusion
 * grid. The grid loads them over OData v4 from the URL set during initialization and adds, edits
 * and deletes them through a dialog form. The dialog template stores the row being edited in
 * autorModel. The uploader handler and the image-removal button then act on that same instance, so
 * they only affect the row the dialog last rendered. An uploaded file is decoded from base64 into
 * bytes on the model and shown back as a data URI, both in the dialog and in the grid's image
 * column.
 */
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Clase de seccion de Autor
    /// </summary>
    [Authorize]
    [Route("/Settings/Manufacturers")]
    public class Autor : BaseGridComponent<AutorModel>
    {
        /// <summary>
        /// Parametro tipo de seccion
        /// </summary>
        [Parameter]
        public int idType { get; set; }
        private bool isVisible { get; set; }
        private bool DeleteConfirm { get; set; }
        [Inject]
        private HttpClient Http { get; set; } = default!;
        [Inject]
        private LocalState localState { get; set; } = default!;
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Holds the row currently open in the edit dialog. The dialog template replaces it on
        /// every render, and uploadStart and RemoveImage write to whichever instance it holds at
        /// that moment.
        /// </summary>
        private AutorModel autorModel = new();

        private string uriGetContentHeader { get; set; }

        /// <summary>
        /// Metodo de dibujo de la seccion
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The markup is built by hand, and each sequence number identifies a frame when
            // renders are compared. Keep a number fixed for the same element when editing, or the
            // diff may rebuild or mismatch parts of the tree.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card Autor");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["Breadcrumb_Authors"].Value);
            builder.CloseElement();
            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "card-text");
            builder.AddContent(10, Local[""].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-content");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-body card-dashboard");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "table-response");
            builder.OpenComponent<SfGrid<AutorModel>>(18);
            builder.AddAttribute(19, "ID", "AutorGrid");
            builder.AddAttribute(20, "AllowResizing", true);
            builder.AddAttribute(21, "AllowPaging", true);
            builder.AddAttribute(22, "AllowFiltering", true);
            builder.AddAttribute(23, "AllowSorting", true);
            // These built-in toolbar items start add, edit and delete actions, which the grid then
            // runs through the dialog set below.
            builder.AddAttribute(24, "Toolbar", (object)new List<string>() { "Add", "Edit", "Delete" });
            builder.AddAttribute(25, "Width", "100%");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<AutorModel>>(27);
                // Each finished grid action, such as a save, delete, page or filter, is passed to
                // OnGridSuccess once the grid reports it complete.
                gridBuilder.AddAttribute(28, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<AutorModel>>(this, OnGridSuccess<AutorModel>));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridEditSettings>(30);
                gridBuilder.AddAttribute(31, "AllowAdding", true);
                gridBuilder.AddAttribute(32, "AllowEditing", true);
                gridBuilder.AddAttribute(33, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(34, "AllowDeleting", true);
                // Dialog mode makes the grid render the Template below inside a popup instead of
                // editing cells inline.
                gridBuilder.AddAttribute(35, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                gridBuilder.AddAttribute(36, "Template", (RenderFragment<object>)(context => editBuilder =>
                {
                    // The context is the row object the grid hands to the dialog. Keeping it in
                    // the field lets the upload and remove handlers, which get no row argument,
                    // reach the same record.
                    autorModel = context as AutorModel;
                    editBuilder.OpenElement(37, "div");
                    editBuilder.AddAttribute(38, "class", "row grid-image");

                    editBuilder.OpenElement(39, "div");
                    editBuilder.AddAttribute(40, "class", "col-md-4");
                    editBuilder.OpenElement(41, "label");
                    editBuilder.AddContent(42, Local["Autor_Title"].Value);
                    editBuilder.CloseElement();
                    editBuilder.CloseElement();
                    editBuilder.OpenElement(44, "div");
                    editBuilder.AddAttribute(45, "class", "col-md-8 form-group");
                    editBuilder.OpenElement(46, "input");
                    editBuilder.AddAttribute(47, "type", "text");
                    editBuilder.AddAttribute(48, "class", "form-control required");
                    editBuilder.AddAttribute(49, "placeholder", Local["Autor_Title"].Value);
                    editBuilder.AddAttribute(50, "value", BindConverter.FormatValue(autorModel.Name));
                    // The binder writes the typed text straight into the row object on change. The
                    // grid's save reads that same object, so no copying back is needed.
                    editBuilder.AddAttribute(51, "onchange", EventCallback.Factory.CreateBinder(this, value => autorModel.Name = value, autorModel.Name));
                    // This tells the renderer that the onchange handler updates the value
                    // attribute, which keeps the diff from overwriting what the user typed.
                    editBuilder.SetUpdatesAttributeName("value");
                    editBuilder.CloseElement();
                    editBuilder.OpenComponent<ValidationMessage<string>>(53);
                    // The expression points the validation message at the Name property of the
                    // current row, so errors reported for that field show under this input.
                    editBuilder.AddAttribute(54, "For", (Expression<Func<string>>)(() => autorModel.Name));
                    editBuilder.CloseComponent();
                    editBuilder.CloseElement();

                    editBuilder.OpenElement(56, "div");
                    editBuilder.AddAttribute(57, "class", "col-md-4");
                    editBuilder.OpenElement(58, "label");
                    editBuilder.AddContent(59, Local["Autor_Description"].Value);
                    editBuilder.CloseElement();
                    editBuilder.CloseElement();
                    editBuilder.OpenElement(61, "div");
                    editBuilder.AddAttribute(62, "class", "col-md-8 form-group");
                    editBuilder.OpenElement(63, "input");
                    editBuilder.AddAttribute(64, "type", "text");
                    editBuilder.AddAttribute(65, "class", "form-control required");
                    editBuilder.AddAttribute(66, "placeholder", Local["Autor_Description"].Value);
                    editBuilder.AddAttribute(67, "value", BindConverter.FormatValue(autorModel.Description));
                    editBuilder.AddAttribute(68, "onchange", EventCallback.Factory.CreateBinder(this, value => autorModel.Description = value, autorModel.Description));
                    editBuilder.SetUpdatesAttributeName("value");
                    editBuilder.CloseElement();
                    editBuilder.OpenComponent<ValidationMessage<string>>(70);
                    editBuilder.AddAttribute(71, "For", (Expression<Func<string>>)(() => autorModel.Description));
                    editBuilder.CloseComponent();
                    editBuilder.CloseElement();

                    editBuilder.OpenElement(73, "div");
                    editBuilder.AddAttribute(74, "class", "col-md-4");
                    editBuilder.OpenElement(75, "label");
                    editBuilder.AddContent(76, Local["Autor_Active"].Value);
                    editBuilder.CloseElement();
                    editBuilder.CloseElement();
                    editBuilder.OpenElement(78, "div");
                    editBuilder.AddAttribute(79, "class", "col-md-8 form-group");
                    editBuilder.OpenElement(80, "div");
                    editBuilder.AddAttribute(81, "class", "custom-control custom-switch custom-control-inline mt-50");
                    editBuilder.OpenElement(82, "input");
                    editBuilder.AddAttribute(83, "type", "checkbox");
                    editBuilder.AddAttribute(84, "class", "custom-control-input");
                    editBuilder.AddAttribute(85, "id", "customSwitch3");
                    // The checkbox is bound through its checked attribute rather than value, and
                    // the SetUpdatesAttributeName call below keeps the two in step.
                    editBuilder.AddAttribute(86, "checked", BindConverter.FormatValue(autorModel.isActive));
                    editBuilder.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, value => autorModel.isActive = value, autorModel.isActive));
                    editBuilder.SetUpdatesAttributeName("checked");
                    editBuilder.CloseElement();
                    // The empty label targets the checkbox id, so clicking the styled switch
                    // toggles the hidden input.
                    editBuilder.AddMarkupContent(88, "<label class=\"custom-control-label mr-1\" for=\"customSwitch3\"></label>");
                    editBuilder.CloseElement();
                    editBuilder.CloseElement();

                    editBuilder.OpenElement(90, "div");
                    editBuilder.AddAttribute(91, "class", "col-md-4");
                    editBuilder.OpenElement(92, "label");
                    editBuilder.AddContent(93, Local["Autor_Image"].Value);
                    editBuilder.CloseElement();
                    editBuilder.CloseElement();
                    editBuilder.OpenElement(95, "div");
                    editBuilder.AddAttribute(96, "class", "col-md-8 form-group");
                    // The uploader is used here mainly for its start event. The file content is
                    // read in uploadStart and kept on the model, so the image travels with the
                    // row's own save.
                    editBuilder.OpenComponent<SfUploader>(97);
                    editBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(uploaderBuilder =>
                    {
                        uploaderBuilder.OpenComponent<UploaderEvents>(99);
                        // uploadStart runs when a file upload begins. It fills AutorImage and
                        // ImageType on the row held in autorModel.
                        uploaderBuilder.AddAttribute(100, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, uploadStart));
                        uploaderBuilder.CloseComponent();
                        uploaderBuilder.OpenComponent<UploaderAsyncSettings>(102);
                        uploaderBuilder.AddAttribute(103, "SaveUrl", "api/SampleData/Save");
                        uploaderBuilder.AddAttribute(104, "RemoveUrl", "api/SampleData/Remove");
                        uploaderBuilder.CloseComponent();
                    }));
                    editBuilder.CloseComponent();
                    // The preview and its delete button appear only when the row already has image
                    // bytes. A new row, or one cleared by RemoveImage, shows just the uploader.
                    if (autorModel.AutorImage != null)
                    {
                        string base64 = Convert.ToBase64String(autorModel.AutorImage, 0, autorModel.AutorImage.Length);
                        // Builds a data URI from the stored MIME type and bytes. An ImageType of
                        // image/png gives a URI of the form data:image/png;base64, followed by the
                        // encoded bytes, which the img tag renders without another request.
                        string imageSource = "data:" + autorModel.ImageType + ";base64," + base64;
                        editBuilder.OpenElement(105, "div");
                        editBuilder.AddAttribute(106, "class", "image");
                        editBuilder.OpenElement(107, "img");
                        editBuilder.AddAttribute(108, "src", imageSource);
                        editBuilder.AddAttribute(109, "width", "300");
                        editBuilder.CloseElement();
                        editBuilder.OpenElement(111, "button");
                        editBuilder.AddAttribute(112, "class", "btn btn-outline-danger");
                        // Clicking calls RemoveImage for the row in autorModel.
                        editBuilder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveImage));
                        editBuilder.AddMarkupContent(114, "<i class=\"bx bx-trash\"></i> ");
                        editBuilder.AddContent(115, Local["BTN_DELETEIMAGE"].Value);
                        editBuilder.CloseElement();
                        editBuilder.CloseElement();
                    }
                    editBuilder.OpenComponent<ValidationMessage<byte[]>>(116);
                    editBuilder.AddAttribute(117, "For", (Expression<Func<byte[]>>)(() => autorModel.AutorImage));
                    editBuilder.CloseComponent();
                    editBuilder.CloseElement();

                    editBuilder.CloseElement();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridFilterSettings>(119);
                // The filter menu type, and the page sizes below, come from defaults that this
                // page does not set.
                gridBuilder.AddAttribute(120, "Type", DefaultFilterMenu);
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridPageSettings>(122);
                gridBuilder.AddAttribute(123, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(124, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();
                // The data manager is the grid's only data source. Paging, sorting, filtering and
                // edits are sent as requests to ApiUrl with the headers from HeaderData.
                gridBuilder.OpenComponent<SfDataManager>(126);
                gridBuilder.AddAttribute(127, "Headers", (object)HeaderData);
                gridBuilder.AddAttribute(128, "Url", ApiUrl);
                // The OData v4 adaptor turns grid operations into OData query options and CRUD
                // requests against ApiUrl.
                gridBuilder.AddAttribute(129, "Adaptor", Adaptors.ODataV4Adaptor);
                // The captured reference is stored in dm so code outside the render tree can reach
                // this data manager.
                gridBuilder.AddComponentReferenceCapture(130, value => dm = (SfDataManager)value);
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridColumns>(132);
                gridBuilder.AddAttribute(133, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    // Uid is hidden but marked as the primary key. The grid uses it to tell rows
                    // apart and to build the update and delete requests for the right record.
                    columnBuilder.OpenComponent<GridColumn>(134);
                    columnBuilder.AddAttribute(135, "Width", "180");
                    columnBuilder.AddAttribute(136, "Field", "Uid");
                    columnBuilder.AddAttribute(137, "HeaderText", "Uid");
                    columnBuilder.AddAttribute(138, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(139, "Visible", false);
                    columnBuilder.AddAttribute(140, "ValidationRules", new ValidationRules { Required = true });
                    columnBuilder.AddAttribute(141, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(143);
                    columnBuilder.AddAttribute(144, "HeaderText", Local["Autor_Image"].Value);
                    columnBuilder.AddAttribute(145, "Width", "180");
                    // The image column has no Field, so it is display only. Its template draws the
                    // row's bytes as an image, or nothing when AutorImage is null.
                    columnBuilder.AddAttribute(146, "Template", (RenderFragment<object>)(context => imageBuilder =>
                    {
                        AutorModel autor = context as AutorModel;
                        if (autor.AutorImage != null)
                        {
                            string base64 = Convert.ToBase64String(autor.AutorImage, 0, autor.AutorImage.Length);
                            string imageSource = "data:" + autor.ImageType + ";base64," + base64;
                            imageBuilder.OpenElement(147, "div");
                            imageBuilder.AddAttribute(148, "class", "grid-image");
                            imageBuilder.OpenElement(149, "img");
                            imageBuilder.AddAttribute(150, "class", "imagesrc");
                            imageBuilder.AddAttribute(151, "src", imageSource);
                            imageBuilder.AddAttribute(152, "width", "300");
                            imageBuilder.CloseElement();
                            imageBuilder.CloseElement();
                        }
                    }));
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(154);
                    columnBuilder.AddAttribute(155, "Field", "Name");
                    columnBuilder.AddAttribute(156, "HeaderText", Local["Autor_Name"].Value);
                    columnBuilder.AddAttribute(157, "ValidationRules", new ValidationRules { Required = true });
                    columnBuilder.AddAttribute(158, "Width", "180");
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(160);
                    columnBuilder.AddAttribute(161, "Field", "Description");
                    columnBuilder.AddAttribute(162, "HeaderText", Local["Autor_Description"].Value);
                    columnBuilder.AddAttribute(163, "Width", "180");
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(165);
                    columnBuilder.AddAttribute(166, "Field", "isActive");
                    columnBuilder.AddAttribute(167, "HeaderText", Local["Autor_IsActive"].Value);
                    columnBuilder.AddAttribute(168, "DisplayAsCheckBox", true);
                    columnBuilder.AddAttribute(169, "ValidationRules", new ValidationRules { Required = true });
                    columnBuilder.AddAttribute(170, "EditType", Syncfusion.Blazor.Grids.EditType.BooleanEdit);
                    columnBuilder.AddAttribute(171, "Width", "180");
                    // This replaces the default filter control for isActive with a drop-down of
                    // boolean choices taken from boolFilterValues.
                    columnBuilder.AddAttribute(172, "FilterTemplate", (RenderFragment<object>)(context => filterBuilder =>
                    {
                        PredicateModel<bool> predicate = context as PredicateModel<bool>;
                        filterBuilder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(173);
                        filterBuilder.AddAttribute(174, "DataSource", (object)boolFilterValues);
                        filterBuilder.AddAttribute(175, "Value", predicate.Value);
                        // Writing the chosen value into the predicate is what the grid's filter
                        // reads when the filter is applied.
                        filterBuilder.AddAttribute(176, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { predicate.Value = value; }));
                        filterBuilder.AddAttribute(177, "ValueExpression", (Expression<Func<bool>>)(() => predicate.Value));
                        filterBuilder.AddAttribute(178, "ChildContent", (RenderFragment)(dropDownBuilder =>
                        {
                            dropDownBuilder.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(179);
                            // boolchange is also called on each selection, alongside the
                            // ValueChanged update above.
                            dropDownBuilder.AddAttribute(180, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                            dropDownBuilder.CloseComponent();
                            dropDownBuilder.OpenComponent<DropDownListFieldSettings>(182);
                            // Each BoolFilterValue item supplies its Value property as the bound
                            // bool and its Text property as the visible label.
                            dropDownBuilder.AddAttribute(183, "Value", "Value");
                            dropDownBuilder.AddAttribute(184, "Text", "Text");
                            dropDownBuilder.CloseComponent();
                        }));
                        filterBuilder.CloseComponent();
                    }));
                    columnBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // The captured grid goes into Grid, which the page and its handlers use to reach the
            // grid after it renders.
            builder.AddComponentReferenceCapture(185, value => Grid = (SfGrid<AutorModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // These page-level styles hide the uploader's per-file status, center and size images
            // in the grid and dialog, and limit the width of the element with id
            // Grid_dialogEdit_wrapper.
            builder.AddMarkupContent(187, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n\n    .e-upload .e-upload-files .e-upload-file-list .e-file-container .e-file-status {\n        display: none\n    }\n\n    .grid-image {\n        display: flex;\n        justify-content: center;\n        align-content: center;\n        padding: 10px\n    }\n\n    .grid-image .imagesrc {\n        max-width: 100%\n    }\n\n    #Grid_dialogEdit_wrapper {\n        width: 90%;\n        max-width: 700px\n    }\n</style>");
        }

        /// <summary>
        /// Metodo de inicio de seccion
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            // The base initialization runs first, before this page sets its breadcrumb and data
            // URL.
            await base.OnInitializedAsync();
            // The breadcrumb shows a single entry pointing back to this page's own route.
            BreadcrumbService.SetBreadcrumbPath(
            new List<Models.BreadcrumbPages>()
             {
                new Models.BreadcrumbPages
                {
                    Name = Local["Breadcrumb_Authors"],
                    Uri = "/Settings/Manufacturers",
                },
             }
             );
            // BasePath is joined without a separator. It must end with a slash for the result to
            // read as BasePath followed by api/Autors, which the data manager uses as its Url.
            ApiUrl = Configuration["BasePath"] + "api/Autors";
        }

        /// <summary>
        /// Metodo de actualizacion de vista
        /// </summary>
        public void ViewContent()
        {
            // forceLoad true makes the browser reload the route, so the page and grid are rebuilt
            // from scratch and the data is fetched again.
            NavigationManager.NavigateTo("/Settings/Manufacturers", true);
        }
        private void uploadStart(UploadingEventArgs args)
        {
            // The raw file arrives as a data-URL string. Splitting on the base64 marker into at
            // most two pieces leaves the MIME header in parts[0] and the encoded payload in
            // parts[1], so data:image/png;base64,PAYLOAD yields data:image/png and PAYLOAD.
            String[] parts = args.FileData.RawFile.ToString().Split(new[] { ";base64," }, 2, StringSplitOptions.RemoveEmptyEntries);
            MemoryStream original_ms = new MemoryStream(Convert.FromBase64String(parts[1]));
            // The decoded bytes are stored on the model being edited. They reach the server only
            // when the dialog's row is saved through the grid.
            autorModel.AutorImage = original_ms.ToArray();
            // The type reported by the uploader is kept so the previews can rebuild a data URI
            // with the right MIME type.
            autorModel.ImageType = args.FileData.Type;
            Console.WriteLine("saved image");
        }

        public async Task RemoveImage()
        {

            // The key goes in OData-style parentheses. A Uid that prints as 42 gives BasePath
            // followed by api/RemoveAutorImage(42).
            string StringUrl = Configuration["BasePath"] + "api/RemoveAutorImage(" + autorModel.Uid.ToString() + ")";
            // The PUT carries no model body, so the server has only the key in the URL to identify
            // the record.
            await Http.PutAsJsonAsync<AutorModel>(StringUrl, null, tokenString);
            // The bytes are cleared locally after the request completes, without reading its
            // response. The dialog's next render then hides the preview and delete button.
            autorModel.AutorImage = null;
        }


    }
}
