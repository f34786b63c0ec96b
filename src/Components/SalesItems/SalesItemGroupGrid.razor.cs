/*
 * Shows a grid of sales item groups and, when a parent group id is given and that group loads, an
 * edit form for the group above the grid of its sub groups. The render tree is built by hand in
 * BuildRenderTree. On every parameter change, OnParametersSetAsync clears and refetches
 * CurrentGroup, rebuilds the grid's filter query from SalesItemId, and points the OData data
 * manager at the group endpoint, scoped to the parent id if there is one. Form inputs write
 * straight into CurrentGroup through binders. The uploader fills Image and ImageType when an
 * upload starts, RemoveImage deletes the stored image and clears it locally, and Save posts the
 * whole group. Spinner state, token, API URL, grid reference and error message are inherited from
 * BaseGridComponent, because this class does not declare them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using B2BAdmin.ViewModels;
using System.Net.Http.Json;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;
using System.IO;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.RichTextEditor;
using System.Net;

namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Contains grid displaying sales item groups
    /// </summary>
    [Authorize]
    public class SalesItemGroupGrid : BaseGridComponent<SalesItemGroupGridModel>
    {
        /// <summary>
        /// If not null, will show only groups from the salesitem
        /// </summary>
        [Parameter] public Guid? SalesItemId { get; set; }
        /// <summary>
        /// If not null, will show the group and its subgroups
        /// </summary>
        [Parameter] public Guid? ParentSalesItemGroupUid { get; set; }

        /// <summary>
        /// Api Method to get data from
        /// </summary>
        [Parameter] public string ApiGetUrl { get; set; }
        /// <summary>
        /// Toolbar of the description editor, in display order. The Separator entries split it into
        /// groups: inline formatting, block layout, link and image, and view commands. The same
        /// list is handed to the editor's toolbar settings on every render.
        /// </summary>
        private List<ToolbarItemModel> Tools = new List<ToolbarItemModel>() { 
             new ToolbarItemModel() { Command = ToolbarCommand.Bold},
             new ToolbarItemModel() { Command = ToolbarCommand.Italic},
             new ToolbarItemModel() { Command = ToolbarCommand.Underline},
             new ToolbarItemModel() { Command = ToolbarCommand.StrikeThrough},
             new ToolbarItemModel() { Command = ToolbarCommand.FontName},
             new ToolbarItemModel() { Command = ToolbarCommand.FontSize},
             new ToolbarItemModel() { Command = ToolbarCommand.FontColor},
             new ToolbarItemModel() { Command = ToolbarCommand.BackgroundColor},
             new ToolbarItemModel() { Command = ToolbarCommand.LowerCase},
             new ToolbarItemModel() { Command = ToolbarCommand.UpperCase},
             new ToolbarItemModel() { Command = ToolbarCommand.Separator},
             new ToolbarItemModel() { Command = ToolbarCommand.Formats},
             new ToolbarItemModel() { Command = ToolbarCommand.Alignments},
             new ToolbarItemModel() { Command = ToolbarCommand.OrderedList},
             new ToolbarItemModel() { Command = ToolbarCommand.UnorderedList},
             new ToolbarItemModel() { Command = ToolbarCommand.Indent},
             new ToolbarItemModel() { Command = ToolbarCommand.Outdent},
             new ToolbarItemModel() { Command = ToolbarCommand.Separator},
             new ToolbarItemModel() { Command = ToolbarCommand.CreateLink},
             new ToolbarItemModel() { Command = ToolbarCommand.Image},
             new ToolbarItemModel() { Command = ToolbarCommand.Separator},
             new ToolbarItemModel() { Command = ToolbarCommand.FullScreen},
             new ToolbarItemModel() { Command = ToolbarCommand.SourceCode},
        }; 
        /// <summary>
        /// Client to get data from api
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Looks up the user-facing texts by key, so labels, placeholders, column headers and the
        /// error banner follow the current culture.
        /// </summary>
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        /// <summary>
        /// Configuration["BasePath"] is put directly in front of every API path built here, such as
        /// "api/salesitemgroup", so its value must end with a slash for the URLs to join correctly.
        /// </summary>
        [Inject] private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Stays null unless ParentSalesItemGroupUid has a value and the fetch returned a group.
        /// The form renders only when it is non-null, and every input mutates this same instance
        /// until Save posts it.
        /// </summary>
        public SalesItemGroupGridModel CurrentGroup { get; set; }

        /// <summary>
        /// Replaced with a fresh Query on every parameter set, so a SalesItemId filter from earlier
        /// parameters does not stay on the grid.
        /// </summary>
        public Query QueryData = new Query();

        /// <summary>
        /// Render the group editor and the grid of sub groups
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both conditions are needed: a parent id whose fetch returned null falls back to the
            // plain full-width grid with no form.
            bool editing = ParentSalesItemGroupUid.HasValue && CurrentGroup != null;

            // The spinner is two-way bound to the inherited SpinnerVisible flag, which
            // StartSpinner and StopSpinner toggle around an image upload.
            builder.OpenComponent<SfSpinner>(0);
            builder.AddAttribute(1, "Visible", SpinnerVisible);
            builder.AddAttribute(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => SpinnerVisible = value));
            builder.CloseComponent();
            // The inherited info panel appears only in edit mode, above the card.
            if (editing)
                builder.AddContent(3, InfoPanelContent);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card SalesItemGroupGrid mt-1");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-content");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-body");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row justify-content-md-center");
            builder.OpenElement(12, "div");
            // While editing, the column takes 8 of 12 grid units on large screens. Otherwise it
            // spans all 12 so the grid uses the full width.
            builder.AddAttribute(13, "class", "col-sm-12 col-md-12 " + (editing ? "col-lg-8 col-xl-8" : "col-lg-12 col-xl-12"));

            if (editing)
            {
                // Name
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "form-group");
                builder.OpenElement(16, "label");
                builder.AddContent(17, Local["SalesItemGroup_Name"].Value);
                builder.CloseElement();
                builder.OpenElement(19, "input");
                builder.AddAttribute(20, "type", "text");
                builder.AddAttribute(21, "class", "form-control required");
                builder.AddAttribute(22, "placeholder", Local["SalesItemGroup_Placeholder_Name"].Value);
                // The value attribute plus an onchange binder is the expanded form of @bind.
                // SetUpdatesAttributeName tells the renderer that this event updates "value", so
                // the DOM and CurrentGroup stay in step.
                builder.AddAttribute(23, "value", BindConverter.FormatValue(CurrentGroup.SalesGroupName));
                builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CurrentGroup.SalesGroupName = value, CurrentGroup.SalesGroupName));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();

                // Description
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "form-group");
                builder.OpenElement(27, "label");
                builder.AddContent(28, Local["SalesItemGroup_CategoryTitle"].Value);
                builder.CloseElement();
                builder.OpenComponent<SfRichTextEditor>(30);
                builder.AddAttribute(31, "Height", "350px");
                builder.AddAttribute(32, "EnableHtmlSanitizer", true);
                builder.AddAttribute(33, "Value", CurrentGroup.SalesGroupDescription);
                builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => CurrentGroup.SalesGroupDescription = value));
                // ValueExpression identifies the bound property to the editor, alongside the Value
                // and ValueChanged pair above.
                builder.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => CurrentGroup.SalesGroupDescription));
                builder.AddAttribute(36, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<RichTextEditorImageSettings>(37);
                    // Images inserted into the description are embedded as base64 rather than kept
                    // as blob URLs, so they still show after reload.
                    editorBuilder.AddAttribute(38, "SaveFormat", SaveFormat.Base64);
                    editorBuilder.CloseComponent();
                    editorBuilder.OpenComponent<RichTextEditorToolbarSettings>(40);
                    editorBuilder.AddAttribute(41, "Type", ToolbarType.MultiRow);
                    editorBuilder.AddAttribute(42, "Items", Tools);
                    editorBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                // Order
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "form-group");
                builder.OpenElement(45, "label");
                builder.AddContent(46, Local["SalesItemGroup_Order"].Value);
                builder.CloseElement();
                builder.OpenElement(48, "input");
                builder.AddAttribute(49, "type", "text");
                builder.AddAttribute(50, "class", "form-control required");
                builder.AddAttribute(51, "placeholder", Local["SalesItemGroup_Placeholder_Order"].Value);
                // Order is an int, so the value is formatted for display here and converted back
                // from the typed text by the int binder below.
                builder.AddAttribute(52, "value", BindConverter.FormatValue(CurrentGroup.Order));
                builder.AddAttribute(53, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => CurrentGroup.Order = value, CurrentGroup.Order));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();

                // Meta title
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "form-group");
                builder.AddMarkupContent(56, "<label>Meta tilte</label>");
                builder.OpenElement(57, "input");
                builder.AddAttribute(58, "type", "text");
                builder.AddAttribute(59, "class", "form-control required");
                builder.AddAttribute(60, "placeholder", Local["SalesItemGroup_Placeholder_Name"].Value);
                builder.AddAttribute(61, "value", BindConverter.FormatValue(CurrentGroup.MetaTitle));
                builder.AddAttribute(62, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CurrentGroup.MetaTitle = value, CurrentGroup.MetaTitle));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();

                // Meta description
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "form-group");
                builder.OpenElement(65, "label");
                builder.AddContent(66, Local["SalesItemGroup_MetaDescription"].Value);
                builder.CloseElement();
                builder.OpenElement(68, "input");
                builder.AddAttribute(69, "type", "text");
                builder.AddAttribute(70, "class", "form-control required");
                builder.AddAttribute(71, "placeholder", Local["SalesItemGroup_Placeholder_Name"].Value);
                builder.AddAttribute(72, "value", BindConverter.FormatValue(CurrentGroup.MetaDescription));
                builder.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CurrentGroup.MetaDescription = value, CurrentGroup.MetaDescription));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();

                // Image
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "form-group");
                builder.OpenElement(76, "label");
                builder.AddContent(77, Local["SalesItemGroup_Image"].Value);
                builder.CloseElement();
                // A stored image is shown as a preview with a delete button. With no image, the
                // uploader is shown instead, so a group never offers both at once.
                if (CurrentGroup.Image != null)
                {
                    // Builds a data URI from the stored bytes. For example, ImageType "image/png"
                    // gives "data:image/png;base64," followed by the encoded bytes. ImageType is
                    // filled from the uploaded file's type in uploadStart.
                    string imageBase64 = Convert.ToBase64String(CurrentGroup.Image, 0, CurrentGroup.Image.Length);
                    string imageSource = "data:" + CurrentGroup.ImageType + ";base64," + imageBase64;
                    builder.OpenElement(78, "div");
                    builder.AddAttribute(79, "class", "grid-image");
                    builder.OpenElement(80, "img");
                    builder.AddAttribute(81, "class", "imagesrc");
                    builder.AddAttribute(82, "src", imageSource);
                    builder.AddAttribute(83, "width", "300");
                    builder.CloseElement();
                    builder.OpenElement(85, "button");
                    builder.AddAttribute(86, "class", "btn btn-outline-danger");
                    // RemoveImage deletes the image on the server and clears it locally. The
                    // re-render that follows swaps this preview for the uploader.
                    builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveImage));
                    builder.AddMarkupContent(88, "<i class=\"bx bx-trash\"></i> ");
                    builder.AddContent(89, Local["SalesItemGroup_Button_DeleteImage"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenComponent<SfUploader>(90);
                    // Only JPEG and PNG files can be picked. The uploader checks the extension
                    // before onFileSelect runs.
                    builder.AddAttribute(91, "AllowedExtensions", ".jpg,.jpeg,.png");
                    builder.AddAttribute(92, "ChildContent", (RenderFragment)(uploaderBuilder =>
                    {
                        uploaderBuilder.OpenComponent<UploaderEvents>(93);
                        // onFileSelect adds the token and group id to the upload request and
                        // starts the spinner. uploadStart then copies the file into CurrentGroup
                        // and stops the spinner.
                        uploaderBuilder.AddAttribute(94, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, onFileSelect));
                        uploaderBuilder.AddAttribute(95, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, uploadStart));
                        uploaderBuilder.CloseComponent();
                        uploaderBuilder.OpenComponent<UploaderAsyncSettings>(97);
                        // Server endpoint the uploader sends the file to. The group it belongs to
                        // travels with the request data set in onFileSelect.
                        uploaderBuilder.AddAttribute(98, "SaveUrl", Configuration["BasePath"] + "api/PostSalesItemGroupImage");
                        uploaderBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();

                // Active
                builder.OpenElement(99, "div");
                builder.AddAttribute(100, "class", "form-group");
                builder.OpenElement(101, "label");
                builder.AddContent(102, Local["SalesItemGroup_Activated"].Value);
                builder.CloseElement();
                builder.OpenElement(104, "div");
                builder.AddAttribute(105, "class", "custom-control custom-switch custom-control-inline mt-50");
                builder.OpenElement(106, "input");
                builder.AddAttribute(107, "type", "checkbox");
                builder.AddAttribute(108, "class", "custom-control-input");
                // The fixed id ties the checkbox to the label that follows, so clicking the styled
                // switch label toggles the checkbox.
                builder.AddAttribute(109, "id", "customSwitch3");
                // For checkboxes the bound attribute is "checked" rather than "value", which is
                // why the updates attribute name below is also "checked".
                builder.AddAttribute(110, "checked", BindConverter.FormatValue(CurrentGroup.Active));
                builder.AddAttribute(111, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => CurrentGroup.Active = value, CurrentGroup.Active));
                builder.SetUpdatesAttributeName("checked");
                builder.CloseElement();
                builder.AddMarkupContent(112, "<label class=\"custom-control-label mr-1\" for=\"customSwitch3\"></label>");
                builder.CloseElement();
                builder.CloseElement();

                // Save
                builder.OpenElement(113, "button");
                builder.AddAttribute(114, "class", "btn btn-success");
                // Save posts CurrentGroup with everything edited above. The form is not re-read,
                // because the binders have already written each change into the object.
                builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                builder.AddContent(116, Local["BTN_SAVE"].Value);
                builder.CloseElement();
            }

            // In edit mode this block is labelled as the sub categories list. Otherwise it holds
            // the grid alone.
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "form-group");
            if (editing)
            {
                builder.OpenElement(119, "label");
                builder.AddContent(120, Local["SalesItemGroup_SubCategories"].Value);
                builder.CloseElement();
            }

            builder.OpenComponent<SfGrid<SalesItemGroupGridModel>>(121);
            builder.AddAttribute(122, "ID", "SalesItemGroupGrid");
            // The filter in QueryData is applied to every remote request the grid makes, on top of
            // its own paging, sorting and filtering.
            builder.AddAttribute(123, "Query", QueryData);
            builder.AddAttribute(124, "AllowSelection", false);
            builder.AddAttribute(125, "AllowResizing", true);
            builder.AddAttribute(126, "AllowPaging", true);
            builder.AddAttribute(127, "AllowFiltering", true);
            builder.AddAttribute(128, "AllowExcelExport", true);
            builder.AddAttribute(129, "AllowSorting", true);
            builder.AddAttribute(130, "Width", "100%");
            builder.AddAttribute(131, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<SalesItemGroupGridModel>>(132);
                // Failures and completed actions go to the inherited handlers, which react to grid
                // errors and results the same way across the grids built on the base class.
                gridBuilder.AddAttribute(133, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<SalesItemGroupGridModel>));
                gridBuilder.AddAttribute(134, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItemGroupGridModel>>(this, OnGridSuccess<SalesItemGroupGridModel>));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(136);
                // The cast picks the object overload of AddAttribute, so the page size list is
                // passed through as it is.
                gridBuilder.AddAttribute(137, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(138, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                // With the OData v4 adaptor, paging, filtering and sorting are sent to ApiUrl as
                // OData query options and run on the server. HeaderData supplies the request
                // headers.
                gridBuilder.OpenComponent<SfDataManager>(140);
                gridBuilder.AddAttribute(141, "Headers", HeaderData);
                gridBuilder.AddAttribute(142, "Url", ApiUrl);
                gridBuilder.AddAttribute(143, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridSortSettings>(145);
                gridBuilder.AddAttribute(146, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(147);
                    sortBuilder.AddAttribute(148, "ChildContent", (RenderFragment)(columnsBuilder =>
                    {
                        // The initial sort is by Order ascending, and rows with equal Order are
                        // then sorted by Name ascending.
                        columnsBuilder.OpenComponent<GridSortColumn>(149);
                        columnsBuilder.AddAttribute(150, "Field", "Order");
                        columnsBuilder.AddAttribute(151, "Direction", SortDirection.Ascending);
                        columnsBuilder.CloseComponent();
                        columnsBuilder.OpenComponent<GridSortColumn>(153);
                        columnsBuilder.AddAttribute(154, "Field", "Name");
                        columnsBuilder.AddAttribute(155, "Direction", SortDirection.Ascending);
                        columnsBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(157);
                gridBuilder.AddAttribute(158, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(159);
                    // Uid is the hidden primary key the grid uses to identify rows. It also
                    // appears in the detail link below.
                    columnsBuilder.AddAttribute(160, "Field", "Uid");
                    columnsBuilder.AddAttribute(161, "HeaderText", "Id");
                    columnsBuilder.AddAttribute(162, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(163, "Visible", false);
                    columnsBuilder.AddAttribute(164, "Width", "20");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(166);
                    columnsBuilder.AddAttribute(167, "Width", "200");
                    columnsBuilder.AddAttribute(168, "Field", "SalesGroupName");
                    columnsBuilder.AddAttribute(169, "HeaderText", Local["SalesItemDetails_Group_Name"].Value);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(171);
                    columnsBuilder.AddAttribute(172, "Width", "200");
                    columnsBuilder.AddAttribute(173, "Field", "Order");
                    columnsBuilder.AddAttribute(174, "HeaderText", "Order");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(176);
                    columnsBuilder.AddAttribute(177, "Width", "50");
                    // The icon column links each row to its own group page, which uses this same
                    // component with that group as parent. For example, a group named "Shoes" with
                    // Uid a1b2… links to "/Settings/SalesItemGroups/Shoes/A1B2…", because the Uid
                    // is uppercased.
                    columnsBuilder.AddAttribute(178, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    {
                        var group = context as SalesItemGroupGridModel;
                        templateBuilder.OpenComponent<NavLink>(179);
                        templateBuilder.AddAttribute(180, "href", $"/Settings/SalesItemGroups/{group.SalesGroupName}/{group.Uid.ToString().ToUpper()}");
                        templateBuilder.AddAttribute(181, "ChildContent", (RenderFragment)(linkBuilder =>
                        {
                            linkBuilder.AddMarkupContent(182, "<i class=\"bx bx-file\"></i>");
                        }));
                        templateBuilder.CloseComponent();
                    }));
                    // An empty filter template leaves the icon column with no filter input, since
                    // it has no field to filter on.
                    columnsBuilder.AddAttribute(183, "FilterTemplate", (RenderFragment<object>)(context => filterBuilder => { }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid in the inherited Grid field, so base class code can reach
            // the instance.
            builder.AddComponentReferenceCapture(184, value => Grid = (SfGrid<SalesItemGroupGridModel>)value);
            builder.CloseComponent();

            // These six closes end the form-group, column, row, card-body, card-content and card
            // elements, in reverse order of opening.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Gives the image preview container its border and padding.
            builder.AddMarkupContent(186, "<style>\n    .grid-image {\n        border: 1px solid #d9d9d9;\n        padding: 10px;\n        border-radius: 3px;\n    }\n</style>");
        }

        /// <summary>
        /// Initialize component
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // Nothing beyond the base initialization. Data loading happens in
            // OnParametersSetAsync, so it reruns whenever the route ids change.
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetch group 
        /// </summary>
        /// <returns></returns>
        protected override async Task OnParametersSetAsync()
        {
            // Cleared first because GetCurrentGroup assigns only when a parent id exists. Without
            // this, navigating to a page with no parent would keep the previous group and its
            // form.
            CurrentGroup = null;
            await GetCurrentGroup();
            QueryData = new Query();
            // With a SalesItemId, the grid shows only rows whose SalesItemUid equals it. Without
            // one, no filter is added.
            if (SalesItemId.HasValue)
            {
                QueryData = QueryData.Where("SalesItemUid", "equal", SalesItemId);
            }

            // With a parent id, the URL ends in "api/salesitemgroup/" followed by the uppercased
            // Guid. Without one, it ends in "api/salesitemgroup". The grid's data manager reads
            // from this URL.
            ApiUrl = Configuration["BasePath"] + $"api/salesitemgroup" + (ParentSalesItemGroupUid.HasValue? $"/{ParentSalesItemGroupUid.ToString().ToUpper()}" : "");
        }

        /// <summary>
        /// Get the current group from parent id
        /// </summary>
        /// <returns></returns>
        private async Task GetCurrentGroup()
        {
            if (ParentSalesItemGroupUid.HasValue)
            {
                // The group is fetched by key in the parenthesised OData form, with tokenString
                // passed to the GetFromJsonAsync overload used here. The result can be null, which
                // keeps the component out of edit mode.
                var temp = await Http.GetFromJsonAsync<SalesItemGroupGridModel>($"{Configuration["BasePath"]}api/GetSalesItemGroup({ParentSalesItemGroupUid.ToString()})", tokenString);
                CurrentGroup = temp;
            }

        }

        /// <summary>
        /// On element selected in uploader
        /// </summary>
        /// <param name="args"></param>
        private void onFileSelect(SelectedEventArgs args)
        {
            // The spinner starts when a file is picked and stops in uploadStart once the file has
            // been copied into CurrentGroup.
            StartSpinner();
            // Adds the bearer token and the group's Uid to the upload request so the receiving
            // endpoint can tell which group the image belongs to. CurrentGroup is non-null here,
            // because the uploader only renders in edit mode.
            args.CurrentRequest = new List<object>() 
            {
                new { Authorization = "bearer " + tokenString },
                new { salesitemgroup = CurrentGroup.Uid },
            };
        }

        /// <summary>
        /// On uploader start
        /// </summary>
        /// <param name="args"></param>
        private async void uploadStart(UploadingEventArgs args)
        {
            // RawFile holds the file as a data URL. Splitting on ";base64," into at most two parts
            // leaves the encoded payload at index 1. For example, "data:image/jpeg;base64,AAAA"
            // gives ["data:image/jpeg", "AAAA"].
            string[] base64 = ((string)args.FileData.RawFile).Split(";base64,", 2, StringSplitOptions.RemoveEmptyEntries);
            MemoryStream tempStream = new MemoryStream(Convert.FromBase64String(base64[1]));
            // The decoded bytes are kept on CurrentGroup. The next render shows them as the
            // preview, and the next Save posts them with the rest of the group.
            CurrentGroup.Image = tempStream.ToArray();
            // The file's MIME type is stored so the preview can rebuild a data URI with the right
            // media type.
            CurrentGroup.ImageType = args.FileData.Type;
            Console.WriteLine("saved image");
            StopSpinner();
        }

        /// <summary>
        /// Delete Image
        /// </summary>
        /// <returns></returns>
        public async Task RemoveImage()
        {
            // The group is addressed by its Uid in the parenthesised key form also used for
            // fetching.
            string Url = Configuration["BasePath"] + $"api/RemoveSalesItemGroupImage({CurrentGroup.Uid.ToString()})";
            await Http.DeleteAsync(Url, tokenString);
            // Clearing the bytes and re-rendering switches the image area back to the uploader.
            CurrentGroup.Image = null;
            this.StateHasChanged();
        }

        /// <summary>
        /// Save the current group
        /// </summary>
        public async Task Save()
        {
            Console.WriteLine(CurrentGroup);
            // One endpoint receives the group, whether it carries new text, a new image or a
            // cleared image.
            string Url = Configuration["BasePath"] + $"api/PostSalesItemGroup";
            // This posts the whole group, including the image bytes and the description HTML. A
            // refused save shows the error banner and leaves the entered values in the form.
            var response = await Http.PostAsJsonAsync(Url, CurrentGroup, tokenString);
            // An empty string on success clears a banner left by an earlier failed save. A failure
            // shows the localized error text.
            ErrorMessage = response.IsSuccessStatusCode ? "" : Local["ErrorOccurred"];
        }
    }
}
