/*
 * Renders an editable grid of AttributeDefinitionModel rows in code rather than markup, for
 * authorized users only. OnInitializedAsync builds the remote endpoint first; BuildRenderTree then
 * opens the grid and hands its nested content to BuildGridContent. BuildGridContent adds the edit,
 * paging and filter settings, the event handlers and the OData data manager, then the columns
 * through BuildColumns. Yes/no columns go through BuildColumn, which shows them as checkboxes and
 * swaps their filter UI for the dropdown built by BoolFilterTemplate.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Components.ConfigSettings
{
    /// <summary>
    /// A grid for maintaining attribute definitions, with paging, sorting, filtering and dialog editing against a remote data source.
    /// </summary>    
    [Authorize]
    public class AttributeDefinitionGrid : BaseGridComponent<AttributeDefinitionModel>
    {

        /// <summary>
        /// Gets or sets the String Localizer
        /// </summary>
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Gets or sets the configuration. To acccess appsettings.json.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Initializes the component and sets the API url of the data source.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // ApiUrl is set here, before the first render, because BuildGridContent reads it for
            // the data manager's Url. BasePath is concatenated without a separator, so it needs a
            // trailing slash. A missing BasePath yields null, which concatenates as empty and
            // leaves only the relative "api/attributeDefinition".
            ApiUrl = Configuration["BasePath"] + "api/attributeDefinition";
        }

        /// <summary>
        /// Builds the grid with its settings, data source and columns.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literals so that Blazor's diffing sees the same numbers for the
            // same code path on every render; each RenderFragment has its own numbering starting
            // at 0.
            builder.OpenComponent<SfGrid<AttributeDefinitionModel>>(0);
            builder.AddAttribute(1, "ID", "AttributeDefinitionGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
            builder.AddAttribute(7, "Width", "100%");
            // The method group is cast to RenderFragment so the grid invokes BuildGridContent to
            // render its nested configuration components and columns.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
            // Grid is assigned only once the grid component has been created, so it is still null
            // during the first BuildRenderTree pass.
            builder.AddComponentReferenceCapture(9, reference => Grid = (SfGrid<AttributeDefinitionModel>)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the settings, events, data manager and columns of the grid.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddAttribute(1, "AllowAdding", true);
            builder.AddAttribute(2, "AllowEditing", true);
            builder.AddAttribute(3, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(4, "AllowDeleting", true);
            // Dialog mode opens a popup form for Add and Edit, and delete asks for confirmation
            // first because of ShowDeleteConfirmDialog.
            builder.AddAttribute(5, "Mode", EditMode.Dialog);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(6);
            builder.AddAttribute(7, "PageSizes", DefaultPageSizes);
            builder.AddAttribute(8, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(9);
            builder.AddAttribute(10, "Type", DefaultFilterMenu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<AttributeDefinitionModel>>(11);
            // Failures and completed actions are routed to the generic handlers OnGridFail and
            // OnGridSuccess, closed over the model type.
            builder.AddAttribute(12, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(OnGridFail<AttributeDefinitionModel>)));
            builder.AddAttribute(13, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<AttributeDefinitionModel>>(this, new Action<ActionEventArgs<AttributeDefinitionModel>>(OnGridSuccess<AttributeDefinitionModel>)));
            builder.CloseComponent();

            // Placing the data manager inside the grid makes paging, sorting, filtering and CRUD
            // go to ApiUrl as OData v4 requests, with HeaderData sent as request headers.
            builder.OpenComponent<SfDataManager>(14);
            builder.AddAttribute(15, "Headers", HeaderData);
            builder.AddAttribute(16, "Url", ApiUrl);
            builder.AddAttribute(17, "Adaptor", Adaptors.ODataV4Adaptor);
            // The data manager instance is captured into dm after it is created.
            builder.AddComponentReferenceCapture(18, reference => dm = (SfDataManager)reference);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(19);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the columns of the grid.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            // Uid is the hidden primary key the grid uses to identify a row when it edits or
            // deletes it; the Required rule applies in the dialog form.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Uid");
            builder.AddAttribute(2, "IsPrimaryKey", true);
            builder.AddAttribute(3, "ValidationRules", new ValidationRules { Required = true });
            builder.AddAttribute(4, "Visible", false);
            builder.AddAttribute(5, "Width", "180");
            builder.CloseComponent();

            BuildColumn(builder, "Name", "AttributeDefinitions_Name", false);

            // The type column gets AllowEditing and AllowAdding false, so its value is shown but
            // cannot be entered in the Add or Edit dialog.
            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "Field", "AttributeDefinitionType");
            builder.AddAttribute(8, "HeaderText", (string)Local["AttributeDefinitions_AttributeDefinitionType"]);
            builder.AddAttribute(9, "AllowEditing", false);
            builder.AddAttribute(10, "AllowAdding", false);
            builder.AddAttribute(11, "Width", "180");
            builder.CloseComponent();

            // The flag columns are passed true and render as checkboxes with a yes/no filter; the
            // order columns keep the default display and filter.
            BuildColumn(builder, "Active", "AttributeDefinitions_Active", true);
            BuildColumn(builder, "Order", "AttributeDefinitions_Order", false);
            BuildColumn(builder, "Filter", "AttributeDefinitions_Filter", true);
            BuildColumn(builder, "FilterOrder", "AttributeDefinitions_FilterOrder", false);
            BuildColumn(builder, "FilterMultiSelect", "AttributeDefinitions_FilterMultiSelect", true);
            BuildColumn(builder, "Specification", "AttributeDefinitions_Specification", true);
            BuildColumn(builder, "SpecificationOrder", "AttributeDefinitions_SpecificationOrder", false);
        }

        /// <summary>
        /// Builds a column; yes/no columns are shown as checkboxes and filtered with a yes/no dropdown.
        /// </summary>
        private void BuildColumn(RenderTreeBuilder builder, string field, string headerKey, bool isBoolean)
        {
            // Each call restarts at sequence 0, and 3 and 5 are skipped for non-boolean columns,
            // so a column of either kind always keeps the same numbers on every render.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", (string)Local[headerKey]);
            if (isBoolean)
            {
                builder.AddAttribute(3, "DisplayAsCheckBox", true);
            }
            builder.AddAttribute(4, "Width", "180");
            if (isBoolean)
            {
                // FilterTemplate replaces the column's default filter editor with the dropdown
                // that BoolFilterTemplate returns for the given filter context.
                builder.AddAttribute(5, "FilterTemplate", (RenderFragment<object>)BoolFilterTemplate);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the yes/no dropdown used as filter template of the checkbox columns.
        /// </summary>
        private RenderFragment BoolFilterTemplate(object context) => builder =>
        {
            // The context is expected to be a PredicateModel<bool>; the as-cast returns null for
            // any other type, and the following .Value reads would then throw.
            builder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(0);
            builder.AddAttribute(1, "DataSource", (IEnumerable<BoolFilterValue>)boolFilterValues);
            builder.AddAttribute(2, "Value", (context as PredicateModel<bool>).Value);
            // ValueChanged writes the chosen bool back into the predicate and ValueExpression
            // points at the same property, forming a two-way binding so the filter applies the
            // selection.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => (context as PredicateModel<bool>).Value = value)));
            builder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => (context as PredicateModel<bool>).Value));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(6);
                // Each selection also raises boolchange with the dropdown's change arguments.
                content.AddAttribute(7, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(this, new Action<Syncfusion.Blazor.DropDowns.ChangeEventArgs<bool, BoolFilterValue>>(boolchange)));
                content.CloseComponent();
                content.OpenComponent<DropDownListFieldSettings>(8);
                // Maps each BoolFilterValue's Value property to the bound bool and its Text
                // property to the label shown in the list.
                content.AddAttribute(9, "Value", "Value");
                content.AddAttribute(10, "Text", "Text");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
}
