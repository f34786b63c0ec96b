/*
 * Shows a paged, filterable and sortable list of clients in a Syncfusion grid that loads its rows
 * from the "api/client" OData v4 endpoint. The render tree is built by hand in three layers: the
 * grid itself, then its settings, events and data manager, then its columns. The ClientType
 * parameter shapes all three layers: it is sent as a request header, it decides which columns
 * appear, and it picks the target of each row's link. The three filter-value properties re-filter
 * the grid through ApplyFilters as soon as one is set, so they need the Grid reference that the
 * first render captures.
 */
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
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
using System.Web;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public class ClientsList : BaseGridComponent<ClientsGridModel>
    {
        /// <summary>
        /// Defaults to 0. It is read after parameters are set, so it controls the header, the
        /// columns and the link target for the whole life of the component.
        /// </summary>
        [Parameter]
        public int ClientType { get; set; } = 0;
        protected override async Task OnInitializedAsync()
        {
            // The base initialisation runs first, so the values set below override or add to
            // whatever the base sets up.
            await base.OnInitializedAsync();

            ClientDetailsUrl = "ClientDetails";
            ClientRegistrationUrl = "ClientRegistration";

            // HeaderData is passed to the data manager's Headers, so every OData request carries
            // the client type. For example, ClientType 9 sends the header value "9".
            HeaderData.Add("ClientType", ClientType.ToString());

            // In C#, concatenating a null string counts as empty, so if "BasePath" is missing the
            // URL becomes the relative "api/client".
            ApiUrl = Configuration["BasePath"] + "api/client";
        }
        public string ClientDetailsUrl { get; set; } = "";
        public string ClientRegistrationUrl { get; set; } = "";

        /// <summary>
        /// Sent with the grid's first request, so rows start out newest first by create_date until
        /// the user sorts another way.
        /// </summary>
        public Syncfusion.Blazor.Data.Query QueryData { get; set; } = new Syncfusion.Blazor.Data.Query().Sort("create_date", "Descending");

        /// <summary>
        /// Sequence numbers must stay fixed literals so that Blazor's diff matches the same frames
        /// on every render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<ClientsGridModel>>(0);
            builder.AddAttribute(1, "ID", "ClientsListGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            builder.AddAttribute(7, "Query", (object)QueryData);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
            // Grid is only assigned after the first render, so grid calls such as those in
            // ApplyFilters are not possible before then.
            builder.AddComponentReferenceCapture(9, value => Grid = (SfGrid<ClientsGridModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Child content is built in this order: paging, menu-style filtering, the failure and
        /// success handlers from the base class, the OData v4 data manager, and the columns.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(2, "PageSize", (object)DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddAttribute(4, "Type", (object)DefaultFilterMenu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<ClientsGridModel>>(5);
            builder.AddAttribute(6, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(OnGridFail<ClientsGridModel>)));
            builder.AddAttribute(7, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<ClientsGridModel>>(this, new Action<ActionEventArgs<ClientsGridModel>>(OnGridSuccess<ClientsGridModel>)));
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(8);
            builder.AddAttribute(9, "Headers", (object)HeaderData);
            builder.AddAttribute(10, "Url", ApiUrl);
            builder.AddAttribute(11, "Adaptor", (object)Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            // The hidden primary-key column with width 0 gives the grid a row identity without
            // showing the uid.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "uid");
            builder.AddAttribute(2, "HeaderText", (string)Local["ClientList_ClientId"]);
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "Visible", false);
            builder.AddAttribute(5, "Width", "0");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "Field", "ExternalUid");
            // Stays in the tree but is hidden for ClientType 9. GroupName below is left out of the
            // tree entirely for that type.
            builder.AddAttribute(8, "Visible", ClientType != 9);
            builder.AddAttribute(9, "HeaderText", (string)Local["ClientList_ClientCode"]);
            builder.AddAttribute(10, "Type", (object)ColumnType.String);
            builder.AddAttribute(11, "Width", "180");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Field", "Name");
            builder.AddAttribute(14, "Type", (object)ColumnType.String);
            builder.AddAttribute(15, "HeaderText", (string)Local["ClientList_Name"]);
            builder.AddAttribute(16, "Width", "280");
            builder.AddAttribute(17, "FilterSettings", (object)TextFilterSettings());
            builder.CloseComponent();

            // A fixed sequence number inside a conditional block lets the diff add or drop this
            // column cleanly when ClientType changes.
            if (ClientType != 9)
            {
                builder.OpenComponent<GridColumn>(18);
                builder.AddAttribute(19, "Field", "GroupName");
                builder.AddAttribute(20, "HeaderText", (string)Local["ClientList_SelectGroup"]);
                builder.AddAttribute(21, "Type", (object)ColumnType.String);
                builder.AddAttribute(22, "Width", "180");
                builder.AddAttribute(23, "FilterSettings", (object)TextFilterSettings());
                builder.CloseComponent();
            }

            builder.OpenComponent<GridColumn>(24);
            builder.AddAttribute(25, "Field", "Contact");
            // This is the reverse of ExternalUid: it is shown only when ClientType is 9.
            builder.AddAttribute(26, "Visible", ClientType == 9);
            builder.AddAttribute(27, "HeaderText", (string)Local["ClientList_Contact"]);
            builder.AddAttribute(28, "Width", "180");
            builder.AddAttribute(29, "Type", (object)ColumnType.String);
            builder.AddAttribute(30, "FilterSettings", (object)TextFilterSettings());
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(31);
            builder.AddAttribute(32, "Field", "Street");
            builder.AddAttribute(33, "HeaderText", (string)Local["ClientList_Street"]);
            builder.AddAttribute(34, "Type", (object)ColumnType.String);
            builder.AddAttribute(35, "Width", "180");
            builder.AddAttribute(36, "FilterSettings", (object)TextFilterSettings());
            builder.CloseComponent();

            // AddBoolColumn uses sequence numbers from the base up to base+6, so bases spaced ten
            // apart never collide. For example, 40 uses 40–46 and 50 uses 50–56.
            AddBoolColumn(builder, 40, "IsClient", "ClientList_IsClient", "130");

            // ClientType 0 gets provider and partner flags. Any other type gets IsPerson and a
            // status badge.
            if (ClientType == 0)
            {
                AddBoolColumn(builder, 50, "IsProvider", "ClientList_IsProvider", "140");
                AddBoolColumn(builder, 60, "IsPartner", "ClientList_IsPartner", "130");
            }
            else
            {
                AddBoolColumn(builder, 70, "IsPerson", "ClientList_IsPerson", "130");

                builder.OpenComponent<GridColumn>(80);
                builder.AddAttribute(81, "Field", "Active");
                builder.AddAttribute(82, "HeaderText", (string)Local["ClientList_Status"]);
                builder.AddAttribute(83, "Width", "180");
                // The badge's class is the same in both branches. Only the localized text differs,
                // chosen from the row's Active flag.
                builder.AddAttribute(84, "Template", (RenderFragment<object>)(context => content =>
                {
                    if ((context as ClientsGridModel).Active)
                    {
                        content.OpenElement(0, "div");
                        content.AddAttribute(1, "class", "badge badge-pill badge-secondary");
                        content.AddContent(2, (string)Local["ClientList_Active_True"]);
                        content.CloseElement();
                        return;
                    }
                    // The sequence numbers 3–5 differ from 0–2 in the other branch, so the diff
                    // treats the two badges as distinct frames.
                    content.OpenElement(3, "div");
                    content.AddAttribute(4, "class", "badge badge-pill badge-secondary");
                    content.AddContent(5, (string)Local["ClientList_Active_False"]);
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridColumn>(90);
            builder.AddAttribute(91, "HeaderText", "");
            builder.AddAttribute(92, "TextAlign", (object)TextAlign.Right);
            builder.AddAttribute(93, "Width", "40");
            builder.AddAttribute(94, "Template", (RenderFragment<object>)(context => content =>
            {
                ClientsGridModel client = context as ClientsGridModel;
                content.OpenComponent<NavLink>(0);
                // Builds a link from the base path, the URL-encoded name and the uid. For example,
                // ClientType 0, name "A & B" and uid 42 give "ClientDetails/A+%26+B/42".
                content.AddAttribute(1, "href", (ClientType == 0 ? ClientDetailsUrl : ClientRegistrationUrl) + "/" + HttpUtility.UrlEncode(client.Name) + "/" + client.uid.ToString());
                content.AddAttribute(2, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddMarkupContent(0, "<i class=\"bx bx-dots-horizontal\"></i>");
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a new instance on each call, so the columns do not share a settings object.
        /// Contains matches any substring.
        /// </summary>
        private static Syncfusion.Blazor.Grids.FilterSettings TextFilterSettings()
        {
            return new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.Contains };
        }

        /// <summary>
        /// Builds a checkbox-displayed boolean column. Its filter UI is the drop-down from
        /// BoolFilterTemplate instead of the default.
        /// </summary>
        private void AddBoolColumn(RenderTreeBuilder builder, int sequence, string field, string headerKey, string width)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "HeaderText", (string)Local[headerKey]);
            builder.AddAttribute(sequence + 3, "DisplayAsCheckBox", true);
            builder.AddAttribute(sequence + 4, "Type", (object)ColumnType.Boolean);
            builder.AddAttribute(sequence + 5, "Width", width);
            builder.AddAttribute(sequence + 6, "FilterTemplate", (RenderFragment<object>)BoolFilterTemplate);
            builder.CloseComponent();
        }

        private RenderFragment BoolFilterTemplate(object context) => builder =>
        {
            // The grid passes the filter predicate as the context. The drop-down below reads and
            // writes predicate.Value directly.
            PredicateModel<bool> predicate = context as PredicateModel<bool>;
            builder.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(0);
            builder.AddAttribute(1, "DataSource", (object)(IEnumerable<BoolFilterValue>)boolFilterValues);
            builder.AddAttribute(2, "Value", predicate.Value);
            // The Value, ValueChanged and ValueExpression attributes together make the two-way
            // binding, so each choice is written back into the predicate the grid filters on.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => predicate.Value = value)));
            builder.AddAttribute(4, "ValueExpression", (object)(Expression<Func<bool>>)(() => predicate.Value));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(0);
                // Each change is also passed to boolchange, besides the binding above.
                content.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool, BoolFilterValue>>(this, new Action<ChangeEventArgs<bool, BoolFilterValue>>(boolchange)));
                content.CloseComponent();
                content.OpenComponent<DropDownListFieldSettings>(2);
                // Maps the drop-down's value and display text to the Value and Text members of
                // each BoolFilterValue item.
                content.AddAttribute(3, "Value", "Value");
                content.AddAttribute(4, "Text", "Text");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Backing field that ApplyFilters reads. 1 means filter for true, 2 means filter for
        /// false, 0 means clear.
        /// </summary>
        private int clientFilterValue = 0;
        private int ClientFilterValue
        {
            get { return clientFilterValue; }
            set
            {
                clientFilterValue = value;
                // Assigning through the property re-filters the grid at once. Writing the field
                // directly does not.
                ApplyFilters();
            }
        }

        private int providerFilterValue = 0;
        private int ProviderFilterValue
        {
            get { return providerFilterValue; }
            set
            {
                providerFilterValue = value;
                ApplyFilters();
            }
        }

        // partnerFilterValue
        private int partnerFilterValue = 0;
        private int PartnerFilterValue
        {
            get { return partnerFilterValue; }
            set
            {
                partnerFilterValue = value;
                ApplyFilters();
            }
        }

        /// <summary>
        /// Each of the three flags is handled on its own. Fields set to 0 are collected and cleared
        /// in one call at the end, and values outside 0–2 leave that field unchanged. For example,
        /// client 1, provider 0 and partner 2 filter IsClient equal to true and IsPartner equal to
        /// false, then clear IsProvider.
        /// </summary>
        private void ApplyFilters()
        {
            List<string> fieldsForClear = new List<string> {};
            // Client Filter
            switch (clientFilterValue)
            {
                case 1:
                    Grid.FilterByColumnAsync("IsClient", "equal", true, null, null, null, null, null, null);
                    break;

                case 2:
                    Grid.FilterByColumnAsync("IsClient", "equal", false, null, null, null, null, null, null);
                    break;

                case 0:
                    fieldsForClear.Add("IsClient");
                    break;
            }
            // Provider Filter
            switch (providerFilterValue)
            {
                case 1:
                    Grid.FilterByColumnAsync("IsProvider", "equal", true, null, null, null, null, null, null);
                    break;

                case 2:
                    Grid.FilterByColumnAsync("IsProvider", "equal", false, null, null, null, null, null, null);
                    break;

                case 0:
                    fieldsForClear.Add("IsProvider");
                    break;
            }
            // Partner Filter
            switch (partnerFilterValue)
            {
                case 1:
                    Grid.FilterByColumnAsync("IsPartner", "equal", true, null, null, null, null, null, null);
                    break;

                case 2:
                    Grid.FilterByColumnAsync("IsPartner", "equal", false, null, null, null, null, null, null);
                    break;

                case 0:
                    fieldsForClear.Add("IsPartner");
                    break;
            }

            // The clear call is skipped when no field is at 0, so existing filters are not cleared
            // for nothing.
            if (fieldsForClear.Count > 0)
            {
                Grid.ClearFilteringAsync(fieldsForClear);
            }
        }

        /// <summary>
        /// Blazor fills injected properties before OnInitializedAsync runs, so Local can be used
        /// when the column headers are built.
        /// </summary>
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        /// <summary>
        /// Supplies "BasePath", which is used to build ApiUrl during initialisation.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
