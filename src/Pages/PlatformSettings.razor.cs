/*
 * Lets a signed-in user pick an application and edit its platform settings, building all markup
 * directly with RenderTreeBuilder calls. OnInitializedAsync gets an access token, builds the API
 * addresses from the BasePath setting and loads the application list into a select. Choosing an
 * application sets BoundID, whose setter starts ValueChanged; that method fetches the settings
 * object and the path list and splits the stored mail strings into lists. The form renders only
 * while PlatformConfValues is non-null, and each input's setter lambda writes straight into that
 * object. SaveValues joins the mail lists back into strings and posts the whole object for the
 * selected application, using the same token string that initialization stored.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.DropDowns;
using System.Security.Claims;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Page component that needs an authenticated user. Its instance fields are shared between the
    /// render code and the async loaders: aplicationGroups fills the selector, while
    /// PlatformConfValues and paths drive the settings form.
    /// </summary>
    [Authorize]
    [Route("/Settings/General")]
    public class PlatformSettings : ComponentBase
    {
        /// <summary>
        /// Null until GetApplications finishes. While it is null, the select renders with no
        /// options at all, not even the placeholder.
        /// </summary>
        public List<AspnetApplicationModel> aplicationGroups;

        protected AccessTokenResult accessTokenResult { get; set; }
        /// <summary>
        /// Set from the "oid" claim during initialization, and left null when the user has no such
        /// claim.
        /// </summary>
        protected string UserId { get; set; }

        [CascadingParameter]Guid SelectedApplication { get; set; }
        /// <summary>
        /// Empty until initialization gets a token. If the provider yields none, it stays empty and
        /// every request below still sends a Bearer header built from it.
        /// </summary>
        string tokenString = "";
        /// <summary>
        /// ValueChanged appends "/" and the application id to this base.
        /// </summary>
        public string ApiSettingsUrlBase { get; set; }
        /// <summary>
        /// Like ApiSettingsUrlBase, this gets "/" plus the application id appended for the paths
        /// request.
        /// </summary>
        public string ApiSettingsUrlBasePaths { get; set; }
        public string ApiSettingsUrl { get; set; }
        /// <summary>
        /// Filled with an Authorization entry during initialization, while the requests in this
        /// class set their own header on each HttpRequestMessage.
        /// </summary>
        private IDictionary<string, string> HeaderData = new Dictionary<string, string>();

        /// <summary>
        /// Sequence numbers are fixed literals for each source position, so the renderer can match
        /// frames between renders. The option loop reuses 34 to 36 for every item because those
        /// items come from the same position. The settings sections appear only while
        /// PlatformConfValues is set.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local["PlatformSettings_SelectApp"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-content");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-md-4");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "form-group");
            builder.OpenElement(15, "label");
            builder.AddAttribute(16, "for", "firstName3");
            builder.AddContent(17, Local["PlatformSettings_ChApp"].Value);
            builder.AddMarkupContent(18, " ");
            builder.OpenElement(19, "a");
            builder.AddAttribute(20, "role", "button");
            builder.AddAttribute(21, "data-toggle", "tooltip");
            builder.AddAttribute(22, "data-placement", "top");
            builder.AddAttribute(23, "title");
            builder.AddAttribute(24, "data-original-title", Local["PlatformSettings_SelectApp"].Value);
            builder.AddMarkupContent(25, "<i class=\"bx bxs-info-circle\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "select");
            builder.AddAttribute(27, "class", "form-control");
            builder.AddAttribute(28, "id", "basicSelect");
            // The value is formatted through BindConverter. The onchange binder parses the posted
            // string back to a Guid and assigns BoundID, whose setter starts loading that
            // application's settings.
            builder.AddAttribute(29, "value", BindConverter.FormatValue(BoundID));
            builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder<Guid>(this, value => BoundID = value, BoundID));
            // Tells the renderer that this onchange updates the "value" attribute, so it can keep
            // the DOM value in step with BoundID after the event.
            builder.SetUpdatesAttributeName("value");
            if (aplicationGroups != null)
            {
                builder.OpenElement(31, "option");
                builder.AddAttribute(32, "value", "0");
                builder.AddContent(33, Local["PlatformSettings_Select"].Value);
                builder.CloseElement();
                foreach (AspnetApplicationModel c in aplicationGroups)
                {
                    builder.OpenElement(34, "option");
                    // Each option carries the application id as its value, which the binder above
                    // turns back into a Guid when the user picks it.
                    builder.AddAttribute(35, "value", c.ApplicationId);
                    builder.AddContent(36, c.ApplicationName);
                    builder.CloseElement();
                }
            }
            // These five closes end the select, form-group, column, card-body and the first
            // card-content. The outer card div opened at sequence 0 stays open until the end of
            // the method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "card-content");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card-body");
            // ValueChanged sets this to null before each load, so the whole form and the save
            // button disappear while a new application's settings are fetched.
            if (PlatformConfValues != null)
            {
                // Each section gets its own outer sequence, from 41 to 45. Its rows lambda becomes
                // a RenderFragment that AddSection renders inside its region, so the row indices
                // start again at 0 in every section.
                AddSection(builder, 41, "PlatformSettings_CMS", rows =>
                {
                    // Path rows choose from the paths list, which ValueChanged fetches separately
                    // for each application.
                    AddPathRow(rows, 0, "PlatformSettings_DefaultLoginRedirectPage", PlatformConfValues.DefaultLoginRedirectPage, value => PlatformConfValues.DefaultLoginRedirectPage = value);
                    AddPathRow(rows, 1, "PlatformSettings_DefaultMobileLoginRedirectPage", PlatformConfValues.DefaultMobileLoginRedirectPage, value => PlatformConfValues.DefaultMobileLoginRedirectPage = value);
                    AddSwitchRow(rows, 2, "PlatformSettings_Redirect", "customSwitch23", PlatformConfValues.REDIRECT, value => PlatformConfValues.REDIRECT = value);
                    AddTextRow(rows, 3, "PlatformSettings_SiteTemplate", PlatformConfValues.SiteTemplate, value => PlatformConfValues.SiteTemplate = value);
                    AddTextRow(rows, 4, "PlatformSettings_SiteSkin", PlatformConfValues.SiteSkin, value => PlatformConfValues.SiteSkin = value);
                });

                AddSection(builder, 42, "PlatformSettings_eBusiness", rows =>
                {
                    AddSwitchRow(rows, 0, "PlatformSettings_ShowOnlyItemsOnStock", "customSwitch1", PlatformConfValues.ShowOnlyItemsOnStock, value => PlatformConfValues.ShowOnlyItemsOnStock = value);
                    // T is inferred from the property's type, so the same helper serves every
                    // numeric setting.
                    AddNumberRow(rows, 1, "PlatformSettings_MinimumStockToShow", PlatformConfValues.MinimumStockToShow, value => PlatformConfValues.MinimumStockToShow = value);
                    AddSwitchRow(rows, 2, "PlatformSettings_ShowPropertyOnList", "customSwitch2", PlatformConfValues.ShowPropertyOnList, value => PlatformConfValues.ShowPropertyOnList = value);
                    AddSwitchRow(rows, 3, "PlatformSettings_ActionDiscountInList", "customSwitch3", PlatformConfValues.ActionDiscountInList, value => PlatformConfValues.ActionDiscountInList = value);
                    AddNumberRow(rows, 4, "PlatformSettings_listImgSize", PlatformConfValues.listImgSize, value => PlatformConfValues.listImgSize = value);
                    AddNumberRow(rows, 5, "PlatformSettings_detailsImgSize", PlatformConfValues.detailsImgSize, value => PlatformConfValues.detailsImgSize = value);
                    AddSwitchRow(rows, 6, "PlatformSettings_ClientAccountMoviements", "customSwitch4", PlatformConfValues.ClientAccountMoviements, value => PlatformConfValues.ClientAccountMoviements = value);
                });

                AddSection(builder, 43, "PlatformSettings_Ecommerce", rows =>
                {
                    AddLabelColumn(rows, 0, "PlatformSettings_BCCMail");
                    rows.AddMarkupContent(1, "<div class=\"col-md-8 form-group\"></div>");
                    AddLabelColumn(rows, 2, "PlatformSettings_CCMail");
                    rows.AddMarkupContent(3, "<div class=\"col-md-8 form-group\"></div>");
                    AddSwitchRow(rows, 4, "PlatformSettings_MailToCreator", "customSwitch5", PlatformConfValues.MailToCreator, value => PlatformConfValues.MailToCreator = value);
                    AddSwitchRow(rows, 5, "PlatformSettings_MailToAgent", "customSwitch6", PlatformConfValues.MailToAgent, value => PlatformConfValues.MailToAgent = value);
                    // The lambda that returns MailBody is passed on as the editor's
                    // ValueExpression, alongside the setter that receives its changes.
                    AddRichTextRow(rows, 6, "PlatformSettings_MailBody", PlatformConfValues.MailBody, value => PlatformConfValues.MailBody = value, () => PlatformConfValues.MailBody);
                    AddTextRow(rows, 7, "PlatformSettings_MailSubject", PlatformConfValues.MailSubject, value => PlatformConfValues.MailSubject = value);
                    AddSwitchRow(rows, 8, "PlatformSettings_ApplySalesRulesOnlyPuchasePage", "customSwitch7", PlatformConfValues.ApplySalesRulesOnlyPuchasePage, value => PlatformConfValues.ApplySalesRulesOnlyPuchasePage = value);
                });

                AddSection(builder, 44, "PlatformSettings_WebParts", rows =>
                {
                    AddSwitchRow(rows, 0, "PlatformSettings_DisclamerForClient", "customSwitch8", PlatformConfValues.DisclamerForClient, value => PlatformConfValues.DisclamerForClient = value);
                    AddNumberRow(rows, 1, "PlatformSettings_MaxDevicesPerUser", PlatformConfValues.MaxDevicesPerUser, value => PlatformConfValues.MaxDevicesPerUser = value);
                    AddTextRow(rows, 2, "PlatformSettings_MaxDevicesPerUserAlertMail", PlatformConfValues.MaxDevicesPerUserAlertMail, value => PlatformConfValues.MaxDevicesPerUserAlertMail = value);
                    AddTextRow(rows, 3, "PlatformSettings_MaxDevicesPerUserMessage", PlatformConfValues.MaxDevicesPerUserMessage, value => PlatformConfValues.MaxDevicesPerUserMessage = value);
                    AddSwitchRow(rows, 4, "PlatformSettings_LoginNotification", "customSwitch12", PlatformConfValues.LoginNotification, value => PlatformConfValues.LoginNotification = value);
                    AddTextRow(rows, 5, "PlatformSettings_TOMail", PlatformConfValues.TOMail, value => PlatformConfValues.TOMail = value);
                    AddTextRow(rows, 6, "PlatformSettings_LoginNotificationBCCMail", PlatformConfValues.LoginNotificationBCCMail, value => PlatformConfValues.LoginNotificationBCCMail = value);
                    AddSwitchRow(rows, 7, "PlatformSettings_LoginNotificationMailToAgent", "customSwitch9", PlatformConfValues.LoginNotificationMailToAgent, value => PlatformConfValues.LoginNotificationMailToAgent = value);
                    AddTextRow(rows, 8, "PlatformSettings_DefaultGroupDescription", PlatformConfValues.DefaultGroupDescription, value => PlatformConfValues.DefaultGroupDescription = value);
                    AddSwitchRow(rows, 9, "PlatformSettings_ShowGroupDescriptionOnlyFirstPage", "customSwitch10", PlatformConfValues.ShowGroupDescriptionOnlyFirstPage, value => PlatformConfValues.ShowGroupDescriptionOnlyFirstPage = value);
                    AddTextRow(rows, 10, "PlatformSettings_FrontConfigurationSellerman", PlatformConfValues.FrontConfigurationSellerman, value => PlatformConfValues.FrontConfigurationSellerman = value);
                    AddTextRow(rows, 11, "PlatformSettings_FrontConfiguration", PlatformConfValues.FrontConfiguration, value => PlatformConfValues.FrontConfiguration = value);
                    AddTextRow(rows, 12, "PlatformSettings_TitlePrefix", PlatformConfValues.TitlePrefix, value => PlatformConfValues.TitlePrefix = value);
                    AddSwitchRow(rows, 13, "PlatformSettings_SEO", "customSwitch11", PlatformConfValues.SEO, value => PlatformConfValues.SEO = value);
                    AddTextRow(rows, 14, "PlatformSettings_ItemType", PlatformConfValues.ItemType, value => PlatformConfValues.ItemType = value);
                });

                AddSection(builder, 45, "PlatformSettings_Other", rows =>
                {
                    AddNumberRow(rows, 0, "PlatformSettings_ExportSalesInterval", PlatformConfValues.ExportSalesInterval, value => PlatformConfValues.ExportSalesInterval = value);
                    AddRichTextRow(rows, 1, "PlatformSettings_CustomCSS", PlatformConfValues.CustomCSS, value => PlatformConfValues.CustomCSS = value, () => PlatformConfValues.CustomCSS);
                });

                // The save button sits outside the section forms, so type="submit" has no form to
                // submit and only the SaveValues click handler runs.
                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "col-sm-12 d-flex justify-content-end");
                builder.OpenElement(48, "button");
                builder.AddAttribute(49, "type", "submit");
                builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveValues));
                builder.AddAttribute(51, "class", "btn btn-primary mr-1 mb-1");
                builder.AddContent(52, Local["PlatformSettings_SaveBtn"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(53, "<style>\n    .property-section table td {\n        width: 50%;\n    }\n\n    .property-section table div {\n        padding-left: 10px;\n        padding-top: 35px;\n    }\n\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n\n    .control_wrapper {\n        width: 350px;\n        margin: 0 auto;\n        padding-top: 70px;\n    }\n</style>");
        }

        /// <summary>
        /// Wraps the rows in card header, body, form and row markup. OpenRegion gives the frames
        /// inside their own sequence numbering from 0, so these fixed numbers 0 to 15 stay valid
        /// wherever the helper is called.
        /// </summary>
        private void AddSection(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment rows)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-header");
            builder.OpenElement(2, "h4");
            builder.AddAttribute(3, "class", "card-title");
            builder.AddContent(4, Local[titleKey].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-content");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body");
            builder.OpenElement(9, "form");
            builder.AddAttribute(10, "class", "form form-horizontal");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "form-body");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row");
            // Adding a RenderFragment as content runs it against this builder at this position,
            // inside the "row" div.
            builder.AddContent(15, rows);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The label takes the col-md-4 column, and each row helper follows it with a col-md-8
        /// column, so 4 plus 8 fill one line of the twelve-column row.
        /// </summary>
        private void AddLabelColumn(RenderTreeBuilder builder, int sequence, string key)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-4");
            builder.OpenElement(2, "label");
            builder.AddContent(3, Local[key].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The id links the empty label to its checkbox, so it must be unique on the page. The
        /// callers meet this with distinct customSwitchN ids.
        /// </summary>
        private void AddSwitchRow(RenderTreeBuilder builder, int sequence, string key, string id, bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            AddLabelColumn(builder, 0, key);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-8 form-group");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "custom-control custom-switch custom-control-inline mt-50");
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "checkbox");
            builder.AddAttribute(7, "class", "custom-control-input");
            builder.AddAttribute(8, "id", id);
            builder.AddAttribute(9, "checked", BindConverter.FormatValue(value));
            // The binder converts the posted checked state to a bool and passes it to the setter,
            // with the current value given as the existing value.
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            // Lets the renderer update the checkbox's checked state to match the bound value after
            // the change event.
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            // The label has no text. The custom-control classes draw the switch, and the label's
            // for attribute makes a click on it toggle the hidden checkbox.
            builder.AddMarkupContent(11, "<label class=\"custom-control-label mr-1\" for=\"" + id + "\"></label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The binding uses onchange, so the setter runs when the input commits its value (for
        /// example on blur), not on each keystroke.
        /// </summary>
        private void AddTextRow(RenderTreeBuilder builder, int sequence, string key, string value, Action<string> setter)
        {
            builder.OpenRegion(sequence);
            AddLabelColumn(builder, 0, key);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-8 form-group");
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "text");
            builder.AddAttribute(5, "class", "form-control");
            builder.AddAttribute(6, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Formats and parses with the invariant culture because a number input's value always uses
        /// '.' as the decimal separator. Under a culture that writes 2.5 as "2,5", culture-specific
        /// formatting would hand the input a value it cannot show.
        /// </summary>
        private void AddNumberRow<T>(RenderTreeBuilder builder, int sequence, string key, T value, Action<T> setter)
        {
            builder.OpenRegion(sequence);
            AddLabelColumn(builder, 0, key);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-8 form-group");
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "number");
            builder.AddAttribute(5, "class", "form-control");
            builder.AddAttribute(6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a Syncfusion drop-down over the paths list, which is read at render time, and
        /// sends each selection to the setter.
        /// </summary>
        private void AddPathRow(RenderTreeBuilder builder, int sequence, string key, string value, Action<string> setter)
        {
            builder.OpenRegion(sequence);
            AddLabelColumn(builder, 0, key);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-8 form-group");
            builder.OpenComponent<SfDropDownList<string, string>>(3);
            builder.AddAttribute(4, "Placeholder", Local["PlatformSettings_SelectDef"].Value);
            builder.AddAttribute(5, "DataSource", paths);
            builder.AddAttribute(6, "value", value);
            // The callback passes the newly chosen path string to the setter, which stores it on
            // PlatformConfValues.
            builder.AddAttribute(7, "valueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Edits flow from the editor's ValueChanged to the setter. The toolbar uses the page-wide
        /// Tooltype and Tools, so every rich-text row shares one toolbar layout.
        /// </summary>
        private void AddRichTextRow(RenderTreeBuilder builder, int sequence, string key, string value, Action<string> setter, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            AddLabelColumn(builder, 0, key);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-8 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "control-section");
            builder.OpenComponent<SfRichTextEditor>(5);
            builder.AddAttribute(6, "Height", "500px");
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            // The child content holds the toolbar settings and a hidden text input that is bound
            // to the same value and setter as the editor.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RichTextEditorToolbarSettings>(0);
                content.AddAttribute(1, "Type", Tooltype);
                content.AddAttribute(2, "Items", Tools);
                content.CloseComponent();
                content.AddMarkupContent(3, "<br>");
                content.OpenElement(4, "input");
                content.AddAttribute(5, "type", "text");
                content.AddAttribute(6, "style", "display:none;");
                content.AddAttribute(7, "value", BindConverter.FormatValue(value));
                content.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The setter stores the id and then starts ValueChanged without awaiting it. The call
        /// returns at ValueChanged's first await, after PlatformConfValues is already null, so the
        /// render that follows the change event hides the previous form.
        /// </summary>
        public Guid BoundID
        {
            get { return _boundID; }
            set
            {
                _boundID = value;
                // The discarded task finishes later and re-renders on its own through
                // StateHasChanged.
                _ = ValueChanged(value);
            }
        }

        /// <summary>
        /// Maps the toolbar-mode choice to a ToolbarType. Any string other than "Expand" or "Multi
        /// Row" leaves Tooltype unchanged, and the Options list below offers exactly these two
        /// strings.
        /// </summary>
        private void valueChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, GameFields> args)
        {
            switch (args.Value)
            {
                case "Expand":
                    Tooltype = ToolbarType.Expand;
                    break;
                case "Multi Row":
                    Tooltype = ToolbarType.MultiRow;
                    break;
            }
        }
        public async Task SaveValues()
        {
            uriSaveSiteSettings = Configuration["BasePath"] + "api/SaveSiteSettings/" + BoundID.ToString();
            if (BCCMails != null)
            {
                string concatenado = "";
                foreach (string x in BCCMails)
                    concatenado += x + ";";
                PlatformConfValues.BCCMail = concatenado;
            }
            if (CCMails != null)
            {
                string concatenado = "";
                foreach (string x in CCMails)
                    concatenado += x + ";";
                PlatformConfValues.CCMail = concatenado;
            }
            // Posts the whole settings object as JSON, including every value the form's setters
            // have changed since it was loaded.
            HttpResponseMessage response = await Http.PostAsJsonAsync(uriSaveSiteSettings, PlatformConfValues, tokenString);

            // Re-renders once the save request has completed.
            StateHasChanged();
        }

        /// <summary>
        /// The steps run in order because GetApplications needs both tokenString and uriGetApp,
        /// which are set only after the token request and the address setup.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // These properties are static, so resetting them here clears them for every instance
            // of this page in the application.
            ErrorMessage = "";
            InfoMessage = "";
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authState.User;
            if (user.Identity.IsAuthenticated)
            {
                // The Any check means FirstOrDefault finds a claim on the next line, so .Value is
                // never read from a null claim.
                if (user.Claims.Any(x => x.Type == "oid"))
                    UserId = user.Claims.Where(x => x.Type == "oid").FirstOrDefault().Value;
            }
            accessTokenResult = await TokenProvider.RequestAccessToken();
            tokenString = String.Empty;
            // When no token is available, tokenString keeps the empty value set just above and
            // HeaderData gets no entry.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }

            // BasePath is joined directly with "api/...", so it has to end with '/'. For example,
            // "/svc/" gives "/svc/api/GetApplications".
            uriGetApp = Configuration["BasePath"] + "api/GetApplications";
            ApiSettingsUrlBase = Configuration["BasePath"] + "api/GetSiteSettings";
            ApiSettingsUrlBasePaths = Configuration["BasePath"] + "api/GetPaths";
            // SaveValues replaces this with a version that has the application id appended.
            uriSaveSiteSettings = Configuration["BasePath"] + "api/SaveSiteSettings";

            await GetApplications();

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Sends a GET request with the bearer token, reads the body as a JSON array of
        /// applications and replaces aplicationGroups with it. That list is the one the select
        /// renders.
        /// </summary>
        private async Task GetApplications()
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uriGetApp);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            HttpResponseMessage httpResponse = await Http.SendAsync(request);
            // The using block disposes the response after its body has been read.
            using (httpResponse)
            {
                var oInformationlst = await httpResponse.Content.ReadFromJsonAsync<List<AspnetApplicationModel>>();
                aplicationGroups = oInformationlst;
            }
        }
        /// <summary>
        /// Loads one application's settings and its path list, in that order, using the same token.
        /// Callers are BoundID's setter, which does not await it, and onChangeSelectedApp, which
        /// does.
        /// </summary>
        public async Task ValueChanged(Guid value)
        {
            // The previous application's form is hidden until this one's settings have loaded, and
            // stays hidden if they fail, so its values cannot be saved to this application.
            PlatformConfValues = null;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, ApiSettingsUrlBase + "/" + value.ToString());
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            HttpResponseMessage httpResponse = await Http.SendAsync(request);
            using (httpResponse)
            {
                if (!httpResponse.IsSuccessStatusCode) return;
                var oInformationlst = await httpResponse.Content.ReadFromJsonAsync<B2BAdmin.ViewModels.PlatformConfiguration>();
                PlatformConfValues = oInformationlst;

                // The path list is requested only after the settings load succeeds, reusing the
                // request variable with the same bearer token.
                request = new HttpRequestMessage(HttpMethod.Get, ApiSettingsUrlBasePaths + "/" + value.ToString());
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                // The using declaration disposes this second response when the enclosing using
                // block ends.
                using var httpResponse2 = await Http.SendAsync(request);
                var oInformationlst2 = await httpResponse2.Content.ReadFromJsonAsync<List<string>>();
                paths = oInformationlst2;

                // The mail fields are stored as ';'-separated strings. A missing one gives an empty
                // list.
                BCCMails = (PlatformConfValues.BCCMail ?? "").Split(';').ToList();
                CCMails = (PlatformConfValues.CCMail ?? "").Split(';').ToList();

                BCCMails = BCCMails.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                CCMails = CCMails.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();

                // An explicit re-render is needed because this method can run unawaited from
                // BoundID's setter, and the automatic render after the change event has already
                // happened by the time these awaits finish.
                StateHasChanged();
            }
        }
        /// <summary>
        /// Null until the first application is loaded, and replaced on every later selection.
        /// </summary>
        private List<string> paths;
        /// <summary>
        /// Runs a Syncfusion Excel export of Grid when the clicked toolbar item's id is
        /// "Grid_excelexport". Other items do nothing.
        /// </summary>
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            if (args.Item.Id == "Grid_excelexport")
            {
                await Grid.ExportToExcelAsync();
            }
        }
        /// <summary>
        /// Null means no application's settings are loaded. The render code uses it as the switch
        /// that shows or hides the whole form and the save button.
        /// </summary>
        private B2BAdmin.ViewModels.PlatformConfiguration PlatformConfValues;
        private SfGrid<SiteSettings> Grid;
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private LocalState localState { get; set; }
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Every visible label and title is looked up by key through this localizer.
        /// </summary>
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        /// <summary>
        /// Only "BasePath" is read from here, to build each API address.
        /// </summary>
        [Inject] private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Filled by ValueChanged from the stored ';'-separated string and joined back in
        /// SaveValues.
        /// </summary>
        public List<string> BCCMails = new List<string>();
        public List<string> CCMails = new List<string>();
        /// <summary>
        /// Static, so its value is shared by all instances of the page.
        /// </summary>
        protected static string ErrorMessage { get; set; } = "";
        protected static string InfoMessage { get; set; } = "";
        /// <summary>
        /// Loads settings for the chosen application unless the chosen value is Guid.Empty. Unlike
        /// BoundID's setter, it awaits ValueChanged and then re-renders once more.
        /// </summary>
        private async void onChangeSelectedApp(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid, AspnetApplicationModel> args)
        {
            this.SelectedApp = args.Value;
            if (SelectedApp != Guid.Empty)
            {
                await ValueChanged(args.Value);

                this.StateHasChanged();
            }
        }

        string uriGetApp;
        string uriSaveSiteSettings;
        /// <summary>
        /// Starts as a fresh random Guid that matches no application. This initializer bypasses the
        /// BoundID setter, so no settings load until the user picks an application.
        /// </summary>
        public Guid _boundID = Guid.NewGuid();
        #region RichText
        public Guid SelectedApp { get; set; } = Guid.Empty;
        /// <summary>
        /// Read by every rich-text toolbar and changed by valueChange.
        /// </summary>
        private ToolbarType Tooltype = ToolbarType.MultiRow;
        private string DropValue { get; set; } = "Expand";
        /// <summary>
        /// Items appear on the rich-text toolbar in this order, with the Separator entries dividing
        /// them into groups.
        /// </summary>
        private List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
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
               Command = ToolbarCommand.SourceCode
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
           }
        };

        /// <summary>
        /// The value strings must match the cases in valueChange exactly, or a choice will not
        /// change the toolbar type.
        /// </summary>
        private List<GameFields> Options = new List<GameFields>(){
            new GameFields(){
                value="Expand",
                text="Expand"
            },
            new GameFields(){
                value="Multi Row",
                text="Multi Row"
            }
        };
        /// <summary>
        /// One drop-down entry: value is what valueChange compares, and text is what the user sees.
        /// </summary>
        private class GameFields
        {
            public string value { get; set; }
            public string text { get; set; }
        }
        #endregion
    }
}
