/*
 * Authorized settings page at /Settings/Warehouse that lists warehouses in a Syncfusion grid with
 * paging, filtering, sorting, resizing and dialog-based add, edit and delete. Rows are loaded and
 * saved through an SfDataManager using the OData v4 adaptor against ApiUrl, which initialization
 * builds from the configured BasePath. Page sizes, the filter type, request headers, the boolean
 * filter choices and the boolchange handler are not declared here, so they come from
 * BaseGridComponent. Rendering captures the grid into Grid and the data manager into dm, giving
 * the base class access to both.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/Warehouse")]
    public class Warehouse : BaseGridComponent<B2BAdmin.ViewModels.WarehouseModel>
    {
        [Parameter] public int idType { get; set; }

        private bool isVisible { get; set; }

        private bool DeleteConfirm { get; set; }

        /// <summary>
        /// The grid sits inside four nested divs (card, card-content, card-body, table-response),
        /// which the four CloseElement calls after the grid close from the inside out.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card Warehouse");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-content");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body card-dashboard");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "table-response");
            builder.OpenComponent<SfGrid<B2BAdmin.ViewModels.WarehouseModel>>(8);
            builder.AddAttribute(9, "ID", "WarehouseGrid");
            builder.AddAttribute(10, "AllowResizing", true);
            builder.AddAttribute(11, "AllowPaging", true);
            builder.AddAttribute(12, "AllowFiltering", true);
            builder.AddAttribute(13, "AllowSorting", true);
            // The entries are the grid's built-in command names. Because GridEditSettings below
            // allows adding, editing and deleting, each button opens the dialog editor or removes
            // the selected row through the data manager.
            builder.AddAttribute(14, "Toolbar", (object)new List<string> { "Add", "Edit", "Delete" });
            builder.AddAttribute(15, "Width", "100%");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEditSettings>(17);
                grid.AddAttribute(18, "AllowAdding", true);
                grid.AddAttribute(19, "AllowEditing", true);
                // Before a delete request is sent, the grid asks for confirmation in its own
                // dialog.
                grid.AddAttribute(20, "ShowDeleteConfirmDialog", true);
                grid.AddAttribute(21, "AllowDeleting", true);
                // Dialog mode edits a row in a popup form generated from the columns. The Required
                // rules on Uid and Name block saving while those fields are empty.
                grid.AddAttribute(22, "Mode", EditMode.Dialog);
                grid.CloseComponent();
                grid.AddMarkupContent(23, "\n                    ");
                grid.OpenComponent<GridPageSettings>(24);
                grid.AddAttribute(25, "PageSizes", (object)DefaultPageSizes);
                grid.AddAttribute(26, "PageSize", DefaultPageSize);
                grid.CloseComponent();
                grid.AddMarkupContent(27, "\n                    ");
                grid.OpenComponent<GridFilterSettings>(28);
                grid.AddAttribute(29, "Type", DefaultFilterMenu);
                grid.CloseComponent();
                grid.AddMarkupContent(30, "\n                    ");
                // The OData v4 adaptor turns the grid's paging, sorting and filtering into query
                // options on ApiUrl, sending HeaderData with each request. For example, page 2
                // with a page size of 10 requests $skip=10 and $top=10.
                grid.OpenComponent<SfDataManager>(31);
                grid.AddAttribute(32, "Headers", HeaderData);
                grid.AddAttribute(33, "Url", ApiUrl);
                grid.AddAttribute(34, "Adaptor", Adaptors.ODataV4Adaptor);
                // Kept in dm so code in the base class can work with the same data manager the
                // grid uses.
                grid.AddComponentReferenceCapture(35, value => dm = (SfDataManager)value);
                grid.CloseComponent();
                grid.AddMarkupContent(36, "\n                    ");
                grid.OpenComponent<GridColumns>(37);
                grid.AddAttribute(38, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(39);
                    columns.AddAttribute(40, "Width", "100");
                    // Uid is the primary key. The column is hidden, but the grid uses it to
                    // identify rows for editing and deleting and to address single records in
                    // OData update and delete calls.
                    columns.AddAttribute(41, "Field", "Uid");
                    columns.AddAttribute(42, "HeaderText", "Uid");
                    columns.AddAttribute(43, "IsPrimaryKey", true);
                    columns.AddAttribute(44, "Visible", false);
                    columns.AddAttribute(45, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(46, "TextAlign", TextAlign.Right);
                    columns.CloseComponent();
                    columns.AddMarkupContent(47, "\n                        ");
                    columns.OpenComponent<GridColumn>(48);
                    columns.AddAttribute(49, "Field", "Name");
                    // Header texts are looked up through the localizer on every render, so they
                    // follow the current culture.
                    columns.AddAttribute(50, "HeaderText", Local["Warehouse_Name"].Value);
                    columns.AddAttribute(51, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(52, "Width", "180");
                    columns.CloseComponent();
                    columns.AddMarkupContent(53, "\n                        ");
                    columns.OpenComponent<GridColumn>(54);
                    columns.AddAttribute(55, "Field", "Street");
                    columns.AddAttribute(56, "HeaderText", Local["Warehouse_Street"].Value);
                    columns.AddAttribute(57, "Width", "180");
                    columns.CloseComponent();
                    columns.AddMarkupContent(58, "\n                        ");
                    columns.OpenComponent<GridColumn>(59);
                    columns.AddAttribute(60, "Field", "City");
                    columns.AddAttribute(61, "HeaderText", Local["Warehouse_City"].Value);
                    columns.AddAttribute(62, "Width", "180");
                    columns.CloseComponent();
                    columns.AddMarkupContent(63, "\n                        ");
                    columns.OpenComponent<GridColumn>(64);
                    columns.AddAttribute(65, "Field", "Country");
                    columns.AddAttribute(66, "HeaderText", Local["Warehouse_Country"].Value);
                    columns.AddAttribute(67, "Width", "180");
                    columns.CloseComponent();
                    columns.AddMarkupContent(68, "\n                        ");
                    columns.OpenComponent<GridColumn>(69);
                    columns.AddAttribute(70, "Field", "ExternalWarehouseID");
                    columns.AddAttribute(71, "HeaderText", Local["Warehouse_ExternalID"].Value);
                    columns.AddAttribute(72, "Width", "180");
                    columns.CloseComponent();
                    columns.AddMarkupContent(73, "\n                        ");
                    columns.OpenComponent<GridColumn>(74);
                    columns.AddAttribute(75, "Field", "Active");
                    columns.AddAttribute(76, "HeaderText", Local["Warehouse_Active"].Value);
                    // Active is shown as a read-only checkbox, and its default filter input is
                    // replaced by the dropdown template below.
                    columns.AddAttribute(77, "DisplayAsCheckBox", true);
                    columns.AddAttribute(78, "Width", "180");
                    // The grid passes the column's filter state as an untyped context. It is cast
                    // to PredicateModel<bool>, and the Value it holds is used as the filter
                    // operand when the filter is applied.
                    columns.AddAttribute(79, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        filter.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(80);
                        filter.AddAttribute(81, "DataSource", (IEnumerable<BoolFilterValue>)boolFilterValues);
                        filter.AddAttribute(82, "Value", (context as PredicateModel<bool>).Value);
                        // Value, ValueChanged and ValueExpression together form a two-way binding.
                        // Choosing an entry writes the selected bool back into the predicate, so
                        // applying the filter uses that choice.
                        filter.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
                        {
                            (context as PredicateModel<bool>).Value = value;
                        }));
                        filter.AddAttribute(84, "ValueExpression", (Expression<Func<bool>>)(() => (context as PredicateModel<bool>).Value));
                        filter.AddAttribute(85, "ChildContent", (RenderFragment)(dropDown =>
                        {
                            dropDown.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(86);
                            // The change event is also routed to boolchange, in addition to
                            // updating the predicate above.
                            dropDown.AddAttribute(87, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                            dropDown.CloseComponent();
                            dropDown.AddMarkupContent(88, "\n                                    ");
                            dropDown.OpenComponent<DropDownListFieldSettings>(89);
                            // This maps each BoolFilterValue item: its Value property supplies the
                            // bool that gets bound, and its Text property supplies the label shown
                            // in the list.
                            dropDown.AddAttribute(90, "Value", "Value");
                            dropDown.AddAttribute(91, "Text", "Text");
                            dropDown.CloseComponent();
                        }));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stored in Grid so the base class can call into the rendered grid instance.
            builder.AddComponentReferenceCapture(92, value => Grid = (SfGrid<B2BAdmin.ViewModels.WarehouseModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(93, "\n");
            builder.AddMarkupContent(94, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // The base initialization is awaited first, then the breadcrumb is set to this page
            // alone, then ApiUrl is assigned. The data manager picks up the URL on the render that
            // follows initialization.
            await base.OnInitializedAsync();

            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
                new BreadcrumbPages
                {
                    Name = Local["Breadcrumb_Warehouses"], Uri = "/Settings/Warehouse"
                }
            });

            ApiUrl = Configuration["BasePath"] + "api/warehouse";
        }

        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private LocalState localState { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
