/*
 * Shows one client's payment methods in a Syncfusion grid that reads its rows through an OData V4
 * data manager. OnInitializedAsync sets the URL and the ClientId request header that this data
 * manager uses. Clicking Add on the toolbar first loads all selectable payment methods into
 * paymentMethodsList with a bearer-token GET. The add/edit dialog's Name drop-down then offers
 * that list. Grid failures and completed actions go to the generic OnGridFail and OnGridSuccess
 * handlers of the base grid component.
 */
using B2BAdmin.ViewModels;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Security.Claims;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public class ClientPaymentMethods : BaseGridComponent<PaymentMethodModel>
    {

        /// <summary>
        /// Used only by GetPeymentMethods; the grid's own data requests go through SfDataManager
        /// instead.
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        /// <summary>
        /// Sent to the data endpoint as the "ClientId" header so the grid lists only this client's
        /// methods.
        /// </summary>
        [Parameter] public Guid ClientId { get; set; }

        /// <summary>
        /// Starts empty, so the Name drop-down has no choices until Add has been clicked once; each
        /// load replaces the whole list rather than appending to it.
        /// </summary>
        public List<PaymentMethodModel> paymentMethodsList = new();

        /// <summary>
        /// The integer arguments are sequence numbers Blazor uses to diff render frames, so each
        /// call site keeps its own fixed number and new calls need numbers not used elsewhere in
        /// this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<PaymentMethodModel>>(0);
            builder.AddAttribute(1, "ID", "ClientPaymentMethodsGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            // The grid gives toolbar items ids made from its ID and the item name, such as
            // "ClientPaymentMethodsGrid_add", which ToolbarClickHandler matches, so the ID
            // attribute and that check must change together.
            builder.AddAttribute(7, "Toolbar", (object)new List<string> { "Add", "Delete" });
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(9);
                gridBuilder.AddAttribute(10, "AllowAdding", true);
                gridBuilder.AddAttribute(11, "AllowEditing", true);
                gridBuilder.AddAttribute(12, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(13, "AllowDeleting", true);
                // Dialog mode renders the columns' EditTemplate fragments inside a popup for both
                // adding and editing.
                gridBuilder.AddAttribute(14, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(15, "\n    ");

                gridBuilder.OpenComponent<GridPageSettings>(16);
                gridBuilder.AddAttribute(17, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(18, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(19, "\n    ");

                gridBuilder.OpenComponent<GridFilterSettings>(20);
                gridBuilder.AddAttribute(21, "Type", DefaultFilterMenu);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(22, "\n    ");

                gridBuilder.OpenComponent<GridEvents<PaymentMethodModel>>(23);
                gridBuilder.AddAttribute(24, "OnToolbarClick",
                    EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClickHandler));
                gridBuilder.AddAttribute(25, "OnActionFailure",
                    EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(OnGridFail<PaymentMethodModel>)));
                gridBuilder.AddAttribute(26, "OnActionComplete",
                    EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<PaymentMethodModel>>(this,
                        new Action<Syncfusion.Blazor.Grids.ActionEventArgs<PaymentMethodModel>>(OnGridSuccess<PaymentMethodModel>)));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(27, "\n    ");

                gridBuilder.OpenComponent<SfDataManager>(28);
                // Every grid data request carries HeaderData, including the ClientId entry added
                // in OnInitializedAsync, and goes to ApiUrl.
                gridBuilder.AddAttribute(29, "Headers", (object)(IDictionary<string, string>)HeaderData);
                gridBuilder.AddAttribute(30, "Url", ApiUrl);
                gridBuilder.AddAttribute(31, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(32, "\n    ");

                gridBuilder.OpenComponent<GridColumns>(33);
                gridBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(35);
                    // The hidden Uid key is what the grid uses to identify a row when deleting or
                    // saving it.
                    columnsBuilder.AddAttribute(36, "Field", "Uid");
                    columnsBuilder.AddAttribute(37, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(38, "Visible", false);
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(39, "\n        ");

                    columnsBuilder.OpenComponent<GridColumn>(40);
                    columnsBuilder.AddAttribute(41, "Field", "Name");
                    columnsBuilder.AddAttribute(42, "HeaderText", (string)Local["PaymentMethod_Name"]);
                    columnsBuilder.AddAttribute(43, "Width", "30");
                    // The context is the row being edited, passed as object and cast back to
                    // PaymentMethodModel. Choosing an entry writes that method's Uid into the
                    // row's Uid, so the saved row names a payment method by its key, not by typed
                    // text.
                    columnsBuilder.AddAttribute(44, "EditTemplate", (RenderFragment<object>)(context => editBuilder =>
                    {
                        editBuilder.OpenElement(45, "label");
                        editBuilder.AddAttribute(46, "class", "e-label-top");
                        editBuilder.AddContent(47, (string)Local["PaymentMethod_Name"]);
                        editBuilder.CloseElement();
                        editBuilder.AddMarkupContent(48, "\n                ");

                        editBuilder.OpenComponent<SfDropDownList<Guid, PaymentMethodModel>>(49);
                        // Bound to whatever paymentMethodsList holds when the dialog renders,
                        // which is why the Add handler loads the list before the dialog opens.
                        editBuilder.AddAttribute(50, "DataSource", (object)(IEnumerable<PaymentMethodModel>)paymentMethodsList);
                        editBuilder.AddAttribute(51, "Value", (context as PaymentMethodModel).Uid);
                        editBuilder.AddAttribute(52, "ValueChanged",
                            EventCallback.Factory.Create<Guid>(this, value => (context as PaymentMethodModel).Uid = value));
                        editBuilder.AddAttribute(53, "ValueExpression",
                            (System.Linq.Expressions.Expression<Func<Guid>>)(() => (context as PaymentMethodModel).Uid));
                        editBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(dropDownBuilder =>
                        {
                            // The drop-down displays each method's Name and stores its Uid as the
                            // selected Guid value.
                            dropDownBuilder.OpenComponent<DropDownListFieldSettings>(55);
                            dropDownBuilder.AddAttribute(56, "Text", "Name");
                            dropDownBuilder.AddAttribute(57, "Value", "Uid");
                            dropDownBuilder.CloseComponent();
                        }));
                        editBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(58, "\n        ");

                    columnsBuilder.OpenComponent<GridColumn>(59);
                    columnsBuilder.AddAttribute(60, "Field", "Description");
                    columnsBuilder.AddAttribute(61, "HeaderText", (string)Local["PaymentMethod_Description"]);
                    columnsBuilder.AddAttribute(62, "Width", "70");
                    // An empty template leaves the Description column with no input in the dialog,
                    // so it can't be edited there.
                    columnsBuilder.AddAttribute(63, "EditTemplate", (RenderFragment<object>)(context => emptyBuilder => { }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid in the base class's Grid property, so base members can
            // reach this grid.
            builder.AddComponentReferenceCapture(64, value => Grid = (SfGrid<PaymentMethodModel>)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Base initialization runs first; HeaderData must already exist when the next line
            // adds to it.
            await base.OnInitializedAsync();

            HeaderData.Add("ClientId", ClientId.ToString());
            // BasePath is joined without a separator, so it has to end with "/"; "base/" gives
            // "base/api/PaymentMethodBySpecificClient".
            ApiUrl = Configuration["BasePath"] + "api/PaymentMethodBySpecificClient";
        }

        /// <summary>
        /// Loads the full set of selectable payment methods for the Name drop-down, authenticated
        /// with the base class's tokenString.
        /// </summary>
        protected async Task GetPeymentMethods()
        {
            var requestUri = $"{Configuration["BasePath"]}api/PaymentMethodsCmb";
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

            using var httpResponse = await Http.SendAsync(requestMessage);
            // Reads the response body as a JSON array of payment methods and replaces the
            // drop-down's data with it.
            paymentMethodsList = (await httpResponse.Content.ReadFromJsonAsync<List<PaymentMethodModel>>())!;
        }

        public async Task ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Only the Add button triggers a load, and the handler waits for it to finish before
            // returning. Delete clicks do nothing here and are left to the grid's own delete
            // handling.
            if ((args.Item.Id == "ClientPaymentMethodsGrid_add"))
            {
                await GetPeymentMethods();
            }
        }
    }
}
