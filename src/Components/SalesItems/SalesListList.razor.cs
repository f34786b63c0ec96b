/*
 * Shows sales lists in a Syncfusion grid that is built in code rather than markup and loads its
 * rows through an OData v4 data manager from the configured base path. Initialization first loads
 * the list types with a bearer token, then sets the data URLs and refreshes the grid. The grid
 * content is nested render fragments: dialog editing with data-annotation validation, event hooks,
 * menu filters, paging, the data manager and the columns, several of which use custom edit, filter
 * or display templates. Selecting a row forwards its Uid to the parent through OnSelectSalesList,
 * and each row carries a link to that list's items page.
 */
using B2BAdmin.ViewModels;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components.Forms;
using System.Linq;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.Data;
using System.Linq.Expressions;

namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Grid state such as Grid, ApiUrl, tokenString, HeaderData, dm, the page sizes,
    /// boolFilterValues and boolchange comes from the inherited base component and is only used
    /// here.
    /// </summary>
    [Authorize]
    public class SalesListList : BaseGridComponent<SalesListModel>
    {
        [Parameter]
        public EventCallback<Guid> OnSelectSalesList { get; set; }

        private bool IsDialogDeleteVisible { get; set; }
        public Guid? DeleteContent { get; set; }
        public string DeleteContentUrl { get; set; }

        /// <summary>
        /// Write-only property: assigning a Uid invokes OnSelectSalesList with it and blocks until
        /// the callback's task completes. A row whose Uid is U therefore results in
        /// OnSelectSalesList.InvokeAsync(U).
        /// </summary>
        public Guid SalesListUid
        {
            set
            {
                OnSelectSalesList.InvokeAsync(value).Wait();
            }
        }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private LocalState localState { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Filled by GetListTypes and shared as the DataSource of both the type edit combo and the
        /// type filter combo, so both start empty until that call returns.
        /// </summary>
        private List<KeyValueModel> listTypeShortList = new List<KeyValueModel>();

        public Guid SelectedSalesListUid = Guid.Empty;

        /// <summary>
        /// These plain strings are the grid's built-in toolbar item names, so the grid supplies
        /// their buttons and actions itself.
        /// </summary>
        private List<object> Toolbaritems = new List<object>()
        {
            "Add",
            "Edit",
            "Delete"
        };

        /// <summary>
        /// The base initialization runs first so inherited values such as the token are ready
        /// before GetListTypes uses them. ApiUrl is read by the data manager when the grid content
        /// renders, so it is set before the refresh that reloads rows from it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await GetListTypes();
            ApiUrl = Configuration["BasePath"] + "api/GetSalesList";
            // The delete prefix is stored ending in an open parenthesis.
            DeleteContentUrl = Configuration["BasePath"] + "api/EmptySalesListCRUD(";
            await Grid.Refresh();
        }

        /// <summary>
        /// Sends an authorized GET with the inherited tokenString as bearer token and reads the
        /// JSON body straight into the shared list-type list. The response is disposed after
        /// reading by the using block.
        /// </summary>
        private async Task GetListTypes()
        {
            var apiUrl = Configuration["BasePath"] + "api/GetListTypeForCbx";
            var request = new HttpRequestMessage(HttpMethod.Get, apiUrl);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);

            using (HttpResponseMessage httpResponse = await Http.SendAsync(request))
            {
                var test = await httpResponse.Content.ReadFromJsonAsync<List<B2BAdmin.ViewModels.KeyValueModel>>();
                listTypeShortList = test;
            }
        }

        /// <summary>
        /// Acts only for a toolbar item whose Id is "Click". It then records the Uid of the first
        /// selected row in DeleteContent and sets the delete dialog flag.
        /// </summary>
        public void ToolbarClickHandler(ClickEventArgs args)
        {
            if (args.Item.Id == "Click")
            {
                DeleteContent = Grid.SelectedRecords.FirstOrDefault().Uid;
                IsDialogDeleteVisible = true;
            }
        }

        /// <summary>
        /// Runs before each grid action; only BeginEdit (editing an existing row) and Add (a new
        /// row) reach the ShowColumns call, and every other request type passes through untouched.
        /// </summary>
        public async void OnActionBegin(ActionEventArgs<SalesListModel> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit || Args.RequestType == Syncfusion.Blazor.Grids.Action.Add)
            {
                await Grid.ShowColumns("TypeUidString", "HeaderText");
            }
        }

        /// <summary>
        /// Public so a parent can force a reload; the task returned by the grid refresh is not
        /// awaited.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// they must stay constant per call site. The component reference capture follows the
        /// attributes and stores the grid instance in the inherited Grid.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<SalesListModel>>(0);
            builder.AddAttribute(1, "ID", "SalesListListGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Toolbar", (object)Toolbaritems);
            builder.AddAttribute(7, "Width", "100%");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(140, value => Grid = (SfGrid<SalesListModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(141, "\n\n");
            // Hides any dialog form row whose cell is empty, which is what EmptyTemplate produces
            // for the item-count and link columns, so those columns leave no blank rows in the
            // edit dialog.
            builder.AddMarkupContent(142, "<style>\n    #SalesListListGrid_dialogEdit_wrapper .e-gridform .e-table tr:has(> td:empty) {\n        display: none;\n    }\n</style>");
        }

        /// <summary>
        /// Builds the grid's child settings components; each fragment opens and closes its
        /// component in turn.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(9);
            builder.AddAttribute(10, "AllowAdding", true);
            builder.AddAttribute(11, "AllowEditing", true);
            builder.AddAttribute(12, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(13, "AllowDeleting", true);
            builder.AddAttribute(14, "Mode", EditMode.Dialog);
            // The validator fragment renders a DataAnnotationsValidator inside the edit form, so
            // the model's data annotations are checked and the ValidationMessage components in the
            // edit templates can show their errors.
            builder.AddAttribute(15, "Validator", (RenderFragment<object>)(context => validatorBuilder =>
            {
                validatorBuilder.OpenComponent<DataAnnotationsValidator>(16);
                validatorBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<SalesListModel>>(18);
            builder.AddAttribute(19, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SalesListModel>>(this, OnActionBegin));
            builder.AddAttribute(20, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClickHandler));
            // Completed actions go to the inherited OnGridSuccess handler.
            builder.AddAttribute(21, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesListModel>>(this, OnGridSuccess<SalesListModel>));
            // Picking a row picks that list.
            builder.AddAttribute(22, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<SalesListModel>>(this, args => SalesListUid = args.Data.Uid));
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(23);
            // Menu filtering gives each column a filter menu; columns with a FilterTemplate
            // replace its default input with their own component.
            builder.AddAttribute(24, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(26);
            builder.AddAttribute(27, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(28, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(30);
            builder.AddAttribute(31, "Headers", (object)HeaderData);
            builder.AddAttribute(32, "Url", ApiUrl);
            // The OData v4 adaptor turns the grid's paging, sorting and filtering into query
            // options on requests to ApiUrl, sent with the inherited HeaderData headers; the data
            // manager instance is kept in dm.
            builder.AddAttribute(33, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.AddComponentReferenceCapture(34, value => dm = (SfDataManager)value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(36);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            // Uid is the primary key the grid uses to identify rows for editing and deleting; it
            // stays hidden.
            builder.OpenComponent<GridColumn>(38);
            builder.AddAttribute(39, "Width", "90");
            builder.AddAttribute(40, "Field", "Uid");
            builder.AddAttribute(41, "HeaderText", "Uid");
            builder.AddAttribute(42, "IsPrimaryKey", true);
            builder.AddAttribute(43, "Visible", false);
            builder.AddAttribute(44, "TextAlign", TextAlign.Right);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(46);
            builder.AddAttribute(47, "Field", "Name");
            builder.AddAttribute(48, "HeaderText", (string)Local["SALESLIST_LOCAL_GRID_Name"]);
            builder.AddAttribute(49, "Width", "30");
            builder.AddAttribute(50, "EditTemplate", (RenderFragment<object>)NameEditTemplate);
            builder.CloseComponent();

            // The item count can be filtered with a numeric box, but its empty edit template
            // leaves nothing to edit in the dialog.
            builder.OpenComponent<GridColumn>(62);
            builder.AddAttribute(63, "Field", "SalesItemCount");
            builder.AddAttribute(64, "HeaderText", (string)Local["SALESLIST_LOCAL_GRID_SalesItemCount"]);
            builder.AddAttribute(65, "Width", "30");
            builder.AddAttribute(66, "FilterTemplate", (RenderFragment<object>)SalesItemCountFilterTemplate);
            builder.AddAttribute(73, "EditTemplate", (RenderFragment<object>)EmptyTemplate);
            builder.CloseComponent();

            // The column shows and sorts by TypeName, but its edit template writes the chosen
            // type's Id into TypeUidString, and its filter template filters by name.
            builder.OpenComponent<GridColumn>(75);
            builder.AddAttribute(76, "Field", "TypeName");
            builder.AddAttribute(77, "HeaderText", (string)Local["SALESLIST_LOCAL_GRID_TypeName"]);
            builder.AddAttribute(78, "Width", "15");
            builder.AddAttribute(79, "EditTemplate", (RenderFragment<object>)TypeEditTemplate);
            builder.AddAttribute(95, "FilterTemplate", (RenderFragment<object>)TypeFilterTemplate);
            builder.CloseComponent();

            // Shown as a checkbox and edited as a boolean; its filter uses a true/false drop-down.
            builder.OpenComponent<GridColumn>(108);
            builder.AddAttribute(109, "Field", "Active");
            builder.AddAttribute(110, "HeaderText", (string)Local["SALESLIST_LOCAL_GRID_Active"]);
            builder.AddAttribute(111, "DisplayAsCheckBox", true);
            builder.AddAttribute(112, "EditType", EditType.BooleanEdit);
            builder.AddAttribute(113, "Width", "15");
            builder.AddAttribute(114, "FilterTemplate", (RenderFragment<object>)ActiveFilterTemplate);
            builder.CloseComponent();

            // Column with no field: it cannot be added or edited and only renders the items link.
            builder.OpenComponent<GridColumn>(128);
            builder.AddAttribute(129, "HeaderText", "");
            builder.AddAttribute(130, "TextAlign", TextAlign.Right);
            builder.AddAttribute(131, "Width", "20");
            builder.AddAttribute(132, "AllowAdding", false);
            builder.AddAttribute(133, "AllowEditing", false);
            builder.AddAttribute(134, "EditTemplate", (RenderFragment<object>)EmptyTemplate);
            builder.AddAttribute(135, "Template", (RenderFragment<object>)ItemsLinkTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing; used where a column must show no editor in the dialog.
        /// </summary>
        private static RenderFragment EmptyTemplate(object context) => builder => { };

        /// <summary>
        /// The row object passed to the template is edited in place: each text change writes back
        /// to Name. ValueExpression and the ValidationMessage For both point at Name, so validation
        /// errors for Name show under this box.
        /// </summary>
        private RenderFragment NameEditTemplate(object context) => builder =>
        {
            builder.OpenElement(51, "label");
            builder.AddAttribute(52, "class", "e-label-top");
            builder.AddContent(53, (string)Local["SALESLIST_LOCAL_GRID_Name"]);
            builder.CloseElement();
            var currentSaleList = context as SalesListModel;
            builder.OpenComponent<SfTextBox>(54);
            builder.AddAttribute(55, "Value", currentSaleList.Name);
            builder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentSaleList.Name = value));
            builder.AddAttribute(57, "ValueExpression", (Expression<Func<string>>)(() => currentSaleList.Name));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(59);
            builder.AddAttribute(60, "For", (Expression<Func<string>>)(() => currentSaleList.Name));
            builder.CloseComponent();
        };

        /// <summary>
        /// The filter context is the column's predicate, and the typed number is written to its
        /// Value. The box allows 0 to 999999999, which stays below the int maximum of 2147483647.
        /// </summary>
        private RenderFragment SalesItemCountFilterTemplate(object context) => builder =>
        {
            var filter = context as PredicateModel<int>;
            builder.OpenComponent<SfNumericTextBox<int>>(67);
            builder.AddAttribute(68, "Min", 0);
            builder.AddAttribute(69, "Max", 999999999);
            builder.AddAttribute(70, "Value", filter.Value);
            builder.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<int>(this, value => filter.Value = value));
            builder.AddAttribute(72, "ValueExpression", (Expression<Func<int>>)(() => filter.Value));
            builder.CloseComponent();
        };

        /// <summary>
        /// The combo lists the loaded types with Name as text and Id as value, so picking a type
        /// named "Retail" with Id "7" stores "7" in TypeUidString, which is also the property
        /// validated below it.
        /// </summary>
        private RenderFragment TypeEditTemplate(object context) => builder =>
        {
            builder.OpenElement(80, "label");
            builder.AddAttribute(81, "class", "e-label-top");
            builder.AddContent(82, (string)Local["SALESLIST_LOCAL_GRID_TypeName"]);
            builder.CloseElement();
            var currentSaleList = context as SalesListModel;
            builder.OpenComponent<SfComboBox<string, KeyValueModel>>(83);
            builder.AddAttribute(84, "DataSource", (IEnumerable<KeyValueModel>)listTypeShortList);
            builder.AddAttribute(85, "Value", currentSaleList.TypeUidString);
            builder.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentSaleList.TypeUidString = value));
            builder.AddAttribute(87, "ValueExpression", (Expression<Func<string>>)(() => currentSaleList.TypeUidString));
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<ComboBoxFieldSettings>(89);
                fieldsBuilder.AddAttribute(90, "Text", "Name");
                fieldsBuilder.AddAttribute(91, "Value", "Id");
                fieldsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(93);
            builder.AddAttribute(94, "For", (Expression<Func<string>>)(() => currentSaleList.TypeUidString));
            builder.CloseComponent();
        };

        /// <summary>
        /// Unlike the edit combo, value and text are both Name here, because the filter predicate
        /// is compared with the TypeName field. Picking "Retail" filters rows whose TypeName is
        /// "Retail". AllowFiltering lets the user type to narrow the choices.
        /// </summary>
        private RenderFragment TypeFilterTemplate(object context) => builder =>
        {
            var filter = context as PredicateModel<string>;
            builder.OpenComponent<SfComboBox<string, KeyValueModel>>(96);
            builder.AddAttribute(97, "AllowFiltering", true);
            builder.AddAttribute(98, "ID", "TypeName");
            builder.AddAttribute(99, "DataSource", (IEnumerable<KeyValueModel>)listTypeShortList);
            builder.AddAttribute(100, "Value", filter.Value);
            builder.AddAttribute(101, "ValueChanged", EventCallback.Factory.Create<string>(this, value => filter.Value = value));
            builder.AddAttribute(102, "ValueExpression", (Expression<Func<string>>)(() => filter.Value));
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<ComboBoxFieldSettings>(104);
                fieldsBuilder.AddAttribute(105, "Value", "Name");
                fieldsBuilder.AddAttribute(106, "Text", "Name");
                fieldsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Offers the inherited boolFilterValues by Text and Value and writes the choice into the
        /// filter predicate. Value changes are also passed to the inherited boolchange handler.
        /// </summary>
        private RenderFragment ActiveFilterTemplate(object context) => builder =>
        {
            var filter = context as PredicateModel<bool>;
            builder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(115);
            builder.AddAttribute(116, "DataSource", (IEnumerable<BoolFilterValue>)boolFilterValues);
            builder.AddAttribute(117, "Value", filter.Value);
            builder.AddAttribute(118, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => filter.Value = value));
            builder.AddAttribute(119, "ValueExpression", (Expression<Func<bool>>)(() => filter.Value));
            builder.AddAttribute(120, "ChildContent", (RenderFragment)(listBuilder =>
            {
                listBuilder.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(121);
                listBuilder.AddAttribute(122, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                listBuilder.CloseComponent();
                listBuilder.OpenComponent<DropDownListFieldSettings>(124);
                listBuilder.AddAttribute(125, "Value", "Value");
                listBuilder.AddAttribute(126, "Text", "Text");
                listBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Builds the link from the row's Uid and Name, so a list named "Spring" links to
        /// "/SalesListItems/" followed by its Uid and "/Spring". The link's only content is an
        /// icon.
        /// </summary>
        private RenderFragment ItemsLinkTemplate(object context) => builder =>
        {
            var salesList = context as SalesListModel;
            builder.OpenComponent<NavLink>(136);
            builder.AddAttribute(137, "href", "/SalesListItems/" + salesList.Uid.ToString() + "/" + salesList.Name);
            builder.AddAttribute(138, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.AddMarkupContent(139, "<i class=\"badge-circle badge-circle-light-secondary font-medium-1 bx bx-show\" style=\"color: black;\"></i>");
            }));
            builder.CloseComponent();
        };
    }
}
