/*
 * Renders a settings page for one route: a card headed by the route name, holding a Syncfusion
 * grid of the route's client assignments. The grid reads rows from ApiUrl through a UrlAdaptor
 * data manager and sends HeaderData with each request. OnInitializedAsync sets ApiUrl and adds the
 * route uid to HeaderData. Rows are added, edited and deleted in a dialog built from the
 * per-column edit templates in BuildColumns. Client choices in that dialog and in two column
 * filters come from a second data manager on the comboclients endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Both route segments bind to the parameters below. The guid constraint means a URL whose last
    /// segment is not a GUID does not reach this page.
    /// </summary>
    [Authorize]
    [Route("/Settings/Route/{routeName}/{routeUid:guid}")]
    public class RouteDetails : BaseGridComponent<RouteClient>
    {
        /// <summary>
        /// Identifies the route. It goes to the server in HeaderData and into the breadcrumb link.
        /// </summary>
        [Parameter]
        public Guid routeUid { get; set; }

        /// <summary>
        /// In this file it is used only for display, as the card title and the breadcrumb label.
        /// </summary>
        [Parameter]
        public string routeName { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Builds the render tree by hand. Blazor's diff matches nodes by these sequence numbers,
        /// so they must stay fixed literals. A new node needs an unused number, not a renumbering
        /// of the ones around it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, routeName);
            builder.CloseElement();
            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "card-text");
            builder.AddContent(9, Local["RouteDetails_DetailsTitle"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "table-response");

            // The grid is typed to RouteClient, so every template below gets a RouteClient row as
            // its context.
            builder.OpenComponent<SfGrid<RouteClient>>(16);
            builder.AddAttribute(17, "ID", "RouteDetailsGrid");
            builder.AddAttribute(18, "AllowResizing", true);
            builder.AddAttribute(19, "AllowPaging", true);
            builder.AddAttribute(20, "AllowFiltering", true);
            builder.AddAttribute(21, "AllowSorting", true);
            // These toolbar buttons work together with the edit settings in BuildGridContent,
            // which turn on adding, editing and deleting.
            builder.AddAttribute(22, "Toolbar", new List<string>() { "Add", "Edit", "Delete" });
            builder.AddAttribute(23, "Width", "100%");
            // The grid's content is built by a separate method with its own builder, so its
            // sequence numbers start again at 0.
            builder.AddAttribute(24, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the rendered grid instance in Grid, so the component can call the grid
            // directly after render.
            builder.AddComponentReferenceCapture(25, value => Grid = (SfGrid<RouteClient>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Hides the empty rows that every dialog edit window would otherwise show
            builder.AddMarkupContent(26, "<style>\n    #RouteDetailsGrid_dialogEdit_wrapper .e-gridform .e-table tr:has(> td:empty) {\n        display: none;\n    }\n</style>");
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddAttribute(1, "AllowAdding", true);
            builder.AddAttribute(2, "AllowEditing", true);
            builder.AddAttribute(3, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(4, "AllowDeleting", true);
            // Dialog mode places each column's EditTemplate in a popup form. Columns whose
            // template renders nothing leave empty rows there, and the style block at the end
            // hides those rows.
            builder.AddAttribute(5, "Mode", EditMode.Dialog);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(6);
            builder.AddAttribute(7, "Type", DefaultFilterMenu);
            builder.CloseComponent();

            builder.OpenComponent<GridSortSettings>(8);
            // Rows start sorted by the order field, smallest first. The order column below shows
            // that field.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(sortSettings =>
            {
                sortSettings.OpenComponent<GridSortColumns>(10);
                sortSettings.AddAttribute(11, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(12);
                    sortColumns.AddAttribute(13, "Field", "order");
                    sortColumns.AddAttribute(14, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                    sortColumns.CloseComponent();
                }));
                sortSettings.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(15);
            builder.AddAttribute(16, "PageSizes", DefaultPageSizes);
            builder.AddAttribute(17, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            // Loads, pages, filters and saves rows by posting to ApiUrl. HeaderData travels with
            // every request, so the routeUid header added at init time reaches each call.
            builder.OpenComponent<SfDataManager>(18);
            builder.AddAttribute(19, "Headers", HeaderData);
            builder.AddAttribute(20, "Url", ApiUrl);
            builder.AddAttribute(21, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<RouteClient>>(22);
            // Each grid action passes through ActionBegin before it runs.
            builder.AddAttribute(23, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<RouteClient>>(this, ActionBegin));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(24);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Defines five columns in order: the hidden key, client external id, client name, active
        /// and order. The first three use the same or key fields, so what they show comes from
        /// their templates.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            // The hidden primary key lets the grid tell rows apart when editing or deleting, even
            // though users never see it.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "120");
            builder.AddAttribute(2, "Field", "uid");
            builder.AddAttribute(3, "HeaderText", "Uid");
            builder.AddAttribute(4, "IsPrimaryKey", true);
            builder.AddAttribute(5, "Visible", false);
            builder.AddAttribute(6, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(7);
            builder.AddAttribute(8, "Field", "client_uid");
            builder.AddAttribute(9, "HeaderText", Local["RouteDetails_ClientUid"].Value);
            builder.AddAttribute(10, "Width", "30");
            // The cell shows the related Client's external_uid rather than the bound client_uid
            // Guid.
            builder.AddAttribute(11, "Template", (RenderFragment<object>)(context => template =>
            {
                var route = (context as RouteClient);
                template.OpenElement(0, "span");
                template.AddContent(1, route.Client.external_uid);
                template.CloseElement();
            }));
            // The template renders nothing, so in the dialog this column only leaves an empty row,
            // which the style hides. The client is picked in the next column instead.
            builder.AddAttribute(12, "EditTemplate", (RenderFragment<object>)(context => template => { }));
            // Filters on the client Guid but lists clients by external_uid.
            builder.AddAttribute(13, "FilterTemplate", ClientFilterTemplate("external_uid"));
            builder.CloseComponent();

            // This column binds client_uid again. Filtering on it therefore sets the same Guid,
            // but the list shows client names.
            builder.OpenComponent<GridColumn>(14);
            builder.AddAttribute(15, "Field", "client_uid");
            builder.AddAttribute(16, "HeaderText", Local["RouteDetails_ClientName"].Value);
            builder.AddAttribute(17, "Width", "30");
            builder.AddAttribute(18, "Template", (RenderFragment<object>)(context => template =>
            {
                var route = (context as RouteClient);
                template.OpenElement(0, "span");
                template.AddContent(1, route.Client.name);
                template.CloseElement();
            }));
            builder.AddAttribute(19, "EditTemplate", (RenderFragment<object>)(context => template =>
            {
                // The client picker renders only when IsEditMode is false. When it is true, this
                // column adds no editor, so the client of an existing row can't be changed here.
                if (!IsEditMode)
                {
                    template.OpenElement(0, "span");
                    template.AddContent(1, Local["RouteDetails_ClientName"].Value);
                    template.CloseElement();
                    var RouteClientContext = context as RouteClient;
                    template.OpenComponent<SfComboBox<Guid, ClientsGridModel>>(2);
                    template.AddAttribute(3, "EnableVirtualization", true);
                    template.AddAttribute(4, "Value", RouteClientContext.client_uid);
                    // ValueChanged with ValueExpression works like @bind-Value. The chosen Guid is
                    // written straight onto the RouteClient being edited, which the grid then
                    // saves.
                    template.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<Guid>(this, (Guid value) => RouteClientContext.client_uid = value));
                    template.AddAttribute(6, "ValueExpression", (Expression<Func<Guid>>)(() => RouteClientContext.client_uid));
                    template.AddAttribute(7, "ChildContent", (RenderFragment)(comboContent =>
                    {
                        // The helper uses sequence numbers 0–3 inside this builder, so the field
                        // settings continue at 10 to keep the numbers apart.
                        AddComboClientsDataManager(comboContent);
                        comboContent.OpenComponent<ComboBoxFieldSettings>(10);
                        // This list holds ClientsGridModel items, shown by their Name property and
                        // stored by uid.
                        comboContent.AddAttribute(11, "Text", "Name");
                        comboContent.AddAttribute(12, "Value", "uid");
                        comboContent.CloseComponent();
                    }));
                    template.CloseComponent();
                }
            }));
            builder.AddAttribute(20, "FilterTemplate", ClientFilterTemplate("name"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(21);
            builder.AddAttribute(22, "Field", "active");
            builder.AddAttribute(23, "HeaderText", Local["RouteDetails_ActiveClient"].Value);
            builder.AddAttribute(24, "DisplayAsCheckBox", true);
            builder.AddAttribute(25, "Width", "30");
            builder.AddAttribute(26, "EditTemplate", (RenderFragment<object>)(context => template =>
            {
                // The active checkbox renders only when IsEditMode is true. This is the opposite
                // case to the client picker, so each dialog shows one of the two.
                if (IsEditMode)
                {
                    var routeClient = context as RouteClient;
                    template.OpenElement(0, "span");
                    template.AddContent(1, Local["RouteDetails_ActiveClient"].Value);
                    template.CloseElement();
                    template.OpenElement(2, "input");
                    template.AddAttribute(3, "type", "checkbox");
                    // Sets the box to the row's current active value.
                    template.AddAttribute(4, "checked", BindConverter.FormatValue(routeClient.active));
                    // The binder turns the change event's value into a bool and assigns it to the
                    // row.
                    template.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => routeClient.active = value, routeClient.active));
                    // Tells the renderer that this event updates checked, so its record of the
                    // attribute follows the browser's state.
                    template.SetUpdatesAttributeName("checked");
                    template.CloseElement();
                }
            }));
            // The filter is a dropdown over the boolFilterValues list rather than the default
            // filter. The chosen value goes into the filter predicate.
            builder.AddAttribute(27, "FilterTemplate", (RenderFragment<object>)(context => template =>
            {
                var predicate = context as PredicateModel<bool>;
                template.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(0);
                template.AddAttribute(1, "DataSource", boolFilterValues);
                template.AddAttribute(2, "Value", predicate.Value);
                template.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => predicate.Value = value));
                template.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => predicate.Value));
                template.AddAttribute(5, "ChildContent", (RenderFragment)(dropDownContent =>
                {
                    dropDownContent.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(6);
                    // As well as the bound write to predicate.Value, each selection also calls
                    // boolchange.
                    dropDownContent.AddAttribute(7, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                    dropDownContent.CloseComponent();
                    dropDownContent.OpenComponent<DropDownListFieldSettings>(8);
                    // Items are read through their Value and Text properties. Value becomes the
                    // bool in the predicate.
                    dropDownContent.AddAttribute(9, "Value", "Value");
                    dropDownContent.AddAttribute(10, "Text", "Text");
                    dropDownContent.CloseComponent();
                }));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(28);
            builder.AddAttribute(29, "Field", "order");
            builder.AddAttribute(30, "HeaderText", Local["RouteDetails_Order"].Value);
            builder.AddAttribute(31, "Width", "30");
            // Inline editing is off for this column, but its dialog EditTemplate still binds the
            // row's order.
            builder.AddAttribute(32, "AllowEditing", false);
            builder.AddAttribute(33, "EditTemplate", (RenderFragment<object>)(context => template =>
            {
                var routeClient = context as RouteClient;
                template.OpenElement(0, "div");
                template.AddAttribute(1, "style", "display: flex; flex-direction: column;");
                template.OpenElement(2, "span");
                template.AddContent(3, Local["RouteDetails_Order"].Value);
                template.CloseElement();
                template.OpenElement(4, "input");
                // The input starts with the current order. A null order gives an empty box.
                template.AddAttribute(5, "value", BindConverter.FormatValue(routeClient.order));
                // Binds to int?, so clearing the box can store null in order. A number such as 3
                // sorts that client after those with 1 and 2.
                template.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => routeClient.order = value, routeClient.order));
                template.SetUpdatesAttributeName("value");
                template.CloseElement();
                template.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a filter template for the two client columns. The textField argument picks which
        /// client property the dropdown shows. For example, "name" lists clients by name, and
        /// picking one writes that client's uid into predicate.Value.
        /// </summary>
        private RenderFragment<object> ClientFilterTemplate(string textField) => context => template =>
        {
            var predicate = context as PredicateModel<Guid>;
            template.OpenComponent<SfDropDownList<Guid, Client>>(0);
            template.AddAttribute(1, "AllowFiltering", true);
            // Virtualization renders only the visible items, and filtering lets the user search
            // within the list.
            template.AddAttribute(2, "EnableVirtualization", true);
            template.AddAttribute(3, "Value", predicate.Value);
            template.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<Guid>(this, (Guid value) => predicate.Value = value));
            template.AddAttribute(5, "ValueExpression", (Expression<Func<Guid>>)(() => predicate.Value));
            template.AddAttribute(6, "ChildContent", (RenderFragment)(dropDownContent =>
            {
                // The client list comes from the comboclients endpoint, the same source as the
                // editor's combo box.
                AddComboClientsDataManager(dropDownContent);
                dropDownContent.OpenComponent<DropDownListFieldSettings>(10);
                dropDownContent.AddAttribute(11, "Value", "uid");
                dropDownContent.AddAttribute(12, "Text", textField);
                dropDownContent.CloseComponent();
            }));
            template.CloseComponent();
        };

        /// <summary>
        /// Adds a data manager for the comboclients endpoint to the given builder. It writes
        /// sequence numbers 0–3, so callers must give their own nodes in that builder higher
        /// numbers.
        /// </summary>
        private void AddComboClientsDataManager(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDataManager>(0);
            // Passes the same HeaderData object as the grid, so these requests also carry any
            // headers it holds.
            builder.AddAttribute(1, "Headers", HeaderData);
            // Builds the address from the BasePath setting, assumed to end with a slash. For
            // example, "/app/" gives "/app/api/comboclients".
            builder.AddAttribute(2, "Url", $"{Configuration["BasePath"]}api/comboclients");
            builder.AddAttribute(3, "Adaptor", Syncfusion.Blazor.Adaptors.UrlAdaptor);
            builder.CloseComponent();
        }

        /// <summary>
        /// Calls the base initialiser first, then sets the breadcrumb, the data URL and the route
        /// header. The grid's data manager reads ApiUrl and HeaderData from here.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Builds two breadcrumb levels. The second links back to this same page, made from the
            // route name and uid.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
                new BreadcrumbPages() { Name = Local["Breadcrumb_Routes"], Uri = "/Settings/Routes" },
                new BreadcrumbPages() { Name = routeName, Uri = "/Settings/Route/" + routeName + "/" + routeUid.ToString() }
            });
            // As with the client endpoint, BasePath is joined with no separator, so it needs a
            // trailing slash.
            ApiUrl = Configuration["BasePath"] + "api/RouteClients";
            // Adds routeUid to every grid data request, which ties the rows served to this route.
            HeaderData.Add("routeUid", routeUid.ToString());
        }
    }
}
