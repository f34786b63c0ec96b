/*
 * Shows the comment types as a grid on a settings page, where users can add, edit, delete, page,
 * filter, sort and export rows. The grid loads and saves rows through an OData v4 endpoint.
 * Headers, page sizes, failure and success handlers and the grid reference all come from
 * BaseGridComponent. OnInitializedAsync sets the breadcrumb and builds ApiUrl, which the grid's
 * data manager reads when the page renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin.Models;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Notifications;
using B2BAdmin50.Models;
using Syncfusion.Blazor.Data;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/CommentTypes")]
    public class SettingsCommentTypes : B2BAdmin50.Components.BaseGridComponent<ClientCommentType>
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Builds the markup by hand: a card with a header paragraph and a body that holds the
        /// grid. Each sequence number is a fixed constant for its position, so Blazor can match
        /// nodes between renders when it diffs them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card SettingsCommentTypes mt-1");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "p");
            builder.AddAttribute(5, "class", "card-text");
            builder.AddContent(6, Local[""]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body card-dashboard");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-group");

            builder.OpenComponent<SfGrid<ClientCommentType>>(14);
            builder.AddAttribute(15, "ID", "SettingsCommentTypesGrid");
            // These toolbar items only work because GridEditSettings below turns on adding,
            // editing and deleting.
            builder.AddAttribute(16, "Toolbar", (object)new List<string> { "Add", "Edit", "Delete" });
            builder.AddAttribute(17, "AllowSelection", true);
            builder.AddAttribute(18, "AllowResizing", true);
            builder.AddAttribute(19, "AllowPaging", true);
            builder.AddAttribute(20, "AllowFiltering", true);
            builder.AddAttribute(21, "AllowExcelExport", true);
            builder.AddAttribute(22, "AllowSorting", true);
            builder.AddAttribute(23, "Width", "100%");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Menu filtering gives each column a filter dropdown instead of a filter row.
                gridBuilder.OpenComponent<GridFilterSettings>(25);
                gridBuilder.AddAttribute(26, "Type", FilterType.Menu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEditSettings>(28);
                gridBuilder.AddAttribute(29, "AllowAdding", true);
                gridBuilder.AddAttribute(30, "AllowEditing", true);
                gridBuilder.AddAttribute(31, "AllowDeleting", true);
                gridBuilder.AddAttribute(32, "ShowDeleteConfirmDialog", true);
                // Dialog mode edits a record in a popup form built from the columns, and deletes
                // first ask for confirmation.
                gridBuilder.AddAttribute(33, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<ClientCommentType>>(35);
                // Grid failures and finished grid actions go to the base class handlers, typed to
                // ClientCommentType.
                gridBuilder.AddAttribute(36, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new System.Action<FailureEventArgs>(OnGridFail<ClientCommentType>)));
                gridBuilder.AddAttribute(37, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<ClientCommentType>>(this, new System.Action<ActionEventArgs<ClientCommentType>>(OnGridSuccess<ClientCommentType>)));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(39);
                gridBuilder.AddAttribute(40, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(41, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                // The OData v4 adaptor turns the grid's paging, sorting, filtering and edits into
                // OData requests to ApiUrl, sending HeaderData as request headers on each one.
                gridBuilder.OpenComponent<SfDataManager>(43);
                gridBuilder.AddAttribute(44, "Headers", (IDictionary<string, string>)HeaderData);
                gridBuilder.AddAttribute(45, "Url", ApiUrl);
                gridBuilder.AddAttribute(46, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(48);
                gridBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // The hidden uid column is the primary key, which the grid uses to find the
                    // record to update or delete.
                    columnsBuilder.OpenComponent<GridColumn>(50);
                    columnsBuilder.AddAttribute(51, "Field", "uid");
                    columnsBuilder.AddAttribute(52, "HeaderText", "Id");
                    columnsBuilder.AddAttribute(53, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(54, "Visible", false);
                    columnsBuilder.AddAttribute(55, "Width", "20");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(57);
                    columnsBuilder.AddAttribute(58, "Width", "180");
                    columnsBuilder.AddAttribute(59, "Field", "name");
                    columnsBuilder.AddAttribute(60, "HeaderText", (string)Local["CommentTypes_Name"]);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Keeps the rendered grid instance in the inherited Grid property after each render,
            // so other members can reach it.
            builder.AddComponentReferenceCapture(61, value => Grid = (SfGrid<ClientCommentType>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The base initialisation runs before the breadcrumb and URL are set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
                new BreadcrumbPages{Name = Local["Breadcrumb_CommentsTypes"], Uri = "/Settings/CommentTypes"}
            });
            // BasePath must end with a slash, because the API path is joined to it with nothing in
            // between.
            ApiUrl = Configuration["BasePath"] + "api/CommentTypesGrid";
        }
    }
}
