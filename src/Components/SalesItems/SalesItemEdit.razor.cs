/*
 * Renders and drives a form that creates or edits one sales item, building the Blazor render tree
 * by hand instead of from markup. During initialization it builds every API address from the
 * configured BasePath. It then loads the existing item when SalesItemUid is set, or starts from an
 * empty model, and it loads the first level of product groups and the author list. All inputs
 * write into a single SalesItemEditModel tracked by one EditContext, and Syncfusion components
 * supply the images, master item, measure unit and product groups. The group tree fetches children
 * only when a node is expanded. Saving validates through data annotations and posts the whole
 * model to the add endpoint; in create mode it then navigates to the new item's details page.
 */
using B2BAdmin.ViewModels;
using B2BAdmin.ViewModels.Core;
using B2BAdmin50.Localization;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;

namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Access to this component goes through the ASP.NET Core authorization attribute.
    /// </summary>
    [Authorize]
    public class SalesItemEdit : BaseComponent
    {
        /// <summary>
        /// Chooses the mode: null means a new item is being created, while a value loads that item
        /// for editing and keeps the user on the form after saving.
        /// </summary>
        [Parameter]
        public Guid? SalesItemUid { get; set; }

        /// <summary>
        /// Single-item endpoint; in edit mode the item's Guid is appended as the last path segment.
        /// </summary>
        public String ApiUrl { get; set; }

        /// <summary>
        /// The one model every input writes to; initialization can replace it, so editContext has
        /// to be rebuilt around whichever instance is current.
        /// </summary>
        private SalesItemEditModel itemModel { get; set; } = new SalesItemEditModel();

        /// <summary>
        /// Flat list used as the tree's DataSource; child groups are appended here as nodes expand,
        /// and the tree links them to parents through ParentUidString.
        /// </summary>
        private List<SalesItemGroupModel> localGroupData = new List<SalesItemGroupModel>();
        /// <summary>
        /// Guids of group nodes whose children have already been requested, so each parent is
        /// fetched at most once while the component lives.
        /// </summary>
        private List<Guid> loadedGroupNodes = new List<Guid>();
        private List<BsAuthorModel> localAuthors = new List<BsAuthorModel>();

        /// <summary>
        /// EditForm receives this context instead of a Model, and calling Validate on it runs the
        /// rules registered by DataAnnotationsValidator.
        /// </summary>
        private Microsoft.AspNetCore.Components.Forms.EditContext editContext { get; set; }

        #region apiurl

        /// <summary>
        /// Endpoint addresses; OnInitializedAsync fills each one as BasePath plus a fixed relative
        /// path, and they are null before that.
        /// </summary>
        public String ApiSalesItemGroupsUrl { get; set; }
        public String ApiSalesItemGroupsByParentUrl { get; set; }

        public String ApiAllSalesItemGroupsUrl { get; set; }
        public String ApiAddSalesItemUrl { get; set; }
        public String ApiAllAuthorsUrl { get; set; }
        public String ApiMeasuresUrl { get; set; }
        public String ApiImageUploadUrl { get; set; }
        public String ApiSalesItemModelsUrl { get; set; }



        #endregion


        /// <summary>
        /// Syncfusion queries that project only the listed fields and ask the server for a total
        /// count; the two tree queries also cap results at 100 records.
        /// </summary>
        public Query QueryMesaureUnits = new Query().Select(new List<string> { "Uid", "Name" }).RequiresCount();
        public Query QueryTreeView = new Query().Select(new List<string> { "UidString", "Name" }).Take(100).RequiresCount();
        public Query SubQueryTreeView = new Query().Select(new List<string> { "Uid", "Name" }).Take(100).RequiresCount();
        [Inject] NavigationManager NavManager { get; set; }

        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        #region layout

        /// <summary>
        /// Emits the shared info panel first, then an EditForm bound to editContext. ChildContent
        /// is a RenderFragment&lt;EditContext&gt; that ignores its argument and returns
        /// BuildFormContent, so the form body reads model fields directly instead of through the
        /// context.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, BaseComponent.InfoPanelContent);
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(1);
            builder.AddAttribute(2, "EditContext", editContext);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers identify source positions for Blazor's diffing, not element indexes.
        /// They don't need to be contiguous, but each call site has to keep the same number on
        /// every render.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Registers the data-annotation rules of SalesItemEditModel with the EditContext;
            // OnAddItemClick depends on this when it calls Validate.
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Hidden input two-way bound to itemModel.Uid; SetUpdatesAttributeName tells Blazor
            // that value is the attribute the binder updates.
            builder.OpenElement(1, "input");
            builder.AddAttribute(2, "type", "hidden");
            builder.AddAttribute(3, "value", BindConverter.FormatValue<Guid?>(itemModel.Uid));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<Guid?>(this, value => itemModel.Uid = value, itemModel.Uid));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(5, "fieldset");
            builder.AddAttribute(6, "id", "steps-uid-0-p-0");
            builder.AddAttribute(7, "aria-labelledby", "steps-uid-0-h-0");
            builder.AddAttribute(8, "class", "body current");
            builder.AddAttribute(9, "aria-hidden", "false");

            // name and identifier
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-md-6");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "form-group");
            builder.OpenElement(16, "label");
            // The red asterisk is markup only; whether a field is actually required is decided by
            // validation on the model.
            builder.AddMarkupContent(17, "<span style=\"color: red\">* </span>");
            builder.AddContent(18, (string)Local["SalesItemList_ProductName"]);
            builder.CloseElement();
            // The setter and the expression refer to the same property. The setter updates the
            // model, and the expression lets InputText and ValidationMessage find that field in
            // editContext.
            AddTextField(builder, 19, "name", itemModel.Name, value => itemModel.Name = value, () => itemModel.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-6");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "form-group");
            builder.OpenElement(24, "label");
            builder.AddContent(25, (string)Local["SalesItemEdit_Identifier"]);
            builder.CloseElement();
            AddTextField(builder, 26, "identifier", itemModel.Identifier, value => itemModel.Identifier = value, () => itemModel.Identifier);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // description
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-md-12");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "form-group");
            builder.OpenElement(33, "label");
            builder.AddContent(34, (string)Local["SalesItemEdit_Description"]);
            builder.CloseElement();
            AddTextField(builder, 35, "description", itemModel.Description, value => itemModel.Description = value, () => itemModel.Description);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // images
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-md-12");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-group");
            builder.OpenElement(42, "label");
            builder.AddContent(43, (string)Local["SalesItemEdit_ImageUpload"]);
            builder.CloseElement();
            // Auto-uploads a single .jpg or .png file. The selected file's content reaches the
            // model through the ValueChange event handled by OnUploaderChange.
            builder.OpenComponent<SfUploader>(44);
            builder.AddAttribute(45, "AutoUpload", true);
            builder.AddAttribute(46, "DirectoryUpload", false);
            builder.AddAttribute(47, "Multiple", false);
            builder.AddAttribute(48, "AllowedExtensions", ".jpg, .png");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<UploaderEvents>(0);
                content.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<UploadChangeEventArgs>(this, OnUploaderChange));
                content.AddAttribute(2, "OnFailured", EventCallback.Factory.Create<FailureEventArgs>(this, OnUploaderFailure));
                content.AddAttribute(3, "OnActionComplete", EventCallback.Factory.Create<ActionCompleteEventArgs>(this, OnUploaderActionComplete));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-md-12");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "form-group");
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "style", "overflow-x: scroll; overflow-y:hidden;");
            // Each stored image is shown as a base64 data URI at 200 by 200 pixels. Every
            // iteration reuses sequence numbers 56 to 59, which Blazor allows inside a loop;
            // without keys, images are matched by position when the list changes.
            foreach (ImageUploadModel image in itemModel.Images)
            {
                builder.OpenElement(56, "img");
                builder.AddAttribute(57, "src", "data:image;base64," + Convert.ToBase64String(image.Image));
                builder.AddAttribute(58, "width", "200");
                builder.AddAttribute(59, "height", "200");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // master item and measure unit
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "row");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "col-md-6");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "form-group");
            // Autocomplete for the master item. It queries ApiSalesItemModelsUrl through the
            // UrlAdaptor with HeaderData as request headers, and both displays and returns Name.
            // The bound value is therefore only the name, so the Guid is taken from the selected
            // item's data in OnMasterItemValueChange.
            builder.OpenComponent<SfAutoComplete<string, SalesItemModel>>(66);
            builder.AddAttribute(67, "Placeholder", "Upišite glavni proizvod");
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(0);
                content.AddAttribute(1, "Url", ApiSalesItemModelsUrl);
                content.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                content.AddAttribute(3, "Headers", HeaderData);
                content.CloseComponent();
                content.OpenComponent<AutoCompleteFieldSettings>(4);
                content.AddAttribute(5, "Value", "Name");
                content.AddAttribute(6, "Text", "Name");
                content.CloseComponent();
                content.OpenComponent<AutoCompleteEvents<string, SalesItemModel>>(7);
                content.AddAttribute(8, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, SalesItemModel>>(this, OnMasterItemValueChange));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "col-md-6");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "form-group");
            // Measure unit picker with the Value, ValueChanged and ValueExpression triple, the
            // expanded form of two-way binding to MeasureUnitId. Options carry Uid as the value
            // and Name as the text, and typed filtering matches from the start of the name.
            builder.OpenComponent<SfDropDownList<Guid, MeasureUnitModel>>(73);
            builder.AddAttribute(74, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.StartsWith);
            builder.AddAttribute(75, "Placeholder", (string)Local["SalesItemEdit_SelectMeasureUnit"]);
            builder.AddAttribute(76, "Value", itemModel.MeasureUnitId);
            builder.AddAttribute(77, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => itemModel.MeasureUnitId = value));
            builder.AddAttribute(78, "ValueExpression", (System.Linq.Expressions.Expression<Func<Guid>>)(() => itemModel.MeasureUnitId));
            builder.AddAttribute(79, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(0);
                content.AddAttribute(1, "Url", ApiMeasuresUrl);
                content.AddAttribute(2, "Headers", HeaderData);
                content.AddAttribute(3, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
                content.CloseComponent();
                content.OpenComponent<DropDownListFieldSettings>(4);
                content.AddAttribute(5, "Text", "Name");
                content.AddAttribute(6, "Value", "Uid");
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // product groups
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "row");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "col-md-12");
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "form-group");
            builder.OpenElement(86, "label");
            builder.AddContent(87, (string)Local["SalesItemEdit_ProductGroup"]);
            builder.CloseElement();
            // Product group tree. SelectedNodes holds node ids, which are UidString values because
            // Id maps to UidString, and they are kept in itemModel.CheckedNodes. HasChildren maps
            // to IsParent, so a node shows as expandable before its children are loaded, and
            // expanding it raises NodeExpanding.
            builder.OpenComponent<SfTreeView<SalesItemGroupModel>>(88);
            builder.AddAttribute(89, "FullRowSelect", true);
            builder.AddAttribute(90, "SelectedNodes", itemModel.CheckedNodes);
            builder.AddAttribute(91, "SelectedNodesChanged", EventCallback.Factory.Create<string[]>(this, value => itemModel.CheckedNodes = value));
            builder.AddAttribute(92, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TreeViewEvents<SalesItemGroupModel>>(0);
                content.AddAttribute(1, "NodeExpanding", EventCallback.Factory.Create<NodeExpandEventArgs>(this, OnNodeExpanding));
                content.CloseComponent();
                content.OpenComponent<TreeViewFieldsSettings<SalesItemGroupModel>>(2);
                content.AddAttribute(3, "Id", "UidString");
                content.AddAttribute(4, "ParentID", "ParentUidString");
                content.AddAttribute(5, "Text", "Name");
                content.AddAttribute(6, "HasChildren", "IsParent");
                content.AddAttribute(7, "DataSource", localGroupData);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // active flag
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "row");
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "col-md-12");
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "form-group");
            builder.OpenElement(99, "label");
            builder.AddAttribute(100, "for", "SalesItemDesc");
            builder.AddMarkupContent(101, "<span style=\"color: red\">* </span>");
            builder.AddContent(102, (string)Local["SalesItemEdit_IsActive"]);
            builder.CloseElement();
            // Checkbox two-way bound to IsActive with the same value, callback and expression
            // pattern as the other inputs.
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(103);
            builder.AddAttribute(104, "Checked", itemModel.IsActive);
            builder.AddAttribute(105, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => itemModel.IsActive = value));
            builder.AddAttribute(106, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => itemModel.IsActive));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // buttons
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "style", "float: right");
            builder.AddAttribute(109, "class", "mb-2");
            // The back link appears only in create mode; in edit mode only the save control is
            // shown.
            if (!SalesItemUid.HasValue)
            {
                builder.OpenElement(110, "a");
                builder.AddAttribute(111, "href", "/salesitems");
                builder.AddAttribute(112, "class", "btn btn-light");
                builder.AddContent(113, (string)Local["BTN_BACK"]);
                builder.CloseElement();
            }
            builder.OpenElement(114, "div");
            // Save is a clickable div, not a submit button, so saving runs only through
            // OnAddItemClick, which performs its own validation.
            builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnAddItemClick));
            builder.AddAttribute(116, "class", "btn btn-lg btn-success");
            builder.AddContent(117, (string)Local["BTN_SAVE"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the input and its message in a region so the inner sequence numbers 0 to 8 are
        /// scoped to the region. That lets the helper be called at several positions, each
        /// identified by the sequence argument. InputText and ValidationMessage share one
        /// expression, so messages show up under the matching field.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string name, string value, Action<string> setter, System.Linq.Expressions.Expression<Func<string>> expression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(0);
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", "form-control");
            builder.AddAttribute(3, "name", name);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(6, "ValueExpression", expression);
            builder.CloseComponent();
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<string>>(7);
            builder.AddAttribute(8, "For", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        /// <summary>
        /// Prepares the form model, builds all endpoint addresses and loads data for the form.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // A model and EditContext must exist before the first await, because the component can
            // render while initialization is suspended and EditForm needs a non-null EditContext.
            itemModel = new SalesItemEditModel();
            editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(itemModel);

            await base.OnInitializedAsync();

            // BasePath is concatenated directly, so it must end with a slash. For example, with
            // BasePath "/" and item Guid g, ApiUrl becomes "/api/getsalesitem/g".
            ApiUrl = Configuration["BasePath"] + "api/getsalesitem";
            if (SalesItemUid.HasValue)
            {
                ApiUrl += "/" + SalesItemUid.Value.ToString();
            }

            ApiSalesItemGroupsUrl = Configuration["BasePath"] + "api/salesitemgroupmodels";
            ApiAllSalesItemGroupsUrl = Configuration["BasePath"] + "api/allsalesitemgroupmodels";
            ApiAddSalesItemUrl = Configuration["BasePath"] + "api/addsalesitem";
            ApiAllAuthorsUrl= Configuration["BasePath"] + "api/allauthors";

            ApiMeasuresUrl = Configuration["BasePath"] + "api/measureunit";
            ApiImageUploadUrl = Configuration["BasePath"] + "api/imageupload";
            ApiSalesItemGroupsByParentUrl = Configuration["BasePath"] + "api/salesitemgroupmodelsbyparent";
            ApiSalesItemModelsUrl = Configuration["BasePath"] + "api/salesitemmodels";
            

            // Both tests express the same condition; create mode keeps a fresh empty model.
            if (SalesItemUid == null || !SalesItemUid.HasValue)
            {
                itemModel = new SalesItemEditModel();
                editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(itemModel);
            }
            else
            {
                // Edit mode replaces the model with the server copy. The EditContext is rebuilt
                // because it stays tied to the object it was created with and would otherwise
                // track and validate the discarded instance.
                itemModel = await Http.GetFromJsonAsync<SalesItemEditModel>(ApiUrl, tokenString);
                editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(itemModel);
            }


            // The first tree data comes from the by-parent endpoint with no parent segment;
            // children of any node are added later by OnNodeExpanding.
            localGroupData = await Http.GetFromJsonAsync<List<SalesItemGroupModel>>(ApiSalesItemGroupsByParentUrl, tokenString);
            localAuthors = await Http.GetFromJsonAsync<List<BsAuthorModel>>(ApiAllAuthorsUrl, tokenString);
        }
        /// <summary>
        /// Clears the shared error message first, so a message from an earlier attempt disappears.
        /// If validation fails, nothing is sent and a required-field message is shown instead. The
        /// same add endpoint receives the whole model in both create and edit mode.
        /// </summary>
        private async Task OnAddItemClick()
        {
            BaseComponent.ErrorMessage = "";

            if (editContext.Validate())
            {
                var result = await Http.PostAsJsonAsync<SalesItemEditModel>(ApiAddSalesItemUrl, itemModel, tokenString);
                if (result.IsSuccessStatusCode)
                {
                    // In create mode the response body is read as the new Guid. The details path
                    // puts the URL-encoded name and that Guid in separate segments; for example,
                    // "Blue pen" becomes "Blue+pen" because HttpUtility.UrlEncode encodes spaces
                    // as plus signs. In edit mode a successful save leaves the form as it is and
                    // shows no message.
                    if (SalesItemUid == null || !SalesItemUid.HasValue)
                    {
                        Guid newUid = await result.Content.ReadFromJsonAsync<Guid>();
                        NavManager.NavigateTo("salesitemdetails" + "/" + HttpUtility.UrlEncode(itemModel.Name) + "/" + newUid.ToString(), forceLoad: false);

                    }
                }
                else if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    // Only the ItemExists error type produces a message; any other BadRequest body
                    // leaves ErrorMessage empty, since it was cleared at the start.
                    var errorType = await result.Content.ReadFromJsonAsync<ApiError>();
                    if (errorType.errorType == ApiErrorType.ItemExists)//120
                        BaseComponent.ErrorMessage = "Već postoji proizvod sa istim imenom ili šifrom";
                    
                }
                else
                {
                    // Every other unsuccessful status shows the generic error message.
                    BaseComponent.ErrorMessage = "Došlo je do greške";

                }
            }
            else
            {
                BaseComponent.ErrorMessage = "Došlo je do greške: podatak je obavezan";
            }

        }


        /// <summary>
        /// Copies each selected file into a new MemoryStream with WriteTo, a MemoryStream method,
        /// so file.Stream has to be a MemoryStream. The source stream is then closed and an
        /// ImageUploadModel is appended with the bytes, the uploader's file Id as the name and the
        /// file type. Images build up in itemModel.Images, are rendered by the loop in
        /// BuildFormContent and are posted with the model.
        /// </summary>
        private async Task OnUploaderChange(UploadChangeEventArgs args)
        {
            foreach (var file in args.Files)
            {
                var reader = new System.IO.MemoryStream();
                file.Stream.WriteTo(reader);
                file.Stream.Close();
                itemModel.Images.Add(new ImageUploadModel
                {
                    Image = reader.ToArray(),
                    ImageName = file.FileInfo.Id,
                    ImageType = file.FileInfo.Type
                });
            }
        }

        private void OnUploaderFailure(FailureEventArgs args)
        {
        }

        private void OnUploaderActionComplete(ActionCompleteEventArgs args)
        {
        }


        #region treeview
        /// <summary>
        /// Loads a node's children on first expansion. The node Id is a UidString parsed with the
        /// Guid constructor, so a non-Guid id throws FormatException. The Guid is recorded before
        /// the request is awaited, so expanding again while the request is running doesn't fetch
        /// twice. A failed request still leaves the Guid recorded, so that node is not requested
        /// again.
        /// </summary>
        private async Task OnNodeExpanding(NodeExpandEventArgs args)
        {
            String matnodeid = args.NodeData.Id;
            var model = new Guid(matnodeid);
            if (!loadedGroupNodes.Contains(model))
            {
                loadedGroupNodes.Add(model);

                var tmplist = await Http.GetFromJsonAsync<List<SalesItemGroupModel>>(ApiSalesItemGroupsByParentUrl + "/" + matnodeid, tokenString);

                foreach (SalesItemGroupModel group in tmplist)
                {
                    // Contains uses SalesItemGroupModel's equality, which is reference equality
                    // unless that type overrides Equals. Objects deserialized from a response are
                    // new instances on every call.
                    if (!localGroupData.Contains(group))
                    {
                        localGroupData.Add(group);
                    }
                }
            }
        }


        #endregion


        #region master

        /// <summary>
        /// Sets the master item only when a suggestion with a non-empty Guid is chosen. Clearing
        /// the autocomplete gives null ItemData, which leaves the previously stored
        /// MasterSalesItemUid unchanged.
        /// </summary>
        private void OnMasterItemValueChange(ChangeEventArgs<string, SalesItemModel> args)
        {
            if (args.ItemData != null)
            {
                if (args.ItemData.Uid != default(Guid))
                {
                    itemModel.MasterSalesItemUid = args.ItemData.Uid;
                }
            }
           
        }
        #endregion
    }
}
