/*
 * Edits one CMS page's path settings in a Blazor WebAssembly admin screen. On initialization the
 * component sets the breadcrumb, gets a bearer token and loads the page record by path and
 * application ids, and the form appears only once that record exists. The render tree is built by
 * hand: BuildRenderTree wraps an EditForm around BuildFormFields, which uses small helpers to emit
 * label, text-input and switch rows bound directly to the loaded model. A valid submit posts the
 * whole model back and, on success, reloads the page list; both requests reuse the token captured
 * during initialization.
 */
using Blazored.SessionStorage;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using B2BAdmin50.Components;

namespace B2BAdmin50.Pages.CMS
{
    /// <summary>
    /// Both route segments must parse as GUIDs, otherwise the URL does not match this route.
    /// </summary>
    [Authorize]
    [Route("/CMS/Pages/Edit/{ApplicationId:guid}/{PathId:guid}")]
    public class EditPagesAdministration : BaseComponent
    {
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Null until LoadModel succeeds; BuildRenderTree checks it to decide whether to show the
        /// form, and every bound input reads and writes this same instance.
        /// </summary>
        AspnetPathModel aspnetPathModel;
        private string LastSubmitResult;
        public DateTime TodayDateValue = DateTime.Now;
        string Name { get; set; }
        [Parameter] public Guid ApplicationId { get; set; }
        [Parameter]
        public Guid PathId { get; set; }
        /// <summary>
        /// Set by LoadModel to the GET address it requested.
        /// </summary>
        string uriGetContentHeader { get; set; }
        public string curentPageUrl { get; set; }

