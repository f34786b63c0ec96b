/*
 * Runs the campaign step of the discount wizard, where the user either picks an existing campaign
 * from a remote dropdown or reveals a text field to name a new one. Initialization fetches an
 * access token, puts it into an Authorization header dictionary and builds the campaign endpoint
 * from BasePath. The render tree hands both to a Syncfusion data manager that uses the OData v4
 * adaptor. The chosen campaign's Guid is written to Model.SelectedCampaignId and a typed name to
 * Model.CampaignName, so the choice travels on in the shared wizard model. The step lets the
 * wizard continue as soon as initialization ends, without requiring either choice.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;


namespace B2BAdmin50.Components.Discounts.Wizard
{
    [Authorize]
    public class NewDiscountStepFour : ComponentBase
    {

        [Parameter]
        public CreateDiscountWizardModel Model { get; set; }

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private LocalState localState { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [CascadingParameter]
        protected internal B2BAdmin50.Components.Wizard wizard { get; set; }

        string ShowHideNewCampaignStyle = "display:none";
        string uriGetCampaigns = "";
        string uriGetCampaignsQuery = "";
        string tokenString = "";
        /// <summary>
        /// Header set handed to the data manager and filled with the bearer token during
        /// initialization; that is the only place that adds to it, so Dictionary.Add sees the
        /// Authorization key once.
        /// </summary>
        IDictionary<string, string> HeaderData = new Dictionary<string, string>();
        /// <summary>
        /// Asks the data manager to fetch only the uid and name fields and to request a total count
        /// alongside the results.
        /// </summary>
        public Syncfusion.Blazor.Data.Query Query = new Syncfusion.Blazor.Data.Query().Select(new List<string> { "uid", "name" }).RequiresCount();

        /// <summary>
        /// Sequence numbers are constant literals so Blazor can diff frames between renders. The
        /// three rows are the campaign dropdown with its clear button, the reveal button, and the
        /// hidden new-campaign name field.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "id", "steps-uid-0-p-3");
            builder.AddAttribute(2, "role", "tabpanel");
            builder.AddAttribute(3, "aria-labelledby", "steps-uid-0-h-3");
            builder.AddAttribute(4, "class", "body");
            builder.AddAttribute(5, "aria-hidden", "true");
            builder.AddMarkupContent(6, "<div class=\"row\"><label for=\"firstName3\">\n            Kampanje u koje treba dodati popuste\n            <a role=\"button\" data-toggle=\"tooltip\" data-placement=\"top\" title data-original-title=\"Pojavljuje se samo ukoliko je čekirano polje.\"><i class=\"bx bxs-info-circle\"></i></a></label>\n\n        <p>Kampanja u kojoj će se pojaviti definisani popust. Ova opcija se koristi ukoliko želite da u istoj listi, na istom linku, prikažete više različitih popusta i da pratite njihove performanse.</p></div>\n\n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-md-6");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "form-group");
            // Value type is Guid and item type is GuidNameModel; the field settings below map the
            // displayed text to name and the value to uid.
            builder.OpenComponent<SfDropDownList<Guid, GuidNameModel>>(13);
            builder.AddAttribute(14, "Query", Query);
            builder.AddAttribute(15, "FilterType", FilterType.StartsWith);
            builder.AddAttribute(16, "Placeholder", "Odaberite akciju");
            builder.AddAttribute(17, "Value", Model.SelectedCampaignId);
            // Value, ValueChanged and ValueExpression together form a two-way binding on
            // Model.SelectedCampaignId, so picking a campaign updates the model directly.
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<Guid>(this, (Guid value) => Model.SelectedCampaignId = value));
            builder.AddAttribute(19, "ValueExpression", (Expression<Func<Guid>>)(() => Model.SelectedCampaignId));
            // Index is bound two-way to selectedCampaignIndex, which lets OnCampaignClear reset
            // the selected position.
            builder.AddAttribute(20, "Index", selectedCampaignIndex);
            builder.AddAttribute(21, "IndexChanged", EventCallback.Factory.Create<int?>(this, (int? value) => selectedCampaignIndex = value));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(dropdownBuilder =>
            {
                // Loads campaigns from uriGetCampaigns with the Authorization header; both values
                // are set in OnInitializedAsync.
                dropdownBuilder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(23);
                dropdownBuilder.AddAttribute(24, "Url", uriGetCampaigns);
                dropdownBuilder.AddAttribute(25, "Headers", HeaderData);
                dropdownBuilder.AddAttribute(26, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                dropdownBuilder.AddAttribute(27, "CrossDomain", true);
                dropdownBuilder.CloseComponent();
                dropdownBuilder.AddMarkupContent(28, "\n\n                    ");
                dropdownBuilder.OpenComponent<DropDownListFieldSettings>(29);
                dropdownBuilder.AddAttribute(30, "Text", "name");
                dropdownBuilder.AddAttribute(31, "Value", "uid");
                dropdownBuilder.CloseComponent();
            }));
            // Stores the rendered dropdown so OnCampaignClear can call ClearAsync on it; the
            // reference only exists after the component has rendered.
            builder.AddComponentReferenceCapture(32, reference => dropdownCampaigns = (SfDropDownList<Guid, GuidNameModel>)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(33, "\n\n                ");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(36, "type", "button");
            // Clears the selection in the model, in the dropdown and in the tracked index.
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnCampaignClear)));
            builder.AddMarkupContent(38, "\n                    Poništi\n                ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n\n            <br>");
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n\n        <div class=\"col-md-2\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(41, "\n\n\n    ");

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "row");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col-md-6");
            builder.OpenElement(46, "button");
            // Only reveals the name field and creates nothing by itself; the typed name is simply
            // kept in Model.CampaignName.
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ShowNewCampaign)));
            builder.AddAttribute(48, "class", "btn btn-primary btn-sm");
            builder.AddContent(49, "Dodaj novu kampanju");
            builder.CloseElement();
            builder.AddMarkupContent(50, "\n\n            <br>\n            <br>");
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n\n        <div class=\"col-md-12\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(52, "\n\n    ");

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "row");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "col-md-6");
            // Starts as "display:none"; ShowNewCampaign sets it to an empty string to show the
            // field.
            builder.AddAttribute(57, "style", ShowHideNewCampaignStyle);
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "form-group");
            builder.AddMarkupContent(60, "<label for=\"firstName3\">\n                    Naziv kampanje\n                    <a role=\"button\" data-toggle=\"tooltip\" data-placement=\"top\" title data-original-title=\"Naziv kampanje\"><i class=\"bx bxs-info-circle\"></i></a></label>\n                ");
            builder.OpenElement(61, "input");
            builder.AddAttribute(62, "type", "text");
            builder.AddAttribute(63, "class", "form-control required");
            builder.AddAttribute(64, "id", "firstName3");
            builder.AddAttribute(65, "name", "firstName");
            builder.AddAttribute(66, "placeholder", "Naziv kampanje");
            builder.AddAttribute(67, "value", BindConverter.FormatValue(Model.CampaignName));
            // The binder updates Model.CampaignName on the change event, which fires when the
            // input loses focus or Enter is pressed, not on each keystroke.
            builder.AddAttribute(68, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.CampaignName = value, Model.CampaignName));
            // Tells the renderer that the onchange handler updates the value attribute, which
            // keeps the DOM value and the model in step.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {

            var accessTokenResult = await TokenProvider.RequestAccessToken();

           
            tokenString = string.Empty;
            // Without a token the header dictionary stays empty, so the campaign request carries
            // no Authorization header.
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;
                HeaderData.Add("Authorization", "bearer " + tokenString);
            }
            // Plain concatenation means BasePath has to end in a slash.
            uriGetCampaigns = Configuration["BasePath"] + "api/salesdiscount";
            uriGetCampaignsQuery = Configuration["BasePath"] + "api/salesdiscount/?$select=uid,name";

            // Set unconditionally, so the user can move on with no campaign chosen and no new name
            // entered.
            wizard.CanContinue = true;



        }

        SfDropDownList<Guid, GuidNameModel> dropdownCampaigns { get; set; }
        /// <summary>
        /// Nullable so the dropdown can start with no index; OnCampaignClear sets it to -1 after
        /// clearing.
        /// </summary>
        int? selectedCampaignIndex;

        void ShowNewCampaign()
        {
            ShowHideNewCampaignStyle = "";
        }
        /// <summary>
        /// Resets Model.SelectedCampaignId to Guid.Empty, clears the dropdown's own selection, and
        /// then sets the tracked index to -1.
        /// </summary>
        async Task OnCampaignClear()
        {
            Model.SelectedCampaignId = default;
            await dropdownCampaigns.ClearAsync();
            selectedCampaignIndex = -1;
        }
    }
}
