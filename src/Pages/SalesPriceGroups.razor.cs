/*
 * Shows sales price groups in an editable Syncfusion grid at /Settings/PriceLists, for signed-in
 * users only. An SfDataManager with the Web API adaptor loads, pages, filters and saves rows
 * against the PriceGroup endpoint, so adds, edits and deletes go straight to the server. A
 * currency list is fetched at start and again before each add or edit. It feeds a combo box in the
 * edit dialog that sets the row's currency id. ApiUrl is assigned at the end of initialization,
 * and BuildRenderTree reads it on each render.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using B2BAdmin50.Components;
using Syncfusion.Blazor.Data;
using B2BAdmin.ViewModels;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/PriceLists")]
    public class SalesPriceGroups : BaseGridComponent<SalesPriceGroupModel>
    {
        #region Services/Dependency Injection/Object Definitions
        /// <summary>
        /// Used only for the currency request; grid data goes through the SfDataManager instead.
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        [Inject] private LocalState localState { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        /// <summary>
        /// BasePath is joined to relative paths by plain concatenation, so it needs a trailing
        /// slash: a base ending in "/app/" gives "/app/api/PriceGroup".
        /// </summary>
        [Inject] private IConfiguration Configuration { get; set; }
        [Parameter] public int idType { get; set; }
        #endregion

        #region Constant definitions and Properties
        private bool isVisible { get; set; } = false;
        private bool DeleteConfirm { get; set; } = false;
        #endregion

        #region Layout
        /// <summary>
        /// The tree is built by hand, so each sequence number must stay a fixed literal per call
        /// site for Blazor's diffing to match frames across renders; gaps such as 25 or 29 are
        /// harmless, but numbers must not be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-content");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "table-response");
            builder.OpenComponent<SfGrid<SalesPriceGroupModel>>(8);
            builder.AddAttribute(9, "ID", "SalesPriceGroupsGrid");
            builder.AddAttribute(10, "AllowResizing", true);
            builder.AddAttribute(11, "AllowPaging", true);
            builder.AddAttribute(12, "AllowFiltering", true);
            builder.AddAttribute(13, "AllowSorting", true);
            // Toolbar items use the grid's built-in commands, which only work because the edit
            // settings below allow adding, editing and deleting.
            builder.AddAttribute(14, "Toolbar", new List<string>() { "Add", "Edit", "Delete" });
            builder.AddAttribute(15, "Width", "100%");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(17);
                gridBuilder.AddAttribute(18, "AllowAdding", true);
                gridBuilder.AddAttribute(19, "AllowEditing", true);
                // Dialog mode opens a form with editors for editable columns, including hidden
                // ones given an EditTemplate; OnActionBegin runs before it opens.
                gridBuilder.AddAttribute(20, "Mode", (object)EditMode.Dialog);
                gridBuilder.AddAttribute(21, "AllowDeleting", true);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<SalesPriceGroupModel>>(22);
                gridBuilder.AddAttribute(23, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SalesPriceGroupModel>>(this, OnActionBegin));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(26);
                gridBuilder.AddAttribute(27, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(28, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(30);
                gridBuilder.AddAttribute(31, "Type", (object)DefaultFilterMenu);
                gridBuilder.CloseComponent();

                // The Web API adaptor sends paging, sorting and filtering as query parameters to
                // ApiUrl and saves changes with HTTP requests to the same URL; HeaderData is
                // attached to each of these requests.
                gridBuilder.OpenComponent<SfDataManager>(33);
                gridBuilder.AddAttribute(34, "Headers", (object)HeaderData);
                gridBuilder.AddAttribute(35, "Url", ApiUrl);
                gridBuilder.AddAttribute(36, "Adaptor", (object)Adaptors.WebApiAdaptor);
                // Keeps a handle on the data manager in dm.
                gridBuilder.AddComponentReferenceCapture(37, value => dm = (SfDataManager)value);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(39);
                gridBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(41);
                    columnsBuilder.AddAttribute(42, "Width", "120");
                    // Uid is the primary key, so edits and deletes identify the row by it; it
                    // stays hidden but must be present.
                    columnsBuilder.AddAttribute(43, "Field", nameof(SalesPriceGroupModel.Uid));
                    columnsBuilder.AddAttribute(44, "HeaderText", "Uid");
                    columnsBuilder.AddAttribute(45, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(46, "Visible", false);
                    columnsBuilder.AddAttribute(47, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(48, "TextAlign", (object)Syncfusion.Blazor.Grids.TextAlign.Right);
                    columnsBuilder.CloseComponent();

                    // Hidden with zero width, this column exists to give the dialog a currency
                    // editor for CurrencyUidString.
                    columnsBuilder.OpenComponent<GridColumn>(50);
                    columnsBuilder.AddAttribute(51, "Field", nameof(SalesPriceGroupModel.CurrencyUidString));
                    // OnActionBegin finds this column by this header text, so renaming it breaks
                    // that lookup.
                    columnsBuilder.AddAttribute(52, "HeaderText", "CurrencyUid");
                    columnsBuilder.AddAttribute(53, "EditType", (object)EditType.DropDownEdit);
                    columnsBuilder.AddAttribute(54, "Visible", false);
                    columnsBuilder.AddAttribute(55, "Width", "0");
                    columnsBuilder.AddAttribute(56, "EditTemplate", (RenderFragment<object>)(context => editBuilder =>
                    {
                        // context is the row being edited, or the new row on add.
                        var model = context as SalesPriceGroupModel;
                        editBuilder.OpenComponent<SfComboBox<string, KeyValueModel>>(57);
                        // currencyShortList is replaced before each add or edit, so the dialog
                        // lists current currencies.
                        editBuilder.AddAttribute(58, "DataSource", (object)currencyShortList);
                        editBuilder.AddAttribute(59, "Value", model.CurrencyUidString);
                        // Writing the chosen value back into the row object is what makes the
                        // dialog's save send the selected currency id.
                        editBuilder.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.CurrencyUidString = value));
                        // ValueExpression tells the combo which property it binds, for validation.
                        editBuilder.AddAttribute(61, "ValueExpression", (Expression<Func<string>>)(() => model.CurrencyUidString));
                        editBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(settingsBuilder =>
                        {
                            settingsBuilder.OpenComponent<ComboBoxFieldSettings>(63);
                            // The combo shows a currency's Name but stores its Id, so picking an
                            // entry sets CurrencyUidString to that entry's Id.
                            settingsBuilder.AddAttribute(64, "Text", nameof(KeyValueModel.Name));
                            settingsBuilder.AddAttribute(65, "Value", nameof(KeyValueModel.Id));
                            settingsBuilder.CloseComponent();
                        }));
                        editBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(67);
                    columnsBuilder.AddAttribute(68, "Field", nameof(SalesPriceGroupModel.Name));
                    // Only this header is localized; the others are fixed text.
                    columnsBuilder.AddAttribute(69, "HeaderText", Local["SalesPriceGroups_Name"].Value);
                    columnsBuilder.AddAttribute(70, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(71, "Width", "40");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(73);
                    columnsBuilder.AddAttribute(74, "Field", nameof(SalesPriceGroupModel.isActive));
                    columnsBuilder.AddAttribute(75, "HeaderText", "isActive");
                    columnsBuilder.AddAttribute(76, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(77, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(78, "EditType", (object)EditType.BooleanEdit);
                    columnsBuilder.AddAttribute(79, "Width", "15");
                    // The default filter editor is swapped for a true/false dropdown.
                    columnsBuilder.AddAttribute(80, "FilterTemplate", BoolFilterTemplate);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(94);
                    columnsBuilder.AddAttribute(95, "Field", nameof(SalesPriceGroupModel.Type));
                    columnsBuilder.AddAttribute(96, "HeaderText", "Type");
                    columnsBuilder.AddAttribute(97, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(98, "EditType", (object)EditType.NumericEdit);
                    columnsBuilder.AddAttribute(99, "Width", "15");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(101);
                    columnsBuilder.AddAttribute(102, "Field", nameof(SalesPriceGroupModel.CurrencyName));
                    columnsBuilder.AddAttribute(103, "HeaderText", "CurrencyName");
                    // Read-only here; the currency is chosen through the combo in the hidden
                    // column instead.
                    columnsBuilder.AddAttribute(104, "AllowEditing", false);
                    columnsBuilder.AddAttribute(105, "Width", "30");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(107);
                    columnsBuilder.AddAttribute(108, "Field", nameof(SalesPriceGroupModel.ExternalUid));
                    columnsBuilder.AddAttribute(109, "HeaderText", "ExternalID");
                    columnsBuilder.AddAttribute(110, "Width", "25");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(112);
                    columnsBuilder.AddAttribute(113, "Field", nameof(SalesPriceGroupModel.isDefault));
                    columnsBuilder.AddAttribute(114, "HeaderText", "isDefault");
                    columnsBuilder.AddAttribute(115, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(116, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(117, "EditType", (object)EditType.BooleanEdit);
                    columnsBuilder.AddAttribute(118, "Width", "15");
                    columnsBuilder.AddAttribute(119, "FilterTemplate", BoolFilterTemplate);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Blazor requires all attributes of a component to precede its reference capture,
            // which is why this comes after ChildContent.
            builder.AddComponentReferenceCapture(132, value => Grid = (SfGrid<SalesPriceGroupModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(133, "\n");
            // Emits a style block after the card, outside the grid's markup.
            builder.AddMarkupContent(134, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n</style>");
        }

        /// <summary>
        /// Filter template shared by the isActive and isDefault columns; context is the filter
        /// predicate, and setting predicate.Value sets the value the column is filtered by.
        /// </summary>
        private RenderFragment<object> BoolFilterTemplate => context => filterBuilder =>
        {
            var predicate = context as PredicateModel<bool>;
            filterBuilder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(0);
            filterBuilder.AddAttribute(1, "DataSource", (object)boolFilterValues);
            // The dropdown opens on the predicate's current value and writes each change back to
            // it.
            filterBuilder.AddAttribute(2, "Value", predicate.Value);
            filterBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => predicate.Value = value));
            filterBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => predicate.Value));
            filterBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(6);
                // boolchange is also notified on each selection, alongside the ValueChanged
                // write-back.
                settingsBuilder.AddAttribute(7, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                settingsBuilder.CloseComponent();
                settingsBuilder.OpenComponent<DropDownListFieldSettings>(8);
                // Maps the dropdown to the Value and Text properties of BoolFilterValue.
                settingsBuilder.AddAttribute(9, "Value", "Value");
                settingsBuilder.AddAttribute(10, "Text", "Text");
                settingsBuilder.CloseComponent();
            }));
            filterBuilder.CloseComponent();
        };
        #endregion

        #region Overrides
        /// <summary>
        /// The base setup runs first, then currencies load, then the breadcrumb and grid URL are
        /// set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await GetCurrencies();
            // Sets a one-entry breadcrumb pointing back at this page's own route.
            BreadcrumbService.SetBreadcrumbPath(new List<Models.BreadcrumbPages> { new Models.BreadcrumbPages { Name = "SalesPriceGroup", Uri = "/Settings/PriceLists" } });

            // Assigned after the currency request completes; renders before this point see
            // whatever ApiUrl held until then.
            ApiUrl = Configuration["BasePath"] + "api/PriceGroup";
        }
        #endregion

        #region API related methods
        /// <summary>
        /// Fetches the currency options for the combo box as a list of id and name pairs.
        /// </summary>
        private async Task GetCurrencies()
        {
            String url = Configuration["BasePath"] + "api/GetCurrenciesForCbx";
            HttpRequestMessage HttpRequest = new HttpRequestMessage(HttpMethod.Get, url);
            // The request carries tokenString as a bearer token, the same token as the rest of the
            // page's API calls.
            HttpRequest.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenString);
            var response = await Http.SendAsync(HttpRequest);
            // Disposing the response releases the connection once the body has been read.
            using var httpResponse = response;
            // Replaces the whole list rather than merging, so removed currencies disappear from
            // the combo on its next render.
            currencyShortList = await httpResponse.Content.ReadFromJsonAsync<List<KeyValueModel>>();
        }
        #endregion

        private List<KeyValueModel> currencyShortList = new List<KeyValueModel>();
        /// <summary>
        /// Runs before each grid action; only the opening of an add or edit dialog is acted on
        /// here.
        /// </summary>
        public async Task OnActionBegin(ActionEventArgs<SalesPriceGroupModel> Args)
        {
            // Save, delete, paging and filtering requests pass through without extra work.
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit || Args.RequestType == Syncfusion.Blazor.Grids.Action.Add)
            {
                // Reloads currencies so the dialog's combo reflects changes made since the page
                // opened.
                await GetCurrencies();
                // The second argument makes the grid match columns by header text, so this shows
                // the currency column whose header is "CurrencyUid".
                await Grid.ShowColumns("CurrencyUid", "HeaderText");
            }
        }
    }
}