        /// <summary>
        /// Sequence numbers are literal constants so the renderer can match frames between renders.
        /// The wrapper divs and the form element always render, so a failed load leaves an empty
        /// card.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-content");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");
            builder.OpenElement(6, "form");
            builder.AddAttribute(7, "class", "form form-horizontal");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "form-body");
            if (aspnetPathModel != null)
            {
                builder.OpenComponent<EditForm>(10);
                builder.AddAttribute(11, "Model", aspnetPathModel);
                // The EditForm validates first and then calls exactly one of these two callbacks;
                // only the valid one saves.
                builder.AddAttribute(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<EditContext, Task>(ValidFormSubmitted)));
                builder.AddAttribute(13, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, new Action<EditContext>(InvalidFormSubmitted)));
                // The EditContext argument is ignored: the child content always renders
                // BuildFormFields, which reads aspnetPathModel directly.
                builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Added after all five elements are closed, so the style sits beside the card rather
            // than inside it; it hides the status text of Syncfusion upload file items.
            builder.AddMarkupContent(15, "<style>\n    .e-upload .e-upload-files .e-upload-file-list .e-file-container .e-file-status {\n        display: none\n    }\n</style>");
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Placed first inside the EditForm so the model's data annotations are checked and the
            // ValidationMessage components emitted by AddTextInput have messages to show.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row");
            // Unlike the other rows, Url and Master Template use fixed English text instead of
            // localized strings.
            builder.AddMarkupContent(3, "<div class=\"col-md-4\"><label>Url</label></div>");
            // Each helper call gets its own outer sequence number and opens a region, so the
            // helpers' internal numbers restart at 0 without clashing with each other.
            AddTextInput(builder, 4, "Url", aspnetPathModel.Path, value => aspnetPathModel.Path = value, () => aspnetPathModel.Path);
            AddLabel(builder, 5, Local["EditPagesAdministration_Title"]);
            AddTextInput(builder, 6, Local["EditPagesAdministration_PageName"], aspnetPathModel.PageName, value => aspnetPathModel.PageName = value, () => aspnetPathModel.PageName);
            AddLabel(builder, 7, Local["EditPagesAdministration_CustomRedirect"]);
            AddTextInput(builder, 8, Local["EditPagesAdministration_CustomRedirect"], aspnetPathModel.CustomRedirect, value => aspnetPathModel.CustomRedirect = value, () => aspnetPathModel.CustomRedirect);
            AddLabel(builder, 9, Local["EditPagesAdministration_Sequence"]);
            // OrderNo goes through the same string input, so the sequence value is set from the
            // typed text.
            AddTextInput(builder, 10, Local["EditPagesAdministration_Sequence"], aspnetPathModel.OrderNo, value => aspnetPathModel.OrderNo = value, () => aspnetPathModel.OrderNo);
            AddLabel(builder, 11, Local["EditPagesAdministration_Visible"]);
            // Switch ids must be unique on the page because each switch's label targets its input
            // through the for attribute.
            AddSwitch(builder, 12, "customSwitch3", aspnetPathModel.VisibleInMenu, value => aspnetPathModel.VisibleInMenu = value);
            builder.AddMarkupContent(13, "<div class=\"col-md-4\"><label>Master Template</label></div>");
            AddTextInput(builder, 14, "Master Template", aspnetPathModel.MasterTemplate, value => aspnetPathModel.MasterTemplate = value, () => aspnetPathModel.MasterTemplate);
            AddLabel(builder, 15, Local["EditPagesAdministration_SearchTitle"]);
            AddTextInput(builder, 16, Local["EditPagesAdministration_SearchTitle"], aspnetPathModel.SearchTitle, value => aspnetPathModel.SearchTitle = value, () => aspnetPathModel.SearchTitle);
            AddLabel(builder, 17, Local["EditPagesAdministration_TitleFormat"]);
            AddTextInput(builder, 18, Local["EditPagesAdministration_TitleFormat"], aspnetPathModel.TitleFormat, value => aspnetPathModel.TitleFormat = value, () => aspnetPathModel.TitleFormat);
            AddLabel(builder, 19, Local["EditPagesAdministration_Description"]);
            AddTextInput(builder, 20, Local["EditPagesAdministration_Description"], aspnetPathModel.Description, value => aspnetPathModel.Description = value, () => aspnetPathModel.Description);
            AddLabel(builder, 21, Local["EditPagesAdministration_NonRegistered"]);
            AddSwitch(builder, 22, "customSwitch1", aspnetPathModel.AnonymousAccess, value => aspnetPathModel.AnonymousAccess = value);
            AddLabel(builder, 23, Local["EditPagesAdministration_PageCaching"]);
            AddSwitch(builder, 24, "customSwitch2", aspnetPathModel.CanCache, value => aspnetPathModel.CanCache = value);
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "style", "float: right");
            builder.AddAttribute(27, "class", "mb-2");
            // The back link navigates without saving, so edits held only in aspnetPathModel are
            // lost.
            builder.OpenElement(28, "a");
            builder.AddAttribute(29, "class", "btn btn-light");
            builder.AddAttribute(30, "href", "/CMS/Pages");
            builder.AddAttribute(31, "data-i18n");
            builder.AddContent(32, Local["BTN_BACK"]);
            builder.CloseElement();
            // A plain submit input; the surrounding EditForm handles the submit event and picks
            // the valid or invalid callback.
            builder.OpenElement(33, "input");
            builder.AddAttribute(34, "type", "submit");
            builder.AddAttribute(35, "class", "btn btn-lg btn-success");
            builder.AddAttribute(36, "value", (string)Local["BTN_SAVE"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-4");
            builder.OpenElement(2, "label");
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits one column holding a text input and its validation message. The value is formatted
        /// through BindConverter, the change event's binder passes the new text to setter, and
        /// SetUpdatesAttributeName tells the renderer the browser changes the value attribute
        /// itself, so diffing does not overwrite typed text. The field expression tells
        /// ValidationMessage which model property's errors to list.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setter, Expression<Func<string>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-8 form-group");
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "text");
            builder.AddAttribute(4, "class", "form-control required");
            builder.AddAttribute(5, "placeholder", placeholder);
            builder.AddAttribute(6, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenComponent<ValidationMessage<string>>(8);
            builder.AddAttribute(9, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same binding pattern as AddTextInput but for a boolean checkbox on its checked
        /// attribute. The empty label linked by id is what the custom-switch CSS draws as the
        /// toggle, and clicking it flips the input.
        /// </summary>
        private void AddSwitch(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-8 form-group");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "custom-control custom-switch custom-control-inline mt-50");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "class", "custom-control-input");
            builder.AddAttribute(7, "id", id);
            builder.AddAttribute(8, "checked", BindConverter.FormatValue(value));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(10, "<label class=\"custom-control-label mr-1\" for=\"" + id + "\"></label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Serializes the whole model with System.Text.Json and posts it with the token captured at
        /// initialization. On a failed status it records the code, for example "Save failed: 400",
        /// re-renders and stays on the form so edits are kept; on success it leaves for the page
        /// list.
        /// </summary>
        public async Task ValidFormSubmitted(EditContext editContext)
        {
            string uri = Configuration["BasePath"] + "api/PostPathSettings/";
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

            request.Content = (new StringContent(JsonSerializer.Serialize(aspnetPathModel), Encoding.UTF8, "application/json"));
            using var httpResponse = await Http.SendAsync(request);
            if (!httpResponse.IsSuccessStatusCode)
            {
                LastSubmitResult = "Save failed: " + (int)httpResponse.StatusCode;
                StateHasChanged();
                return;
            }
            StateHasChanged();
            ViewContent();
        }

        /// <summary>
        /// Runs when DataAnnotations validation fails; nothing is sent to the server.
        /// </summary>
        private void InvalidFormSubmitted(EditContext editContext)
        {
            LastSubmitResult = "OnInvalidSubmit was executed";
        }
        /// <summary>
        /// Expects the raw file as a data URL string and splits it at most once on ";base64,", so
        /// the second element is the payload after the marker, which is then decoded from Base64.
        /// Input without the marker yields a single element and result[1] throws
        /// IndexOutOfRangeException; a malformed payload makes FromBase64String throw
        /// FormatException.
        /// </summary>
        private void uploadStart(UploadingEventArgs args)
        {
            string[] result = ((args.FileData.RawFile).ToString()).Split(new string[] { ";base64," }, 2, StringSplitOptions.RemoveEmptyEntries);
                        byte[] bytearray = System.Convert.FromBase64String(result[1]);
                        MemoryStream ms = new MemoryStream(bytearray);
            StateHasChanged();
            Console.WriteLine("saved image");
        }

        /// <summary>
        /// forceLoad true makes the browser reload the page list instead of routing in-app, so the
        /// list is fetched fresh from the server.
        /// </summary>
        public void ViewContent()
        {
            NavigationManager.NavigateTo("/CMS/Pages",true);

        }
        /// <summary>
        /// Order matters: the token must be stored before LoadModel, because LoadModel sends
        /// tokenString as its bearer header. If TryGetToken fails, tokenString keeps whatever value
        /// it already had and the load is still attempted.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            // The edit crumb rebuilds this page's own address from the two route ids.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>() { new BreadcrumbPages() { Name = Local["Breadcrumb_Pages"], Uri = "/CMS/Pages" }, 
                                                                               new BreadcrumbPages() { Name = Local["Breadcrumb_EditPage"], Uri = "/CMS/Pages/Edit/" + ApplicationId.ToString() + "/" + PathId.ToString() } });

            accessTokenResult = await TokenProvider.RequestAccessToken();
            if (accessTokenResult.TryGetToken(out var token))
            {

                tokenString = token.Value;

            }
            await LoadModel();

        }
        /// <summary>
        /// The endpoint takes the path id before the application id, the reverse of the route
        /// order. A failed status returns quietly, leaving aspnetPathModel null so no form renders;
        /// on success the JSON body becomes the model the form binds to.
        /// </summary>
        private async Task LoadModel()
        {
            uriGetContentHeader = Configuration["BasePath"] + "api/GetPathByUid/" + PathId.ToString() + "/" + ApplicationId.ToString();
            var request = new HttpRequestMessage(HttpMethod.Get, uriGetContentHeader);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                      
            using var httpResponse = await Http.SendAsync(request);
            if (!httpResponse.IsSuccessStatusCode)
            {
                return;
            }
            aspnetPathModel = await httpResponse.Content.ReadFromJsonAsync<AspnetPathModel>();

        }

    }
}
