/*
 * Edits the basic data of one sales item on an authorized admin screen, and builds its whole
 * render tree in code instead of Razor markup. On initialization the item is fetched as JSON from
 * ApiGetUrl and wrapped in a new EditContext, then the full author list is fetched for the
 * multi-select. The measure-unit drop-down reads its own data from an OData v4 endpoint. Every
 * input writes straight into the shared model through ValueChanged callbacks, so model and
 * editContext must stay paired whenever model is replaced. Saving validates through that
 * EditContext, posts the model back to the same URL and goes to the sales item list on success.
 */
using Blazored.SessionStorage;
using B2BAdmin.ViewModels;
using Syncfusion.Blazor.Data;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Buttons;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;


namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Access requires an authorized user. The parameters supply the endpoint URLs, while
    /// tokenString, HeaderData, InfoPanelContent and the message properties come from
    /// BaseComponent.
    /// </summary>
    [Authorize]
    public class SalesItemBasicInfoEdit : BaseComponent
    {
        [Parameter]
        public string ApiGetUrl { get; set; }
        [Parameter]
        public string ApiAllAuthorsUrl { get; set; }
        [Parameter]
        public string ApiAuthorsUrl { get; set; }
        [Parameter]
        public string ApiMeasuresUrl { get; set; }
        [Parameter]
        public Guid SalesItemId { get; set; }

        [Inject]
        AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        HttpClient Http { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; }
        [Inject]
        IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }

        /// <summary>
        /// Toolbar commands appear in list order, each Separator entry draws a divider between
        /// groups, and the list is handed to the rich text editor's toolbar settings.
        /// </summary>
        List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
        {
            new ToolbarItemModel() { Command = ToolbarCommand.Bold, },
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
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },
            new ToolbarItemModel() { Command = ToolbarCommand.ClearFormat },
            new ToolbarItemModel() { Command = ToolbarCommand.Print },
            new ToolbarItemModel() { Command = ToolbarCommand.SourceCode },
            new ToolbarItemModel() { Command = ToolbarCommand.Separator },
            new ToolbarItemModel() { Command = ToolbarCommand.Undo },
            new ToolbarItemModel() { Command = ToolbarCommand.Redo },
        };
        /// <summary>
        /// MultiRow wraps toolbar commands that don't fit onto further rows.
        /// </summary>
        ToolbarType Tooltype = ToolbarType.MultiRow;

        /// <summary>
        /// LoadModel replaces this instance wholesale; every binding lambda reads model at render
        /// time, so the bindings follow the new instance without being rebuilt.
        /// </summary>
        SalesItemBasicInfoModel model { get; set; } = new SalesItemBasicInfoModel();

        /// <summary>
        /// Must wrap the current model instance, because OnSaveClick validates through it and the
        /// EditForm receives it instead of a Model parameter.
        /// </summary>
        private EditContext editContext { get; set; }
        private EditForm editForm { get; set; }

        /// <summary>
        /// Starts empty so the multi-select can render before the author list arrives in
        /// OnInitializedAsync.
        /// </summary>
        List<BsAuthorModel> localAuthors = new List<BsAuthorModel>();
        public Query RemoteQuery = new Query();

        /// <summary>
        /// Wraps the info panel and the form in nested card divs; the four CloseElement calls at
        /// the end must match the four OpenElement calls, in reverse order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.AddContent(8, InfoPanelContent);

            builder.OpenComponent<EditForm>(9);
            builder.AddAttribute(10, "EditContext", editContext);
            // The lambda ignores its EditContext argument and returns BuildFormContent as a
            // RenderFragment, so the form content reads the component's own model and editContext
            // fields.
            builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.AddComponentReferenceCapture(12, value => editForm = (EditForm)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the inputs in rows. Each AddFieldGroup call gets its own sequence number and
        /// opens a region, so the helper's inner numbers can restart at 0 without clashing.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Attaches data annotation rules to the cascaded EditContext; without it Validate in
            // OnSaveClick finds no rules and the ValidationMessage components stay empty.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Carries model.Uid as a hidden field. The binder writes a changed value back, and
            // SetUpdatesAttributeName tells the renderer that onchange updates the value
            // attribute.
            builder.OpenElement(1, "input");
            builder.AddAttribute(2, "type", "hidden");
            builder.AddAttribute(3, "value", BindConverter.FormatValue<Guid?>(model.Uid));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<Guid?>(this, value => model.Uid = value, model.Uid));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(5, "fieldset");
            builder.AddAttribute(6, "id", "steps-uid-0-p-0");
            builder.AddAttribute(7, "aria-labelledby", "steps-uid-0-h-0");
            builder.AddAttribute(8, "class", "body current");
            builder.AddAttribute(9, "aria-hidden", "false");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            AddFieldGroup(builder, 12, "col-md-6", "SalesItemName", "SalesItemEdit_ProductName",
                field => AddTextInput(field, model.Name, value => model.Name = value, () => model.Name, false));
            // The identifier is rendered read-only, so the user sees it but can't change it.
            AddFieldGroup(builder, 13, "col-md-6", null, "SalesItemEdit_Identifier",
                field => AddTextInput(field, model.Identifier, value => model.Identifier = value, () => model.Identifier, true));
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row");
            AddFieldGroup(builder, 16, "col-md-12", null, "SalesItemEdit_Description", BuildDescriptionEditor);
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row");
            AddFieldGroup(builder, 19, "col-md-6", null, "SalesItemEdit_AddAuthor", BuildAuthorsSelect);
            AddFieldGroup(builder, 20, "col-md-6", null, "SalesItemEdit_MeasureUnit", BuildMeasureUnitDropDown);
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row");
            AddFieldGroup(builder, 23, "col-md-12", "SalesItemDesc", "SalesItemEdit_IsActive", BuildActiveCheckBox);
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-md-12");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "form-group");
            // Each image byte array becomes a data URI, for example three bytes encode to four
            // Base64 characters. The foreach needs ProductImages to be non-null, and an empty
            // collection leaves the form-group empty. Sequence numbers 30 to 34 repeat for each
            // image, which the renderer accepts inside a loop.
            foreach (byte[] image in model.ProductImages)
            {
                builder.OpenElement(30, "img");
                builder.AddAttribute(31, "style", "margin: 20px; box-shadow: 0 4px 8px 0 rgba(0, 0, 0, 0.2), 0 6px 20px 0 rgba(0, 0, 0, 0.19);");
                builder.AddAttribute(32, "src", "data:image;base64," + Convert.ToBase64String(image));
                builder.AddAttribute(33, "width", "200");
                builder.AddAttribute(34, "height", "200");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(35, "<div class=\"row\"><div class=\"col-md-12\"><div class=\"form-group\"></div></div></div>");
            // Ends the fieldset opened with sequence 5, after the fixed empty row markup.
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "style", "float: right");
            builder.AddAttribute(38, "class", "mb-2");
            builder.OpenElement(39, "div");
            // A clickable div rather than a submit button, so the EditForm never submits;
            // OnSaveClick runs validation itself.
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create(this, OnSaveClick));
            builder.AddAttribute(41, "class", "btn btn-lg btn-success");
            builder.AddContent(42, Local["BTN_SAVE"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one labelled column: a form-group with a red asterisk, the localized label text
        /// and then the field fragment. The region isolates the fixed sequence numbers inside it,
        /// so several calls under one parent don't collide. labelFor adds a for attribute only when
        /// it is not null.
        /// </summary>
        private void AddFieldGroup(RenderTreeBuilder builder, int sequence, string columnClass, string labelFor, string labelKey, RenderFragment field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group");
            builder.OpenElement(4, "label");
            if (labelFor != null)
                builder.AddAttribute(5, "for", labelFor);
            builder.AddMarkupContent(6, "<span style=\"color: red\">* </span>");
            builder.AddContent(7, Local[labelKey].Value);
            builder.CloseElement();
            builder.AddContent(8, field);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds an InputText to one model string through a value, a callback and an expression.
        /// The expression lets the EditContext identify the field for validation state and
        /// messages. type and class are not InputText parameters, so they pass through as HTML
        /// attributes.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression, bool readOnly)
        {
            builder.OpenComponent<InputText>(0);
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", "form-control");
            // When the input is editable, sequence 3 is skipped; the numbers stay fixed either
            // way, so diffing lines up.
            if (readOnly)
                builder.AddAttribute(3, "readonly", true);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            AddValidationMessage(builder, 7, valueExpression);
        }

        /// <summary>
        /// Uses sequence and sequence + 1, so callers must leave the next number free; with 7 the
        /// component takes 7 and its For attribute takes 8.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forExpression)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", forExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds model.Description to the rich text editor. The child content sets image saving and
        /// the toolbar from Tools and Tooltype.
        /// </summary>
        private void BuildDescriptionEditor(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfRichTextEditor>(0);
            // With the sanitizer on, script markup is removed from the description HTML before the
            // editor shows or returns it.
            builder.AddAttribute(1, "EnableHtmlSanitizer", true);
            builder.AddAttribute(2, "Height", "400px");
            builder.AddAttribute(3, "Value", model.Description);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Description = value));
            builder.AddAttribute(5, "ValueExpression", (Expression<Func<string>>)(() => model.Description));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<RichTextEditorImageSettings>(0);
                // Images inserted into the editor are embedded as Base64 in the HTML rather than
                // kept as blobs.
                settings.AddAttribute(1, "SaveFormat", SaveFormat.Base64);
                settings.CloseComponent();
                settings.OpenComponent<RichTextEditorToolbarSettings>(2);
                settings.AddAttribute(3, "Type", Tooltype);
                settings.AddAttribute(4, "Items", Tools);
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            AddValidationMessage(builder, 7, () => model.Description);
        }

        /// <summary>
        /// Holds the selection in model.selectedAuthors as an array of the UidString values of the
        /// chosen entries from localAuthors, and shows Name as the text. No validation message is
        /// rendered for this field.
        /// </summary>
        private void BuildAuthorsSelect(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfMultiSelect<string[], BsAuthorModel>>(0);
            builder.AddAttribute(1, "Placeholder", Local["SalesItemEdit_EnterAuthor"].Value);
            builder.AddAttribute(2, "Mode", VisualMode.Default);
            builder.AddAttribute(3, "PopupHeight", "350px");
            builder.AddAttribute(4, "PopupWidth", "350px");
            builder.AddAttribute(5, "DataSource", localAuthors);
            builder.AddAttribute(6, "Value", model.selectedAuthors);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => model.selectedAuthors = value));
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<string[]>>)(() => model.selectedAuthors));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<MultiSelectFieldSettings>(0);
                fields.AddAttribute(1, "Text", "Name");
                fields.AddAttribute(2, "Value", "UidString");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The drop-down loads its own data from ApiMeasuresUrl through an OData v4 data manager
        /// and sends HeaderData as request headers. The chosen item's Uid goes into
        /// model.MeasureUnitId, and Name is shown.
        /// </summary>
        private void BuildMeasureUnitDropDown(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<Guid?, MeasureUnitModel>>(0);
            builder.AddAttribute(1, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.StartsWith);
            builder.AddAttribute(2, "Placeholder", Local["SalesItemEdit_SelectMeasureUnit"].Value);
            builder.AddAttribute(3, "Value", model.MeasureUnitId);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => model.MeasureUnitId = value));
            builder.AddAttribute(5, "ValueExpression", (Expression<Func<Guid?>>)(() => model.MeasureUnitId));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(0);
                content.AddAttribute(1, "Url", ApiMeasuresUrl);
                content.AddAttribute(2, "Headers", HeaderData);
                content.AddAttribute(3, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                content.AddAttribute(4, "CrossDomain", true);
                content.CloseComponent();

                content.OpenComponent<DropDownListFieldSettings>(5);
                content.AddAttribute(6, "Text", "Name");
                content.AddAttribute(7, "Value", "Uid");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds model.IsActive through the checkbox's Checked, CheckedChanged and
        /// CheckedExpression trio, the same value, callback and expression pattern as the other
        /// inputs.
        /// </summary>
        private void BuildActiveCheckBox(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfCheckBox<bool>>(0);
            builder.AddAttribute(1, "Checked", model.IsActive);
            builder.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => model.IsActive = value));
            builder.AddAttribute(3, "CheckedExpression", (Expression<Func<bool>>)(() => model.IsActive));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {

            // Gives the first render an EditContext, because rendering can happen while the awaits
            // below are pending and EditForm needs either a model or an EditContext.
            editContext = new EditContext(model);

            await base.OnInitializedAsync();

            model = new SalesItemBasicInfoModel();

            // LoadModel replaces both model and editContext, so the instance created just above is
            // discarded.
            await LoadModel();

            // Authors are fetched only after the item has loaded; the component re-renders once
            // this method completes, which fills the multi-select.
            localAuthors = await Http.GetFromJsonAsync<List<BsAuthorModel>>(ApiAllAuthorsUrl, tokenString);
        }
        private async Task LoadModel()
        {

            // The GET must return an object, because EditContext throws when it is given a null
            // model.
            model = await Http.GetFromJsonAsync<SalesItemBasicInfoModel>(ApiGetUrl, tokenString);

            // A new EditContext is required because an EditContext stays tied to the model
            // instance it was created with.
            editContext = new EditContext(model);

        }

        /// <summary>
        /// Validation runs through editContext, which also makes the ValidationMessage components
        /// show field errors. Only a valid model is posted, back to ApiGetUrl, the same URL it was
        /// loaded from.
        /// </summary>
        private async Task OnSaveClick()
        {

            bool retval;
            retval = editContext.Validate();

            // Clears any earlier error on every click, including when validation then fails.
            ErrorMessage = "";

            if (retval)
            {
                var hr = await Http.PostAsJsonAsync(ApiGetUrl, model, tokenString);
                // Any non-success status, such as 400 or 500, sets the error text instead.
                if (hr.IsSuccessStatusCode == true)
                {
                    InfoMessage = Local["MSG_INFO_DATA_SAVED"];
                    // The screen leaves only after a successful save, so failed validation or a
                    // failed post keeps the edits and shows the message.
                    NavigationManager.NavigateTo("/SalesItems");
                }
                else
                    ErrorMessage = Local["DOCUMENT_TYPE_ERROR_MESSAGE"];
            }

        }
    }
}
