/*
 * Shows a page where users build filter rules over document fields and view the documents in a
 * paged, sortable grid loaded from the server. The render tree is written by hand. A query builder
 * with nine field columns sits on top, and below it a grid whose data manager posts to the
 * configured documents endpoint. When a rule changes, UpdateRule reads the builder through its
 * captured reference and stores the builder's data-manager query in GridQuery, which the grid
 * receives as its Query attribute on the next render. Grid events only write column visibility and
 * sort changes to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.QueryBuilder;
using QueryColumnType = Syncfusion.Blazor.QueryBuilder.ColumnType;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Only authenticated users reach this route; others are handled by the app's authorization
    /// setup.
    /// </summary>
    [Authorize]
    [Route("/DocumentQuery")]
    public class DocumentQuery : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the first render
        /// completes; UpdateRule relies on it being set by the time a rule event fires.
        /// </summary>
        SfQueryBuilder<DocumentModel> Querybuilder;
        SfGrid<DocumentModel> DocumentQueryGrid;
        /// <summary>
        /// Starts empty, so the first grid load has no query-builder conditions; UpdateRule
        /// replaces this instance rather than mutating it.
        /// </summary>
        Query GridQuery = new Query();

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        public IEnumerable<DocumentModel> DataSource { get; set; }
        public IEnumerable<DocumentModel> GridData { get; set; }

        /// <summary>
        /// Sequence numbers are the diffing keys Blazor uses to match frames between renders, so
        /// they must stay constant for each source position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>DocumentTest</h3>");

            /* Rendering the QueryBuilder with Document list */
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenComponent<SfQueryBuilder<DocumentModel>>(3);
            // The builder's events and columns are passed as one child-content fragment, which has
            // its own sequence space starting at 0.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(queryContent =>
            {
                queryContent.OpenComponent<QueryBuilderEvents<DocumentModel>>(0);
                // The callback is created with this component as receiver, so after UpdateRule
                // runs the component re-renders and the grid sees the new GridQuery.
                queryContent.AddAttribute(1, "RuleChanged", EventCallback.Factory.Create<RuleChangeEventArgs>(this, new Action<RuleChangeEventArgs>(UpdateRule)));
                queryContent.CloseComponent();

                queryContent.OpenComponent<QueryBuilderColumns>(2);
                queryContent.AddAttribute(3, "ChildContent", (RenderFragment)(columns =>
                {
                    // No label is passed here, so this column gets no Label attribute, unlike the
                    // others.
                    AddQueryColumn(columns, 0, "ClientName", null, QueryColumnType.String);
                    AddQueryColumn(columns, 1, "DocumentType", "Document type", QueryColumnType.String);
                    AddQueryColumn(columns, 2, "DocumentState", "Document state", QueryColumnType.String);
                    AddQueryColumn(columns, 3, "CreateUserName", "CreateUserName", QueryColumnType.String);
                    AddQueryColumn(columns, 4, "ApplicationName", "ApplicationName", QueryColumnType.String);
                    AddQueryColumn(columns, 5, "ID", "ID", QueryColumnType.String);
                    // Date is the only column given a format ("d"); CreateDate is also a date
                    // column but is added without one.
                    AddQueryColumn(columns, 6, "Date", "Date", QueryColumnType.Date, "d");
                    AddQueryColumn(columns, 7, "Reference", "Reference", QueryColumnType.String);
                    AddQueryColumn(columns, 8, "CreateDate", "CreateDate", QueryColumnType.Date);
                }));
                queryContent.CloseComponent();
            }));
            // Captures the rendered query builder instance into Querybuilder once it exists.
            builder.AddComponentReferenceCapture(5, value => Querybuilder = (SfQueryBuilder<DocumentModel>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-lg-12 control-section");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "content-wrapper");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");

            builder.OpenComponent<SfGrid<DocumentModel>>(12);
            builder.AddAttribute(13, "ID", "DocumentQueryGrid");
            builder.AddAttribute(14, "AllowResizing", true);
            builder.AddAttribute(15, "AllowPaging", true);
            builder.AddAttribute(16, "AllowSorting", true);
            // Built-in grid filtering is off; filtering reaches the grid only through the Query
            // from the query builder.
            builder.AddAttribute(17, "AllowFiltering", false);
            builder.AddAttribute(18, "ShowColumnChooser", true);
            builder.AddAttribute(19, "Toolbar", (object)new List<string>() { "ColumnChooser" });
            // Rebuilt on every render from the current GridQuery field, which is how a changed
            // rule reaches the grid.
            builder.AddAttribute(23, "Query", GridQuery);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<DocumentModel>>(0);
                gridContent.AddAttribute(1, "BeforeOpenColumnChooser", EventCallback.Factory.Create<ColumnChooserEventArgs>(this, new Action<ColumnChooserEventArgs>(BeforeOpenColumnChooserHandler)));
                gridContent.AddAttribute(2, "OnActionComplete", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<DocumentModel>>(this, new Action<Syncfusion.Blazor.Grids.ActionEventArgs<DocumentModel>>(ActionCompletedHandler)));
                gridContent.CloseComponent();

                gridContent.OpenComponent<SfDataManager>(3);
                // The endpoint is built by appending "api/GetDocuments" to the BasePath
                // configuration value, so BasePath needs a trailing slash.
                gridContent.AddAttribute(4, "Url", Configuration["BasePath"] + "api/GetDocuments");
                // With UrlAdaptor, paging, sorting and the query are sent to that URL and the
                // server returns the page of data.
                gridContent.AddAttribute(5, "Adaptor", (object)Adaptors.UrlAdaptor);
                gridContent.AddAttribute(6, "CrossDomain", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(7);
                gridContent.AddAttribute(8, "ChildContent", (RenderFragment)(columns =>
                {
                    // Only ID and ClientName pass an alignment (right); the other columns keep the
                    // grid default.
                    AddGridColumn(columns, 0, "ID", "DocumentQuery_ID", "120", Syncfusion.Blazor.Grids.TextAlign.Right);
                    AddGridColumn(columns, 1, "Date", "DocumentQuery_Date", "180");
                    AddGridColumn(columns, 2, "Reference", "DocumentQuery_References", "150");
                    AddGridColumn(columns, 3, "ClientName", "DocumentQuery_ClientName", "120", Syncfusion.Blazor.Grids.TextAlign.Right);
                    AddGridColumn(columns, 4, "DocumentType", "DocumentQuery_DocumentType", "150");
                    AddGridColumn(columns, 5, "DocumentState", "DocumentQuery_DocumentState", "150");
                    AddGridColumn(columns, 6, "CreateDate", "DocumentQuery_CreateDate", "150");
                    AddGridColumn(columns, 7, "ApplicationName", "DocumentQuery_ApplicationName", "150");
                }));
                gridContent.CloseComponent();
            }));
            // Captured so ActionCompletedHandler can read the grid's column list.
            builder.AddComponentReferenceCapture(21, value => DocumentQueryGrid = (SfGrid<DocumentModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Centres the grid and lets control sections shrink to their content height.
            builder.AddMarkupContent(22, "<style>\n    .e-grid {\n        margin: 0 auto;\n    }\n\n    .control-section {\n        min-height: auto;\n    }\n</style>");
        }

        private static void AddQueryColumn(RenderTreeBuilder builder, int sequence, string field, string label, QueryColumnType type, string format = null)
        {
            // The region gives this call its own sequence space, so the fixed inner numbers 0 to 4
            // can repeat across calls; the caller's sequence argument tells the calls apart.
            builder.OpenRegion(sequence);
            builder.OpenComponent<QueryBuilderColumn>(0);
            builder.AddAttribute(1, "Field", field);
            // Label and Format are added only when provided, so omitted values leave the
            // component's own defaults in place.
            if (label != null)
            {
                builder.AddAttribute(2, "Label", label);
            }
            builder.AddAttribute(3, "Type", (object)type);
            if (format != null)
            {
                builder.AddAttribute(4, "Format", format);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Each header text comes from the localizer by key; for example "DocumentQuery_ID" becomes
        /// the localized text for the ID header.
        /// </summary>
        private void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string headerKey, string width, Syncfusion.Blazor.Grids.TextAlign? textAlign = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", (string)Local[headerKey]);
            // Only adds TextAlign when a value is passed, leaving other columns at the grid
            // default.
            if (textAlign.HasValue)
            {
                builder.AddAttribute(3, "TextAlign", (object)textAlign.Value);
            }
            // Width is passed as a string such as "120".
            builder.AddAttribute(4, "Width", width);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void UpdateRule(RuleChangeEventArgs args)
        {
            // The builder's filtered records are enumerated here and again two lines below, once
            // for the count and once for DataSource.
            Console.WriteLine("Total Records: {0}", Querybuilder.GetFilteredRecords().Count());

            /* GetRules() provides the Query Builder rule in JSON format */
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(Querybuilder.GetRules()));
            DataSource = Querybuilder.GetFilteredRecords();
            // Replacing GridQuery only changes the grid after the re-render triggered by this
            // event; the data manager then requests data using the new query.
            GridQuery = Querybuilder.GetDataManagerQuery();
        }

        /* Raised before the ColumnChooser dialog box is opened from the Grid toolbar */
        public void BeforeOpenColumnChooserHandler(ColumnChooserEventArgs Args)
        {
            Console.WriteLine("BeforeOpenColumnChooserHandler");
        }

        /*This event is triggered after a grid action is completed*/
        public void ActionCompletedHandler(Syncfusion.Blazor.Grids.ActionEventArgs<DocumentModel> args)
        {
            // Only column-visibility and sorting actions are logged; every other completed action
            // is ignored.
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.ColumnState)
            {
                /*Get show/hide updated columns while clicking ColumnChooser options */
                var visibleCols = DocumentQueryGrid.Columns.Where(ex => ex.Visible).Select(ex => ex.Field).ToList();

                // Logs the fields of currently visible columns as a JSON array, for example
                // ["ID","Date"] after other columns are hidden.
                Console.WriteLine("Show/Hide columns {0}", Newtonsoft.Json.JsonConvert.SerializeObject(visibleCols));
            }
            else if (args.RequestType == Syncfusion.Blazor.Grids.Action.Sorting)
            {
                /*Get column name and sort direction while clicking sorting */
                var sortingColumn = args.ColumnName + " " + args.Direction.ToString();

                // The logged text is the column name, a space, then the direction name, for
                // example "Date Ascending".
                Console.WriteLine("Change sorting {0}", sortingColumn);
            }
        }
    }
}
