/*
 * Shows interface configuration entries in a Syncfusion grid that supports paging, sorting,
 * filtering and dialog-based add, edit and delete, with data loaded and saved through a
 * URL-adaptor data manager. BuildRenderTree builds the whole grid by hand: edit, filter and page
 * settings, event hooks, the data manager and the columns. OnInitializedAsync sets ApiUrl from the
 * BasePath setting before the first render, so the data manager already has its endpoint. Page
 * sizes, filter type, headers, the Grid property, the success and failure handlers,
 * boolFilterValues and boolchange are inherited from BaseGridComponent.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;


namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public class InterfaceConfigGrid : BaseGridComponent<InterfaceConfigModel>
    {
        /// <summary>
        /// Set by the reference capture on the data manager during rendering, so it stays null
        /// until the grid has rendered once.
        /// </summary>
        private SfDataManager dm;

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders. A
        /// new attribute needs its own unused number, and numbers must not be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<InterfaceConfigModel>>(0);
            builder.AddAttribute(1, "ID", "ConfigGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            // These strings are Syncfusion's built-in toolbar item names, which start the grid's
            // own add, edit and delete actions.
            builder.AddAttribute(6, "Toolbar", new List<string>() { "Add", "Edit", "Delete" });
            builder.AddAttribute(7, "Width", "100%");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(9);
                gridBuilder.AddAttribute(10, "AllowAdding", true);
                gridBuilder.AddAttribute(11, "AllowEditing", true);
                gridBuilder.AddAttribute(12, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(13, "AllowDeleting", true);
                // Dialog mode edits a row in a popup whose wrapper id is built from the grid ID,
                // ConfigGrid_dialogEdit_wrapper. The style rule at the end of the render tree
                // targets that id.
                gridBuilder.AddAttribute(14, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(16);
                gridBuilder.AddAttribute(17, "Type", DefaultFilterMenu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(19);
                gridBuilder.AddAttribute(20, "PageSizes", DefaultPageSizes);
                gridBuilder.AddAttribute(21, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                // Failed and completed grid actions go to the generic handlers inherited from the
                // base component.
                gridBuilder.OpenComponent<GridEvents<InterfaceConfigModel>>(23);
                gridBuilder.AddAttribute(24, "OnActionFailure",
                    EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<InterfaceConfigModel>));
                gridBuilder.AddAttribute(25, "OnActionComplete",
                    EventCallback.Factory.Create<ActionEventArgs<InterfaceConfigModel>>(this, OnGridSuccess<InterfaceConfigModel>));
                gridBuilder.CloseComponent();

                // With UrlAdaptor the grid sends its paging, sorting, filtering and CRUD requests
                // to Url with HeaderData attached as request headers.
                gridBuilder.OpenComponent<SfDataManager>(27);
                gridBuilder.AddAttribute(28, "Headers", HeaderData);
                gridBuilder.AddAttribute(29, "Url", ApiUrl);
                gridBuilder.AddAttribute(30, "Adaptor", Adaptors.UrlAdaptor);
                gridBuilder.AddComponentReferenceCapture(31, value => dm = (SfDataManager)value);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(33);
                gridBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Edit and delete need a primary key column to find the row. It is hidden so
                    // users never see the Uid value.
                    columnsBuilder.OpenComponent<GridColumn>(35);
                    columnsBuilder.AddAttribute(36, "Width", "100");
                    columnsBuilder.AddAttribute(37, "Field", "Uid");
                    columnsBuilder.AddAttribute(38, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(39, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(41);
                    columnsBuilder.AddAttribute(42, "Field", "Key");
                    columnsBuilder.AddAttribute(43, "HeaderText", (string)Local["InterfaceConfig_Key"]);
                    // The required rule stops the edit dialog from saving a row with an empty Key.
                    columnsBuilder.AddAttribute(44, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(45, "Width", "180");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(47);
                    columnsBuilder.AddAttribute(48, "Field", "Value");
                    columnsBuilder.AddAttribute(49, "HeaderText", (string)Local["InterfaceConfig_Value"]);
                    columnsBuilder.AddAttribute(50, "Width", "180");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(52);
                    columnsBuilder.AddAttribute(53, "Field", "Active");
                    columnsBuilder.AddAttribute(54, "HeaderText", (string)Local["InterfaceConfig_Active"]);
                    columnsBuilder.AddAttribute(55, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(56, "ValidationRules", new ValidationRules { Required = true });
                    columnsBuilder.AddAttribute(57, "EditType", EditType.BooleanEdit);
                    columnsBuilder.AddAttribute(58, "Width", "180");
                    // Replaces the default filter UI for Active with a drop-down of boolean
                    // choices. The filter context is cast to PredicateModel<bool>, and the Value,
                    // ValueChanged and ValueExpression trio acts like @bind-Value, so a pick is
                    // written straight into the predicate's Value.
                    columnsBuilder.AddAttribute(59, "FilterTemplate", (RenderFragment<object>)(context => filterBuilder =>
                    {
                        filterBuilder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(60);
                        filterBuilder.AddAttribute(61, "DataSource", (IEnumerable<BoolFilterValue>)boolFilterValues);
                        filterBuilder.AddAttribute(62, "Value", (context as PredicateModel<bool>).Value);
                        filterBuilder.AddAttribute(63, "ValueChanged",
                            EventCallback.Factory.Create<bool>(this, (bool value) => (context as PredicateModel<bool>).Value = value));
                        filterBuilder.AddAttribute(64, "ValueExpression",
                            (Expression<Func<bool>>)(() => (context as PredicateModel<bool>).Value));
                        filterBuilder.AddAttribute(65, "ChildContent", (RenderFragment)(dropDownBuilder =>
                        {
                            dropDownBuilder.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(66);
                            // Besides updating the predicate, each selection change is also passed
                            // to the inherited boolchange handler.
                            dropDownBuilder.AddAttribute(67, "ValueChange",
                                EventCallback.Factory.Create<ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                            dropDownBuilder.CloseComponent();

                            // Maps the Value and Text properties of BoolFilterValue to the
                            // drop-down's stored value and shown label.
                            dropDownBuilder.OpenComponent<DropDownListFieldSettings>(69);
                            dropDownBuilder.AddAttribute(70, "Value", "Value");
                            dropDownBuilder.AddAttribute(71, "Text", "Text");
                            dropDownBuilder.CloseComponent();
                        }));
                        filterBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(73);
                    columnsBuilder.AddAttribute(74, "Field", "CreateDate");
                    columnsBuilder.AddAttribute(75, "HeaderText", (string)Local["InterfaceConfig_CreateDate"]);
                    // CreateDate is read-only in the grid. The empty edit template means the edit
                    // dialog renders an empty cell for it.
                    columnsBuilder.AddAttribute(76, "AllowEditing", false);
                    columnsBuilder.AddAttribute(77, "Width", "180");
                    columnsBuilder.AddAttribute(78, "EditTemplate", (RenderFragment<object>)(context => editBuilder => { }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance in the inherited Grid property so base-class code can act
            // on it.
            builder.AddComponentReferenceCapture(79, value => Grid = (SfGrid<InterfaceConfigModel>)value);
            builder.CloseComponent();

            // The :has rule hides any edit-dialog form row with an empty cell, which removes the
            // blank CreateDate row left by its empty edit template.
            builder.AddMarkupContent(81, "<style>\n    .ulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n\n    #ConfigGrid_dialogEdit_wrapper .e-gridform .e-table tr:has(> td:empty) {\n        display: none;\n    }\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // BasePath is joined with no separator, so it must end with a slash. For example,
            // "/admin/" gives "/admin/api/InterfaceConfig". A missing setting is null, which
            // concatenates as empty and gives the relative "api/InterfaceConfig".
            this.ApiUrl = Configuration["BasePath"] + "api/InterfaceConfig";
        }
    }

}
