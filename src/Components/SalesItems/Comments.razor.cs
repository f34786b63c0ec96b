/*
 * Shows a sales item's comments in an editable, pageable grid that loads its rows over OData v4
 * from the comments grid endpoint. OnParametersSetAsync sets the endpoint URL and builds a query
 * with a sales_item_uid parameter, and BuildRenderTree passes that query and URL to the grid and
 * its data manager. A new query is made only when the sales item changes, so the grid reloads only
 * then. Rows can be edited in a dialog, where the status is picked from a dropdown, or deleted
 * after a confirmation prompt.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using B2BAdmin.Models;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Sales items comments in the grid.
    /// </summary>
    [Authorize]
    public class Comments : BaseGridComponent<SalesItemComment>
    {
        /// <summary>
        /// Gets or sets the UId of the sales item we're showing details for.
        /// </summary>
        [Parameter]
        public System.Guid? SalesItemUid { get; set; }

        #region Injections
        /// <summary>
        /// Injection of the localizer
        /// </summary>
        [Inject] private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Dependency injection of the configuration. Used for retrieving the api url.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }
        #endregion

        /// <summary>
        /// Starts as an empty query with no parameters and is replaced in OnParametersSetAsync; the
        /// grid receives whatever instance this field holds at render time.
        /// </summary>
        private Query QueryData = new Query();

        /// <summary>
        /// The sales item UId that QueryData was last built for.
        /// </summary>
        private System.Guid? QueriedSalesItemUid;

        #region Layout
        /// <summary>
        /// Builds the comments grid with its columns and the state edit template.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are hard-coded and must stay unique and unchanged across renders,
            // because Blazor's diffing matches frames by them; gaps in the numbering are allowed.
            builder.OpenComponent<SfGrid<SalesItemComment>>(0);
            builder.AddAttribute(1, "ID", "CommentsGrid");
            builder.AddAttribute(2, "Toolbar", new List<string> { "Edit", "Delete" });
            builder.AddAttribute(3, "AllowSelection", true);
            builder.AddAttribute(4, "AllowResizing", true);
            builder.AddAttribute(5, "AllowPaging", true);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "AllowExcelExport", true);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Width", "100%");
            // The grid is handed this field's current instance, so replacing the instance is what
            // makes it notice a different sales item.
            builder.AddAttribute(10, "Query", QueryData);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridFilterSettings>(12);
                gridContent.AddAttribute(13, "Type", DefaultFilterMenu);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEditSettings>(15);
                gridContent.AddAttribute(16, "AllowEditing", true);
                gridContent.AddAttribute(17, "AllowDeleting", true);
                gridContent.AddAttribute(18, "ShowDeleteConfirmDialog", true);
                gridContent.AddAttribute(19, "Mode", EditMode.Dialog);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridPageSettings>(21);
                gridContent.AddAttribute(22, "PageSizes", DefaultPageSizes);
                gridContent.AddAttribute(23, "PageSize", DefaultPageSize);
                gridContent.CloseComponent();

                // The data manager sends the grid's paging, sorting and filtering requests to
                // ApiUrl using the OData v4 adaptor, with HeaderData attached as request headers.
                gridContent.OpenComponent<SfDataManager>(25);
                gridContent.AddAttribute(26, "Headers", HeaderData);
                gridContent.AddAttribute(27, "Url", ApiUrl);
                gridContent.AddAttribute(28, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(30);
                gridContent.AddAttribute(31, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden primary key column; the grid uses uid to identify the row being
                    // edited or deleted.
                    columns.OpenComponent<GridColumn>(32);
                    columns.AddAttribute(33, "Field", "uid");
                    columns.AddAttribute(34, "HeaderText", "Id");
                    columns.AddAttribute(35, "IsPrimaryKey", true);
                    columns.AddAttribute(36, "Visible", false);
                    columns.AddAttribute(37, "Width", "20");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(39);
                    columns.AddAttribute(40, "Width", "180");
                    columns.AddAttribute(41, "Field", "SalesItem.name");
                    columns.AddAttribute(42, "HeaderText", (string)Local["SalesItemDetails_Comments_SalesItem"]);
                    columns.AddAttribute(43, "AllowEditing", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(45);
                    columns.AddAttribute(46, "Width", "180");
                    columns.AddAttribute(47, "Field", "date");
                    columns.AddAttribute(48, "Format", "g");
                    columns.AddAttribute(49, "HeaderText", (string)Local["SalesItemDetails_Comments_Date"]);
                    // The date column's edit template renders nothing, so the date has no editor
                    // in the edit dialog.
                    columns.AddAttribute(50, "EditTemplate", (RenderFragment<object>)(context => editor => { }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(52);
                    columns.AddAttribute(53, "Width", "180");
                    columns.AddAttribute(54, "Field", "comment");
                    columns.AddAttribute(55, "HeaderText", (string)Local["SalesItemDetails_Comments_Comment"]);
                    columns.AddAttribute(56, "AllowEditing", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(58);
                    columns.AddAttribute(59, "Width", "180");
                    columns.AddAttribute(60, "Field", "rate");
                    columns.AddAttribute(61, "HeaderText", (string)Local["SalesItemDetails_Comments_Rate"]);
                    columns.AddAttribute(62, "AllowEditing", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(64);
                    columns.AddAttribute(65, "Width", "180");
                    columns.AddAttribute(66, "Field", "state");
                    columns.AddAttribute(67, "HeaderText", (string)Local["SalesItemDetails_Comments_State"]);
                    columns.AddAttribute(68, "EditTemplate", (RenderFragment<object>)(context => editor =>
                    {
                        // The edit context is cast to the row's comment object, and the binder
                        // below writes the chosen status straight onto that object's state.
                        var comment = context as SalesItemComment;
                        editor.AddMarkupContent(69, "<span>STATUS</span>\n                    ");
                        editor.OpenElement(70, "select");
                        editor.AddAttribute(71, "class", "form-control");
                        editor.AddAttribute(72, "value", BindConverter.FormatValue(comment.state));
                        // The binder parses the selected option's string value to short and
                        // assigns it to comment.state; for example, choosing the option with value
                        // "2" sets state to 2.
                        editor.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, (short value) => comment.state = value, comment.state));
                        // Marks value as the attribute that onchange updates, which Blazor's
                        // two-way binding pattern needs.
                        editor.SetUpdatesAttributeName("value");

                        editor.OpenElement(74, "option");
                        editor.AddAttribute(75, "value", "0");
                        editor.AddContent(76, "Novo");
                        editor.CloseElement();

                        editor.OpenElement(78, "option");
                        editor.AddAttribute(79, "value", "1");
                        editor.AddContent(80, "Objavljen");
                        editor.CloseElement();

                        editor.OpenElement(82, "option");
                        editor.AddAttribute(83, "value", "2");
                        editor.AddContent(84, "Neobjavljen");
                        editor.CloseElement();

                        editor.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(86);
                    columns.AddAttribute(87, "Width", "180");
                    columns.AddAttribute(88, "Field", "reply_comment");
                    columns.AddAttribute(89, "HeaderText", (string)Local["SalesItemDetails_Comments_Reply"]);
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid in Grid so that other members can call methods on it.
            builder.AddComponentReferenceCapture(90, reference => Grid = (SfGrid<SalesItemComment>)reference);
            builder.CloseComponent();

            // Hides rows of the edit dialog's form table that contain an empty cell, which targets
            // rows such as the one the date column's empty edit template leaves.
            builder.AddMarkupContent(92, "<style>\n    #CommentsGrid_dialogEdit_wrapper .e-gridform .e-table tr:has(> td:empty) {\n        display: none;\n    }\n</style>");
        }
        #endregion

        #region OnInitialized
        /// <summary>
        /// Handle initialization of the component.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        #endregion

        #region OnParametersSet
        /// <summary>
        /// Handle setting of the parameters.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Nullable Guid comparison treats two nulls as equal, so on a first render with no
            // SalesItemUid no rebuild happens and the initial empty query is kept. Switching from
            // item A to item B, or from A to null, rebuilds the query.
            if (SalesItemUid != QueriedSalesItemUid)
            {
                // A new query is built only when the item changes, so the grid sees a new
                // reference and reloads.
                QueriedSalesItemUid = SalesItemUid;
                // A fresh instance is created instead of changing the old one, so the grid
                // receives a different reference.
                QueryData = new Query();
                if (SalesItemUid != null)
                {
                    // Only a non-null uid adds the sales_item_uid parameter. When the uid is null,
                    // the query carries no parameter.
                    QueryData = QueryData.AddParams("sales_item_uid", SalesItemUid);
                }
            }

            // BasePath is joined to the path with no separator, so it has to end with a slash; for
            // example "/admin/" gives "/admin/api/SalesItemsCommentsGrid". The URL is set again on
            // every parameter update, not only when the item changes.
            ApiUrl = $"{Configuration["BasePath"]}api/SalesItemsCommentsGrid";
        }
        #endregion
    }
}
