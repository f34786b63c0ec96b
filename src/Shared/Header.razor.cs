/*
 * Renders the admin top bar: navigation, culture switcher, notifications and login display, plus
 * two confirmation dialogs that send a cache-removal or API-reset request for chosen applications.
 * Clicking the brush or reset icon runs an open handler, which loads the application list if it is
 * still empty, clears the confirmation checkbox and opens the matching modal. The user picks
 * applications, ticks the checkbox and presses the button; RemoveCache or ResetAPI then sends a
 * PUT with the selected IDs and reports the outcome through one of two toasts. Both dialogs share
 * one application list, one selection, one confirmation flag and one tooltip flag, so a value set
 * in one dialog shows in the other. The toast and modal fields are filled by reference captures
 * during rendering, so they are only usable once the first render has finished.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Blazored.LocalStorage;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Notifications;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;

namespace B2BAdmin50.Shared
{
    /// <summary>
    /// Only authenticated users can render the component; the bearer token used in the PUT requests
    /// comes from the inherited tokenString.
    /// </summary>
    [Authorize]
    public class Header : BaseGridComponent<SiteSettingsModel>
    {
        [Inject]
        private HttpClient http { get; set; } = null!;

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; } = null!;
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        /// <summary>
        /// Filled only by GetSiteSettings; the markup does not read it.
        /// </summary>
        private List<SiteSettingsModel> siteSettingsList = new List<SiteSettingsModel>();

        /// <summary>
        /// Data source for both multi-selects. It is loaded lazily by the open handlers and kept
        /// for the component's lifetime, so the server is asked again only while the list is empty.
        /// </summary>
        private List<AspnetApplicationModel> aspnetApplications = new List<AspnetApplicationModel>();
        /// <summary>
        /// The current selection, shared by both dialogs through two-way binding. It is replaced
        /// with a new empty list after every send, whether the send succeeded or failed.
        /// </summary>
        private List<AspnetApplicationModel> selectedApplications = new List<AspnetApplicationModel>();
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, not by the caller, and used to
        /// open and close the remove-cache dialog.
        /// </summary>
        public Modal ModalRemoveCache { get; set; } = null!;

        public Modal ModalResetApi { get; set; } = null!;

        /// <summary>
        /// Confirmation flag shared by both dialogs. While it is true the multi-select is locked
        /// and the action button can be enabled; the open handlers reset it to false.
        /// </summary>
        private bool isCheckboxChecked = false;
        /// <summary>
        /// Drives the inline visibility style of the footer tooltip and is toggled by the mouseover
        /// and mouseout handlers.
        /// </summary>
        private bool showTooltip = false;

        /// <summary>
        /// Both toasts are set by reference captures during rendering and get their Content
        /// assigned just before ShowAsync is called.
        /// </summary>
        public SfToast ToastObjFail = null!;
        public SfToast ToastObjSuccess = null!;

        /// <summary>
        /// Raw CSS for the icon buttons and the footer tooltip, emitted as markup at the very end
        /// of the render tree.
        /// </summary>
        private const string HeaderStyle = "<style>\n\n    .button {\n        padding:13px 0;\n    }\n\n    .button i {\n        font-size:1.5rem;\n        padding: 0.5rem;\n        cursor: pointer;\n    }\n\n    .button i:hover{\n        color: var(--primary);\n    }\n\n    .tooltip-container {\n        position: relative;\n        display: inline-block;\n    }\n\n    .tooltip-message {\n        visibility: hidden;\n        width: 145px;\n        background-color: white;\n        border: 1px solid lightgrey;\n        border-radius:unset;\n        margin-bottom: 5px;\n        font-size: 0.85rem;\n        text-align: right;\n        padding: 5px 5px;\n        /* Position the tooltip */\n        position: absolute;\n        z-index: 1;\n        bottom: 100%;\n        left: 6%;\n        margin-left: -60px;\n</style>";

        /// <summary>
        /// Builds the markup by hand. Each sequence number must stay unique and constant so the
        /// Blazor diff can match frames between renders; renumbering or reusing a number breaks
        /// that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Success toast
            builder.OpenComponent<SfToast>(0);
            // The success toast hides after 5000 ms and is pinned to the top-right corner through
            // the nested ToastPosition.
            builder.AddAttribute(1, "Timeout", 5000);
            builder.AddAttribute(2, "CssClass", "e-toast-success");
            builder.AddAttribute(3, "Height", "400");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<ToastPosition>(5);
                toast.AddAttribute(6, "X", "Right");
                toast.AddAttribute(7, "Y", "Top");
                toast.CloseComponent();
            }));
            // Stores the rendered toast instance so handleResponse and the action handlers can set
            // its Content and show it.
            builder.AddComponentReferenceCapture(8, component => ToastObjSuccess = (SfToast)component);
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            // Failure toast
            builder.OpenComponent<SfToast>(10);
            builder.AddAttribute(11, "Timeout", 5000);
            builder.AddAttribute(12, "CssClass", "e-toast-danger");
            builder.AddAttribute(13, "Height", "400");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<ToastPosition>(15);
                toast.AddAttribute(16, "X", "Right");
                toast.AddAttribute(17, "Y", "Top");
                toast.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(18, component => ToastObjFail = (SfToast)component);
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\n\n");

            // Navigation bar
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "navbar-wrapper");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "navbar-container content");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "navbar-collapse");
            builder.AddAttribute(26, "id", "navbar-mobile");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "mr-auto float-left bookmark-wrapper d-flex align-items-center");
            // Static markup for the mobile menu toggle, which only shows below the xl breakpoint
            // because of the d-xl-none class.
            builder.AddMarkupContent(29, "<ul class=\"nav navbar-nav\"><li class=\"nav-item mobile-menu d-xl-none mr-auto\"><a class=\"nav-link nav-menu-main menu-toggle hidden-xs\" href=\"javascript:void(0);\"><i class=\"ficon bx bx-menu\"></i></a></li></ul>\n                ");
            builder.OpenComponent<BreadcrumbNew>(30);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n            ");

            builder.OpenElement(32, "ul");
            builder.AddAttribute(33, "class", "nav navbar-nav float-right");

            builder.OpenElement(34, "li");
            builder.AddAttribute(35, "class", "nav-item CultureSwitcher");
            builder.OpenComponent<CultureSwitcher>(36);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n                ");

            builder.OpenElement(38, "li");
            builder.AddAttribute(39, "class", "dropdown dropdown-notification nav-item AuthorizeView");
            builder.OpenComponent<AuthorizeView>(40);
            // Notify and PushNotification render only when AuthorizeView sees an authorized user.
            // The authentication state parameter is accepted but not read.
            builder.AddAttribute(41, "ChildContent", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenComponent<Notify>(42);
                authorized.CloseComponent();
                authorized.AddContent(43, " ");
                authorized.OpenComponent<PushNotification>(44);
                authorized.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(45, "\n                ");

            builder.OpenElement(46, "li");
            builder.AddAttribute(47, "class", "dropdown dropdown-notification nav-item AuthorizeView button");
            // The brush icon opens the remove-cache dialog. The handler may await an HTTP fetch of
            // the application list before the modal appears.
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenRemoveCachePopUp));
            builder.AddMarkupContent(49, "<i class=\"bx bx-brush\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(50, "\n                ");

            builder.OpenElement(51, "li");
            builder.AddAttribute(52, "class", "dropdown dropdown-notification nav-item AuthorizeView button");
            // The reset icon opens the reset-API dialog and follows the same lazy-load path.
            builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenResetAPIPopUp));
            builder.AddMarkupContent(54, "<i class=\"bx bx-reset\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(55, "\n\n                ");

            builder.OpenElement(56, "li");
            builder.AddAttribute(57, "class", "dropdown dropdown-user nav-item LoginDisplay");
            builder.OpenComponent<LoginDisplay>(58);
            builder.CloseComponent();
            builder.CloseElement();

            // These four CloseElement calls close the ul, navbar-collapse, navbar-container and
            // navbar-wrapper elements, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\n\n");

            // Remove cache dialog
            builder.OpenComponent<Modal>(60);
            builder.AddAttribute(61, "Width", 800);
            builder.AddAttribute(62, "Title", (RenderFragment)(title =>
            {
                title.AddContent(63, Local["PopUp_RemoveCache"].Value);
            }));
            builder.AddAttribute(64, "Body", (RenderFragment)(body =>
            {
                body.AddContent(65, Local["RemoveCache_PopUp_Text"].Value);
                body.AddMarkupContent(66, "\n        ");
                body.OpenElement(67, "div");
                body.AddMarkupContent(68, "<br>\n            ");
                // The checkbox-mode multi-select binds to a List<AspnetApplicationModel>, so the
                // bound value holds whole model objects rather than bare IDs.
                body.OpenComponent<SfMultiSelect<List<AspnetApplicationModel>, AspnetApplicationModel>>(69);
                body.AddAttribute(70, "Placeholder", Local["SelectApplication"].Value);
                body.AddAttribute(71, "AllowFiltering", true);
                body.AddAttribute(72, "DataSource", (IEnumerable<AspnetApplicationModel>)aspnetApplications);
                body.AddAttribute(73, "Mode", VisualMode.CheckBox);
                body.AddAttribute(74, "EnableVirtualization", true);
                body.AddAttribute(75, "EnablePersistence", true);
                // Once the confirmation box is ticked the selection is frozen, so the IDs that are
                // confirmed are the ones that get sent.
                body.AddAttribute(76, "Enabled", !isCheckboxChecked);
                body.AddAttribute(77, "Value", selectedApplications);
                // ValueChanged and ValueExpression together make up the two-way binding on
                // selectedApplications.
                body.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<List<AspnetApplicationModel>>(this, value => selectedApplications = value));
                body.AddAttribute(79, "ValueExpression", (Expression<Func<List<AspnetApplicationModel>>>)(() => selectedApplications));
                body.AddAttribute(80, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<MultiSelectFieldSettings>(81);
                    // Maps ApplicationName to the text shown in the list and ApplicationId to the
                    // item value; the request body is built from ApplicationId too.
                    fields.AddAttribute(82, "Text", "ApplicationName");
                    fields.AddAttribute(83, "Value", "ApplicationId");
                    fields.CloseComponent();
                }));
                body.CloseComponent();
                body.AddMarkupContent(84, "\n            <br>\n            <br>    \n            ");
                body.OpenElement(85, "input");
                body.AddAttribute(86, "type", "checkbox");
                // The checkbox stays disabled until at least one application is chosen. For
                // example, with 0 selected it cannot be ticked; after picking 2 it becomes active.
                body.AddAttribute(87, "disabled", selectedApplications.Count == 0);
                body.AddAttribute(88, "checked", BindConverter.FormatValue(isCheckboxChecked));
                // CreateBinder converts the onchange payload to a bool and writes it into
                // isCheckboxChecked. SetUpdatesAttributeName tells the renderer that this event
                // updates "checked", which keeps the DOM state in line with the field.
                body.AddAttribute(89, "onchange", EventCallback.Factory.CreateBinder(this, value => isCheckboxChecked = value, isCheckboxChecked));
                body.SetUpdatesAttributeName("checked");
                body.CloseElement();
                body.AddMarkupContent(90, "\n            ");
                body.AddContent(91, Local["PopUp_Agree_Checkbox"].Value);
                body.CloseElement();
            }));
            builder.AddAttribute(92, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(93, "div");
                footer.AddAttribute(94, "class", "tooltip-container");
                // The hover handlers sit on the wrapping div rather than on the button, so they
                // run even while the button is disabled.
                footer.AddAttribute(95, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, ShowTooltip));
                footer.AddAttribute(96, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, HideTooltip));
                footer.OpenElement(97, "button");
                footer.AddAttribute(98, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(99, "type", "button");
                footer.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveCache));
                // The button is enabled only when both conditions hold. For example, 2 apps
                // selected with the box ticked enables it; 2 apps with the box unticked, or the
                // box ticked with 0 apps, keeps it disabled.
                footer.AddAttribute(101, "disabled", !isCheckboxChecked || selectedApplications.Count == 0);
                footer.AddContent(102, Local["BTN_REMOVECACHE"].Value);
                footer.CloseElement();
                footer.AddMarkupContent(103, "\n            ");
                footer.OpenElement(104, "span");
                footer.AddAttribute(105, "class", "tooltip-message");
                // The visibility style is written inline from showTooltip, so it overrides the
                // hidden default in the tooltip-message CSS.
                footer.AddAttribute(106, "style", "visibility: " + (showTooltip ? "visible" : "hidden") + ";");
                footer.AddContent(107, Local["Tooltip_AgreeValidation_Message"].Value);
                footer.CloseElement();
                footer.CloseElement();
            }));
            // Captures the Modal instance so the open handler and RemoveCache can call Open and
            // Close on it.
            builder.AddComponentReferenceCapture(108, component => ModalRemoveCache = (Modal)component);
            builder.CloseComponent();
            builder.AddMarkupContent(109, "\n\n");

            // Reset API dialog
            builder.OpenComponent<Modal>(110);
            builder.AddAttribute(111, "Width", 800);
            builder.AddAttribute(112, "Title", (RenderFragment)(title =>
            {
                title.AddContent(113, Local["PopUp_ResetApi"].Value);
            }));
            builder.AddAttribute(114, "Body", (RenderFragment)(body =>
            {
                body.AddContent(115, Local["ResetApi_PopUp_Text"].Value);
                body.AddMarkupContent(116, "\n        ");
                body.OpenElement(117, "div");
                body.AddMarkupContent(118, "<br>\n            ");
                body.OpenComponent<SfMultiSelect<List<AspnetApplicationModel>, AspnetApplicationModel>>(119);
                body.AddAttribute(120, "Placeholder", Local["SelectApplication"].Value);
                body.AddAttribute(121, "AllowFiltering", true);
                body.AddAttribute(122, "DataSource", (IEnumerable<AspnetApplicationModel>)aspnetApplications);
                body.AddAttribute(123, "Mode", VisualMode.CheckBox);
                body.AddAttribute(124, "EnableVirtualization", true);
                body.AddAttribute(125, "EnablePersistence", true);
                body.AddAttribute(126, "Enabled", !isCheckboxChecked);
                body.AddAttribute(127, "Value", selectedApplications);
                body.AddAttribute(128, "ValueChanged", EventCallback.Factory.Create<List<AspnetApplicationModel>>(this, value => selectedApplications = value));
                body.AddAttribute(129, "ValueExpression", (Expression<Func<List<AspnetApplicationModel>>>)(() => selectedApplications));
                body.AddAttribute(130, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<MultiSelectFieldSettings>(131);
                    fields.AddAttribute(132, "Text", "ApplicationName");
                    fields.AddAttribute(133, "Value", "ApplicationId");
                    fields.CloseComponent();
                }));
                body.CloseComponent();
                body.AddMarkupContent(134, "\n            <br>\n            <br>\n            ");
                body.OpenElement(135, "input");
                body.AddAttribute(136, "type", "checkbox");
                body.AddAttribute(137, "disabled", selectedApplications.Count == 0);
                body.AddAttribute(138, "checked", BindConverter.FormatValue(isCheckboxChecked));
                body.AddAttribute(139, "onchange", EventCallback.Factory.CreateBinder(this, value => isCheckboxChecked = value, isCheckboxChecked));
                body.SetUpdatesAttributeName("checked");
                body.CloseElement();
                body.AddMarkupContent(140, "\n            ");
                body.AddContent(141, Local["PopUp_Agree_Checkbox"].Value);
                body.CloseElement();
            }));
            builder.AddAttribute(142, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(143, "div");
                footer.AddAttribute(144, "class", "tooltip-container");
                footer.AddAttribute(145, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, ShowTooltip));
                footer.AddAttribute(146, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, HideTooltip));
                footer.OpenElement(147, "button");
                footer.AddAttribute(148, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(149, "type", "button");
                footer.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetAPI));
                // Same enable rule as the remove-cache button: the box must be ticked and at least
                // one application selected.
                footer.AddAttribute(151, "disabled", !isCheckboxChecked || selectedApplications.Count == 0);
                footer.AddContent(152, Local["BTN_RESETAPI"].Value);
                footer.CloseElement();
                footer.AddMarkupContent(153, "\n            ");
                footer.OpenElement(154, "span");
                footer.AddAttribute(155, "class", "tooltip-message");
                footer.AddAttribute(156, "style", "visibility: " + (showTooltip ? "visible" : "hidden") + ";");
                footer.AddContent(157, Local["Tooltip_AgreeValidation_Message"].Value);
                footer.CloseElement();
                footer.CloseElement();
            }));
            builder.AddComponentReferenceCapture(158, component => ModalResetApi = (Modal)component);
            builder.CloseComponent();
            builder.AddMarkupContent(159, "\n\n");
            // Added last so the style block follows all of the header markup.
            builder.AddMarkupContent(160, HeaderStyle);
        }

        private async Task GetSiteSettings()
        {
            // BasePath is prepended with no separator, so it must end with a slash for the
            // combined route to be valid.
            var url = Configuration["BasePath"] + "api/SiteSettings";

            // Replaces the whole list with the deserialized response, passing the inherited
            // tokenString along with the URL.
            siteSettingsList = await http.GetFromJsonAsync<List<SiteSettingsModel>>(url, tokenString);

        }

        private async Task GetAspnetApplications()
        {
            var url = Configuration["BasePath"] + "api/GetAspnetApplicationsForReset";
            // Replaces the shared data source. If the server returns an empty list, the next
            // dialog open will fetch again.
            aspnetApplications = await http.GetFromJsonAsync<List<AspnetApplicationModel>>(url, tokenString);
        }

        /// <summary>
        /// The modal is closed and the spinner started before the request, so the dialog is gone
        /// while the call is in flight.
        /// </summary>
        private async Task RemoveCache()
        {
            ModalRemoveCache.Close();
            StartSpinner();
            // Placeholder value that the send replaces. The catch block sets it to null so the
            // finally block skips handleResponse.
            HttpResponseMessage? response = new HttpResponseMessage();
            try
            {
                String url = Configuration["BasePath"] + "api/RemoveCache";
                HttpRequestMessage httprequest = new HttpRequestMessage(HttpMethod.Put, url)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(selectedApplications.Select(x => x.ApplicationId).ToList()), Encoding.UTF8, "application/json")
                };
                // The token is added per request through the Authorization header rather than on
                // the shared HttpClient.
                httprequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                response = await http.SendAsync(httprequest);

            }
            catch (Exception ex)
            {
                // Any exception during the build or send shows a fixed English message, not a
                // localized one, and no server text.
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
                response = null;
            }
            finally
            {
                StopSpinner();
                // The selection is cleared on every outcome, so the next dialog opens with nothing
                // selected even though the application list is kept.
                selectedApplications = new List<AspnetApplicationModel>();
                if (response != null)
                {
                    // Runs only when a response arrived. It inspects the status code after the
                    // spinner has stopped.
                    await handleResponse(response);
                }
            }

        }
        /// <summary>
        /// Mirrors RemoveCache step for step but targets the ResetApi route with its own modal.
        /// </summary>
        private async Task ResetAPI()
        {
            ModalResetApi.Close();
            StartSpinner();
            // Same null-as-failure convention as RemoveCache: null tells the finally block that
            // the error toast has already been shown.
            HttpResponseMessage? response = new HttpResponseMessage();
            try
            {
                String url = Configuration["BasePath"] + "api/ResetApi";
                HttpRequestMessage httprequest = new HttpRequestMessage(HttpMethod.Put, url)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(selectedApplications.Select(x => x.ApplicationId).ToList()), Encoding.UTF8, "application/json")
                };
                httprequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
                response = await http.SendAsync(httprequest);
            }
            catch (Exception ex)
            {
                ToastObjFail.Content = "An error occurred. Please try again.";
                await ToastObjFail.ShowAsync();
                response = null;
            }
            finally
            {
                StopSpinner();
                // Cleared on every outcome, as in RemoveCache.
                selectedApplications = new List<AspnetApplicationModel>();
                if (response != null)
                {
                    await handleResponse(response);
                }
            }
        }

        /// <summary>
        /// Picks a toast by status code. A 2xx code shows the localized success text; any other
        /// code shows the raw response body as the error message.
        /// </summary>
        private async Task handleResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                ToastObjSuccess.Content = Local["Successful"];
                await ToastObjSuccess.ShowAsync();
            }
            else
            {
                // The response body text goes into the failure toast as it is, so whatever the
                // server returns on an error is what the user sees.
                var errorResponse = await response.Content.ReadAsStringAsync();
                ToastObjFail.Content = errorResponse;
                await ToastObjFail.ShowAsync();
            }
        }

        /// <summary>
        /// Shows the hint only while the confirmation box is unticked. Once it is ticked, hovering
        /// leaves showTooltip unchanged.
        /// </summary>
        private void ShowTooltip()
        {
            if (!isCheckboxChecked)
            {
                showTooltip = true;
            }
        }

        /// <summary>
        /// Always hides the hint on mouseout, whatever the checkbox state.
        /// </summary>
        private void HideTooltip()
        {
            showTooltip = false;
        }

        /// <summary>
        /// Fetches the application list only when it is empty, then clears the confirmation so
        /// every opening requires a fresh tick before the action button can be used.
        /// </summary>
        private async Task OpenRemoveCachePopUp()
        {
            if (aspnetApplications.Count == 0)
            {
                await GetAspnetApplications();
            }
            // The reset happens before Open, so the modal first renders with the box unticked and
            // the multi-select unlocked.
            isCheckboxChecked = false;
            ModalRemoveCache.Open();
        }

        /// <summary>
        /// Same flow as OpenRemoveCachePopUp, using the reset-API modal; both read and reset the
        /// same shared state.
        /// </summary>
        private async Task OpenResetAPIPopUp()
        {
            if (aspnetApplications.Count == 0)
            {
                await GetAspnetApplications();
            }
            isCheckboxChecked = false;
            ModalResetApi.Open();
        }
    }
}
