/*
 * Renders the payment-method settings page as a Syncfusion grid that loads, pages, filters, sorts
 * and edits payment method rows through an OData v4 endpoint built from configuration.
 * OnInitializedAsync sets the breadcrumb and ApiUrl, and BuildGridContent passes ApiUrl and
 * HeaderData from the base grid component to the data manager. BuildRenderTree builds the card
 * markup by hand, hands the grid body to BuildGridContent and the columns to BuildColumns. The
 * processor column shows stored processor codes as localized labels and offers the
 * externalProcesors list in both its edit and filter dropdowns. The three boolean columns share
 * BoolFilterTemplate.
 */
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using B2BAdmin50.Localization;


namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/PaymentMethod")]
    public class PaymentMethod : BaseGridComponent<PaymentMethodModel>
    {
        #region Var part
        [Parameter]
        public int idType { get; set; }
        /// <summary>
        /// Item shape for the processor dropdowns. ID is the code written into
        /// ExternalPaymentProcessor, and Text is the label the list shows, as mapped in
        /// BuildProcessorFieldSettings.
        /// </summary>
        public class ExternalProcesor {
            public string ID { get; set; }
            public string Text { get; set; }
        }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        bool IsVisible { get; set; } = true;
        private PaymentMethodModel paymentMethodModel { get; set; } = new PaymentMethodModel();
        /// <summary>
        /// Fixed choices for the processor edit and filter dropdowns. Each ID needs a matching case
        /// in the column Template's switch, or saved rows with that code show an empty cell. The
        /// Text here appears only in the dropdowns, while grid cells use localized strings, so a
        /// new processor needs an entry here and a case there.
        /// </summary>
        private List<ExternalProcesor> externalProcesors = new List<ExternalProcesor>()
        {
            new ExternalProcesor(){
                ID ="0",
                Text = "Nema procesora"
            },
            new ExternalProcesor(){
                ID ="8",
                Text = "Intesa banka"
            },
            new ExternalProcesor(){
                ID ="PAYPAL",
                Text = "Plaćanje paypalom"
            },
            new ExternalProcesor(){
                ID ="BANKART",
                Text = "Plaćanje Bank Art procesorom (Slovenija)"
            }
        };
        #endregion

        #region Method part
        protected override async Task OnInitializedAsync() {
            await base.OnInitializedAsync();
            // Replaces the breadcrumb trail with one entry that points back to this page's own
            // route.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
            {
                new BreadcrumbPages()
                {
                    Name = Local["Breadcrumb_PaymentMethods"],
                    Uri = $"/Settings/PaymentMethod"
                },
            }
            );
            // Plain string concatenation, so BasePath must end with a slash. A BasePath of "/x/"
            // gives "/x/api/PaymentMethod", but "/x" would give "/xapi/PaymentMethod".
            ApiUrl = Configuration["BasePath"] + "api/PaymentMethod";
        }
        #endregion

        #region Layout part
        /// <summary>
        /// Sequence numbers are fixed literals for each call site, which the Blazor diff relies on.
        /// A new element needs fresh numbers, and reusing or shuffling numbers within one builder
        /// makes the renderer match the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card PaymentMethod");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, (string)Local["PaymentMethod_PayMethods"]);
            builder.CloseElement();
            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "card-text");
            builder.AddContent(9, (string)Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body card-dashboard");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "table-response");
            // The grid's behaviour comes from these attributes plus the settings components that
            // BuildGridContent adds as child content.
            builder.OpenComponent<SfGrid<PaymentMethodModel>>(16);
            builder.AddAttribute(17, "ID", "PaymentMethodGrid");
            builder.AddAttribute(18, "AllowResizing", true);
            builder.AddAttribute(19, "AllowPaging", true);
            builder.AddAttribute(20, "AllowFiltering", true);
            builder.AddAttribute(21, "AllowSorting", true);
            // These are Syncfusion's built-in toolbar item names. They open the dialog add and
            // edit forms and the confirmed delete configured in BuildGridContent.
            builder.AddAttribute(22, "Toolbar", (object)new List<string>() { "Add", "Edit", "Delete" });
            builder.AddAttribute(23, "Width", "100%");
            // Passed as a method group, so BuildGridContent runs again whenever the grid renders
            // its child content.
            builder.AddAttribute(24, "ChildContent", (RenderFragment)BuildGridContent);
            // Grid is assigned only once the component instance exists, so it stays null until the
            // first render has happened.
            builder.AddComponentReferenceCapture(25, value => Grid = (SfGrid<PaymentMethodModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n");
            // The stylesheet is emitted as raw markup after the card and is not scoped to this
            // component.
            builder.AddMarkupContent(27, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n</style>");
        }

        /// <summary>
        /// The grid reads these child components as configuration and does not render them as
        /// markup. Sequence numbers restart at 0 because this is a separate render fragment.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder) {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddAttribute(1, "AllowAdding", true);
            builder.AddAttribute(2, "AllowEditing", true);
            builder.AddAttribute(3, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(4, "AllowDeleting", true);
            // Dialog mode opens a modal form built from each column's EditType or EditTemplate for
            // both add and edit.
            builder.AddAttribute(5, "Mode", EditMode.Dialog);
            builder.CloseComponent();
            builder.OpenComponent<GridFilterSettings>(6);
            builder.AddAttribute(7, "Type", DefaultFilterMenu);
            builder.CloseComponent();
            builder.OpenComponent<GridPageSettings>(8);
            builder.AddAttribute(9, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(10, "PageSize", DefaultPageSize);
            builder.CloseComponent();
            // The ODataV4Adaptor makes the grid send paging, sorting and filtering as OData query
            // options to ApiUrl, so the endpoint must accept them. HeaderData is attached to those
            // requests.
            builder.OpenComponent<SfDataManager>(11);
            builder.AddAttribute(12, "Headers", HeaderData);
            builder.AddAttribute(13, "Url", ApiUrl);
            builder.AddAttribute(14, "Adaptor", Adaptors.ODataV4Adaptor);
            builder.AddComponentReferenceCapture(15, value => dm = (SfDataManager)value);
            builder.CloseComponent();
            builder.OpenComponent<GridColumns>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder) {
            // Hidden primary key. The grid uses Uid to tell rows apart on edit and delete, and the
            // details link further down builds its URL from it.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "100");
            builder.AddAttribute(2, "Field", "Uid");
            builder.AddAttribute(3, "HeaderText", "Uid");
            builder.AddAttribute(4, "IsPrimaryKey", true);
            builder.AddAttribute(5, "Visible", false);
            builder.AddAttribute(6, "ValidationRules", new ValidationRules() { Required = true });
            builder.AddAttribute(7, "TextAlign", TextAlign.Right);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(8);
            builder.AddAttribute(9, "Field", "Name");
            builder.AddAttribute(10, "HeaderText", (string)Local["PaymentMethod_Name"]);
            builder.AddAttribute(11, "ValidationRules", new ValidationRules() { Required = true });
            builder.AddAttribute(12, "Width", "200");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(13);
            builder.AddAttribute(14, "Field", "Description");
            builder.AddAttribute(15, "HeaderText", (string)Local["PaymentMethod_Description"]);
            builder.AddAttribute(16, "Width", "250");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(17);
            builder.AddAttribute(18, "Field", "ExternalPaymentProcessor");
            builder.AddAttribute(19, "HeaderText", (string)Local["PaymentMethod_ExternalPaymentProcessor"]);
            builder.AddAttribute(20, "Width", "180");
            // Maps the stored code to a localized label. A code with no case falls to default, and
            // the cell stays empty. Each branch uses its own sequence numbers, so the diff never
            // mixes up spans from different branches.
            builder.AddAttribute(21, "Template", (RenderFragment<object>)(context => templateBuilder =>
            {
                switch ((context as PaymentMethodModel).ExternalPaymentProcessor)
                {
                    case "0":
                        templateBuilder.OpenElement(0, "span");
                        templateBuilder.AddContent(1, (string)Local["PaymentMethod_NoProcessor"]);
                        templateBuilder.CloseElement();
                        break;
                    case "8":
                        templateBuilder.OpenElement(2, "span");
                        templateBuilder.AddContent(3, (string)Local["PaymentMethod_IntesaBank"]);
                        templateBuilder.CloseElement();
                        break;
                    case "PAYPAL":
                        templateBuilder.OpenElement(4, "span");
                        templateBuilder.AddContent(5, (string)Local["PaymentMethod_PayPalPayment"]);
                        templateBuilder.CloseElement();
                        break;
                    case "BANKART":
                        templateBuilder.OpenElement(6, "span");
                        templateBuilder.AddContent(7, (string)Local["PaymentMethod_BankArtSlovenia"]);
                        templateBuilder.CloseElement();
                        break;
                    default:
                        break;
                }
            }));
            // Value, ValueChanged and ValueExpression together make the same binding that
            // @bind-Value would generate. ValueChanged writes the chosen ID straight into the row
            // object being edited, and the grid saves that object when the dialog is submitted.
            builder.AddAttribute(22, "EditTemplate", (RenderFragment<object>)(context => editBuilder =>
            {
                var item = context as PaymentMethodModel;
                editBuilder.OpenComponent<SfDropDownList<string, ExternalProcesor>>(0);
                editBuilder.AddAttribute(1, "DataSource", (IEnumerable<ExternalProcesor>)externalProcesors);
                editBuilder.AddAttribute(2, "Placeholder", (string)Local["PaymentMethod_ExternalPaymentProcessor"]);
                editBuilder.AddAttribute(3, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                editBuilder.AddAttribute(4, "Value", item.ExternalPaymentProcessor);
                editBuilder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.ExternalPaymentProcessor = value));
                editBuilder.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => item.ExternalPaymentProcessor));
                editBuilder.AddAttribute(7, "ChildContent", (RenderFragment)BuildProcessorFieldSettings);
                editBuilder.CloseComponent();
            }));
            // Same dropdown, used in the filter menu and bound to the predicate's Value instead,
            // so picking an item sets the string the column is filtered by. AllowFiltering lets
            // the user type to narrow the list.
            builder.AddAttribute(23, "FilterTemplate", (RenderFragment<object>)(context => filterBuilder =>
            {
                var predicate = context as PredicateModel<string>;
                filterBuilder.OpenComponent<SfDropDownList<string, ExternalProcesor>>(0);
                filterBuilder.AddAttribute(1, "AllowFiltering", true);
                filterBuilder.AddAttribute(2, "DataSource", (IEnumerable<ExternalProcesor>)externalProcesors);
                filterBuilder.AddAttribute(3, "Placeholder", (string)Local["PaymentMethod_ExternalPaymentProcessor"]);
                filterBuilder.AddAttribute(4, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                filterBuilder.AddAttribute(5, "Value", predicate.Value);
                filterBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
                filterBuilder.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
                filterBuilder.AddAttribute(8, "ChildContent", (RenderFragment)BuildProcessorFieldSettings);
                filterBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(24);
            builder.AddAttribute(25, "Field", "Order");
            builder.AddAttribute(26, "HeaderText", (string)Local["PaymentMethod_Order"]);
            // NumericEdit gives the dialog a numeric input for Order instead of a text box.
            builder.AddAttribute(27, "EditType", Syncfusion.Blazor.Grids.EditType.NumericEdit);
            builder.AddAttribute(28, "Width", "180");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(29);
            builder.AddAttribute(30, "Field", "isActive");
            builder.AddAttribute(31, "HeaderText", (string)Local["PaymentMethod_IsActive"]);
            builder.AddAttribute(32, "DisplayAsCheckBox", true);
            builder.AddAttribute(33, "ValidationRules", new ValidationRules() { Required = true });
            builder.AddAttribute(34, "EditType", Syncfusion.Blazor.Grids.EditType.BooleanEdit);
            builder.AddAttribute(35, "Width", "180");
            // Each call builds a new fragment, so every boolean column gets its own filter
            // dropdown bound to its own predicate.
            builder.AddAttribute(36, "FilterTemplate", BoolFilterTemplate());
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(37);
            builder.AddAttribute(38, "HeaderText", (string)Local["PaymentMethod_PaymentDetails"]);
            builder.AddAttribute(39, "TextAlign", TextAlign.Right);
            builder.AddAttribute(40, "Width", "180");
            // Marking the column as neither addable nor editable keeps it out of the dialog's
            // input fields.
            builder.AddAttribute(41, "AllowAdding", false);
            builder.AddAttribute(42, "AllowEditing", false);
            // No Field is set, so this column is display only; IsVisible shows it.
            builder.AddAttribute(43, "Visible", IsVisible);
            // Renders an icon link to the row's details page. For example, a row whose Uid is 42
            // links to /Settings/PaymentMethodDetails/42.
            builder.AddAttribute(44, "Template", (RenderFragment<object>)(context => templateBuilder =>
            {
                var settingData = context as PaymentMethodModel;
                templateBuilder.OpenComponent<NavLink>(0);
                templateBuilder.AddAttribute(1, "href", "/Settings/PaymentMethodDetails/" + settingData.Uid.ToString());
                templateBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(linkBuilder =>
                {
                    linkBuilder.AddMarkupContent(0, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-show\" style=\"color: black;\"></i>");
                }));
                templateBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(45);
            builder.AddAttribute(46, "Field", "DiscountValue");
            // N2 shows two decimal places, so 5 is displayed as 5.00, with separators from the
            // current culture.
            builder.AddAttribute(47, "Format", "N2");
            builder.AddAttribute(48, "HeaderText", (string)Local["PaymentMethod_DiscountValue"]);
            builder.AddAttribute(49, "Width", "180");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(50);
            builder.AddAttribute(51, "Field", "ShowForClient");
            builder.AddAttribute(52, "HeaderText", (string)Local["PaymentMethod_ShowForClient"]);
            builder.AddAttribute(53, "DisplayAsCheckBox", true);
            builder.AddAttribute(54, "ValidationRules", new ValidationRules() { Required = true });
            // BooleanEdit gives a checkbox in the dialog, matching the checkbox display set just
            // above.
            builder.AddAttribute(55, "EditType", Syncfusion.Blazor.Grids.EditType.BooleanEdit);
            builder.AddAttribute(56, "Width", "180");
            builder.AddAttribute(57, "FilterTemplate", BoolFilterTemplate());
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(58);
            builder.AddAttribute(59, "Field", "ShowForPerson");
            builder.AddAttribute(60, "HeaderText", (string)Local["PaymentMethod_ShowForPerson"]);
            builder.AddAttribute(61, "DisplayAsCheckBox", true);
            builder.AddAttribute(62, "ValidationRules", new ValidationRules() { Required = true });
            builder.AddAttribute(63, "EditType", Syncfusion.Blazor.Grids.EditType.BooleanEdit);
            builder.AddAttribute(64, "Width", "180");
            builder.AddAttribute(65, "FilterTemplate", BoolFilterTemplate());
            builder.CloseComponent();
        }

        /// <summary>
        /// Tells both processor dropdowns to bind ExternalProcesor.ID as the value and show Text as
        /// the label. The edit template and the filter template both use this one method.
        /// </summary>
        private void BuildProcessorFieldSettings(RenderTreeBuilder builder) {
            builder.OpenComponent<DropDownListFieldSettings>(0);
            builder.AddAttribute(1, "Value", "ID");
            builder.AddAttribute(2, "Text", "Text");
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the filter-menu dropdown for the isActive, ShowForClient and ShowForPerson
        /// columns, listing boolFilterValues.
        /// </summary>
        private RenderFragment<object> BoolFilterTemplate() {
            return context => builder =>
            {
                var predicate = context as PredicateModel<bool>;
                builder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(0);
                builder.AddAttribute(1, "DataSource", (IEnumerable<BoolFilterValue>)boolFilterValues);
                builder.AddAttribute(2, "Value", predicate.Value);
                // A selection does two things: ValueChanged writes it into the predicate's Value,
                // and the DropDownListEvents child below also passes each change to boolchange.
                builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => predicate.Value = value));
                builder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => predicate.Value));
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(0);
                    childBuilder.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                    childBuilder.CloseComponent();
                    // Sequence numbers 0 and 2 sit at separate call sites within this child
                    // fragment, so the two components never share a number.
                    childBuilder.OpenComponent<DropDownListFieldSettings>(2);
                    childBuilder.AddAttribute(3, "Value", "Value");
                    childBuilder.AddAttribute(4, "Text", "Text");
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }
        #endregion
    }
}
